/*
 * Holding Space, W, Z or Up opens the umbrella, tweening it to its open pose and sprite, and
 * releasing closes it. While open, each physics step caps the root body's fall speed at a
 * sine-wobbled limit by adding an upward force. After the player dies it closes and ignores input.
 */
using UnityEngine;

using DG.Tweening;
using ScrambleKit;

public class Umbrella : MonoBehaviour {

    public float MaxFallSpeed = -0.5f;
    public float FallSpeedWobbleFactor = 0.1f;
    public float FallSpeedWobbleHz = 3;
    public Vector3 ClosedPosition;
    public Vector3 ClosedEulers;
    public Vector3 OpenPosition;
    public Vector3 OpenEulers;
    public Sprite OpenSprite;
    public Sprite ClosedSprite;

    public float ChangeTime = 0.075f;

    public FXTrigger OpenFX, CloseFX;

    SpriteRenderer rend;
    new Rigidbody2D rigidbody;
    bool isOpen;

    void Update () {
        if (Scoreboard.instance.playerDied) {
            if (isOpen) { Close(); }
            return;
        }

        bool flapping = Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.Z) || Input.GetKey(KeyCode.UpArrow);

        if (flapping && !isOpen) {
            Open();
        } else if (!flapping && isOpen) {
            Close();
        }
    }

    void FixedUpdate() {
        if (isOpen) {
            LimitFallSpeed();
        }
    }

    void Close () {
        isOpen = false;
        // DOKill stops any half-finished open or close tween so the two do not fight.
        transform.DOKill();
        transform.DOLocalMove(ClosedPosition, ChangeTime);
        transform.DOLocalRotate(ClosedEulers, ChangeTime);
        rend.sprite = ClosedSprite;
        CloseFX.Trigger(transform);
    }

    void Open () {
        isOpen = true;
        transform.DOKill();
        transform.DOLocalMove(OpenPosition, ChangeTime);
        // The sprite swaps only when the shorter rotation finishes, so a close inside that window
        // kills the swap and keeps the closed sprite.
        transform.DOLocalRotate(OpenEulers, ChangeTime * 0.3f).OnComplete(()=> rend.sprite = OpenSprite );
        OpenFX.Trigger(transform);
    }

    void LimitFallSpeed() {
        float wobble = Mathf.Sin(Time.fixedTime * FallSpeedWobbleHz * 2 * Mathf.PI);
        wobble *= FallSpeedWobbleFactor;
        // With MaxFallSpeed -0.5 and wobble factor 0.1, the limit swings between -0.55 and -0.45.
        float max = MaxFallSpeed * (1 + wobble);

        if (rigidbody.velocity.y > max) { return; }     // brake only on reaching max fall speed

        float brakeAmount = max - rigidbody.velocity.y;
        Vector3 brakeAmountVec = new Vector3(0, brakeAmount, 0);
        // Mass times the velocity gap over one step is the force that brings y velocity up to the
        // limit within this step.
        Vector3 addForce = rigidbody.mass * brakeAmountVec / Time.fixedDeltaTime;
        rigidbody.AddForce(addForce);
    }

    void Start () {
        rend = GetComponent<SpriteRenderer>();
        rigidbody = transform.root.GetComponent<Rigidbody2D>();
        isOpen = false;
        transform.localPosition = ClosedPosition;
        transform.localEulerAngles = ClosedEulers;
        rend.sprite = ClosedSprite;
    }
}
