/*
 * Reloads the active scene on the configured key after killing all tweens. T sets game speed to
 * four times normal and Y restores it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadSceneKey : MonoBehaviour
{
    public KeyCode Key = KeyCode.R;

    private void Update()
    {
        if (Input.GetKeyDown(Key))
        {
            ReloadScene();
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            Time.timeScale = 4;
        }
        if (Input.GetKeyDown(KeyCode.Y))
        {
            Time.timeScale = 1;
        }
    }

    private void ReloadScene()
    {
        DOTween.KillAll();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
