using UnityEngine;

/// <summary>
/// Ends the run: the run's cash goes to the total and to experience, and the game-over panel shows.
/// </summary>
public class GameManager : MonoBehaviour
{
    public GameObject GameOverPanel;
    public Experience PanelExperience;

    bool isGameOver;

    // Player calls this every frame once fuel or damage has run out, so only the first call counts.
    public void GameOver()
    {
        if (isGameOver)
            return;
        isGameOver = true;

        // The same whole number that Player's cash text shows.
        int cash = Mathf.FloorToInt(Player.distanceCovered / 25);
        PlayerPrefs.SetInt("TotalCash", PlayerPrefs.GetInt("TotalCash") + cash);
        PanelExperience.GainExp(cash);

        GameOverPanel.SetActive(true);
        // Time stops until the menu loads again; RCCCarChange.Start sets it back to 1.
        Time.timeScale = 0;
    }
}
