using UnityEngine;
using UnityEngine.UI;

// Game HUD. The score counts one point for each second of play until game over; the pause button
// sits at the top of the screen.
public class uiManager : MonoBehaviour
{
    public Text scoreText;
    public Button pauseButton;
    public GameObject gameOverPanel;
    public int score;
    bool gameOver;
    float timer;

    void Start()
    {
        gameOverPanel.SetActive(false);
    }

    void Update()
    {
        // deltaTime is 0 while paused, so the score holds.
        if (!gameOver)
        {
            timer += Time.deltaTime;
            if (timer >= 1)
            {
                timer -= 1;
                score++;
            }
        }
        scoreText.text = "Score: " + score;
    }

    public void Pause()
    {
        if (Time.timeScale == 1)
            Time.timeScale = 0;
        else
            Time.timeScale = 1;
    }

    public void gameOverActivated()
    {
        gameOver = true;
        gameOverPanel.SetActive(true);
    }
}
