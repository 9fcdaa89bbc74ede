// Stand-in for the LeanTween library: the one tween that the scripts use, run by the engine's frame.
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    class Tween
    {
        public GameObject target;
        public float from, to, time, elapsed;
    }

    static readonly List<Tween> tweens = new List<Tween>();

    // Scales localScale.x to the value over that many seconds of game time.
    public static void scaleX(GameObject gameObject, float to, float time)
    {
        tweens.Add(new Tween { target = gameObject, from = gameObject.transform.localScale.x, to = to, time = time });
    }

    internal static void Update()
    {
        foreach (Tween t in tweens)
        {
            t.elapsed += Time.deltaTime;
            if (t.target)
                t.target.transform.localScale.x = t.from + (t.to - t.from) * System.Math.Min(t.elapsed / t.time, 1);
        }
        tweens.RemoveAll(t => t.elapsed >= t.time || !t.target);
    }
}
