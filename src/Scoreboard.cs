/*
 * Holds shared round state in a static instance: death and time-up flags, plus per-color balloon
 * counts that other scripts read and write. Each frame it redraws every count against its maximum
 * and quits the application on Escape.
 */
using TMPro;
using UnityEngine;

public class Scoreboard : MonoBehaviour
{
    public static Scoreboard instance;

    public bool playerDied;
    public bool noMoreBalloons;
    public bool timesUp;
    
    public int goldenBalloonsMax = 6;
    public int goldenBalloons;
    public TextMeshPro goldenText;

    public int blueBalloonsMax = 18;
    public int blueBalloons;
    public TextMeshPro blueText;

    public int purpleBalloonsMax = 12;
    public int purpleBalloons;
    public TextMeshPro purpleText;

    private void Update()
    {
        // Example: 3 golden out of the default 6 shows as 3/6.
        goldenText.text = goldenBalloons.ToString() + "/" + goldenBalloonsMax;
        blueText.text = blueBalloons.ToString() + "/" + blueBalloonsMax;
        purpleText.text = purpleBalloons.ToString() + "/" + purpleBalloonsMax;
        
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    private void Start()
    {
        instance = this;
    }
}
