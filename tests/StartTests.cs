using System.Linq;
using DigIt;
using UnityEngine;
using Xunit;

public class StartTests : Game
{
    [Fact]
    public void StartShowsTheMainViewAndRestoresTheSettings()
    {
        Assert.Equal(GameState.mainView, UIManager.state);
        Assert.True(MainView.instance.gameObject.activeSelf);
        Assert.False(GameView.instance.gameObject.activeSelf);
        Assert.True(SettingsView.instance.soundOn);
        Assert.NotNull(Manager.localDB);

        PlayerPrefs.SetInt("soundOn", 0);
        PlayerPrefs.SetInt("vibrateOn", 0);
        Load();

        Assert.False(SettingsView.instance.soundOn);
        Assert.True(SettingsView.instance.musicOn);
        Assert.False(SettingsView.instance.vibrateOn);
        Assert.Equal("SOUND OFF", SettingsView.instance.soundLabel.text);
    }

    [Fact]
    public void PlaySetsUpTheLevelWithHolesRoundTheBallAndBasket()
    {
        Play();

        Assert.Equal(GameState.gameView, UIManager.state);
        Assert.True(GameView.instance.gameObject.activeSelf);
        Assert.False(MainView.instance.gameObject.activeSelf);
        Assert.Equal(200, Scene.Soil().Count());
        // 20 x 10 cells of 4 x 4, less two 34-sided holes of radius 3
        Assert.InRange(SoilArea, 3200f - 2 * 28.3f, 3200f - 2 * 27.9f);
        Assert.True(Scene.ball.activeInHierarchy);
        Assert.Equal(2f, Scene.ball.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal(Manager.theme.sandColor, Manager.sandColor);
    }

    [Fact]
    public void RestartLeavesOneFreshGridAndTheBallFreeAtItsStart()
    {
        Play();
        Scene.Drag(20, 60, 20, 40);
        RestInBasket();
        Assert.True(Ball.inBasket);

        Scene.Tap("GameManager.RestartButtonTapped");

        Assert.Equal(200, Scene.Soil().Count());
        Assert.Equal(200, GameObject.Find("GameLevel/Soil").transform.childCount);
        Assert.InRange(SoilArea, 3143f, 3145f);
        Assert.Equal(new Vector3(20, 70, 0), Scene.ball.transform.position);
        Assert.False(Ball.inBasket || Ball.belowBasket || Ball.ballItem.isFull);
        Assert.Equal(1, Manager.restarts);

        RestInBasket();
        Assert.True(LevelCompleteView.instance.gameObject.activeSelf);
    }
}
