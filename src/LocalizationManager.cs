/*
 * The first LocalizationManager to wake becomes the static instance, and Start maps the system
 * language to a two-letter code, with "en" as the default. GetLocalizedValue returns "" for an
 * empty key. Otherwise it returns the English default, or the key wrapped in "!" when no default
 * is given, whatever the language. RestartAppWithLanguage only writes player prefs.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Security.Cryptography;

public class LocalizationManager : MonoBehaviour
{

	public static LocalizationManager instance;

	[HideInInspector]
	public string language;

	void Awake() {
		// A later instance leaves the first one in place but is not destroyed.
		if(instance != null) {
			return;
		}
		instance = this;
	}
	void Start() {
		language = "en";
		switch(Application.systemLanguage) {
		case SystemLanguage.Chinese: 	language = "zh";break;
		case SystemLanguage.English: 	language = "en";break;
		case SystemLanguage.French: 	language = "fr";break;
		case SystemLanguage.German: 	language = "de";break;
		case SystemLanguage.Italian: 	language = "it";break;
		case SystemLanguage.Japanese: 	language = "ja";break;
		case SystemLanguage.Korean: 	language = "ko";break;
		case SystemLanguage.Portuguese: language = "pt";break;
		case SystemLanguage.Russian: 	language = "ru";break;
		case SystemLanguage.Spanish: 	language = "es";break;
		case SystemLanguage.Swedish: 	language = "sv";break;
		}
	}

	public void SyncLocalization(string last_sync) {
	}

	public static string GetLocalizedValue(string key, string defaultEnglish = null) {
		if(key == "") {
			Debug.Log ("LocalizationManager GetLocalizedValue empty key");
			return "";
		}

		// This needs an instance whose Awake has run; otherwise it throws a
		// NullReferenceException.
		string language = LocalizationManager.instance.language;
		if (defaultEnglish == null) {
			// For example, key "play" with no default returns "!play!", which makes missing text
			// easy to spot.
			defaultEnglish = "!" + key + "!";
		}
		if (defaultEnglish != null && language != "en") {
			return defaultEnglish;
		}
		return defaultEnglish;
	}

	public void RestartAppWithLanguage(string language) {
		PlayerPrefs.SetInt ("GDPR", 0);
		// "language_test" for debug on Editor...
		PlayerPrefs.SetString ("language_test", language);
	}
}
