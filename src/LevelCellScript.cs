/*
 * Extends the level cell with colours and staggered scale animations. UpdateCell picks a sprite
 * and a button colour from unlocked, solved and whether the cell is the player's current level,
 * without scrolling. Hide and Show stop both animation coroutines and start one, delayed by the
 * cell's index. HideNow and ShowNow set the scale at once. Unlike the base class, a tap with left
 * Alt held does nothing.
 */
using System.Collections;
using DigIt;
using UnityEngine;
using UnityEngine.UI;

public class LevelCellScript : LevelCellButtonScript
{
	public Color normalColor;
	public Color solvedColor;
    public Color skippedColor;
	public Color lockedColor;
    public Color currentColor;

	public override void Setup(int level_id, string title, bool unlocked, bool solved)
	{
		this.level_id = level_id;

		levelLabel.text = title;

		UpdateCell(unlocked, solved);
	}

	public override void UpdateCell(bool unlocked, bool solved)
	{
		this.unlocked = unlocked;
		this.solved = solved;

		// The title is hidden on locked cells.
		levelLabel.gameObject.SetActive(unlocked);

		// Locked and solved cells leave currentImage as it was.
		if(!unlocked) {
			statusImage.sprite = lockSprite;

			buttonImage.color = lockedColor;
		} else {
			if(solved) {
				statusImage.sprite = checkSprite;

				buttonImage.color = solvedColor;
			} else {
				statusImage.sprite = playSprite;

                // Only an unlocked, unsolved cell can show the current marker and currentColor;
                // other unlocked, unsolved cells get skippedColor.
                if(GameManager.instance.playerData.level_id == level_id) {
                    currentImage.gameObject.SetActive(true);
                    buttonImage.color = currentColor;         
                } else {
                    currentImage.gameObject.SetActive(false);
                    buttonImage.color = skippedColor;
                }
			}
		}
	}

    public override void LevelCellButtonTapped() {
        Debug.Log("LevelCellButtonTapped level_id:"+ level_id);

        if (!Input.GetKey(KeyCode.LeftAlt))
        {
            if(unlocked) {
                UIManager.instance.LevelCellTapped(this);
            } else {
                Debug.Log("Level was locked, hold down ALT to unlock it");
            }            
        }
    }

	public void Hide(int waitIndex)
	{
		// Stopping both coroutines first keeps a hide and a show from running together on one
		// cell.
		StopCoroutine("Hide_CR");
		StopCoroutine("Show_CR");
		// Each index adds 0.02 s of delay, so cell 10 starts 0.2 s after cell 0; the coroutine is
		// started by name so StopCoroutine can find it.
		StartCoroutine("Hide_CR", waitIndex * 0.02f);

        currentImage.gameObject.SetActive(false);
    }

    public void HideNow()
    {
        transform.localScale = Vector3.one * 0.0001f;

        currentImage.gameObject.SetActive(false);
    }

    public void ShowNow()
    {
        transform.localScale = Vector3.one;

        currentImage.gameObject.SetActive(GameManager.instance.playerData.level_id == level_id);
    }

    public void Show(int waitIndex)
	{
		StopCoroutine("Hide_CR");
		StopCoroutine("Show_CR");
		StartCoroutine("Show_CR", waitIndex * 0.02f);

        currentImage.gameObject.SetActive(GameManager.instance.playerData.level_id == level_id);
    }

	IEnumerator Hide_CR(float wait)
	{
		float duration = 0.25f;
		float elapsedTime = 0;
		// Starting from the current scale lets an interrupted show shrink smoothly from where it
		// stopped.
		float startSize = transform.localScale.x;
		float endSize = 0.0001f;

		yield return new WaitForSeconds(wait);

		// Start Animation
		while (elapsedTime < duration)
		{
			float size = RSLerp.EaseInOutCubic(startSize, endSize, elapsedTime, duration);
			transform.localScale = Vector3.one * size;

			yield return new WaitForEndOfFrame();

			elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
		}

		// Setting the end size exactly covers a last eased step that falls short of it.
		transform.localScale = Vector3.one * endSize;
	}

	IEnumerator Show_CR(float wait)
    {
        
		// Showing takes 0.5 s, twice as long as hiding.
		float duration = 0.5f;
		float elapsedTime = 0;
		float startSize = transform.localScale.x;
		float endSize = 1;

		yield return new WaitForSeconds(wait);

		// Start Animation
		while (elapsedTime < duration)
		{
			float size = RSLerp.EaseInOutCubic(startSize, endSize, elapsedTime, duration);
			transform.localScale = Vector3.one * size;

			yield return new WaitForEndOfFrame();

			elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
		}

		transform.localScale = Vector3.one * endSize;
	}
}
