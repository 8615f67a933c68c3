/*
 * A view whose only own field is the IAPButton set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAdsPopup : ViewScript
{
	public IAPButton noAdsButton;
}
