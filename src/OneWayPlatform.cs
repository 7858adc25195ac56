/*
 * Toggles the platform's box collider from the player's height, so the player can pass up through
 * the platform and then land on top.
 */
using UnityEngine;

public class OneWayPlatform : MonoBehaviour
{
    private BoxCollider2D col;

    public bool isEnabled => col.enabled;

    public float HeightBuffer = 1f;
    
    private void FixedUpdate()
    {
        if (Player.instance == null || col == null) return;

        if (!col.enabled)
        {
            if (Player.instance.position.y > transform.position.y + HeightBuffer)
            {
                col.enabled = true;
            }
        }
        else
        {
            // The off threshold sits below the on threshold: with HeightBuffer 1, enabling needs
            // the player above +1 and disabling needs the player below +0.8, so the collider does
            // not flicker near the edge.
            if (Player.instance.position.y < transform.position.y + 0.8f * HeightBuffer)
            {
                col.enabled = false;
            }
        }
    }

    private void Start()
    {
        col = GetComponent<BoxCollider2D>();
        col.enabled = true;
    }
}
