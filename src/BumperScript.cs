/*
 * Drives a spring bumper that kicks bodies away and plays a short grow, bounce and shrink
 * animation. Bump pushes the colliding body along the bumper's up direction and calls BumpNow,
 * which asks GameManager.TriggerBumper before starting the animation. FixedUpdate then steps the
 * state machine through growing, bouncing and shrinking back to idle. It eases a height that
 * places the bumper head and stretches the spring. The body is put back at its start position
 * every physics step.
 */
using UnityEngine;

public class BumperScript : MonoBehaviour
{
    enum BumperState { idle, wait, growing, bouncing, shrinking }

    BumperState state = BumperState.idle;
    public Rigidbody2D rb;

    float elapsedTime;
    float duration;

    public Transform bumper;
    public Transform spring;
    public AudioSource audioSource;

    bool isReady;

    float height = 1f;
    float minHeight = 1f;
    float middleHeight = 4f;
    float maxHeight = 5f;

    Vector3 startPos;

    Obstacle obstacle;

    void Start()
    {
        isReady = true;
        height = minHeight;
        bumper.localPosition = Vector3.up * height;
        // The spring's y scale equals height: Vector3.one plus up times (height - 1), so height 5
        // gives a scale of (1, 5, 1).
        spring.localScale = Vector3.one + Vector3.up * (height - 1f);
        obstacle = transform.GetComponent<ObstacleScript>().obstacle;

        rb.isKinematic = true;
        startPos = transform.position;
    }

    public void Bump(Collision2D collision)
    {
        // Only an idle bumper pushes, so contacts during the animation add no extra impulse.
        if (state == BumperState.idle)
        {
            Vector2 impulse = transform.up * 30f;
            // Impulse of 30 along transform.up, applied at the first contact point.
            collision.rigidbody.AddForceAtPosition(impulse, collision.contacts[0].point, ForceMode2D.Impulse);

            BumpNow();
        }
    }

    /// <summary>
    /// BumpNow does not check the state, so a call mid-animation restarts the grow phase from time
    /// zero.
    /// </summary>
    public void BumpNow() {
        if (DigIt.GameManager.instance.TriggerBumper(this)) {
            if (SettingsView.instance.soundOn)
            {
                audioSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
                audioSource.Play();
            }

            elapsedTime = 0;
            duration = 0.1f;
            state = BumperState.growing;
        }
    }

    void FixedUpdate()
    {
        // Resetting the position each physics step keeps the kinematic body pinned where Start
        // found it.
        transform.position = startPos;
        // While the solution is shown the animation freezes in its current state.
        if(!DigIt.GameManager.instance.isShowingSolution) {
            switch (state)
            {
                case BumperState.wait:
                    state = BumperState.growing;
                    break;

                case BumperState.growing: // growing

                    height = RSLerp.EaseOutCubic(minHeight, maxHeight, elapsedTime, duration);
                    bumper.localPosition = Vector3.up * height;
                    spring.localScale = Vector3.one + Vector3.up * (height - 1f);

                    // Clamping to duration makes the equality test below exact, so each phase ends
                    // on the step that reaches it; with 0.02 s steps the 0.1 s grow takes about
                    // five steps.
                    elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);

                    if (elapsedTime == duration)
                    {
                        elapsedTime = 0;
                        duration = 0.3f;
                        state = BumperState.bouncing;
                    }
                    break;

                case BumperState.bouncing:

                    // Bounces from the full height 5 down to the middle height 4 over 0.3 s.
                    height = RSLerp.EaseOutBounce(maxHeight, middleHeight, elapsedTime, duration);

                    bumper.localPosition = Vector3.up * height;
                    spring.localScale = Vector3.one + Vector3.up * (height - 1f);

                    elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);

                    if (elapsedTime == duration)
                    {
                        elapsedTime = 0;
                        duration = 0.3f;
                        state = BumperState.shrinking;
                    }
                    break;

                case BumperState.shrinking:

                    // Eases from 4 back to the resting height 1 over 0.3 s.
                    height = RSLerp.EaseInOutCubic(middleHeight, minHeight, elapsedTime, duration);

                    bumper.localPosition = Vector3.up * height;
                    spring.localScale = Vector3.one + Vector3.up * (height - 1f);

                    elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);

                    if (elapsedTime == duration)
                    {
                        elapsedTime = 0;
                        duration = 0.3f;
                        state = BumperState.idle;

                        // Snapping to minHeight leaves the bumper exactly at rest when it turns
                        // idle again.
                        height = minHeight;
                        bumper.localPosition = Vector3.up * height;
                        spring.localScale = Vector3.one + Vector3.up * (height - 1f);
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
