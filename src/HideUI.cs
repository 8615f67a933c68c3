/*
 * Holds arrays of UI images and text labels, with no behaviour of its own.
 */
using UnityEngine;

public class HideUI : MonoBehaviour
{

	public UnityEngine.UI.Image[] images;
	public UnityEngine.UI.Text[] labels;
}
