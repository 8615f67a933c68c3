/*
 * Drives one colored ball in a 2D physics level: it sets the ball's look and layers from a
 * BallItem, slows and stops its motion, and decides whether it landed in a basket or came to rest
 * below an open one of its color. FixedUpdate tracks speed and, when the ball comes to rest, runs
 * CheckBallInBasket and CheckIfBelowBasket; these report to DigIt.GameManager and mark entries of
 * the shared levelData.ballItems as full. Collision callbacks adjust speed on soil and arc
 * contacts, turn the visual toward the contact point and start squish and sound-fade effects.
 * Bomb, tilt, pause and playback calls arrive from outside.
 */
using System.Collections;
using System.Collections.Generic;
using DigIt;
using UnityEngine;

/// <summary>
/// An entry of levelData.ballItems: the ball code reads ballColor and basketPos, and sets isFull
/// once any ball lands in the basket at basketPos.
/// </summary>
[System.Serializable]
public class BallItem
{
    public BallColor ballColor;
    public Vector2 startPos;
    public Vector2 basketPos;

    public bool isFull;



}



public class BallScript : MonoBehaviour
{
    [HideInInspector]
    public BallItem ballItem;
    public float scale = 1f;

    [HideInInspector]
    public float speed;
    public Material[] materials;
    public Renderer renderer;
    public Renderer shine;
    public Transform scaleObject;
    public Transform rotateObject;
    public Transform shineObject;
    [HideInInspector]
    public Material currentMaterial;
    public AudioSource rollSource;
    public AudioClip sandLoop;
    public AudioClip wallLoop;
    public AudioClip woodLoop;
    public AudioSource audioSource;
    public AudioClip[] sandClips;
    public AudioClip[] woodClips;
    public AudioClip[] wallClips;
    public AudioClip[] ballClips;
    AudioClip[] audioClips;
    Rigidbody2D rigidbody;
   
    int soilLayer;
    int obstacleLayer;
    int basketLayer;
    int airLayer;

    [HideInInspector]
    public bool inBasket;

    Vector2 vel;

    [HideInInspector]
    public bool belowBasket;
    [HideInInspector]
    public bool isMoving;

    [HideInInspector]
    public bool paused;
    Vector2 savedVelocity;
    Vector3 ballAngle;
    float savedAngularVelocity;

    Vector3 lastPos;
    public int index;
    float lastSquish;

    public void Setup(BallItem ballItem, int index)
    {
        this.ballItem = ballItem;
        // The admin override writes the color into the shared BallItem itself, so basket matching
        // later also uses the override color.
        if (AdminSettingsView.instance.ballOn) {
            ballItem.ballColor = (BallColor) AdminSettingsView.instance.ballIndex;
        }


        this.index = index;

        shine.material.renderQueue = 2000;
        rigidbody = GetComponent<Rigidbody2D>();
        // NameToLayer returns the layer index, which gameObject.layer is compared with.
        soilLayer = LayerMask.NameToLayer("soil");

        gameObject.layer = LayerMask.NameToLayer("ball");
        renderer.gameObject.layer = LayerMask.NameToLayer("ball");

        basketLayer = LayerMask.NameToLayer("basket_ball");

        airLayer = LayerMask.NameToLayer("air");

        obstacleLayer = LayerMask.NameToLayer("obstacle");




        // ballColor indexes materials directly, so the array needs one entry per color in use;
        // only colors 0 to 2 show the shine highlight.
        currentMaterial = materials[(int)ballItem.ballColor];
        renderer.material = currentMaterial;
        shineObject.gameObject.SetActive((int)ballItem.ballColor < 3);

        if (AdminSettingsView.instance.ballOn) {
            renderer.material.SetColor("_Color", AdminSettingsView.instance.ballColor);
            renderer.material.SetColor("_Emission", AdminSettingsView.instance.ballColor * 0.25f);
        }
        rollSource.volume = 0;
    }
    public Material GetBasketMaterial() {
        if ((int) ballItem.ballColor > 3) return materials[0];
        return materials[(int)ballItem.ballColor];
    }

    void Update()
    {
        rotateObject.eulerAngles = ballAngle;
        renderer.transform.eulerAngles = transform.eulerAngles;
    }

    void FixedUpdate()
    {
        if (!rigidbody.isKinematic) {
            vel = rigidbody.velocity;
        } else {
            vel = Vector2.zero;
        }
      
        speed = vel.magnitude;
        // isMoving latches on above 0.5 and off only below 0.01, so a ball at rest runs its basket
        // checks once and not again until it moves.
        if (!isMoving && speed > 0.5f) {
            isMoving = true;
        }
        // Below 2 units per second, speed drops by 0.01 each physics step; with a 0.02 s fixed
        // step that is 0.5 per second, so a ball at 1.0 stops in about two seconds unless forces
        // push it.
        if (isMoving && speed < 2) {
            speed -= 0.01f;
            if (speed < 0) {
                speed = 0f;
            }
            rigidbody.velocity = speed * rigidbody.velocity.normalized;

        }
        if (isMoving && speed < 0.01f) {
            rigidbody.velocity = Vector2.zero;
            speed = 0;
            vel = Vector2.zero;
            isMoving = false;
            CheckBallInBasket();
            CheckIfBelowBasket();
        }
    }

