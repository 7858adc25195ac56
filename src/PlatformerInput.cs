/*
 * Polls the keyboard each frame and hands the result to PlatformerMovement as a direction, a
 * held-jump flag and a jump trigger on key press.
 */
using UnityEngine;

public class PlatformerInput : MonoBehaviour
{
    private PlatformerMovement move;

    private void Start()
    {
        move = GetComponent<PlatformerMovement>();
    }

    private void Update()
    {
        int x = 0;
        int y = 0;
        
        // Up wins over down when both are held, and right wins over left below, so each axis is
        // -1, 0 or 1.
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.Z) || Input.GetKey(KeyCode.UpArrow))
        {
            y = 1;
        }
        else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            y = -1;
        }
        
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            x = 1;
        }
        else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.LeftArrow))
        {
            x = -1;
        }

        move.MoveInput = new Vector2Int(x, y);

        // The up keys double as jump keys, so holding W, Z or Up both aims up and holds jump.
        move.JumpHeld = 
            Input.GetKey(KeyCode.Space) || 
            Input.GetKey(KeyCode.W) ||
            Input.GetKey(KeyCode.Z) ||
            Input.GetKey(KeyCode.UpArrow);

        // Fires only in the frame a key goes down, so holding a key triggers just one jump.
        if (
            Input.GetKeyDown(KeyCode.Space) ||
            Input.GetKeyDown(KeyCode.W) ||
            Input.GetKeyDown(KeyCode.Z) ||
            Input.GetKeyDown(KeyCode.UpArrow)
        )
        {
            move.TriggerJump();
        }
    }
}
