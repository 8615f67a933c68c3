/*
 * Draws a full-screen background quad near the camera's far plane and tints it with GameManager's
 * two background colours through a MaterialPropertyBlock.
 */
using UnityEngine;
using UnityEngine.UI;

public class GradientSprite : MonoBehaviour {
    public static GradientSprite instance;

    public MeshRenderer canvasRenderer;
    public RectTransform rectTransform;

    public Color topColor;
    public Color bottomColor;
    float aspect;
    Camera cam;
    MaterialPropertyBlock block;


    void Awake() {
        instance = this;

        canvasRenderer = transform.GetComponent<MeshRenderer>();
        cam = Camera.main;
    }

    void Start() {
        aspect = 0;

        UpdateCameraAspect();
    }

    public void UpdateGradient() {
        // A property block overrides the colours on this renderer only and leaves the shared
        // material unchanged.
        block = new MaterialPropertyBlock();
        block.SetColor("_TopColor", DigIt.GameManager.instance.backgroundColor1);
        block.SetColor("_BottomColor", DigIt.GameManager.instance.backgroundColor2);        
        canvasRenderer.SetPropertyBlock(block);
    }

    void Update() {

    }

    void UpdateCameraAspect() {

        float newAspect = Mathf.Min(cam.aspect, 0.5625f);

        // Start sets aspect to 0, so the first call always continues; later calls return when the
        // aspect, capped at 0.5625, is unchanged.
        if (aspect == newAspect) {
            return;
        }

        aspect = newAspect;

        transform.localPosition = Vector3.forward * (Camera.main.farClipPlane - 1);

        // Frustum height at distance z: with farClipPlane 1000 (z 999) and a 60 degree field of
        // view, 2 x 999 x tan 30 degrees is about 1153.
        float height = (2.0f * transform.localPosition.z) * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
        float width = height * Camera.main.aspect;

        float canvasWidth = width / Camera.main.aspect;

        // canvasWidth equals height again, so the quad is scaled to the frustum's width and height
        // at that depth.
        transform.localScale = new Vector3(width, canvasWidth, 1);
    }
}
