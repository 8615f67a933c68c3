/*
 * Places an explosion image on the game view at the screen point of its world position, and
 * destroys it three seconds later.
 */
using System.Collections;
using UnityEngine;

public class Explosion : MonoBehaviour {
    public UnityEngine.UI.Image image;
    private RectTransform rTRN;
    private RectTransform parentTRN;
    private RectTransform canvasTRN;
    float offset;

    Vector3 currentPos;
    Vector2 sizeDelta;

    void Awake()
    {
        rTRN = transform as RectTransform;
    }
	
    public void Show(float size) {

        parentTRN = GameView.instance.transform as RectTransform;
        canvasTRN = UIManager.instance.canvasTransform;

        // SetParent keeps the world position by default, so the projection below still uses the
        // point where the object was spawned.
        transform.SetParent(parentTRN);
        transform.localScale = Vector3.one*size;
        sizeDelta = canvasTRN.sizeDelta;
        // Viewport coordinates run 0 to 1. Subtracting the canvas pivot and multiplying by the
        // canvas size gives an offset from the pivot in canvas units. With pivot (0.5, 0.5) and a
        // 1080 by 1920 canvas, viewport (0.75, 0.5) becomes (270, 0).
        currentPos = (Vector2)Camera.main.WorldToViewportPoint(transform.position) - canvasTRN.pivot;
        currentPos.x *= canvasTRN.sizeDelta.x;
        currentPos.y *= canvasTRN.sizeDelta.y;
        currentPos.z = -1;
        rTRN.anchoredPosition3D = currentPos;

        Destroy(gameObject, 3);
	}

    IEnumerator Grow()
    {
        float elapsedTime = 0;
        float duration = 0.25f;
        float startSize = 1;
        float endSize = 1.5f;

        // Start Animation
        while (elapsedTime < duration)
        {
            float size = RSLerp.EaseOutCubic(startSize, endSize, elapsedTime, duration);
            float alpha = RSLerp.EaseInCubic(1, 0, elapsedTime, duration);
            transform.localScale = Vector3.one * size;

            Color color = Color.white;
            color.a = alpha;
            image.color = color;

            yield return new WaitForEndOfFrame();

            elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
        }

        Destroy(gameObject);
    }
}
