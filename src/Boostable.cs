/*
 * Queues an upward kick that the next physics step applies, held back while the body is already
 * rising faster than DontBoostAboveSpeed.
 */
using UnityEngine;

public class Boostable : MonoBehaviour
{
    private bool boostTrigger;
    private Rigidbody2D rb;
    public float BoostAccel = 5f;
    public float DontBoostAboveSpeed = 1f;
    
    public void Boost()
    {
        boostTrigger = true;
    }

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        if (!boostTrigger)
            return;

        // The flag stays set here, so the boost fires on a later step once upward speed drops.
        if(rb.velocity.y > DontBoostAboveSpeed)
            return;

        Vector3 targetVelocity = Vector3.up * BoostAccel;
            
        // Force times one fixed step equals mass times velocity change, so this adds about
        // BoostAccel (5) units/s upward in one step.
        Vector2 requiredForce = rb.mass * targetVelocity / Time.fixedDeltaTime;

        rb.AddForce(requiredForce);
        
        boostTrigger = false;
    }
}
