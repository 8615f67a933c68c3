/*
 * Covers startup and restart: the initial view state, restoring settings from PlayerPrefs,
 * building the soil grid with holes and the ball, and keeping saved data apart for each storage
 * directory. The last test runs the program's entry point with commands piped through the console
 * and reads back its printed state lines. That test swaps the process-wide console streams and
 * must restore them, whatever happens.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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

        // The settings are written to PlayerPrefs and only take effect after Load(); music stays
        // on because its key was not touched.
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
        // After the restart the area is back to the fresh value of about 3143.8, so the soil dug
        // by the drag is gone and no second grid remains.
        Assert.InRange(SoilArea, 3143f, 3145f);
        Assert.Equal(new Vector3(20, 70, 0), Scene.ball.transform.position);
        Assert.False(Ball.inBasket || Ball.belowBasket || Ball.ballItem.isFull);
        // One restart so far.
        Assert.Equal(1, Manager.restarts);

        // The restarted level can still be completed.
        RestInBasket();
        Assert.True(LevelCompleteView.instance.gameObject.activeSelf);
    }

    [Fact]
    public void ASecondStartOnTheSameStorageKeepsThePreferences_AFreshOneDoesNot()
    {
        Play();
        RestInBasket();
        Manager.playerData.AddSolutions(2);

        string other = storage + "-other";
        Directory.CreateDirectory(other);
        // A fresh, empty storage directory starts with a score of 0.
        Scene.Load(other);
        Assert.Equal(0, Manager.playerData.score);

        // Loading the original storage again brings back the score of 1 from the completed level
        // and the two added solutions.
        Load();
        Assert.Equal(1, Manager.playerData.score);
        Assert.Equal(GameGlobals.solutionsFromStart + 2, Manager.playerData.solutions);
    }

    [Fact]
    public void TheStartTurnsCommandsIntoInputs_AndGoesOnAfterAScriptsError()
    {
        var output = new StringWriter();
        var errors = new StringWriter();
        TextReader stdin = Console.In;
        TextWriter stdout = Console.Out, stderr = Console.Error;
        // Each input line is one command, as a verb followed by its arguments.
        Console.SetIn(new StringReader("tap GameManager.PlayButtonTapped\ntap GameManager.HintButtonTapped\nhit Bomb 0 6\nstep 1\n"));
        Console.SetOut(output);
        Console.SetError(errors);
        int code;
        try
        {
            // Calls the assembly's Main with the storage path, so the run uses this test's
            // directory.
            code = (int)typeof(Scene).Assembly.EntryPoint.Invoke(null, new object[] { new[] { storage } });
        }
        finally
        {
            // The console streams are process-wide, so they are restored in finally to keep later
            // tests off the captured writers.
            Console.SetIn(stdin);
            Console.SetOut(stdout);
            Console.SetError(stderr);
        }

        string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        // Parses with the invariant culture so that the "." decimal in the output parses whatever
        // the machine's locale.
        float Area(int line) => float.Parse(Regex.Match(lines[line], @"area=([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        Assert.Equal(0, code);
        Assert.Equal(5, lines.Length);
        // One command raises a null-argument error, which is written to stderr; the run still
        // returns 0 and prints all 5 lines.
        Assert.Contains("Value cannot be null", errors.ToString());
        Assert.Contains("level=1 continue=False skip=False", lines[1]);
        Assert.True(Area(3) < Area(1));
    }
}
