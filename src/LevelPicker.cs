/*
 * Holds a slider and two text labels, one of them for a version, with no behaviour.
 */
using DigIt;
using UnityEngine;

public class LevelPicker : MonoBehaviour
{
	public UnityEngine.UI.Slider slider;
	public UnityEngine.UI.Text label;
	public UnityEngine.UI.Text versionLabel;
}
