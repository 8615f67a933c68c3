/*
 * A main-menu view that publishes itself as MainView.instance and shows itself on Start.
 * GetButtonPos pins a button near the top-right corner and returns its world position.
 * UpdateButton and the two logo methods place UI elements over a world object. They project its
 * position to screen pixels, divide by the canvas scale factor and copy its rotation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainView : ViewScript {
	public static MainView instance;
	public List<Button> buttons;
	public GameObject logo_dig;
	public GameObject logo_it;
	float scaleFactor;

	public override void Awake() {
		// instance is set before base.Awake, so it is already available to anything that base call
		// triggers.
		instance = this;
		
		base.Awake();
	}

	void Start () {
		Show();
	}

	public Vector3 GetButtonPos(int index) {


		var rect = buttons[index].GetComponent<RectTransform>();
		rect.anchorMin = Vector2.one;
		rect.anchorMax = Vector2.one;

		// With both anchors at (1, 1), this puts the button 35 canvas units left of and below the
		// top-right corner.
		rect.anchoredPosition = Vector2.one*-35;
		return buttons[index].transform.position;
	}
	public void UpdateButton(GameObject gameObj, int index) {
		Button button = buttons[index];
		float scaleFactor = UIManager.instance.GetComponent<Canvas>().scaleFactor;

		var rect = button.transform.GetComponent<RectTransform>();

		var t = gameObj.transform.position;
		// Setting z to 0 projects the point on the z = 0 plane rather than at the object's own
		// depth.
		t.z = 0;


		Vector2 screenPos = Camera.main.WorldToScreenPoint(t);
		// Dividing screen pixels by the scale factor gives canvas units; for example, screen (540,
		// 960) at scale 2 becomes (270, 480), measured from the zero anchors set below.
		rect.anchoredPosition = screenPos / scaleFactor;

		rect.eulerAngles = gameObj.transform.eulerAngles;

		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.zero; 
	}

	public Color GetButtonColor(int index) {
		var img = buttons[index].GetComponent<Image>();
		return img.color;
	}

	public void UpdateLogoDig(GameObject gameObj) {

		float scaleFactor = UIManager.instance.GetComponent<Canvas>().scaleFactor;
		var rect = this.logo_dig.transform.GetComponent<RectTransform>();

		var t = gameObj.transform.position;
		t.z = 0;

		Vector2 screenPos = Camera.main.WorldToScreenPoint(t);

		rect.anchoredPosition = new Vector2(screenPos.x, screenPos.y) / scaleFactor;

		rect.eulerAngles = gameObj.transform.eulerAngles;
	}

	public void UpdateLogoIt(GameObject gameObj) {

		float scaleFactor = UIManager.instance.GetComponent<Canvas>().scaleFactor;
		var rect = this.logo_it.transform.GetComponent<RectTransform>();

		var t = gameObj.transform.position;
		t.z = 0;

		Vector2 screenPos = Camera.main.WorldToScreenPoint(t);

		rect.anchoredPosition = new Vector2(screenPos.x, screenPos.y) / scaleFactor;

		rect.eulerAngles = gameObj.transform.eulerAngles;
	}
}
