/*
 * Marks the player dead once this object falls below DeathBelowHeight. The pit effect plays only
 * on the first such step, and falls after time is up are ignored.
 */
using ScrambleKit;
using UnityEngine;

public class PitDeathCheck : MonoBehaviour
{
    public float DeathBelowHeight = -6.0f;
    public FXTrigger PitDeathFX;

    private void FixedUpdate()
    {
        if (Scoreboard.instance.timesUp) return;

        if (transform.position.y < DeathBelowHeight)
        {
            if (!Scoreboard.instance.playerDied)
            {
                PitDeathFX.Trigger(transform);
            }
                
            Scoreboard.instance.playerDied = true;
        }
    }
}
