/*
 * Runs the round countdown: an elapsed-time counter drains a UI ring and calls
 * gameManager.gameOver once it passes twenty seconds, while an hourglass animation loops on its
 * own. resetTimer leaves everything frozen, so unfreezeTimer must be called before time moves.
 * addTime winds the elapsed counter back. The hourglass alternates a two-second sand phase with a
 * one-second half-turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerManager : ManagerBase
{
    public Image timerRing;
    public Image hourglassUp;
    public Image hourglassDown;
    public Transform hourglassTurner;

    /// <summary>
    /// Elapsed seconds, not remaining ones; the ring shows what is left.
    /// </summary>
    float ringTimer = 0;
    float fillTimerUp = 0;
    float fillTimerDown = 0;
    float turnTimer = 0;

    bool turning = false;
    bool isUp = false;
    bool isFrozen = false; // if the timer is frozen, it will not have any effect on anything

    float ringTimerInterval = 20f; // seconds; gameOver after ringTimerInterval is passed
    float fillTimerUDInterval = 2f;
    float turnTimerInterval = 1f;

    void Start()
    {
        resetTimer();
    }

    public void resetTimer()
    {
        timerRing.fillAmount = 1;

        ringTimer = 0;
        fillTimerUp = 0;
        fillTimerDown = 0;
        turnTimer = 0;

        hourglassUp.fillAmount = 1;
        hourglassDown.fillAmount = 0;

        hourglassTurner.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        isUp = true;
        turning = false;
        isFrozen = true;
    }

    public void freezeTimer () { isFrozen = true; }
    public void unfreezeTimer() { isFrozen = false; }

    public void addTime (float seconds)
    {

        Debug.Log("1: " + ringTimer.ToString());

        // Taking from elapsed time gives more remaining time, and the clamp caps it at a full
        // ring: 15 elapsed plus 8 seconds gives 0, not -7.
        ringTimer -= seconds;
        if (ringTimer < 0) { ringTimer = 0; }

        Debug.Log("2: " + ringTimer.ToString());

    }
    
    void Update()
    {

        if (isFrozen) { return; }

        ringTimer += Time.deltaTime;

        // ring timer
        if (ringTimer > ringTimerInterval)
        {
            // Cleared so the check cannot fire again on the following frames.
            ringTimer = 0;

            // game over
            gameManager.gameOver();

        }

        // At 10 seconds elapsed the ring shows 1 - 10/20 = 0.5.
        timerRing.fillAmount = 1 - ringTimer / ringTimerInterval;

        // fall timer & turner
        if (turning)
        {
            turnTimer += Time.deltaTime;

            if (turnTimer > turnTimerInterval)
            {

                // When the half-turn ends, the rotation and sand snap back to the start pose,
                // which looks like the flipped glass.
                turning = false;
                turnTimer = 0;
                hourglassTurner.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                hourglassUp.fillAmount = 1;
                hourglassDown.fillAmount = 0;}

            // Half a second into the turn this gives 90 degrees.
            hourglassTurner.localRotation = Quaternion.Euler(new Vector3(0, 0, 180 * (turnTimer / turnTimerInterval)));

        } else {
            fillTimerUp += Time.deltaTime;

            if (fillTimerUp > fillTimerUDInterval || fillTimerUp < 0)
            {

                turning = true;
                fillTimerUp = 0;
                // Skips the sand update on the frame the turn starts.
                return;
            }

            if (isUp)
            {
                hourglassUp.fillAmount = 1 - fillTimerUp / fillTimerUDInterval;
                hourglassDown.fillAmount = fillTimerUp / fillTimerUDInterval;
            } else
            {
                hourglassUp.fillAmount = fillTimerUp / fillTimerUDInterval;
                hourglassDown.fillAmount = 1 - fillTimerUp / fillTimerUDInterval;
            }
        }

    }
}
