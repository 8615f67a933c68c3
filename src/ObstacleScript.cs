/*
 * Drives one physics obstacle in play. Setup must run first: it stores the obstacle description
 * and index and caches the Rigidbody2D, and later methods rely on that cached body. Collision
 * callbacks pick impact clips and rolling loops by the other collider's tag and fade the loop when
 * contact ends. Bomb blasts and tilt push the body, and Pause and Resume freeze and restore its
 * motion. RecordChanges writes moved positions into playback frames keyed by index, and Playback
 * reads them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using DigIt;

public class ObstacleScript : MonoBehaviour
{
	// Audio Start
	public AudioSource audioSource;
	public AudioClip[] sandClips;
	public AudioClip[] woodClips;
	public AudioClip[] wallClips;
	public AudioClip[] bombClips;
	/// <summary>
	/// The clip set used for the last impact, used to tell whether a playing sound came from a
	/// different surface.
	/// </summary>
	AudioClip[] audioClips;
	public AudioSource rollSource;
	public AudioClip sandLoop;
	public AudioClip wallLoop;
	public AudioClip woodLoop;
	// Audio End

	Rigidbody2D rigidBody;
	[HideInInspector]
	public Obstacle obstacle;
	[HideInInspector]
	public bool paused;
	public Vector2 savedVelocity;
	public float savedAngularVelocity;
	public int index;

	public Vector3 lastPos;
	public Vector3 startPos;

	void OnCollisionEnter2D(Collision2D collision) {
		// Audio Start
		if(audioSource == null || !SettingsView.instance.soundOn || 
		   collision.relativeVelocity.magnitude < 1) {
			// Impacts with a relative speed below 1 make no sound.
			return;
		}
		AudioClip[] arr = new AudioClip[0];
		if(collision.collider.tag == "sand") {
			arr = sandClips;
		}
		if(collision.collider.tag == "soil") {
			arr = sandClips;
		}
		if(collision.collider.tag == "wood") {
			arr = woodClips;
		}
		if(collision.collider.tag == "wall") {
			arr = wallClips;
		}
		if(collision.collider.tag == "stone") {
			arr = wallClips;
		}
		// Unknown tags leave the set empty. A sound still playing from another surface's set is
		// not cut off, but one from the same set is replaced.
		if(arr.Length == 0 || (audioSource.isPlaying && audioClips != arr)) {
			return;
		}
		audioClips = arr;
		AudioClip clip = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
		// The clip is re-rolled so the same clip does not play twice in a row, unless the set has
		// only one clip.
		while(clip == audioSource.clip && audioClips.Length > 1) {
			clip = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
		}
		audioSource.clip = clip;
		// For example, a relative speed of 25 gives a volume of 0.5.
		audioSource.volume = collision.relativeVelocity.magnitude * 0.02f;
		audioSource.Play();
		// Audio End
	}

	void OnCollisionStay2D(Collision2D collision) {
		// Audio Start
		if(rollSource == null || !SettingsView.instance.soundOn) {
			return;
		}
		AudioClip clip = null;
		if(collision.collider.tag == "wall") {
			clip = wallLoop;
		}
		if(collision.collider.tag == "stone") {
			clip = wallLoop;
		}
		if(collision.collider.tag == "sand") {
			clip = sandLoop;
		}
		if(collision.collider.tag == "soil") {
			clip = sandLoop;
		}
		if(collision.collider.tag == "wood") {
			clip = woodLoop;
		}

		// Ongoing contact cancels any fade started when an earlier contact ended.
		StopCoroutine("FadeRoll");
		// The loop restarts only when the surface's loop differs; an untagged surface sets a null
		// clip.
		if(clip != rollSource.clip) {
			rollSource.clip = clip;
			rollSource.Play();
		}
		// The volume follows this body's speed: a speed of 10 gives 0.5, and from 20 upward it is
		// capped at 1. This needs Setup to have cached rigidBody.
		rollSource.volume = Mathf.Clamp01(rigidBody.velocity.magnitude * 0.05f);
		// Audio End
	}

	void OnCollisionExit2D(Collision2D collision) {
		// Audio Start
		if(rollSource == null) {
			return;
		}
		AudioClip clip = null;
		if(collision.collider.tag == "wall") {
			clip = wallLoop;
		}
		if(collision.collider.tag == "stone") {
			clip = wallLoop;
		}
		if(collision.collider.tag == "sand") {
			clip = sandLoop;
		}
		if(collision.collider.tag == "soil") {
			clip = sandLoop;
		}
		if(collision.collider.tag == "wood") {
			clip = woodLoop;
		}
		// The fade runs only when the surface being left owns the loop now playing, so leaving
		// another surface does not mute the current one.
		if(clip != rollSource.clip) {
			return;
		}
		StartCoroutine("FadeRoll");
		// Audio End
	}

	IEnumerator FadeRoll() {
		float duration = 0.2f;
		float elapsedTime = 0;
		float startVolume = rollSource.volume;
		while(elapsedTime < duration) {
			rollSource.volume = RSLerp.EaseInCubic(startVolume, 0, elapsedTime, duration);
			yield return new WaitForEndOfFrame();
			// Advances by the unscaled frame time, so time scale does not slow the fade.
			elapsedTime = Mathf.Min(duration, elapsedTime + Time.unscaledDeltaTime);
		}
		rollSource.volume = 0;
	}

	public virtual void Setup(Obstacle obstacle, int index) {
		this.obstacle = obstacle;
		this.index = index;

		if(rollSource != null) {
			rollSource.volume = 0;
		}

		rigidBody = GetComponent<Rigidbody2D>();
	}

	public void BombDidExplode(BombScript bomb) {
        // The exploding bomb does not push itself.
        if(bomb == this) {
			return;
		}
		Vector3 diff = transform.position - bomb.transform.position;
		float distance = diff.magnitude;
		// Distance is floored at 6 × bomb.scale so the impulse stays finite. At scale 1, an
		// obstacle 2 units away counts as 6 away and gets bombForce / 6 along the direction away
		// from the bomb.
		if(distance < 6 * bomb.scale) {
			distance = 6 * bomb.scale;
		}
		if(obstacle.type == LevelData.ObstacleType.Bomb) {
			// Other bombs get half the push.
			distance *= 2;
		}
		if(rigidBody != null) {
			rigidBody.AddForce(
				GameGlobals.bombForce * bomb.scale * diff.normalized / distance, ForceMode2D.Impulse);
		}
	}

	public void DidTilt(Vector3 tilt) {
		if(rigidBody != null) {
			// Vertical tilt is weighted 1.2 times more than horizontal tilt.
			tilt.y *= 1.2f;
			rigidBody.AddForce(GameGlobals.tiltForce * tilt);
		}
	}

	public virtual void Pause() {
		// The paused guard stops a second Pause from overwriting the saved velocities with zero.
		if(rigidBody == null || paused) {
			return;
		}
		savedVelocity = rigidBody.velocity;
		savedAngularVelocity = rigidBody.angularVelocity;
		rigidBody.velocity = Vector2.zero;
		rigidBody.angularVelocity = 0;
		// Going kinematic holds the body still against gravity and contacts while paused.
		rigidBody.isKinematic = true;
		paused = true;
	}

	public virtual void Resume() {
		if(rigidBody == null || !paused) {
			return;
		}
		rigidBody.isKinematic = false;
		rigidBody.velocity = savedVelocity;
		rigidBody.angularVelocity = savedAngularVelocity;
		// WakeUp makes the restored velocity take effect even if the body went to sleep while
		// paused.
		rigidBody.WakeUp();
		paused = false;
	}

	public virtual void RecordChanges(SolutionPlaybackFrame frame) {
		if(obstacle.type == LevelData.ObstacleType.Trapdoor) {
			return;
		}
		// Movements under 0.01 units since the last recorded position are skipped. lastPos starts
		// at zero, so the first call records unless the obstacle sits at the origin.
		if((lastPos - transform.position).magnitude < 0.01f) {
			return;
		}
		frame.pList.Add(new SolutionPlayback(PlaybackItem.obstacle, index, 
			transform.position, transform.eulerAngles.z, PlaybackAction.Default));
		lastPos = transform.position;
	}

	public virtual void Playback(SolutionPlayback playback) {
        if(obstacle.type == LevelData.ObstacleType.Trapdoor || 
                playback.item != PlaybackItem.obstacle || playback.i != index) {
            return;
        }
        transform.position = playback.ToVector3(transform.position.z);
		// Vector3.zero marks startPos as unset, so the first replayed position becomes the start.
		if(startPos == Vector3.zero) {
			startPos = transform.position;
		}
        transform.eulerAngles = playback.ToEulerAngle();
		if(obstacle.type == LevelData.ObstacleType.Bomb) {
			// blink bomb when it has moved
			if((startPos - transform.position).magnitude > 1) {
				GetComponent<BombScript>().StartBlink();
			}
		}
    }
}
