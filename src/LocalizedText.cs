/*
 * Holds an inspector-set key and English fallback text for a localized label.
 */
using UnityEngine;
using UnityEngine.UI; 

public class LocalizedText : MonoBehaviour {
	public string key;
	public string defaultEnglish;
}