    public void Explode()
    {
        DigIt.GameManager.instance.TriggerBallExplosion(this);
        DigIt.GameManager.instance.BallIsLost(true);
        gameObject.layer = LayerMask.NameToLayer("hidden");
        renderer.gameObject.layer =LayerMask.NameToLayer("hidden");
    }
    void LateUpdate()
    {
        shineObject.eulerAngles = Vector3.zero;
    }

    public void CheckIfBelowBasket()
    {
        // This runs only once per ball, never in a basket. BallIsLost(false) fires at most once.
        if (belowBasket || inBasket) return;
        // Starts at the ball's own height and raises it to the highest open basket of the same
        // color, so it ends above the ball only if such a basket is higher. Example: a ball at y =
        // 2 and an open same-color basket at y = 5 give 5, and the ball is lost.
        float value = transform.position.y;
        foreach (BallItem ballItem in DigIt.GameManager.instance.levelData.ballItems)
        {
            float yPos = ballItem.basketPos.y;
            // A full basket can take no ball, so it does not count.
            if (!ballItem.isFull && ballItem.ballColor == this.ballItem.ballColor) {
                if (yPos > value) {
                    value = yPos;
                }
            }
        }
        if (value <= transform.position.y) return;
        belowBasket = true;
        DigIt.GameManager.instance.BallIsLost(false);
    }
    public void CheckBallInBasket()
    {
        if (inBasket)
        {
            return;
        }
        foreach (BallItem ballItem in DigIt.GameManager.instance.levelData.ballItems)
        {
            Vector2 basketPos = ballItem.basketPos;
            if (ballItem.basketPos.y < 0 && this.ballItem.ballColor == 0){
                
                basketPos = new Vector3(35,10);
            }


            // The ball counts as in when its centre lies within 0.15 of a point 0.67 above
            // basketPos: with the basket at (3, 2), a ball at (3, 2.6) is 0.07 away and enters.
            float dist = ((Vector2)transform.position - (basketPos + 0.67f * Vector2.up)).magnitude;

            if(dist < 4)
                Debug.Log("dist:" + dist);
            if (dist < 0.15f)
            {
                inBasket = true;
                bool isRightBasket = ballItem.ballColor == this.ballItem.ballColor;
                if (!isRightBasket) {
                    DigIt.GameManager.instance.BallIsLost(false);
                }
                ballItem.isFull = true;
                DigIt.GameManager.instance.BallEnteredBasket(this, ballItem, isRightBasket);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.layer == airLayer){
            return;
        }

        // && binds tighter than ||, so this condition means soil, or an obstacle tagged arc.
        if (collision.gameObject.layer == soilLayer || collision.gameObject.layer == obstacleLayer && collision.gameObject.tag == "arc")
        {
            float newSpeed = rigidbody.velocity.magnitude;
            // vel still holds the pre-impact velocity from FixedUpdate. If the direction turned by
            // about 45 degrees or less (dot 0.7 or more), part of the old speed is kept; a sharper
            // turn keeps only the new speed. Either way 0.1 is lost: old 5, new 3 and dot 0.9 give
            // 3 + 0.9 * 2 - 0.1 = 4.7.
            float dotFloat = Vector2.Dot(vel.normalized, rigidbody.velocity.normalized);
            if(dotFloat < 0.7f){
                dotFloat = 0f;
            }
            speed = newSpeed +  dotFloat * (speed - newSpeed) - 0.1f;
            if (speed < 0) {
                speed = 0f;
            }
            rigidbody.velocity = speed * rigidbody.velocity.normalized;
        }
        Vector2 cp = collision.contacts[0].point;
        ballAngle = Vector3.forward * RSMath.GetAngle(cp.x - transform.position.x, cp.y - transform.position.y);

        //sound
        float totalVelocity = collision.relativeVelocity.magnitude;
        if(totalVelocity < 1) return;
        // Hits above 6 restart the squish at most once per 0.3 s; starting it by name lets
        // StopCoroutine with the same name cut off a squish already running. Contacts below 1
        // never reach this point, so they also skip basket highlighting.
        if (totalVelocity > 6 && Time.time > lastSquish + 0.3f)
        {
            StopCoroutine("Squish_CR");
            StartCoroutine("Squish_CR", collision.contacts[0].relativeVelocity.magnitude);
            lastSquish = Time.time;
        }
        if(collision.gameObject.layer == basketLayer){
            Debug.Log("collide with basket");
            BasketScript basketScript = collision.gameObject.GetComponent<BasketScript>();
            if(basketScript.ballItem.ballColor == ballItem.ballColor){
                basketScript.HiliteBasket();
            }
        }
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        
     Vector2 cp =  collision.contacts[0].point;

        ballAngle =  Vector3.forward * RSMath.GetAngle(cp.x - transform.position.x, cp.y - transform.position.y);

    }
    void OnCollisionExit2D(Collision2D collision){

        // Maps the collider's tag to the rolling loop that surface uses, with wall and stone
        // sharing one. An unmatched tag leaves loop null, which matches only when rollSource has
        // no clip.
        AudioClip loop = null;
        if(collision.collider.tag == "wall"){
            loop = wallLoop;
        }
        if (collision.collider.tag == "stone") {
            loop = wallLoop;
        }
        if (collision.collider.tag == "sand"){
            loop = sandLoop;
        }
        if (collision.collider.tag == "soil") {
            loop = sandLoop;
        }
        if (collision.collider.tag == "wood"){
            loop = woodLoop;
        }
        if (loop == rollSource.clip) {
            StartCoroutine("FadeRoll");
        }
    }
    IEnumerator FadeRoll(){
        // Fades with EaseInCubic over 0.2 s of unscaled time, so it also finishes while
        // Time.timeScale is 0, and sets the volume to exactly 0 at the end.
        float duration = 0.2f;
        float elapsedTime = 0f;
        float startVolume = rollSource.volume;
        while (elapsedTime < duration){
            rollSource.volume = RSLerp.EaseInCubic(startVolume, 0f, elapsedTime, duration);
            elapsedTime = Mathf.Min(duration, elapsedTime + Time.unscaledDeltaTime);
            yield return new WaitForEndOfFrame();
        }
        rollSource.volume = 0;
    }

    IEnumerator Squish_CR(float speed)
    {
        // Impact speed is mapped over 0 to 40 by RSMath.ProgressInIntervall and eased into diff.
        // The scale then eases with EaseOutBounce from width 1 - diff and height 1 + diff toward 1
        // over 1 s of unscaled time, with Z kept at 1, and is set to exactly one at the end.
        float diff = RSLerp.EaseInCubic(0f, 0.1f, RSMath.ProgressInIntervall(speed, 0f, 40f), 1f);
        float duration = 1;
        float elapsedTime = 0f;
        float startWidth = 1f - diff;
        float startHeight = 1f + diff;
        while (elapsedTime < duration)
        {
            float scaleDown = RSLerp.EaseOutBounce(startWidth, 1f, elapsedTime, duration);
            scaleObject.localScale = Vector3.up * RSLerp.EaseOutBounce(startHeight, 1f, elapsedTime, duration) + Vector3.right * scaleDown + Vector3.forward;
            elapsedTime = Mathf.Min(duration, elapsedTime + Time.unscaledDeltaTime);
            yield return new WaitForEndOfFrame();
        }
        scaleObject.localScale = Vector3.one;
    }

    void OnTriggerEnter2D(Collider2D other){
        if(other.gameObject.layer != 14) return;
        other.gameObject.SetActive(false);
    }

    public void BombDidExplode(BombScript bomb)
    {
        if (inBasket) return;
        Vector3 direction = transform.position - bomb.transform.position;
        float dist = direction.magnitude;

      
       
 
        // Distance is clamped to at least 6 * scale, so every ball that close gets the same
        // impulse and farther ones get less, in inverse proportion: with scale 1, a ball 12 away
        // gets half the impulse of one 3 away.
        if(dist < 6f * bomb.scale){
            dist = 6f * bomb.scale;
        }

        if (dist == 0 || rigidbody == null) return;

        rigidbody.AddForce(GameGlobals.bombForce * bomb.scale * direction.normalized / dist, ForceMode2D.Impulse);
    }
    public void DidTilt(Vector3 tilt)
    {
        if (rigidbody == null) return;
        tilt.y *= 1.2f;
        rigidbody.AddForce(GameGlobals.tiltForce * tilt, ForceMode2D.Force);
    }

    public void Pause()
    {
        // Saves velocity and spin before zeroing them; the paused check keeps a second call from
        // overwriting the saved values with zeros.
        Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
        if (rigidbody == null) return;
        if (paused) return;
        savedVelocity = rigidbody.velocity;
        savedAngularVelocity = rigidbody.angularVelocity;
        rigidbody.velocity = Vector2.zero;
        rigidbody.angularVelocity = 0f;
        rigidbody.isKinematic = true;
        paused = true;
    }

    public void Resume()
    {
        Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
        if (rigidbody == null || !paused) return;
        rigidbody.isKinematic = false;
        rigidbody.velocity = savedVelocity;
        rigidbody.angularVelocity = savedAngularVelocity;
        rigidbody.WakeUp();
        paused = false;
        CheckBallInBasket();
    }

    public void RecordChanges(SolutionPlaybackFrame frame)
    {
        // lastPos starts at the origin, so the first call records unless the ball sits within 0.01
        // of it; after that, a ball that has not moved 0.01 adds nothing.
        if ((lastPos - transform.position).magnitude >= 0.01f)
        {
            frame.pList.Add(new SolutionPlayback(PlaybackItem.ball, index, transform.position, transform.eulerAngles.z));
            lastPos = transform.position;
        }
    }

    public void Playback(SolutionPlayback playback)
    {
        // Only entries for a ball with this index apply, and the ball keeps its own z.
        if ((playback.item != PlaybackItem.ball) || (playback.i != index)) return;
        transform.position = playback.ToVector3(transform.position.z);
        transform.eulerAngles = playback.ToEulerAngle();
   }
}
