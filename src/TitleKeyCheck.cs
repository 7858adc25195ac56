/*
 * After a 0.8-second pause from scene start, holding any listed movement key or Space kills all
 * tweens and loads the scene named in SceneToLoad.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using DG.Tweening;

public class TitleKeyCheck : MonoBehaviour {

    public string SceneToLoad = "PlayScene";

    float startTime;

    void Update() {
        // Keys held when the scene starts are ignored until 0.8 seconds pass.
        if (Time.time < startTime + 0.8f) { return; }

		if ( Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.Z) || Input.GetKey(KeyCode.UpArrow)
		  || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.RightArrow)
		  || Input.GetKey(KeyCode.D)
		  || Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.Q)
		  || Input.GetKey(KeyCode.DownArrow)
		  || Input.GetKey(KeyCode.Space) ) {
            StartGame();
        }
    }
    void Start() {
        startTime = Time.time;
    }

    void StartGame() {
        // Running tweens are killed before the scene is replaced.
        DOTween.KillAll();
        SceneManager.LoadScene(SceneToLoad);
    }
}
