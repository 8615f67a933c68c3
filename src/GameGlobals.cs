/*
 * Holds game-wide static settings: database names, soil grid size, force and radius values, server
 * addresses and skip-button timings.
 */
using UnityEngine;

public class GameGlobals : MonoBehaviour {

	public GameGlobals() {
	}

    public static string appID = "YOUR_APP_ID";

	public static string local_db = "LocalDB006.db";

    public static int first_level_id = 1000;

    //Player settings
    /// <summary>
    /// Soil grid defaults to 5 columns by 10 rows.
    /// </summary>
    public static int soilColumns = 5;
    /// <summary>
    /// LevelData.Reset builds one entry per cell from these two values, 50 entries here, filled row
    /// by row.
    /// </summary>
    public static int soilRows = 10;
    public static int soilMultiple = 2;
    public static float cutRadius = 3;
    public static float bombForce = 300;
    public static float tiltForce = 200;
    public static int solutionsFromStart = 3;

    public static string server_url_development = "http://dashboard.gamestudio.example/digit/scripts004/";
    public static string server_url_release = "http://digit.gamestudio.example/scripts004/";

    public static string streaming_db_date = "2019-06-12 15:30:00";

    /// <summary>
    /// Seconds GameView waits before showing the skip button: showSkip1 after a restart, showSkip2
    /// otherwise; popSkip is the delay from showing the button to bouncing it.
    /// </summary>
    public static float showSkip1 = 1;
    public static float showSkip2 = 25;
    public static float popSkip = 15;

    public static bool cutHoleHeight = true;
}
