using UnityEngine;

using DG.Tweening;

public class Stabilizer : MonoBehaviour {

	Vector3 upright = new Vector3(0,0,0);

    /// <summary>
    /// Starting a fresh short tween every physics step keeps pulling the rotation back to zero.
    /// </summary>
    void FixedUpdate() {
        transform.DORotate(upright, 0.05f).SetEase(Ease.OutBack);
    }
}
