using UnityEngine;

namespace ScrambleKit
{
    /// <summary>
    /// A shared effect, referenced by scene objects and balloon prefabs alike. Each Trigger plays it
    /// by placing a copy of its effect object where the given transform stands.
    /// </summary>
    public class FXTrigger : ScriptableObject
    {
        public GameObject Effect;

        public void Trigger(Transform at)
        {
            Instantiate(Effect).transform.position = at.position;
        }
    }
}
