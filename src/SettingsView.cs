/*
 * Settings screen that holds the sound, music and vibrate switches, persisting each one to
 * PlayerPrefs and mirroring it in an icon and a localized label. The three property setters do all
 * of that work, so Start only reads the saved ints and assigns them, and the sound and music
 * setters then choose one of four mixer snapshots. Show sets the visibility of the admin and GDPR
 * buttons and the user ID label before the base view shows itself, and the tap handlers flip the
 * properties.
 */
using DigIt;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SettingsView : ViewScript
{
	public static SettingsView instance;

	public Image musicIcon;
	public Image soundIcon;
	public Image vibrateIcon;
	public Image restoreIcon;
	public GameObject adminButton;
	public GameObject gdprButton;
	public Sprite musicOnSprite;
	public Sprite musicOffSprite;
	public Sprite soundOnSprite;
	public Sprite soundOffSprite;
	public Sprite vibrateOnSprite;
	public Sprite vibrateOffSprite;
    public Text musicLabel;
    public Text soundLabel;
    public Text vibrateLabel;
    public Text restoreLabel;
    public Text versionLabel;
    public Text IDLabel;
    public AudioMixerSnapshot allOnSnapshot;
    public AudioMixerSnapshot allOffSnapshot;
    public AudioMixerSnapshot soundOffSnapshot;
    public AudioMixerSnapshot musicOffSnapshot;
    public AudioSource musicSource;
    bool _soundOn = false;
    bool _musicOn = false;
    bool _vibrateOn = false;

    public override void Awake()
	{
		// The static instance is assigned before base.Awake, so it is already set while that call
		// runs.
		instance = this;
		base.Awake();
	}

    void Start()
    {
        // Assigning through the properties rather than the fields runs every setter, which writes
        // the same value back to PlayerPrefs and calls UpdateSound twice; a missing key counts as
        // on.
        soundOn = PlayerPrefs.GetInt("soundOn", 1) == 1;
        musicOn = PlayerPrefs.GetInt("musicOn", 1) == 1;
        vibrateOn = PlayerPrefs.GetInt("vibrateOn", 1) == 1;
        versionLabel.text = BuildSettings.instance.version;
    }


    public override void Show()
	{		
		// The admin button appears for admin or analyst users and in any debug build.
		adminButton.SetActive(GameManager.instance.localDB.isAdmin || GameManager.instance.localDB.isAnalyst || Debug.isDebugBuild);		
		gdprButton.SetActive(false);
		IDLabel.text = "USER ID: " + GameManager.instance.localDB.user_id;
        base.Show();
	}




    void UpdateSound()
    {
        // The four snapshots cover the four on/off combinations, and a transition time of 0
        // switches the mix at once instead of blending.
        if (musicOn)
        {
            if (soundOn)
                allOnSnapshot.TransitionTo(0f);
            else
                soundOffSnapshot.TransitionTo(0f);
        }
        else
        {
            if (soundOn)
                musicOffSnapshot.TransitionTo(0f);
            else
                allOffSnapshot.TransitionTo(0f);
        }
    }

    public bool soundOn
    {
        get
        {
            return _soundOn;
        }

        set
        {
            _soundOn = value;
            // Saving on every change means the choice survives restarts without a separate save
            // step.
            PlayerPrefs.SetInt("soundOn", value?1:0);
            soundIcon.sprite = value ? soundOnSprite : soundOffSprite;
            string s = value ? "SOUND ON" : "SOUND OFF";
            // The same English string serves as both the lookup key and the fallback text.
            soundLabel.text = LocalizationManager.GetLocalizedValue(s, s);
            UpdateSound();
        }
    }




    public bool musicOn
    {
        get
        {
            return _musicOn;
        }

        set
        {
            _musicOn = value;
            PlayerPrefs.SetInt("musicOn", value ? 1 : 0);
            musicIcon.sprite = value ? musicOnSprite : musicOffSprite;
            string s = value ? "MUSIC ON" : "MUSIC OFF";
            musicLabel.text = LocalizationManager.GetLocalizedValue(s, s);
            UpdateSound();
        }
    }



    public bool vibrateOn
    {
        get
        {
            return _vibrateOn;
        }

        set
        {
            _vibrateOn = value;
            PlayerPrefs.SetInt("vibrateOn", value ? 1 : 0);
            // Vibration has no mixer snapshot, so unlike the other two setters this one does not
            // call UpdateSound.
            vibrateIcon.sprite = value ? vibrateOnSprite : vibrateOffSprite;
            string s = value ? "VIBRATE ON" : "VIBRATE OFF";
            vibrateLabel.text = LocalizationManager.GetLocalizedValue(s, s);
        }
    }



    public void SoundButtonTapped()
    {
        soundOn = !soundOn;
    }

    public void MusicButtonTapped()
    {
        // The musicOn setter only changes the mixer snapshot; the AudioSource is started or
        // stopped only here, so restoring the flag in Start does neither.
        musicOn = !musicOn;
        if (musicOn)
        {
            musicSource.Play();
        }
        else
        {
            musicSource.Stop();
        }
    }

    public void VibrateButtonTapped()
    {
        vibrateOn = !vibrateOn;
    }


    public void GDPRButtonTapped()
    {
    }

    public void AdminButtonTapped()
    {
        // Opens the admin settings view through its static instance.
        AdminSettingsView.instance.Show();
    }


}
