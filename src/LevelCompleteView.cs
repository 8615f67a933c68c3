/*
 * Shows the level-complete screen and picks between a stage unlock and a continue button. It then
 * plays confetti, sound and music after a delay. Show configures the panels and starts
 * DelayedShow, and Hide stops that coroutine. These choices depend on AdminSettingsView.UIOn and
 * on the sound and music flags in SettingsView.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelCompleteView : ViewScript
{

	public static LevelCompleteView instance;

    public Button continueButton;
    public GameObject stageObject;
    public Text stageTitle;
    public Text stageText;
    public Image stageImage;
    public Image topImage;
    public ParticleSystem levelParty;
    public LevelRatingRequest levelRatingRequest;
    [HideInInspector]
    public bool crossPromoEnabled = true;

    public AudioSource audioSource;
    public AudioSource musicSource;
    public AudioSource confettiSource;

    public override void Awake()
    {
        instance = this;

        base.Awake();
    }

    public void Show(int level_id, int nextStageIndex, int solvedLevels)
	{
        if (AdminSettingsView.instance.UIOn)
        {
            // A positive nextStageIndex means a new stage opens: the continue button hides and
            // StageView unlocks that stage.
            if (nextStageIndex > 0) {
                continueButton.gameObject.SetActive(false);

                StageView.instance.Unlock(nextStageIndex);
            } else {
                stageObject.SetActive(false);
                // Otherwise continue is offered only when the stage holds a next level, found as
                // an id above 0.
                continueButton.gameObject.SetActive(DigIt.GameManager.instance.localDB.FindNextLevelIDInStage(level_id, true) > 0);
            }

            // The rating request stays hidden until at least five levels are solved.
            if (solvedLevels < 5) {
                levelRatingRequest.gameObject.SetActive(false);
            }           
        }else{
            levelRatingRequest.gameObject.SetActive(false);
        }

        StartCoroutine("DelayedShow");
    }

    IEnumerator DelayedShow() {
        
        yield return new WaitForSeconds(0.8f);

        if (AdminSettingsView.instance.UIOn)
        {
            // The confetti is placed 20 units along world z from the continue button.
            levelParty.transform.position = continueButton.transform.position + Vector3.forward * 20;
            levelParty.Play();
            confettiSource.Play();
        }

        yield return new WaitForSeconds(0.2f);

        if (SettingsView.instance.soundOn) {
            audioSource.Play();
        }

        if (SettingsView.instance.musicOn) {
            musicSource.Play();
        }

        // The continue button becomes interactable only here, about one second after Show.
        continueButton.interactable = true;
    }

    public override void Hide()
	{
        // Stopping DelayedShow keeps confetti, sounds and the button from firing after the view is
        // hidden.
        StopCoroutine("DelayedShow");
        base.Hide();
	}
}
