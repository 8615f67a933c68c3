/*
 * Runs the timing of the in-game skip button. Show schedules ShowSkipButton through Invoke only
 * when the current stage has a next level, and sooner after a restart. ShowSkipButton then
 * schedules BounceSkipButton. Tapping skip hides the button and cancels both timers.
 * RewardedVideoToSkipCompleted skips the level on success and schedules the timers again.
 */
using DigIt;
using UnityEngine;
using UnityEngine.UI;

public class GameView : ViewScript {

    public static GameView instance;

    public Button solutionButton;
    public Button restartButton;
    public SkipButton skipButton;
    public LevelPlateScript levelPlate;
	public Image hintImage;
    public Color skipColor;
    public Color solutionColor;

    bool isShowingRV;

    public override void Awake() {
        instance = this;

        base.Awake();
    }

    void Start() {
    }

	public override void Show()
	{
        base.Show();

        SetupSkipButtonAtLevelStart();
	}

    public override void Hide() {

        // Pending timers are cancelled so the button cannot reappear on a hidden view.
        CancelInvoke("ShowSkipButton");
        CancelInvoke("BounceSkipButton");

        base.Hide();
        skipButton.HideNow();
    }

    void SetupSkipButtonAtLevelStart()
    {
        // Cancelling first means a repeated setup never leaves two timers queued.
        CancelInvoke("ShowSkipButton");
        CancelInvoke("BounceSkipButton");

        // The button comes sooner once the level was restarted.
        if (IsSkipButtonAvailable())
        {
            // With restarts above 0 the delay is 1 s, otherwise 25 s. Invoke looks methods up by
            // name, so renaming ShowSkipButton or BounceSkipButton stops them firing without an
            // error.
            Invoke("ShowSkipButton", GameManager.instance.restarts > 0 ? GameGlobals.showSkip1 : GameGlobals.showSkip2);
        }
    }

    bool IsSkipButtonAvailable()
    {
        int nextLevelID = GameManager.instance.localDB.FindNextLevelIDInStage(GameManager.instance.playerData.level_id, true);
        // A result of 0 means the stage has no next level, so there is nothing to skip to.
        if (nextLevelID == 0)
        {
            return false;
        }
        else {
            Debug.Log("nextlevelID:" + nextLevelID);
            return true;
        }
    }

    void ShowSkipButton() {
        skipButton.Show();

        Invoke("BounceSkipButton", GameGlobals.popSkip);
    }

    void BounceSkipButton() {
        skipButton.Bounce();
    }

    public void RefreshSkipButton()
    {
        SetupSkipButtonAtLevelStart();
    }

    public void SkipButtonTapped() {
        Debug.Log("晻昐kip button tapped");

        isShowingRV = true;
        skipButton.Hide();

        CancelInvoke("ShowSkipButton");
        CancelInvoke("BounceSkipButton");
    }

    public void RewardedVideoToSkipCompleted(bool success) {
        isShowingRV = false;
        Debug.Log("晻昍ewardedVideoToSkipCompleted success:" + success);

        if (success)
        {
            GameManager.instance.SkipLevel();
        }

        // Rescheduling reads restarts and level_id afresh, so after a successful skip the timing
        // follows the new level.
        RefreshSkipButton();
    }
}
