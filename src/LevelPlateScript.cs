/*
 * Shows a level plate with a label and a difficulty sprite by fading a CanvasGroup in and out.
 * Show starts ShowPlate_CR, which waits 0.5 s, fades in over 0.3 s, holds for 0.7 s of real time,
 * then fades out over 0.8 s. Hide starts HidePlate_CR for a shorter fade. Both coroutines are
 * started and stopped by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelPlateScript : MonoBehaviour
{
	public Text levelLabel;
	public Image difficultyImage;
	public Sprite[] sprites;
	[HideInInspector] public bool isShowing;
	[HideInInspector] public bool isMoving;
	CanvasGroup canvasGroup;

	const float defaultY = 110, targetY = -3f;

	void Awake() {
		canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0;
		canvasGroup.interactable = false;
	}
			
	public void Show(string levelText, int difficulty) {
		levelLabel.text = levelText;
		// difficulty is used directly as an index, so it must lie between 0 and sprites.Length -
		// 1.
		difficultyImage.sprite = sprites[difficulty];

		StopCoroutine("ShowPlate_CR");
		StopCoroutine("HidePlate_CR");
		StartCoroutine("ShowPlate_CR", targetY);

		isShowing = true;
	}

	public void Hide(float duration=0.2f) {
		// This skips when the plate is already hidden or the object is inactive, because a
		// coroutine cannot start on an inactive object.
		if(isShowing && gameObject.activeInHierarchy) {
			StopCoroutine("HidePlate_CR");
			StartCoroutine("HidePlate_CR", duration);
			isShowing = false;
		}
	}

	IEnumerator ShowPlate_CR(float toY) {
		yield return new WaitForSeconds(0.5f);

		float duration = 0.3f;
		float elapsedTime = 0;
			
		// fade in
		canvasGroup.alpha = 0;

		while(elapsedTime < duration) {
			canvasGroup.alpha = elapsedTime/duration;
			yield return new WaitForEndOfFrame();
			elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
		}
		// The loop yields before adding time, so the last alpha it sets is below 1; this line
		// makes it exactly 1.
		canvasGroup.alpha = 1;
			
		// hold
		yield return new WaitForSecondsRealtime(0.7f);

		// fade out
		elapsedTime = 0f;
		duration = 0.8f;
		// isShowing is cleared when the fade-out begins, so a Hide call from this point on does
		// nothing.
		isShowing = false;
			
		while(elapsedTime < duration) {
			canvasGroup.alpha = 1f - elapsedTime/duration;
			yield return new WaitForEndOfFrame();
			elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
		}

		isMoving = false;
		canvasGroup.alpha = 0;
	}

	IEnumerator HidePlate_CR(float duration) {
		float elapsedTime = 0f;

		while(elapsedTime < duration) {
			canvasGroup.alpha = 1f - elapsedTime/duration;
			yield return new WaitForEndOfFrame();
			elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
		}
			
		canvasGroup.alpha = 0;
		isMoving = false;
	}
}
