/*
 * Destroys this object once it falls below DeathWhenBelow, checked every frame.
 */
using UnityEngine;

public class DestroyBelow : MonoBehaviour
{
    public float DeathWhenBelow = -9f;

    private void Update()
    {
        if (transform.position.y < DeathWhenBelow)
        {
            Destroy(gameObject);
        }
    }
}
