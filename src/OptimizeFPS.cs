/*
 * Keeps a smoothed frame rate updated every frame and switches between quality levels 0 and 1 to
 * keep the game responsive. The two thresholds leave a gap so the level does not flip back and
 * forth. Start sets level 0, and Update then lowers or restores it outside debug builds. The class
 * can also build small on-screen labels for the frame rate and for a five-line message log.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptimizeFPS : MonoBehaviour
{

	public static OptimizeFPS instance;

	public float fps = 60f;
	/// <summary>
	/// Falling below 40 switches to level 1, and only rising above 56 switches back, so readings in
	/// between leave the level as it is.
	/// </summary>
	private const float lowerThreshold = 40.0f;
	private const float higherThreshold = 56.0f;

	bool debugFPS = false;
    bool miniLogVisible = false;
	UnityEngine.UI.Text debugText;
    UnityEngine.UI.Text miniLogText;
	int counter = 0;
	/// <summary>
	/// Counts drops to level 1; once it reaches 2, Update no longer restores level 0.
	/// </summary>
	int changeNum = 0 ;

    public List<string> miniLog = new List<string>();
    public bool isHighEnd = true;
	void Awake() {
        if (instance == null) {
            instance = this;
        }
    }

	void Start()
	{
		QualitySettings.SetQualityLevel(0);

        debugFPS = PlayerPrefs.GetInt("ShowFPS", 0) == 1;

        if (Debug.isDebugBuild && !Application.isEditor) {
            debugFPS = true;
            miniLogVisible = false;
        }

        debugFPS = false;

        if (debugFPS) {
            debugText = CreateText(this.transform, "fps", 0.003f, 0.12f, "FPS", 11, Color.blue); //Create text
        }
        if (miniLogVisible) {
            miniLogText = CreateText(this.transform, "banner", 0.69f, 0.18f, "Banner State", 13, Color.blue, 180f, 80f);
        }
	}

    /// <summary>
    /// Keeps only the five newest messages and shows them oldest first, one per line, so a sixth
    /// message pushes out the oldest.
    /// </summary>
    public void AddToMiniLog(string msg) {
        if (!miniLogVisible)
            return;

        miniLog.Add(msg);
        if (miniLog.Count > 5)
        {
            miniLog.RemoveAt(0);
        }
        string text = "";
        for (int i = 0; i < miniLog.Count; i++) {
            if (i > 0) {
                text += "\n";
            }
            text += miniLog[i];
        }
        miniLogText.text = text;
    }

	void Update()
	{
		// Guards the 1/deltaTime division below, for example on frames where the time scale is
		// zero.
		if (Time.deltaTime == 0)
			return;
		counter ++;
		// An exponential moving average that gives each frame 2% weight: from 60 with a 25 ms
		// frame (40 fps), 0.98*60 + 0.02*40 = 59.6.
		fps = 0.98f *fps+ (0.02f) *(1/Time.deltaTime);
		if(counter%20==0 && debugText)
		{
			debugText.text = fps.ToString("0.0");
		}
        // Debug builds still update the average and label but never change quality.
        if (Debug.isDebugBuild)
            return;
		if(isHighEnd && fps<lowerThreshold)
		{
			isHighEnd = false;
			QualitySettings.SetQualityLevel (1);
			Debug.Log("LOW end fps:"+fps);
			changeNum++;
		}
		else if(!isHighEnd && (fps>higherThreshold &&changeNum<2))
		{
			isHighEnd = true;
			QualitySettings.SetQualityLevel (0);
			Debug.Log("high end fps:"+fps);
		}
	}

	/// <summary>
	/// Creates a right-aligned label in the built-in Arial font under the UI Manager object, sized
	/// w by h, and returns null when that parent is missing.
	/// </summary>
	UnityEngine.UI.Text CreateText(Transform canvas_transform, string name, float x, float y, string text_to_print, int font_size, Color text_color, float w=120f, float h=30f)
	{
		GameObject UItextGO = new GameObject("Text2");
		GameObject parent = GameObject.Find("Game Manager/UI Manager");
		if(parent==null)
		{
			Debug.Log("UI Manager not found");
			return null;
		}
		UItextGO.transform.SetParent(parent.transform);
		RectTransform trans = UItextGO.AddComponent<RectTransform>();
		trans.sizeDelta = new Vector2(w, h);
		trans.localPosition = new Vector3(0f,0f,0f);
		trans.localEulerAngles = Vector3.zero;
		trans.localScale = new Vector2(1f, 1f);
		// Equal min and max anchors pin the label to the point (x, y), given as fractions of the
		// parent's rect, rather than stretching it with the parent.
		trans.anchorMin = new Vector2(x, y);
		trans.anchorMax = new Vector2(x, y);
		trans.anchoredPosition = new Vector2(1f, 0f);
		trans.pivot = new Vector2(.5f, .5f);
		UnityEngine.UI.Text text = UItextGO.AddComponent<UnityEngine.UI.Text>();
		text.text = text_to_print;
		text.fontSize = font_size;
		text.alignment = TextAnchor.MiddleRight;
		text.GetComponent<UnityEngine.UI.Text>().font =  Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
		text.color = text_color;
		text.name = name;
		UItextGO.layer = LayerMask.NameToLayer("UI");
		return text;
	}
}
