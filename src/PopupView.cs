/*
 * Drives a reusable dialog. Setup fills in the title, body, labels and illustration, picks either
 * a single OK button or an accept/decline pair, stores the callbacks and shows the view. Each
 * button handler runs its stored callback and then hides the view. Showing a popup also hides the
 * banner ad.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupView : ViewScript
{
    public static PopupView instance;
    
    public Text title;
    public Text body;
    public Button okButton;
    public Button acceptButton;
    public Button declineButton;
    public Text okButtonText;
    public Text acceptButtonLabel;
    public Text declineButtonLabel;
    public Image illustrationImage;

    private Action acceptAction;
    private Action declineAction;
    
    override public void Awake()
    {
        // The last PopupView to wake becomes the shared instance.
        instance = this;
        base.Awake();
    }

    public void Setup(
        string titleText,
        string bodyText,
        string acceptText,
        string declineText,
        Action acceptAction,
        Action declineAction,
        string illustrationName)
    {
        title.text = titleText;
        body.text = bodyText;
        // The OK and accept labels get the same text, so it shows whichever layout is chosen.
        okButtonText.text = acceptText;
        acceptButtonLabel.text = acceptText;
        // Resources.Load returns null when no sprite exists at that path, which leaves the image
        // without a sprite.
        illustrationImage.sprite = Resources.Load<Sprite>("Illustrations/" + illustrationName);
        this.acceptAction = acceptAction;
        // A null declineText selects the single-OK layout.
        if (declineText != null)
        {
            this.declineButtonLabel.text = declineText;
            this.declineAction = declineAction;
            declineButton.gameObject.SetActive(true);
            acceptButton.gameObject.SetActive(true);
            okButton.gameObject.SetActive(false);
        }
        else
        {
            declineButton.gameObject.SetActive(false);
            acceptButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(true);
        }
        
        this.Show();
        DigIt.GameManager.instance.HideBannerAd();
    }

    public void OKButtonTapped()
    {
        // The callback runs before Hide, and a null callback only hides the popup.
        this.acceptAction?.Invoke();
        this.Hide();
    }

    public void CancelButtonTapped()
    {
        this.declineAction?.Invoke();
        this.Hide();
    }
}
