/*
 * Each physics step tweens rotation back to upright, undoing any tilt.
 */
using UnityEngine;

using DG.Tweening;

public class Stabilizer : MonoBehaviour {

	Vector3 upright = Vector3.zero;

    void FixedUpdate() {
        transform.DORotate(upright, 0.05f).SetEase(Ease.OutBack);
    }
}
