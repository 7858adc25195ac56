using UnityEngine;

/// <summary>
/// Runs and jumps the player through forces on its Rigidbody2D, as PlatformerInput asks.
/// </summary>
public class PlatformerMovement : MonoBehaviour
{
    public float RunSpeed = 5f;
    public float JumpSpeed = 8f;
    public float JumpCutFactor = 0.4f;

    /// <summary>
    /// Only x is used: -1 runs left, 1 runs right, 0 stands still.
    /// </summary>
    public Vector2Int MoveInput;
    public bool JumpHeld;

    private Rigidbody2D rb;
    private bool jumpTrigger;
    private bool jumping;

    public void TriggerJump()
    {
        // A body resting on a collider has its vertical speed zeroed by every physics step.
        if (rb.velocity.y == 0f)
        {
            jumpTrigger = true;
        }
    }

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        Vector3 velocityChange = new Vector3(MoveInput.x * RunSpeed - rb.velocity.x, 0, 0);

        if (jumpTrigger)
        {
            jumpTrigger = false;
            jumping = true;
            velocityChange.y = JumpSpeed - rb.velocity.y;
        }
        else if (jumping && rb.velocity.y > 0 && !JumpHeld)
        {
            // Letting go while rising cuts the jump short, once.
            jumping = false;
            velocityChange.y = (JumpCutFactor - 1) * rb.velocity.y;
        }
        else if (rb.velocity.y <= 0)
        {
            jumping = false;
        }

        // mass × Δv / dt applies the whole change in one physics step.
        rb.AddForce(rb.mass * velocityChange / Time.fixedDeltaTime);
    }
}
