/*
 * Bursts a ring of StarParticle copies around a target rect. OnEnable can first move the emitter
 * onto the game view at the on-screen spot matching its world position, and can then play the
 * burst.
 */
using UnityEngine;
using DigIt;

public class StarParty : MonoBehaviour
{
	public int amount = 20;
	public float maxSpeed = 1f;
	public Transform particlePrefab;
	public RectTransform rectTRN;
	public RectTransform partyTRN;
	float size = 1;
	public bool playOnEnable;
	public bool moveOnEnable;

	private void OnEnable()
	{
		if (moveOnEnable)
		{
			RectTransform gameViewTR = GameView.instance.transform as RectTransform;
			RectTransform canvasTRN = UIManager.instance.canvasTransform;

			transform.SetParent(gameViewTR);
			transform.localScale = Vector3.one;

			// Viewport coordinates minus the canvas pivot, times the canvas size, give an anchored
			// position. Viewport (0.75, 0.5) with pivot (0.5, 0.5) on a 1920x1080 canvas gives
			// (480, 0); z = -1 puts it in front.
			Vector3 pos2 = (Vector2)Camera.main.WorldToViewportPoint(transform.position) - canvasTRN.pivot;

			pos2.x *= canvasTRN.sizeDelta.x; pos2.y *= canvasTRN.sizeDelta.y; pos2.z = -1f;

			rectTRN.anchoredPosition3D = pos2;
		}

		if (playOnEnable)
			Show();
	}

	void Start()
	{
	}

	public void Show(float size)
	{
		transform.localScale = Vector3.one * size;
		// The stored size also multiplies maxSpeed for this burst and every later Show() call.
		this.size = size;
		Show();
	}

	public void Show()
	{
		if (GameManager.instance == null) return;

		float scale = UIManager.instance.canvasTransform.localScale.x;

		for (int i = 0; i < amount; i++)
		{
			// Each particle is parented to this emitter, but Init places it on the border of
			// partyTRN.
			RectTransform newParticle = Instantiate(particlePrefab) as RectTransform;

			newParticle.SetParent(transform);
			newParticle.gameObject.SetActive(true);
			newParticle.localScale = Vector3.one;
			newParticle.GetComponent<StarParticle>().Init(partyTRN, i, amount, scale, maxSpeed * size);
		}
	}

}
