/*
 * Keeps the round score in memory and the high score in PlayerPrefs under the key HiScore. Each
 * point is checked against the stored value, so the high score rises during the round as soon as
 * the score passes it.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    private int score;

    void Start()
    {
        if (!PlayerPrefs.HasKey("HiScore"))
        {
            PlayerPrefs.SetInt("HiScore", 0);
        }
        score = 0;
    }

    public void clearScore() 
    {
        score = 0;
    }

    public int getHiScore() 
    {
        return PlayerPrefs.GetInt("HiScore");
    }

    public int getScore() 
    {
        return score;
    }

    public void addScore() 
    {
        score++;
       if (score > PlayerPrefs.GetInt("HiScore"))
        {
            PlayerPrefs.SetInt("HiScore", score);  
        }
    }
}
