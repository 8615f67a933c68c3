/*
 * Arms, blinks and detonates a physics bomb. Collisions arm it through StartBlink, which starts
 * the Blink_CR coroutine and sets aboutToExplode. FixedUpdate then detonates an armed bomb once
 * its speed falls below 2.1, while a hit above 15 detonates it at once. ExplodeNow asks
 * GameManager.TriggerBombExplosion for permission, then hides the bomb, stops its physics and
 * plays a random blast clip. Once the exploding flag is set, it blocks further arming and the
 * speed check.
 */
using System.Collections;
using UnityEngine;

public class BombScript : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip[] bombClips;
    public AudioClip beepClip;
    public Renderer renderer;
    private Rigidbody2D rigidBody;
    private int soilLayer;
    private Vector2 vel;
    private float speed;
    private bool aboutToExplode;
    private bool exploding;
    public float scale;

    // Use this for initialization
    private void Start()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        soilLayer = LayerMask.NameToLayer("soil");
        // Pitch factor for the blast sound: an x scale of 5 gives 1 and pitch 1, while an x scale
        // of 10 gives 2 and pitch 0.5.
        scale = transform.localScale.x / 5f;
    }

    private void FixedUpdate()
    {
        // While GameManager has physics paused the armed bomb is not checked, so it cannot go off
        // from standing still.
        if (!exploding && !DigIt.GameManager.instance.physicsPaused)
        {
            vel = rigidBody.velocity;
            speed = vel.magnitude;

            // An armed bomb that has slowed below 2.1 units per second detonates; this is how a
            // bomb set blinking by a collision goes off once it settles.
            if (aboutToExplode && speed < 2.1f)
            {
                ExplodeNow();
            }
        }
    }

    public void ExplodeNow()
    {
        // Detonation goes ahead only when GameManager accepts it; on false nothing here changes
        // and the bomb stays as it was.
        if (DigIt.GameManager.instance.TriggerBombExplosion(this)) {

            StopBlink();

            exploding = true;
            aboutToExplode = true;

            // Moving to the hidden layer and turning off simulation takes the bomb out of
            // collisions while its sound still plays.
            gameObject.layer = LayerMask.NameToLayer("hidden");
            rigidBody.simulated = false;
            aboutToExplode = false;

            if(SettingsView.instance.soundOn)
            {
                AudioClip aClip = bombClips[Random.Range(0, bombClips.Length)];
                audioSource.pitch = 1f / scale;
                audioSource.clip = aClip;
                audioSource.Play();
            }
        }
    }


    private void OnCollisionStay2D(Collision2D other)
    {
        // Touching something while moving faster than 2.1 also arms the bomb, not only a sharp
        // first impact.
        if (rigidBody.velocity.magnitude > 2.1f && !aboutToExplode && !exploding)
        {
            StartBlink();
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.relativeVelocity.magnitude > 5 && !aboutToExplode && !exploding)
        {
            StartBlink();
        }

        // A relative speed above 15 detonates at once unless the other object is tagged bumper;
        // such a hit has already armed the bomb through the check above.
        if (other.relativeVelocity.magnitude > 15 && other.transform.tag != "bumper")
        {
            ExplodeNow();
        }
    }

    public void StartBlink()
    {
        if (!aboutToExplode && !exploding)
        {
            // Started by name so that StopBlink can stop it with the same string.
            StartCoroutine("Blink_CR");
            aboutToExplode = true;
        }
    }

    public void StopBlink()
    {
        StopCoroutine("Blink_CR");
    }

    IEnumerator Blink_CR()
    {
        float elapsedTime = 0;
        float duration = 2f;
        float startWait = 0.5f;
        float startTime = Time.time;
        float endWait = 0.1f;

        while (elapsedTime <= duration)
        {
            // The interval eases from startWait (0.5 s) toward endWait (0.1 s) as elapsed time
            // grows. Each cycle spends half of it dark and half lit, so the first cycle is 0.25 s
            // dark then 0.25 s red.
            float wait = RSLerp.EaseOutCubic(startWait, endWait, elapsedTime, duration);

            yield return new WaitForSeconds(wait * 0.5f);

            // While the solution is being shown the bomb neither lights nor beeps, and the loop
            // only keeps waiting.
            if (!DigIt.GameManager.instance.isShowingSolution) {
                renderer.materials[1].SetColor("_EmissionColor", Color.red);
                if(SettingsView.instance.soundOn)
                {
                    audioSource.clip = beepClip;
                    audioSource.pitch = 1f;
                    audioSource.Play();
                }

                yield return new WaitForSeconds(wait * 0.5f);

                renderer.materials[1].SetColor("_EmissionColor", Color.red * 0.1f);

                // Elapsed time is measured from startTime with Time.time, so time spent waiting
                // during a solution display still counts.
                elapsedTime = Mathf.Min(duration, Time.time - startTime);
            }
        }
    }
}
