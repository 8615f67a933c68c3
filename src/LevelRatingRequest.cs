/*
 * Holds inspector references to five star buttons and two sprites, plus a rating that starts at
 * zero.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

public class LevelRatingRequest : MonoBehaviour
{
	public Button star1;
	public Button star2;
	public Button star3;
	public Button star4;
	public Button star5;

	public Sprite image0;
	public Sprite image1;

	public int rating = 0;
}
