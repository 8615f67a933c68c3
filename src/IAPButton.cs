/*
 * Holds amount and price labels and a spinner object for a purchase button, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPButton : MonoBehaviour
{

	public Text amountlabel;
	public Text pricelabel;

	public GameObject spinner;
}
