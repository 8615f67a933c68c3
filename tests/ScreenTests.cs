/*
 * Tests of screen views: the level plate's fade, level-complete effects, safe zones on narrow
 * screens, the background gradient's size and buttons placed over world objects. Facts step time
 * and read alpha, particles, audio, transforms and anchors.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : Game
{
    [Fact]
    public void LevelPlateFadesInHoldsAndFadesOut_OrHidesOnTouch()
    {
        Play();
        LevelPlateScript plate = GameView.instance.levelPlate;
        CanvasGroup group = plate.GetComponent<CanvasGroup>();

        // Difficulty 2 selects sprites[2]; alpha is 0 at 0.45 s, 1 at 0.9 s, partly faded at 1.7
        // s, and 0 with isShowing false by 2.7 s.
        plate.Show("Level 1", 2);
        Assert.Same(plate.sprites[2], plate.difficultyImage.sprite);
        Host.Step(0.45f);
        Assert.Equal(0f, group.alpha);
        Host.Step(0.45f);
        Assert.Equal(1f, group.alpha);
        Host.Step(0.8f);
        Assert.InRange(group.alpha, 0.1f, 0.99f);
        Host.Step(1f);
        Assert.Equal(0f, group.alpha);
        Assert.False(plate.isShowing);

        plate.Show("Level 1", 0);
        Host.Step(0.9f);
        // A short drag while the plate is held hides it within 0.2 s.
        Scene.Drag(20, 60, 20, 58);
        Host.Step(0.2f);
        Assert.Equal(0f, group.alpha);
    }

    [Fact]
    public void LevelCompleteEffectsComeAfterADelay()
    {
        Play();
        LevelCompleteView view = LevelCompleteView.instance;
        // Disabled beforehand, so completing the level is what enables it again.
        view.continueButton.interactable = false;
        RestInBasket();
        Assert.True(view.levelParty.isPlaying);
        // The party sits 20 units further along z than the continue button.
        Assert.Equal(view.continueButton.transform.position + Vector3.forward * 20, view.levelParty.transform.position);
        Assert.True(view.audioSource.isPlaying && view.confettiSource.isPlaying);
        Assert.True(view.continueButton.interactable);

        AdminSettingsView.instance.UIOn = false;
        // A new, stopped particle system; with the admin UI off it is not played and no rating
        // request appears.
        view.levelParty = new GameObject().AddComponent<ParticleSystem>();
        Scene.Tap("GameManager.RestartButtonTapped");
        RestInBasket();
        Assert.False(view.levelParty.isPlaying);
        Assert.False(view.levelRatingRequest.gameObject.activeSelf);
    }

    [Fact]
    public void SafeZonesShowOnScreensNarrowerThanOneToTwo()
    {
        EditorViewScript.instance.Show();
        Assert.False(EditorViewScript.instance.safeZoneTop.activeSelf);

        // 1080 by 2340 is narrower than 1:2 (about 0.46), so both safe zones show.
        Host.SetDevice(1080, 2340, Application.platform, Application.systemLanguage, storage);
        EditorViewScript.instance.Show();
        Assert.True(EditorViewScript.instance.safeZoneTop.activeSelf && EditorViewScript.instance.safeZoneBottom.activeSelf);
    }

    [Fact]
    public void GradientFillsTheViewAtTheFarPlane()
    {
        Play();
        Transform gradient = GradientSprite.instance.transform;
        // The view height at distance 999 with a 60 degree field: 2 × 999 × tan 30° ≈ 1153.5, and
        // the width is 9/16 (0.5625) of that.
        float height = 2f * 999f * Mathf.Tan(30f * Mathf.Deg2Rad);

        Assert.Equal(999f, gradient.localPosition.z);
        Assert.Equal(height * 0.5625f, gradient.localScale.x, 2);
        Assert.Equal(height, gradient.localScale.y, 2);
    }

    [Fact]
    public void MainViewButtonsArePlacedOverWorldObjects()
    {
        // UpdateButton pins button 0 to the ball's screen point with anchors at bottom-left.
        MainView.instance.UpdateButton(Scene.ball, 0);
        RectTransform button = (RectTransform)MainView.instance.buttons[0].transform;
        Vector2 screen = Camera.main.WorldToScreenPoint(Scene.ball.transform.position);
        Assert.Equal(screen, button.anchoredPosition);
        Assert.Equal(Vector2.zero, button.anchorMax);

        MainView.instance.GetButtonPos(0);
        // GetButtonPos(0) moves it to (-35, -35) from a top-right anchor.
        Assert.Equal(new Vector2(-35, -35), button.anchoredPosition);
        Assert.Equal(Vector2.one, button.anchorMin);
        Assert.Equal(MainView.instance.buttons[0].GetComponent<Image>().color, MainView.instance.GetButtonColor(0));
    }
}
