/*
 * Pushes the player along with a rising platform. PopPlayer takes the platform's movement for one
 * step and acts only while the one-way collider is enabled, the move is upward and the player
 * stands on the platform.
 */
using UnityEngine;

public class PlatformPop : MonoBehaviour
{
    public float PopAccelXFactor = 0.2f;
    public float PopAccelYFactor = 1f;
    public float YThreshold = 0.1f;
    public float XThreshold = 0.5f;

    private OneWayPlatform platform;
    private Rigidbody2D playerRB;


    public void PopPlayer(Vector3 moveDelta)
    {
        if(!platform || !platform.isEnabled) return;

        if(!MovingUp(moveDelta)) return;
        
        if(!IsPlayerStandingOnMe()) return;
        
        DoPopPlayer(moveDelta);
    }

    private void DoPopPlayer(Vector3 moveDelta)
    {
        Vector3 targetVelocity = new Vector3(
            moveDelta.x * PopAccelXFactor,
            moveDelta.y * PopAccelYFactor,
            0
        );

        // Mass times target velocity over one fixed step adds that velocity to the body in one
        // step. Example: moveDelta (0.5, 0.2) with factors 0.2 and 1 adds (0.1, 0.2) units/s.
        Vector2 requiredForce = playerRB.mass * targetVelocity / Time.fixedDeltaTime;

        playerRB.AddForce(requiredForce);
    }

    private static bool MovingUp(Vector3 moveDelta)
    {
        return moveDelta.y > 0;
    }

    private bool IsPlayerStandingOnMe()
    {
        Vector3 playerPos = Player.instance.position;
        
        // The player counts as standing here when within YThreshold of one unit above the
        // platform's pivot and within XThreshold horizontally.
        float yDiff =
            Mathf.Abs(playerPos.y - (transform.position.y + 1f));

        float xDiff =
            Mathf.Abs(playerPos.x - transform.position.x);

        if (yDiff > YThreshold)
        {
            return false;
        }

        if (xDiff > XThreshold)
        {
            return false;
        }
        
        return true;
    }

    private void Start()
    {
        platform   = GetComponent<OneWayPlatform>();
        // Requires Player.instance to be set before this Start runs.
        playerRB   = Player.instance.GetComponent<Rigidbody2D>();
    }
}
