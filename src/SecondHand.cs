using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using ScrambleKit;

/// <summary>
/// Ticks once per TickInterval, pops the player along the platform links each tick, and ends play
/// at 60 ticks or on player death.
/// </summary>
public class SecondHand : MonoBehaviour {

    public float TickInterval = 1;
    public float RotateInterval = 6;
    public float TickMoveTime = .05f;
    public FXTrigger TickSmallFX, TickBigFX;
    public List<PlatformPop> Platforms;        // ordered to match the links list to ensure the next platform has the correct direction to push balloons
    public List<Transform> PlatformNexts;
    float nextSwitchTime;
    Vector3 tickRotation;
    int seconds;
    bool gameIsEnding;

    void Start() {
        tickRotation = new Vector3(0, 0, RotateInterval);
        nextSwitchTime = Time.fixedTime + TickInterval;
    }

    void FixedUpdate() {
        if (Scoreboard.instance == null) { DoTitleScreenTick(); return; }
        if (gameIsEnding || Scoreboard.instance.timesUp) { return; }
        // Ticks are timed against fixedTime, so a tick can land up to one physics step late and
        // the interval is counted from that late step.
        if (Time.fixedTime < nextSwitchTime) { return; }
        if (Scoreboard.instance.playerDied) { EndTheGame(); return; }
        
        seconds++;
        
        CallPops();      // hit the balloons before starting the next arrow movement, so the right balloons are detected.
        transform.DORotate(transform.eulerAngles - tickRotation, TickMoveTime).SetEase(Ease.OutBack);
        
        DOVirtual.DelayedCall(TickMoveTime * 0.5f, TickFX);       // the fx play halfway through the swing
        
        nextSwitchTime = Time.fixedTime + TickInterval;
        
        // With a 1 second interval, balloons stop at 56 seconds, leaving the last few seconds
        // balloon free before time runs out at 60.
        if (seconds >= 56) {
            Scoreboard.instance.noMoreBalloons = true;
        }
        
        if (seconds >= 60) {
            Scoreboard.instance.timesUp = true;
        }
    }

    /// <summary>
    /// With no Scoreboard the hand still ticks for show, but pops nothing and never ends.
    /// </summary>
    void DoTitleScreenTick() {
        if (Time.fixedTime >= nextSwitchTime) {
            seconds++;
            transform.DORotate(transform.eulerAngles - tickRotation, TickMoveTime).SetEase(Ease.OutBack);
        
            DOVirtual.DelayedCall(TickMoveTime * 0.35f, TickFX);
        
            nextSwitchTime = Time.fixedTime + TickInterval;
        }
    }

    void EndTheGame() {
        // this arrow now needs to remain stopped before switching to the title, and not tick any more until game completion
        gameIsEnding = true;
        // The reload waits for the hand to swing back to zero over 0.7 seconds.
        transform.DORotate(Vector3.zero, 0.7f).OnComplete(ReloadLevel);
    }
    
    void ReloadLevel() {
        // Killing every tween first stops tweens from the old scene running on destroyed objects
        // after the load.
        DOTween.KillAll();
        
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    void CallPops() {
        // Indexes PlatformNexts by the same i, so it needs at least as many entries as Platforms.
        for (int i = 0; i < Platforms.Count; i++) {
            PlatformPop p = Platforms[i];
            Vector3 dir = PlatformNexts[i].position - p.transform.position;
            p.PopPlayer(dir);
        }
    }

    void TickFX() {
        // every 10th tick is double intensity
        if (seconds % 10 == 0) {
            TickBigFX.Trigger(transform);
        } else {
            TickSmallFX.Trigger(transform);
        }
    }

}
