// Stand-in for the Unity engine's UI (UnityEngine.UI): nothing is drawn, the host prints the values.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount = 1;
        public Color color = Color.white;
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        // Wired by the scene and called by the host when the button is tapped.
        public System.Action onClick;
    }
}
