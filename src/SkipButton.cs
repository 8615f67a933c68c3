/*
 * Slides a button between an anchored y of 70, used when hidden, and −35, used when shown, with a
 * one-second ease-in-out-cubic coroutine, and can shrink the button sideways while fading its
 * label and tip image. Coroutines are started and stopped by method name, so each new request
 * cancels the one already running. isShowing records the requested state, moving blocks Hide
 * during a slide, and shrink stops the shrink from restarting until ResetButton clears it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


using DigIt;

public class SkipButton : MonoBehaviour, IDragHandler
{
    public RectTransform trn;
    public RectTransform buttonTRN;
    public Animator anim;
    public Image tipImage;
    bool moving = false;
    bool shrink = false;
    public UnityEngine.UI.Text label;

    [HideInInspector]
    public bool isShowing;

    void Awake()
    {
        // The button starts at the hidden position, so the first Show slides in from there.
        Vector2 pos = trn.anchoredPosition;
        pos.y = 70;
        trn.anchoredPosition = pos;

    }

    public void OnDrag(PointerEventData data)
    {
    }

    public void Bounce()
    {
        anim.Play("Bounce");
    }


    public void Show()
    {
        Debug.Log("SkipButton:Show");
        // StartCoroutine cannot run on an inactive object, so Show does nothing in that case; a
        // repeat call while already showing is also ignored.
        if (isShowing || !gameObject.activeInHierarchy)
        {
            return;
        }

        label.text = LocalizationManager.GetLocalizedValue("Skip.button", "Skip?");
        label.text = LocalizationManager.GetLocalizedValue("Solution.button", "Free Solution");
        // Any shrink in progress is cancelled and its anchor and alpha are restored before the
        // slide, so the button reappears at full width.
        StopCoroutine("Shrink_CR");
        ResetButton();
        StopCoroutine("MoveSkipButton_CR");
        // Starting the coroutine by name is what lets the StopCoroutine(string) calls here and in
        // Hide cancel it.
        StartCoroutine("MoveSkipButton_CR", true);
        isShowing = true;
    }

    public void Hide()
    {
        // Calls made during a slide are dropped, including a Hide that arrives while the button is
        // still sliding in.
        if (moving || !isShowing || !gameObject.activeInHierarchy)
        {
            return;
        }
        StopCoroutine("MoveSkipButton_CR");
        StartCoroutine("MoveSkipButton_CR", false);
        isShowing = false;
    }

    public void HideNow()
    {
        // Snaps to the hidden y without animation and cancels any slide in progress.
        StopCoroutine("MoveSkipButton_CR");
        Vector2 pos = trn.anchoredPosition;
        pos.y = 70;
        trn.anchoredPosition = pos;
        isShowing = false;
    }


    public void Shrink()
    {
        // The shrink runs only once until ResetButton clears the flag, so repeated calls don't
        // restart it.
        if (!shrink)
        {
            StopCoroutine("Shrink_CR");
            StartCoroutine("Shrink_CR");
        }
    }



    IEnumerator MoveSkipButton_CR(bool show)
    {
        float targetY = show?(-35):70;
        moving = true;

        float duration = 1;
        float elapsedTime = 0;
        Vector2 pos = trn.anchoredPosition;
        float startY = pos.y;

        while (elapsedTime < duration)
        {
            pos.y = RSLerp.EaseInOutCubic(startY, targetY, elapsedTime, duration);
            trn.anchoredPosition = pos;

            yield return new WaitForEndOfFrame();
            // Clamping stops elapsedTime at duration, which ends the loop; the exact target is
            // written below because the last eased step falls short of it.
            elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
        }

        pos.y = targetY;
        trn.anchoredPosition = pos;

        moving = false;
        // The shrink is undone only after hiding, so the button is full size for the next Show.
        if (!show)
            ResetButton();
    }

    void ResetButton()
    {
        // ResetButton puts anchorMin.x back to 0 and makes the label and tip opaque; clearing
        // shrink lets Shrink run again.
        Vector2 min = buttonTRN.anchorMin;
        min.x = 0;
        buttonTRN.anchorMin = min;

        Color col = label.color;
        col.a = 1;
        label.color = col;

        Color col2 = tipImage.color;
        col2.a = 1;
        tipImage.color = col2;

        shrink = false;
    }


    IEnumerator Shrink_CR()
    {
        shrink = true;
        float duration = 1;
        float elapsedTime = 0;
        Rect r = buttonTRN.rect;
        float startWidth = r.width;
        float startHeight = r.height;
        Vector2 min = buttonTRN.anchorMin;
        while (elapsedTime < duration)
        {
            // anchorMin.x eases from 0 to 1 − height/width; for example, a 300×60 rect ends with
            // the left anchor at 1 − 0.2 = 0.8.
            min.x = 1 - RSLerp.EaseInOutCubic(1, startHeight / startWidth, elapsedTime, duration);
            buttonTRN.anchorMin = min;

            // The fade curve is given half of the duration, while the width curve uses all of it.
            float alpha = RSLerp.EaseInOutCubic(1, 0, elapsedTime, duration * 0.5f);
            Color col = label.color;
            col.a = alpha;
            label.color = col;

            Color col2 = tipImage.color;
            col2.a = alpha;
            tipImage.color = col2;

            yield return new WaitForEndOfFrame();
            elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
        }
        // Writes the end anchor exactly, since the last eased step stops short of it.
        min.x = 1 - startHeight / startWidth;
        buttonTRN.anchorMin = min;

        moving = false;
    }


}
