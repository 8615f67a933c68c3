/*
 * Flashes a basket's emission color and plays its hit sound when BallScript reports contact from a
 * ball of the basket's color. Start records the material's current _EmissionColor as the resting
 * color and fixes a light green target. HiliteBasket accepts at most one hit per half second and
 * plays the sound at a slightly random pitch when sound is on. It then restarts the flash
 * coroutine, which blends to the target over 0.08 s, back over 0.3 s, and ends on the resting
 * color. Setup stores the BallItem that BallScript compares colors with.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasketScript : MonoBehaviour
{

    public Renderer rend;
    public AudioSource audioSource;

    float lastHit;

    Color srcColor;
    Color dstColor;

    [HideInInspector]
    public BallItem ballItem;

    int index;

    // Use this for initialization
    void Start()
    {
        // Renderer.materials gives this renderer its own material copies, so the flash changes
        // only this basket.
        srcColor = rend.materials[0].GetColor("_EmissionColor");

        dstColor = new Color(176f/255f, 240f/255f, 192f/255f);

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Setup(BallItem ballItem, int index)
    {
        this.ballItem = ballItem;
        this.index = index;
    }

    public void HiliteBasket()
    {
        if (Time.time < lastHit + 0.5f) return;
        lastHit = Time.time;
        if (SettingsView.instance.soundOn)
        {
            audioSource.pitch = Random.Range(0.95f, 1.05f);
            audioSource.Play();
        }
        StopCoroutine("HiliteBasketCR");
        StartCoroutine("HiliteBasketCR");
    }

    IEnumerator HiliteBasketCR()
    {
        float elapsedTime = 0f;
        float duration = 0.08f;
        Debug.Log("srcColor:" + srcColor);
        while (elapsedTime < duration){
            rend.materials[0].SetColor("_EmissionColor", RSLerp.LinearTween(srcColor, dstColor, elapsedTime, duration));
            // Uses scaled Time.deltaTime, so while Time.timeScale is 0 the flash holds until time
            // runs again.
            elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        elapsedTime = 0f;
        duration = 0.3f;
        while (elapsedTime < duration)
        {
            rend.materials[0].SetColor("_EmissionColor", RSLerp.LinearTween(dstColor, srcColor, elapsedTime, duration));
            elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        rend.materials[0].SetColor("_EmissionColor", srcColor);
    }

}
