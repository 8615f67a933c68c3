using DigIt;
using UnityEngine;
using UnityEngine.UI;

public enum GameState
{
    loading,
    mainView,
    gameView,
}

/// <summary>
/// Switches the views with the game state and passes UI events on to the game manager.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public static GameState state;

    public RectTransform canvasTransform;
    public GameView gameView;
    public Text solutionsLabel;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The loading state only records the state, since it is entered during Awake.
    /// </summary>
    public static void StateDidChange(GameState newState)
    {
        state = newState;
        switch (newState)
        {
            case GameState.mainView:
                MainView.instance.Show();
                GameView.instance.Hide();
                LevelCompleteView.instance.Hide();
                break;
            case GameState.gameView:
                MainView.instance.Hide();
                GameView.instance.Show();
                LevelCompleteView.instance.Hide();
                break;
        }
    }

    public void UpdateSolutions(int solutions)
    {
        solutionsLabel.text = solutions.ToString();
    }

    public void LevelCellTapped(LevelCellButtonScript cell)
    {
        GameManager.instance.SwitchToLevel(cell.level_id);
    }

    /// <summary>
    /// A level solved for the first time raises the score before the complete view is shown.
    /// </summary>
    public void LevelCompleted(int level_id, bool solved)
    {
        if (solved)
        {
            GameManager.instance.playerData.LevelSolved();
        }

        LocalDB localDB = GameManager.instance.localDB;
        LevelCompleteView.instance.Show();
        LevelCompleteView.instance.Show(level_id, localDB.NextStageWillBeUnlocked(), localDB.GetNumberOfSolvedLevels());
    }
}
