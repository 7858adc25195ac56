/*
 * Waits for the round to end, meaning time is up and no object tagged Balloon remains. It then
 * scores the popped balloons once and shows a rated message before reloading the scene. The top
 * three tiers also freeze game time and animate this object; their tweens and every reload delay
 * use unscaled time, so they still run at timeScale 0. ReloadLevel restores normal time and clears
 * all tweens before loading the same scene again.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Celebration : MonoBehaviour
{
    public TextMeshPro CelebrationText;
    public Color Gold;
    public Color Purple;
    public Color Plain;

    private bool celebrating;

    private void Update()
    {
        if (celebrating) return;

        if (Scoreboard.instance.timesUp && AllBalloonsResolved())
        {
            ShowCelebration();
        }
    }

    private bool AllBalloonsResolved()
    {
        return GameObject.FindWithTag("Balloon") == null;
    }

    private void ShowCelebration()
    {
        celebrating = true;

        // Golden counts 5, purple 2 and blue 1; with the default maxima 6, 12 and 18 the best
        // possible score is 30+24+18 = 72, the top tier's threshold. Example: 5 golden, 10 purple
        // and 15 blue give 60, which misses the strict > 60 and lands on Good Job!
        int score = Scoreboard.instance.goldenBalloons * 5 + Scoreboard.instance.purpleBalloons * 2 + Scoreboard.instance.blueBalloons;

        if (score >= 72)
        {
            Time.timeScale = 0;
            transform.localScale = Vector3.zero;
            // SetUpdate(true) runs the tween on unscaled time, which is needed because timeScale
            // was just set to 0.
            transform.DOScale(Vector3.one, 1.0f).SetUpdate(true).SetEase(Ease.InCubic);
            transform.DOLocalRotate(new Vector3(0, 1440, 0), 1.0f, RotateMode.FastBeyond360).SetUpdate(true).SetRelative();
            CelebrationText.color = Gold;
            CelebrationText.text = "AMAZING!!\nPERFECT!!";

            // The true argument ignores timeScale, so the reload still happens while the game is
            // frozen.
            DOVirtual.DelayedCall(3, ReloadLevel, true);
        }
        else if (score > 68)
        {
            Time.timeScale = 0;
            transform.localScale = Vector3.zero;
            transform.DOScale(Vector3.one, 0.3f).SetUpdate(true).SetEase(Ease.OutElastic);
            CelebrationText.color = Purple;
            CelebrationText.text = "SO CLOSE!!";

            DOVirtual.DelayedCall(2, ReloadLevel, true);
        }
        else if (score > 60)
        {
            Time.timeScale = 0;
            transform.localScale = Vector3.zero;
            transform.DOScale(Vector3.one, 0.05f).SetUpdate(true);
            CelebrationText.color = Purple;
            CelebrationText.text = "Great!";

            DOVirtual.DelayedCall(1.7f, ReloadLevel, true);
        }
        else if (score > 55)
        {
            CelebrationText.color = Purple;
            CelebrationText.text = "Good Job!";

            DOVirtual.DelayedCall(1.6f, ReloadLevel, true);
        }
        else if (score > 50)
        {
            CelebrationText.color = Plain;
            CelebrationText.text = "Solid";

            DOVirtual.DelayedCall(3, ReloadLevel, true);
        }
        else if (score > 40)
        {
            CelebrationText.color = Plain;
            CelebrationText.text = "Not Bad";

            DOVirtual.DelayedCall(1.5f, ReloadLevel, true);
        }
        else if (score > 30)
        {
            CelebrationText.color = Plain;
            CelebrationText.text = "Just Okay";

            DOVirtual.DelayedCall(1.3f, ReloadLevel, true);
        }
        else
        {
            CelebrationText.color = Plain;
            CelebrationText.text = "Needs Work";

            DOVirtual.DelayedCall(1.1f, ReloadLevel, true);

        }
    }

    private void ReloadLevel()
    {
        // Time scale carries over across scene loads, so it must be reset or the reloaded scene
        // would stay frozen.
        Time.timeScale = 1;
        DOTween.KillAll();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    private void Start()
    {
        // Cleared so that no text shows until the round is rated.
        CelebrationText.text = "";
    }
}
