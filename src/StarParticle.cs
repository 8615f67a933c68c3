/*
 * Spawns a star that starts on the border of a rect, flies outward under gravity in unscaled time,
 * stretches a tail along its motion, shrinks away and then destroys itself. Init must be called
 * once after spawning; it sets the start point, the velocity and the speed, and then starts the
 * shrink coroutine, which reads that speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarParticle : MonoBehaviour
{
	public Vector3 pos;
	public Vector3 move;

	public Vector3 tailScale;

	public RectTransform rectTRN;
	public Transform star;
	public Transform tail;

	float scale;
	float speed;
	public bool onlyUp;
	/// <summary>
	/// scale multiplies the rect's size when placing the star and the velocity in Update. It should
	/// match the canvas scale so that motion tracks the on-screen size.
	/// </summary>
	public void Init(RectTransform rectTransform, int index, int amount, float scale, float maxSpeed)
	{
		this.scale = scale;
		pos = rectTransform.position;
		// Particles are spread evenly along the perimeter by index, with up to 0.1 random jitter that
		// wraps past the end back onto the top edge.
		float x = 1f * index / amount;
		float perimeter = (rectTransform.rect.height + rectTransform.rect.width) * 2;
		float r1 = rectTransform.rect.width / perimeter;
		float r2 = rectTransform.rect.height / perimeter;
		float r = (x + Random.value * 0.1f) % 1f;
		// The perimeter is walked clockwise: top edge left to right, right edge downward, bottom
		// edge right to left, left edge upward. For a 200x100 rect the perimeter is 600, r1 is 1/3
		// and r2 is 1/6, so r = 0.4 lands 40% of the way down the right edge.
		if (r <= r1)
		{
			pos = GetPos(rectTransform.position + Vector3.right * -0.5f * rectTransform.rect.width * scale + Vector3.up * 0.5f * rectTransform.rect.height * scale,
						 rectTransform.position + Vector3.right * 0.5f * rectTransform.rect.width * scale + Vector3.up * 0.5f * rectTransform.rect.height * scale, 0f, r1, r);
		}
		else if (r <= r1 + r2)
		{
			pos = GetPos(rectTransform.position + Vector3.right * 0.5f * rectTransform.rect.width * scale + Vector3.up * 0.5f * rectTransform.rect.height * scale,
						 rectTransform.position + Vector3.right * 0.5f * rectTransform.rect.width * scale + Vector3.up * -0.5f * rectTransform.rect.height * scale, r1, r1 + r2, r);
		}
		else if (r <= r1 + r2 + r1)
		{
			pos = GetPos(rectTransform.position + Vector3.right * 0.5f * rectTransform.rect.width * scale + Vector3.up * -0.5f * rectTransform.rect.height * scale,
						 rectTransform.position + Vector3.right * -0.5f * rectTransform.rect.width * scale + Vector3.up * -0.5f * rectTransform.rect.height * scale, r1 + r2, r1 + r2 + r1, r);
		}
		else
		{
			pos = GetPos(rectTransform.position + Vector3.right * -0.5f * rectTransform.rect.width * scale + Vector3.up * -0.5f * rectTransform.rect.height * scale,
						 rectTransform.position + Vector3.right * -0.5f * rectTransform.rect.width * scale + Vector3.up * 0.5f * rectTransform.rect.height * scale, r1 + r2 + r1, 1, r);
		}

		// Launch direction points from the rect centre out through the border point, so stars
		// burst away from the middle.
		move = pos - rectTransform.position;
		move *= Random.Range(0.5f, 1f);

		// For a 200x100 rect the ratio is 2, so the sideways push is halved before normalizing and
		// wide rects don't fling stars mostly sideways.
		float ratio = rectTransform.rect.width / rectTransform.rect.height;
		if (ratio > 0)
			move.x /= ratio;
		else
			move.y /= ratio;

		if (onlyUp)
			move.y = Mathf.Abs(move.y);

		speed = Random.Range(maxSpeed * 0.25f, maxSpeed);
		// Only the direction survives normalizing, so the final speed is speed*300 whatever the
		// rect size.
		move = move.normalized * speed * 300;
		if (tail != null)
			tailScale = tail.localScale;

		star.localScale = Vector3.one * Random.Range(0.5f, 1.5f);

		StartCoroutine("Count_CR");
	}
	void Update()
	{
		// Gravity of 400 per second and the motion both use unscaled time, so the effect keeps
		// running while the game is paused with timeScale at 0.
		move += Vector3.down * 400 * Time.unscaledDeltaTime;
		pos += move * scale * Time.unscaledDeltaTime;

		rectTRN.position = pos;

		if (tail != null)
		{
			// The tail lengthens with speed, one unit of scale per 150 of velocity, and turns to
			// face the current direction of travel.
			tailScale.y = move.magnitude / 150f;
			tail.localScale = tailScale;
			tail.eulerAngles = Vector3.forward * RSMath.GetAngle(move.x, -move.y, true);
		}
	}

	/// <summary>
	/// Linearly maps p from the range p1..p2 onto the segment pos1..pos2; p at p1 gives pos1 and p
	/// at p2 gives pos2.
	/// </summary>
	Vector3 GetPos(Vector3 pos1, Vector3 pos2, float p1, float p2, float p)
	{
		float r = (p - p1) / (p2 - p1); Vector3 dir = (pos2 - pos1); return pos1 + dir * r;
	}

	IEnumerator Count_CR()
	{
		// Lifetime is 3*speed seconds, so faster stars also live longer before shrinking from 1 to
		// 0.001 and being destroyed.
		float duration = 3f * speed;
		float elapsedTime = 0;
		float startSize = 1;
		float endSize = 0.001f;
		while (elapsedTime < duration)
		{
			float size = RSLerp.EaseInOutCubic(startSize, endSize, elapsedTime, duration);

			transform.localScale = Vector3.one * size;

			yield return new WaitForEndOfFrame();
			elapsedTime = Mathf.Min(duration, elapsedTime + Time.unscaledDeltaTime);
		}

		Destroy(gameObject);
	}



}
