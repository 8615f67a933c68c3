/*
 * Carries one public flag, inBasket, and no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class IronBallScript : MonoBehaviour
{
	public bool inBasket;
}
