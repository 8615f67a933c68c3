/*
 * ViewScript that registers itself as instance and, on Show, turns the safe-zone spacers on for
 * screens narrower than 1:2.
 */
using UnityEngine;

public class EditorViewScript : ViewScript
{
    public static EditorViewScript instance;

    public GameObject safeZoneTop;
    public GameObject safeZoneBottom;
    public GameObject bannerAd;

    public override void Awake()
    {
        instance = this;

        base.Awake();
    }

    public override void Show()
	{
		base.Show();

        UpdateGUI(false);
	}

    public void UpdateGUI(bool showAd)
    {
        // Multiplying by 1.0f makes the division float. 1125 by 2436 gives about 0.46, so both
        // zones show; 1080 by 1920 gives 0.5625, so they hide.
        float aspect = Camera.main.pixelWidth * 1.0f / Camera.main.pixelHeight;

        safeZoneTop.SetActive(aspect < 0.5f);
        safeZoneBottom.SetActive(aspect < 0.5f);
    }
}
