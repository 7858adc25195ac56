/*
 * Publishes this object's transform in a static field at Start for other scripts to read.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public static Transform instance;
    
    private void Start()
    {
        instance = transform;
    }
}
