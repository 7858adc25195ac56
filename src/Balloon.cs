/*
 * Moves a balloon upward along a sine sway around its spawn x. It scores and boosts the player
 * when the player's object touches it, and fails it by popping it once it rises past a height.
 * Start jitters each balloon's speed, sway width, rate and phase once, so balloons spawned
 * together drift apart. While Scoreboard reports the player died, the normal rise is replaced by a
 * flipped, accelerating fall. The alreadyPopped flag makes the score pop and the fail pop one-shot
 * and mutually exclusive.
 */
using UnityEngine;

public class Balloon : MonoBehaviour
{
    public enum BalloonColor
    {
        Golden,
        Blue,
        Purple
    }

    public ScrambleKit.FXTrigger ScorePopFX;
    public ScrambleKit.FXTrigger FailPopFX;
    public BalloonColor color;

    public float RiseSpeed = 3f;
    public float WiggleWidth = 0.15f;
    public float WiggleRateHz = 1.2f;
    public float DeathAboveHeight = 8.5f;

    /// <summary>
    /// Randomized copies of the public tuning values, fixed in Start; the public RiseSpeed is still
    /// read directly when a crash starts.
    /// </summary>
    float myRiseSpeed;
    float myWiggleWidth;
    float myWiggleRateHz;
    float myWiggleTimeOffset;

    /// <summary>
    /// Spawn x; the sway is added to this each step instead of to the current x, so the balloon
    /// never drifts sideways.
    /// </summary>
    float origX;

    bool crashing;
    float crashSpeed;
    Boostable playerBoost;
    bool alreadyPopped;


    private void FixedUpdate()
    {
        if (Scoreboard.instance != null && Scoreboard.instance.playerDied)
        {
            CrashUpdate();
            return;
        }
        
        float yStep = myRiseSpeed * Time.fixedDeltaTime;
        // Example: a rate of 1.2 Hz gives one full sway every 1/1.2 ≈ 0.83 s, spanning origX ±
        // myWiggleWidth.
        float roll = Mathf.Sin((Time.fixedTime + myWiggleTimeOffset) * myWiggleRateHz * 2f * Mathf.PI) * myWiggleWidth;

        Vector3 pos = transform.position;
        transform.position = new Vector3(
            origX + roll,
            pos.y + yStep,
            0f
        );

        if (transform.position.y > DeathAboveHeight && !alreadyPopped)
        {
            FailPopFX.Trigger(transform);
            alreadyPopped = true;
            Destroy(gameObject);
        }
    }

    private void CrashUpdate()
    {
        if (!crashing)
        {
            crashing = true;
            transform.eulerAngles = new Vector3(0, 0, -180f);
            // Falls at twice the unjittered rise speed, then gains 20 units/s of downward speed
            // each second; with RiseSpeed 3 it starts at -6 and reaches -16 after half a second.
            crashSpeed = -2 * RiseSpeed;
        }
        
        // Ten times the normal sway rate with a tenth of the width gives a fast shiver rather than
        // a sway.
        float roll = Mathf.Sin(10 * (Time.fixedTime + myWiggleTimeOffset) * myWiggleRateHz * 2f * Mathf.PI);
        float crashRoll = 0.1f * roll * myWiggleWidth;
        
        Vector3 pos = transform.position;
        transform.position = new Vector3(
            origX + crashRoll,
            pos.y + crashSpeed * Time.fixedDeltaTime,
            0f
        );
        
        crashSpeed -= 20f * Time.fixedDeltaTime;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (alreadyPopped)
            return;
        
        // Matches on the name of the touching collider's root object, so any child collider of the
        // player counts.
        if (other.transform.root.gameObject.name.Equals("Player"))
        {
            alreadyPopped = true;
            ScorePopFX.Trigger(transform);
            Score();
            playerBoost.Boost();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Adds one to the Scoreboard counter for this balloon's color; Celebration later weights these
    /// counts.
    /// </summary>
    private void Score()
    {
        switch (color)
        {
            default:
                return;
            case BalloonColor.Golden:
                Scoreboard.instance.goldenBalloons++;
                return;
            case BalloonColor.Blue:
                Scoreboard.instance.blueBalloons++;
                return;
            case BalloonColor.Purple:
                Scoreboard.instance.purpleBalloons++;
                return;
        }
    }

    private void Start()
    {
        if (Player.instance!=null)
        {
            playerBoost = Player.instance.GetComponent<Boostable>();
        }

        origX = transform.position.x;
        
        myRiseSpeed = RiseSpeed * Random.Range(0.9f, 1.1f);
        myWiggleWidth = WiggleWidth * Random.Range(0.9f, 1.1f);
        myWiggleRateHz = WiggleRateHz * Random.Range(0.8f, 1.2f);
        myWiggleTimeOffset = Random.Range(0, Mathf.PI * 2f);
    }
}
