/*
 * Removes this object in the first frame Scoreboard reports time is up; the flag stops repeat
 * Destroy calls.
 */
using UnityEngine;

public class CautionLineDestroyer : MonoBehaviour
{
    private bool destroying;

    private void Update()
    {
        if (destroying) return;

        if (Scoreboard.instance.timesUp)
        {
            destroying = true;
            Destroy(gameObject);
        }
    }
}
