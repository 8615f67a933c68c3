/*
 * Runs the dig-the-sand game: it builds each level, carves the soil with ClipperLib polygon
 * differences, turns touches into cuts, and records or replays solutions. SetupLevel fills a Rowno
 * × Colno grid of Poly soil pieces and then cuts holes around balls, baskets and obstacles. Every
 * cutter shape (round, capsule, box, star, corner, collider outline) becomes an integer IntPoint
 * path scaled by 100 and goes to cutHole, which replaces or splits the Poly meshes. Update feeds
 * touches to HandleTouch, while FixedUpdate records or applies SolutionPlaybackFrames; the two
 * share the pause flags, section indexes and the dragList and playbackFrames lists. Banner ads,
 * time tracking, level progression and theme colors also live in this singleton, and Start loads
 * the theme that SetupLevel reads.
 */
using ClipperLib;
using DigIt;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

namespace DigIt
{
    /// <summary>Main game manager singleton behavior, manages most app data and logic</summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>Singleton instance</summary>
        public static GameManager instance;

        /// <summary>
        /// Arrow that draws the remaining recorded drag path during playback; level switches and
        /// playback section changes clear it through CleanUp.
        /// </summary>
        public SolutionScript solutionArrow;

        /// <summary>parent game object of all game objects</summary>
        public GameObject gameLevel;

        /// <summary>Physical mouse cursor acts like a simulated touch</summary>
        [HideInInspector]
        private Touch fakeTouch;

        // ---- CURRENT GAME DATA ------

        /// <summary>Data of currently played level from DB</summary>
        [HideInInspector]
        public LevelData levelData;

        /// <summary>Solution for currently played level</summary>
        [HideInInspector]
        public Solution solution;

        /// <summary>User specific stuff - any progress</summary>
        [HideInInspector]
        public PlayerData playerData;

        /// <summary>Colors, Textures for current level</summary>
        [HideInInspector]
        public Theme theme;

        /// <summary>Local cache</summary>
        [HideInInspector]
        public LocalDB localDB;

        /// <summary>Record new solution, physics is paused while recording</summary>
        [HideInInspector]
        public bool isRecordingSolution = false;

        /// <summary>Level upload is in progress</summary>
        [HideInInspector]
        public bool isUploading = false;

        /// <summary>Playing back user solution, physics is paused</summary>
        [HideInInspector]
        public bool isPlayingSolution = false;

        /// <summary>Playing back master solution, physics is paused</summary>
        [HideInInspector]
        public bool isShowingSolution = false;

        /// <summary>Visual Marker of current touch position, for admins only</summary>
        public GameObject marker;

        /// <summary>Show this if no ball is near the cursor</summary>
        public Animator tutHand;

        /// <summary>All objects of current level - usually walls, balls, inclines etc</summary>
        private List<GameObject> levelObjects = null;

        /// <summary>Total number of balls initially</summary>
        private int totalBalls;

        /// <summary>Remaining number of balls until level is complete</summary>
        private int ballsLeft;

        /// <summary>Initial phone tilt value</summary>
        private Vector3 oldTilt;

        /// <summary>number of taps on Play button so far</summary>
        private int tapCount;

        /// <summary>currently dragged object (tutorial level only)</summary>
        private ObstacleScript dragObject;

        /// <summary>first position of currently dragged object (tutorial level only)</summary>
        private Vector3 startDragPos = new Vector3();

        /// <summary>first position of currently dragged object (tutorial level only)</summary>
        private Vector3 originalDragPos = new Vector3();

        [HideInInspector]
        public bool refreshLevelEditor = false;

        [HideInInspector]
        public bool refreshLevelEditor2 = false;

        /// <summary>
        /// Set by SetupLevel; Pause, Resume, RecordChanges, Playback and BombDidExplode messages
        /// are broadcast to everything below it.
        /// </summary>
        [HideInInspector]
        public GameObject obstaclesParent;
        /// <summary>
        /// Parent of every Poly soil piece, including the extra pieces that cutHole creates when a
        /// cut splits the soil.
        /// </summary>
        private GameObject soilParent;

        /// <summary>
        /// Ball objects below it receive the same broadcasts as obstacles, but without
        /// DontRequireReceiver, so something under it must handle each message or Unity reports an
        /// error.
        /// </summary>
        private GameObject ballsParent;

        /// <summary>How many times has the user restarted on the current level?</summary>
        [HideInInspector]
        public int restarts = 0;
        /// <summary>
        /// Level id that SetupLevel last saw; a change resets restarts, and SetupMainMenu compares
        /// it with the menu level id.
        /// </summary>
        private int lastLevel_id = 0;

        /// <summary>How many fingers are currently touching</summary>
        private int touchingFingers = 0;

        /// <summary>Current index of replayed section of solution</summary>
        private int solutionSectionIndex = 0;

        /// <summary>Current index in solution recording</summary>
        private int solutionPlaybackIndex = 0;

        /// <summary>Current index in arrow trajectory list</summary>
        private int solutionDragIndex = 0;

        /// <summary>solution's changes are recorded here</summary>
        public List<SolutionPlaybackFrame> playbackFrames;
        /// <summary>solution's trajectory is recorded here</summary>
        public List<DragPos> dragList;

        public AudioSource sandLoopSource;
        public AudioSource musicSource;
        /// <summary>
        /// levelStartTime and lastActiveTime are reset in SetupLevel. lastActiveTime then moves on
        /// with each touch release, and idle gaps are measured from it there and at level
        /// completion.
        /// </summary>
        private float levelStartTime = 0;
        private float lastActiveTime = 0;
        private float timeSpent = 0;

        /// <summary>
        /// Loaded by LoadThemePack; SetTheme picks entries from its themeList.
        /// </summary>
        [HideInInspector]
        public ThemePack themePack;
        public Material frameMaterial;
        /// <summary>
        /// Set in Awake to the id that SetupMainMenu, SetupLevel and BallEnteredBasket treat as the
        /// main menu level.
        /// </summary>
        private int mainMenuLevelID;

        /// <summary>Physics are paused during solution recording and playback</summary>
        [HideInInspector]
        public bool physicsPaused;
        private float appStartTime;
        /// <summary>
        /// Counts interstitials that stayed open longer than 2 seconds, as judged in
        /// InterstitialClosed.
        /// </summary>
        private int shownAds = 0;

        /// <summary>When Play is tapped, actual play begins</summary>
        private int playTaps;

        // These are the active textures and colors from the active theme
        public Texture2D sandTexture;
        /// <summary>
        /// Copied from theme on each SetupLevel, so they always reflect the theme active at the
        /// last level build.
        /// </summary>
        public Color sandColor;
        public Color backgroundColor1, backgroundColor2, frameColor;

        /// <summary>
        /// Banner state machine: hidden goes to loading in ShowBannerAd, loading goes to showing in
        /// BannerWillShow, and showing or shouldHide go back to hidden in HideBannerAd or
        /// HideBannerInASec.
        /// </summary>
        [HideInInspector]
        public BannerAdState bannerAdState;
        [HideInInspector]
        public string server_url;
        private string cohort;
        /// <summary>
        /// Unscaled time stamped when an interstitial is requested; InterstitialClosed subtracts it
        /// to measure how long the ad stayed open.
        /// </summary>
        private float startShowInterstitialTime;
        [HideInInspector] 
        public bool isShowingRV;

        /// <summary>
        /// The single ball object reused for every BallItem in SetupLevel; Awake hides it and
        /// PlayButtonTapped shows it.
        /// </summary>
        public GameObject MYBALL;
        /// <summary>
        /// Baskets placed in the scene; circradius holds each basket's collider radius at the same
        /// index once SetupLevel has run.
        /// </summary>
        public Transform[] basket3mm;
        public float[] circradius;
        public GameObject tiles;
        /// <summary>
        /// Rows and columns of the Poly soil grid that SetupLevel instantiates.
        /// </summary>
        public int Rowno;
        public int Colno;
        /// <summary>
        /// Extra ball objects activated together with MYBALL when play starts.
        /// </summary>
        public GameObject[] GROUPBALLS;
        private GameObject cam;
        /// <summary>
        /// boxes, height, width and boxesangle are read with the same index: box i gets a soil hole
        /// of width[i] × height[i] turned by boxesangle[i] degrees.
        /// </summary>
        public GameObject[] boxes;
        public int[] height;
        public int[] width;
        public float[] boxesangle;

        /// <summary>
        /// World-to-Clipper factor: coordinates are multiplied by 100 and stored as integers, so
        /// 0.01 world units is the finest step a cut path can resolve.
        /// </summary>
        private float scale = 100;
        /// <summary>
        /// Time of the last sync, −1 until one is recorded; OnApplicationPause measures the time
        /// since sync from it.
        /// </summary>
        float lastSync = -1;
        /// <summary>
        /// Screen position where the current touch began, used by HandleTouch's 10-pixel UI check;
        /// all fingers share this one field.
        /// </summary>
        Vector2 fromTouchPos = new Vector2(0f, 0f);
        /// <summary>
        /// Ball items that SetupLevel installs as the level's ball list.
        /// </summary>
        public List<BallItem> testBallItem = new List<BallItem>();

        private void Awake()
        {
            // Sized to match basket3mm so SetupLevel can store each basket's collider radius under
            // the same index. This step, the camera lookup and hiding MYBALL run before the
            // singleton check, so a second GameManager still performs them before it returns.
            circradius = new float[basket3mm.Length];
            cam = GameObject.FindWithTag("MainCamera");
            MYBALL.SetActive(false);
            // Only the first instance becomes the singleton; a later one returns here and instance
            // keeps pointing at the first.
            if (instance != null)
                return;

            instance = this;

            // Debug builds use the development server URL and release builds the release one. The
            // URL is passed to LocalDB in InitLocalDB, so it has to be set first.
            server_url = !Debug.isDebugBuild ? GameGlobals.server_url_release : GameGlobals.server_url_development;

            UIManager.StateDidChange(GameState.loading);
            Application.targetFrameRate = 60;

            playerData = new PlayerData();

            levelData = null;
            Input.multiTouchEnabled = true;
            // InitLocalDB runs in Awake, so localDB exists before Start and before any touch
            // handler adds time spent to it.
            InitLocalDB();
            mainMenuLevelID = 1177;
        }

        /// <summary>
        /// Waits 0.1 s so the balls just activated in PlayButtonTapped are live. It then gives
        /// every active object tagged NORMALBALL or SANDBALL a Rigidbody2D gravity scale of 2.
        /// FindGameObjectsWithTag returns only active objects, so a ball that is still inactive at
        /// that moment keeps its previous gravity scale.
        /// </summary>
        IEnumerator SetGravity()
        {
            yield return new WaitForSeconds(0.1f);
            GameObject[] normalBalls = GameObject.FindGameObjectsWithTag("NORMALBALL");
            GameObject[] sandBalls = GameObject.FindGameObjectsWithTag("SANDBALL");

            for (int i = 0; i < normalBalls.Length; i++)
            {
                normalBalls[i].GetComponent<Rigidbody2D>().gravityScale = 2;
            }

            for (int i = 0; i < sandBalls.Length; i++)
            {
                sandBalls[i].GetComponent<Rigidbody2D>().gravityScale = 2;
            }
        }
        void Start()
        {
            appStartTime = Time.time;
            // The theme pack must load before any SetupLevel call, because SetupLevel copies
            // colors and textures from theme.
            LoadThemePack();

            // fakeTouch represents the mouse as a touch; starting in the Ended phase marks that no
            // drag is in progress.
            fakeTouch.fingerId = 10;
            fakeTouch.position = Input.mousePosition;
            fakeTouch.phase = TouchPhase.Ended;

            SyncAllData();

            UIManager.StateDidChange(GameState.mainView);
        }

        void SyncAllData()
        {
        }


        void InitLocalDB()
        {
            // The user id falls back to "0" when none has been saved; the id and server_url are
            // handed to the local cache created next.
            string user_id = PlayerPrefs.GetString("user_id", "0");

            localDB = new LocalDB(GameGlobals.local_db, user_id, server_url);
            if (localDB == null)
            {
                Debug.Log("localDB failed!!");
            }
            PlayerPrefs.SetString("db_version", GameGlobals.local_db); // for now always reset to seed
        }

        public void DidSyncAppConfig(int status)
        {
        }

        public void PlayButtonTapped()
        {
            // playTaps counts Play taps for the session. Outside the Unity editor the first tap
            // forces level 1; later taps, and all taps in the editor, use whatever level_id
            // playerData already holds.
            playTaps++;

            if (playTaps == 1 && !Application.isEditor)
            {
                playerData.level_id = 1;
            }

            // StartLevel builds the level before the view switches and the ball is shown, so
            // SetupLevel has already positioned MYBALL when it becomes active.
            StartLevel(playerData.level_id);
            UIManager.StateDidChange(GameState.gameView);

            MYBALL.SetActive(true);
            // The camera follow component is optional; when it is present it is enabled only once
            // play starts.
            if (cam.GetComponent<MYCAMFOLLOW>())
                cam.GetComponent<MYCAMFOLLOW>().enabled = true;
            for (int i = 0; i < GROUPBALLS.Length; i++)
            {
                GROUPBALLS[i].SetActive(true);
            }
            // Gravity is raised by the coroutine after a short delay, once the balls activated
            // just above can be found by their tags.
            StartCoroutine(SetGravity());
        }

        public void SetTheme(int themeIndex)
        {
            // Indexes past the end of themeList fall back to the first theme; with 4 themes, index
            // 7 selects theme 0.
            if (themeIndex < themePack.themeList.Count)
            {
                theme = themePack.themeList[themeIndex];
            }
            else
            {
                theme = themePack.themeList[0];
            }
        }


        /// <summary>Clean up the previous level and resume physics</summary>
        public void SetupMainMenu()
        {
            // Cleanup is skipped when the last played level was the menu level or no level data
            // has been set yet. Physics is resumed in either case.
            if (lastLevel_id != mainMenuLevelID && levelData != null)
            {
                CleanupLevel();
            }
            ResumePhysics();
        }

        /// <summary>Load a playable level from data</summary>
        private void SetupLevel(int level_id, LevelData levelDataIn, int themeIndex = -1)
        {
            Debug.Log("setupLevel:" + level_id);
            // restarts counts restarts on one level, so it is zeroed only when the player moves to
            // a different level id. Restarting the same level keeps the count that
            // RestartButtonTapped raised.
            if (playerData.level_id != lastLevel_id)
            {
                restarts = 0;
                lastLevel_id = playerData.level_id;
            }

            // The idle gaps in HandleTouch and BallEnteredBasket are measured from lastActiveTime,
            // so it starts at the level start time.
            levelStartTime = lastActiveTime = Time.time;
            timeSpent = 0;
            #region data
            // set level data
            level_id = 1000;
            // The level_id assignment just above replaces the incoming id with 1000. levelDataIn
            // is then rebuilt below for that id, with testBallItem as its ball list. A themeIndex
            // below zero leaves the current theme in place.
            if (themeIndex >= 0)
            {
                SetTheme(themeIndex);
            }
            levelDataIn = new LevelData(level_id, 0);
            levelDataIn.ballItems = testBallItem;


            // A missing or empty soil grid becomes a default grid in row-major order, with index x
            // + y × soilColumns. Every cell is soil except those in the last two rows (the highest
            // y). With 10 rows, rows 0–7 are true and rows 8 and 9 are false.
            if (levelDataIn.soilItems == null || levelDataIn.soilItems.Count == 0)
            {
                levelDataIn.soilItems = new List<bool>();

                for (int y = 0; y < GameGlobals.soilRows; y++)
                {
                    for (int x = 0; x < GameGlobals.soilColumns; x++)
                    {
                        levelDataIn.soilItems.Add(y < GameGlobals.soilRows - 2);
                    }
                }
            }
            #endregion

            levelData = levelDataIn;
            print(levelData.ballItems.Count);

            // The rest of the code reads these public copies of the theme's texture and colors.
            // theme has to be set by this point; LoadThemePack sets it when the pack loads.
            sandTexture = theme.texture;
            sandColor = theme.sandColor;
            backgroundColor1 = theme.backgroundColor1;
            backgroundColor2 = theme.backgroundColor2;

            frameColor = theme.frameColor;

            // remember where to add nodes
            soilParent = GameObject.Find("GameLevel/Soil");
            // These parents are looked up by path on every setup. obstaclesParent and ballsParent
            // become the BroadcastMessage targets for pausing, resuming, recording and playback.
            // soilParent receives the Poly pieces that cutHole splits off.
            obstaclesParent = GameObject.Find("GameLevel/Obstacles");
            ballsParent = GameObject.Find("GameLevel/Balls");

            // ar is the screen's width-to-height ratio. On the menu level a value below 0.52 turns
            // on the 8-unit vertical shift m, which heavy buttons and logos use.
            float ar = (float)Screen.width / Screen.height;

            #region scene objects
            // LEVEL: obstacles and balls
            levelObjects = new List<GameObject>();
            {
                // Builds a Rowno × Colno grid of Poly soil pieces, passing 1-based row and column
                // numbers to CreateMeshAt. Each piece is tracked in levelObjects so CleanupLevel
                // can call its CleanUp and destroy it.
                for (int r = 1; r <= this.Rowno; r++)
                {
                    for (int c = 1; c <= this.Colno; c++)
                    {
                        GameObject soilObject =
                            Instantiate(PrefabManager.instance.getPrefab("Poly"),
                            new Vector3(0f, 0f, 0f),
                            Quaternion.identity);
                        soilObject.name = "Poly";
                        Poly poly = soilObject.GetComponent<Poly>();
                        poly.transform.SetParent(soilParent.transform);
                        poly.CreateMeshAt(r, c);
                        levelObjects.Add(soilObject);
                    }
                }

                // cutRad is the corner radius
                float cutRad = 2.5f / 2f;

                // smooth / rounded corners
                for (int lx = 0; lx < GameGlobals.soilColumns - 1; lx++)
                {
                    for (int ly = 0; ly < GameGlobals.soilRows - 1; ly++)
                    {
                        // corner1 to corner4 are the soil flags of the 2×2 block of cells (lx,
                        // ly), (lx, ly+1), (lx+1, ly) and (lx+1, ly+1), read row-major. With 12
                        // columns, corner4 for lx = 2 and ly = 3 is index 3 + 4 × 12 = 51.
                        bool corner1 = levelDataIn.soilItems[lx + ly * GameGlobals.soilColumns];
                        bool corner2 = levelDataIn.soilItems[lx + (ly + 1) * GameGlobals.soilColumns];
                        bool corner3 = levelDataIn.soilItems[(lx + 1) + ly * GameGlobals.soilColumns];
                        bool corner4 = levelDataIn.soilItems[(lx + 1) + (ly + 1) * GameGlobals.soilColumns];

                        // When a soil cell's two side neighbours in the block are empty, the cell
                        // gets a quarter-round cut at the shared grid point ((lx+1) × 8, (ly+1) ×
                        // 8); for angles 90 and 270 the diagonal cell must be empty too. Each grid
                        // cell is 8 units. The cut center is pulled 0.98 × cutRad into the soil
                        // cell, so for lx = ly = 0 and cutRad 1.25 the angle-0 center is (6.775,
                        // 6.775).
                        if (corner1 == true)
                        {
                            if (corner2 == false && corner3 == false)
                            {
                                CutRoundedCorner(new Vector3((lx + 1f) * 8 - 0.98f*cutRad, (ly + 1f) * 8 - 0.98f * cutRad), cutRad, 0);
                            }
                        }

                        if (corner1 == false &&
                            corner2 == false &&
                            corner3 == true &&
                            corner4 == false)
                        {
                            CutRoundedCorner(new Vector3((lx + 1f) * 8 + 0.98f * cutRad, (ly + 1f) * 8 - 0.98f * cutRad), cutRad, 90);
                        }
                        if (corner2 == false &&
                            corner3 == false &&
                            corner4 == true)
                        {
                            CutRoundedCorner(new Vector3((lx + 1f) * 8 + 0.98f * cutRad, (ly + 1f) * 8 + 0.98f * cutRad), cutRad, 180);
                        }
                        if (corner1 == false &&
                            corner2 == true &&
                            corner3 == false &&
                            corner4 == false)
                        {
                            CutRoundedCorner(new Vector3((lx + 1f) * 8 - 0.98f * cutRad, (ly + 1f) * 8 + 0.98f * cutRad), cutRad, 270);
                        }
                    }
                }


                // totalBalls also serves as the index handed to each ball's Setup, so it must
                // start at zero before the ball loop.
                totalBalls = ballsLeft = 0;


                // some levels look better squeezed, so we don't offset them
                float offsetY = (level_id == mainMenuLevelID) ? 1f : 0f;

                // choose between widened or squeezed
                float m = ((level_id == mainMenuLevelID) && (ar < 0.52f)) ? 8f : 0f;

                
                 // Each BallItem reuses the single MYBALL object. Its basket flags are cleared, it
                 // is set up with the running index, moved to the item's start position (keeping
                 // its z), and a 3-unit hole is cut around it. Every basket and box is then set up
                 // and cut free again for each item, so with two items those cuts run twice.
                 // offsetY and m above are 1 and 8 only for the menu level id, with m also
                 // requiring a narrow screen.
                 foreach (BallItem ballItem in levelData.ballItems)
                {
                    // the scene's ball starts afresh at its item's start position
                    BallScript ballScript = MYBALL.GetComponent<BallScript>();
                    ballItem.isFull = ballScript.inBasket = ballScript.belowBasket = false;
                    ballScript.Setup(ballItem, totalBalls);
                    MYBALL.transform.position = new Vector3(ballItem.startPos.x, ballItem.startPos.y, MYBALL.transform.position.z);
                    CutRoundHoleAt(MYBALL.transform.position, 3f, false);
                    for (int i = 0;i< basket3mm.Length ; i++)
                    {
                        basket3mm[i].GetComponent<BasketScript>().Setup(ballItem, i);
                       // The basket's circle collider radius is both stored and used as the hole
                       // radius, so the soil opening matches the collider.
                       circradius[i] = basket3mm[i].gameObject.GetComponent<CircleCollider2D>().radius;
                        CutRoundHoleAt(basket3mm[i].transform.position, circradius[i], false);
                    }
                    for (int i = 0; i < boxes.Length; i++)
                    {
                        // width, height and boxesangle are read with the box index, so each array
                        // must be at least as long as boxes. These box holes are not grown.
                        CutBoxHoleAt(boxes[i].transform.position, new Vector2( width[i], height[i]), boxesangle[i], false);
                    }
                    totalBalls++;
                    ballsLeft++;
                }




                // we keep growth at 0.1 
                float growth = 0.1f;

                // growth pads each side of most box holes by 0.1 units, so a board of length 10
                // cuts a 10.2 × 1.4 hole. The prefab is looked up by the obstacle type's enum
                // name; if one is not found the loop stops, leaving out that obstacle and every
                // later one. Each instance is placed at z 4 (plus offsetY), turned by rotation in
                // degrees about z, and given its index, which recorded solution frames use to find
                // it.
                for (int obstacleIndex = 0; obstacleIndex < levelData.obstacles.Count; obstacleIndex++)
                {
                    Obstacle obstacle = levelData.obstacles[obstacleIndex];
                    string prefab_name = obstacle.type.ToString();
                    GameObject go = PrefabManager.instance.getPrefab(prefab_name);
                    if (go == null)
                    {
                        Debug.Log("prefab not found:" + prefab_name);
                        break;
                    }
                    go = Instantiate(go);
                    go.name = prefab_name;
                    go.transform.SetParent(obstaclesParent.transform);
                    go.transform.position = new Vector3(obstacle.pos.x, obstacle.pos.y, 4f + offsetY);
                    go.transform.eulerAngles = new Vector3(0f, 0f, obstacle.rotation);
                    go.GetComponent<ObstacleScript>().Setup(obstacle, obstacleIndex);

                    levelObjects.Add(go);

                    switch (obstacle.type)
                    {
                        case LevelData.ObstacleType.Wall:
                            {
                                // Walls stretch along x by length and tile their texture once per
                                // 16 units, so length 32 repeats it twice.
                                go.transform.localScale = new Vector3(obstacle.length, 1f, 1f);
                                go.GetComponent<MeshRenderer>().material.SetTextureScale("_MainTex", new Vector2(obstacle.length / 16f, 1f));
                            }
                            break;

                        case LevelData.ObstacleType.Box:
                            {
                                // texture scaling...
                                float paddingSpace = 0.5f;
                                float textureCubeSize = 9f;
                                float textureBoardSize = 3f;

                                // the texture is smaller than imported material (which is 9x3 units)
                                float textureScale = 10f;
                                // Sides below 1 are raised to 1. The body's mass is 0.22 times the
                                // mean side, so a 4 × 2 box weighs 0.66 and cuts a 4.2 × 2.2 hole.
                                float boardWidth = Mathf.Max(obstacle.length, 1f);
                                float boardHeight = Mathf.Max(obstacle.height, 1f);

                                go.transform.localScale = new Vector3(boardWidth, boardHeight, textureCubeSize);
                                go.GetComponent<Rigidbody2D>().mass = (float)((0.22f) * (boardWidth + boardHeight) / 2.0);

                                CutBoxHoleAt(obstacle.pos + new Vector2(0 * growth, 0 * growth), new Vector2(boardWidth + (2f * growth), boardHeight + (2f * growth)), obstacle.rotation, false);

                                // textureScale stays 10 unless the shorter side is below 5, in
                                // which case it becomes 5. It drives the frame-piece scales below:
                                // a 4 × 8 box gets textureScale 5, textureBoardScaleX 1.5 and
                                // textureCubeScale (1.25, 0.625).
                                if (boardHeight < boardWidth)
                                {
                                    if (boardHeight < 5)
                                    {
                                        textureScale = 5;
                                    }
                                }
                                else
                                {
                                    if (boardWidth < 5)
                                    {
                                        textureScale = 5;
                                    }
                                }

                                float textureBoardScaleX = textureBoardSize * textureScale / 10f;
                                Vector3 textureCubeScale = new Vector3(textureScale / boardWidth, textureScale / boardHeight, 1f);

                                Transform subgo;

                                // main cube
                                subgo = go.transform.GetChild(0);
                                // The inner cube is shrunk so that 0.5 units of padding stay
                                // around it inside the scaled box; at width 4 its x scale is 1 −
                                // 0.5/4 = 0.875. Its texture tiling uses the unclamped obstacle
                                // length and height times textureScale × 0.0075, and a random x
                                // offset varies the look between boxes.
                                subgo.localScale = new Vector3(1f - paddingSpace / boardWidth, 1f - paddingSpace / boardHeight, 1f - paddingSpace / textureCubeSize);
                                Material cubeMaterial = subgo.GetComponent<MeshRenderer>().material;
                                cubeMaterial.SetTextureScale("_MainTex", new Vector2(obstacle.length * textureScale * 0.0075f, obstacle.height * textureScale * 0.0075f));
                                cubeMaterial.SetTextureOffset("_MainTex", new Vector2(RSRandom.Value(1f), 0f));

                                Vector2 holeSize = textureCubeScale;

                                // left
                                subgo = go.transform.GetChild(1);
                                // Children 1–8 are the frame pieces in the order left, right,
                                // back, front and then four corners, so the prefab's child order
                                // must match. Side pieces take the x part of textureCubeScale,
                                // back and front span the width minus textureBoardScaleX, and
                                // corners take both parts.
                                subgo.localScale = new Vector3(holeSize.x, 1f, 1f);

                                // right
                                subgo = go.transform.GetChild(2);
                                subgo.localScale = new Vector3(holeSize.x, 1f, 1f);

                                // back
                                subgo = go.transform.GetChild(3);
                                subgo.localScale = new Vector3(1f - textureBoardScaleX / boardWidth, holeSize.y, 1f);

                                // front
                                subgo = go.transform.GetChild(4);
                                subgo.localScale = new Vector3(1f - textureBoardScaleX / boardWidth, holeSize.y, 1f);

                                // top left
                                subgo = go.transform.GetChild(5);
                                subgo.localScale = new Vector3(holeSize.x, holeSize.y, 1f);

                                // top right
                                subgo = go.transform.GetChild(6);
                                subgo.localScale = new Vector3(holeSize.x, holeSize.y, 1f);

                                // bottom left
                                subgo = go.transform.GetChild(7);
                                subgo.localScale = new Vector3(holeSize.x, holeSize.y, 1f);

                                // bottom right
                                subgo = go.transform.GetChild(8);
                                subgo.localScale = new Vector3(holeSize.x, holeSize.y, 1f);
                            }
                            break;


                        case LevelData.ObstacleType.IronBall:
                            {
                                // Radius is at least 0.5. The ball sits at z 2, is scaled to its
                                // diameter, weighs 1.43 per unit of radius and frees a hole 0.3
                                // wider than itself, so radius 2 gives mass 2.86 and hole radius
                                // 2.3.
                                float radius = Mathf.Max(0.5f, obstacle.ballRadius);
                                go.transform.position = new Vector3(obstacle.pos.x, obstacle.pos.y, 2f);
                                go.transform.localScale = Vector3.one * radius * 2f;
                                go.GetComponent<Rigidbody2D>().mass = 1.43f * radius;
                                CutRoundHoleAt(obstacle.pos, radius + 0.3f, false);
                            }
                            break;


                        case LevelData.ObstacleType.Board:
                            {
                                // Boards span length along x and cut a 1.4-unit-high hole after
                                // growth. Texture tiling is 0.025 per unit of length, and a random
                                // y offset varies each board's texture.
                                go.transform.localScale = new Vector3(obstacle.length, 1f, 1f);
                                CutBoxHoleAt(obstacle.pos + new Vector2(0 * growth, 0 * growth), new Vector2(obstacle.length + (2f * growth), 1.2f + (2f * growth)), obstacle.rotation, false);
                                Material boardMaterial = go.GetComponent<MeshRenderer>().material;
                                boardMaterial.SetTextureScale("_MainTex", new Vector2(obstacle.length * 0.025f, 1f));
                                boardMaterial.SetTextureOffset("_MainTex", new Vector2(0f, RSRandom.Value(1f)));
                            }
                            break;


                        case LevelData.ObstacleType.Trapdoor:
                            {
                                Vector3 pos = new Vector3(obstacle.pos.x, obstacle.pos.y, 4f);
                                // The object is moved from the obstacle center by half the length
                                // along the direction RSMath gives for the rotation. The board
                                // child sits at that point, and the hinge's connected anchor is
                                // set to it. The box hole covers the board at the center, and an
                                // 0.85-radius round hole is cut half a length along the rotation,
                                // computed with Mathf in radians.
                                pos += ((Vector3.right * RSMath.Cos(obstacle.rotation)) + (Vector3.up * RSMath.Sin(obstacle.rotation))) * obstacle.length * 0.5f;
                                CutBoxHoleAt(obstacle.pos + new Vector2(0 * growth, 0 * growth), new Vector2(obstacle.length + (2f * growth), 1.2f + (2f * growth)), obstacle.rotation, false);
                                Vector2 off = new Vector2(0.5f * obstacle.length * Mathf.Cos(obstacle.rotation / 180f * Mathf.PI),
                                    0.5f * obstacle.length * Mathf.Sin(obstacle.rotation / 180f * Mathf.PI));
                                CutRoundHoleAt(obstacle.pos + off, 0.85f, false);
                                go.transform.position = pos;
                                GameObject board = go.transform.GetChild(0).gameObject;
                                board.transform.localScale = new Vector3(obstacle.length, 1f, 1f);
                                board.transform.eulerAngles = new Vector3(0f, 0f, obstacle.rotation);
                                board.transform.localPosition = Vector3.zero;
                                Material boardMaterial = board.GetComponent<MeshRenderer>().material;
                                boardMaterial.SetTextureScale("_MainTex", new Vector2(obstacle.length * 0.025f, 1f));
                                boardMaterial.SetTextureOffset("_MainTex", new Vector2(0f, RSRandom.Value(1f)));
                                HingeJoint2D boardJoint = board.GetComponent<HingeJoint2D>();
                                boardJoint.connectedAnchor = pos;
                                levelObjects.Add(go);
                            }
                            break;


                        case LevelData.ObstacleType.Peg:
                            {
                                // Pegs are placed back at z 4, which drops the offsetY added
                                // earlier; no soil is cut for them.
                                go.transform.position = new Vector3(obstacle.pos.x, obstacle.pos.y, 4f);
                            }
                            break;


                        case LevelData.ObstacleType.CutHole:
                            {
                                // With GameGlobals.cutHoleHeight set, the cut is a rounded
                                // rectangle: capsules of the given radius run along the bottom and
                                // top edges, plus a box spanning the length extended by twice the
                                // radius and the full height. Otherwise a single capsule of that
                                // radius runs along the length, centered on pos. For rotation 0,
                                // length 10 and radius 1 at (20, 5), it cuts from (15, 5) to (25,
                                // 5), 12 units long and 2 wide overall.
                                if (GameGlobals.cutHoleHeight)
                                {
                                    Vector2 lengthValue = new Vector2(RSMath.Cos(obstacle.rotation), RSMath.Sin(obstacle.rotation));
                                    Vector2 heightValue = new Vector2(RSMath.Cos(obstacle.rotation + 90f), RSMath.Sin(obstacle.rotation + 90f));
                                    Vector2 lengthOffset = lengthValue * obstacle.length * 0.5f;
                                    Vector2 heightOffset = heightValue * obstacle.height * 0.5f;
                                    CutRoundedLine(obstacle.pos - lengthOffset - heightOffset, obstacle.pos + lengthOffset - heightOffset, obstacle.radius, false);
                                    CutRoundedLine(obstacle.pos + lengthOffset + heightOffset, obstacle.pos - lengthOffset + heightOffset, obstacle.radius, false);
                                    CutBoxHoleAt(obstacle.pos, new Vector2(obstacle.length + Mathf.Max(0f, obstacle.radius * 2f), obstacle.height), obstacle.rotation, false);
                                }
                                else
                                {
                                    float lengthOffsetX = 0.5f * obstacle.length * Mathf.Cos(obstacle.rotation / 180.0f * Mathf.PI);
                                    float lengthOffsetY = 0.5f * obstacle.length * Mathf.Sin(obstacle.rotation / 180.0f * Mathf.PI);
                                    CutRoundedLine(obstacle.pos + new Vector2(-lengthOffsetX, -lengthOffsetY), obstacle.pos + new Vector2(lengthOffsetX, lengthOffsetY), obstacle.radius, false);
                                }
                            }
                            break;


                        case LevelData.ObstacleType.Bomb:
                            {
                                // Sized like the iron ball, but with 1.2 mass per unit of radius
                                // and a hole 0.6 wider, so radius 2 gives mass 2.4 and hole radius
                                // 2.6.
                                float radius = Mathf.Max(0.5f, obstacle.ballRadius);
                                go.transform.position = new Vector3(obstacle.pos.x, obstacle.pos.y, 2f);
                                go.transform.localScale = Vector3.one * radius * 2f;
                                go.GetComponent<Rigidbody2D>().mass = 1.2f * radius;
                                CutRoundHoleAt(obstacle.pos, radius + 0.6f, false);
                            }
                            break;


                        case LevelData.ObstacleType.Star:
                            {
                                // Stars move to z −0.2 and cut no soil.
                                go.transform.position = new Vector3(obstacle.pos.x, obstacle.pos.y, -0.2f);
                                break;
                            }


                        case LevelData.ObstacleType.HeavyButton:
                            {
                                // scaleSize is 0.5625 divided by the camera aspect, never below 1,
                                // so it grows only on screens narrower than 0.5625 width per
                                // height; at aspect 0.45 it is 1.25. A button with a length cuts a
                                // scaled capsule shifted up by m. A button without one takes its
                                // position from MainView by its index and cuts a round hole of the
                                // scaled radius. The object is then placed there at z 2.9 and
                                // scaled in x and y.
                                float scaleSize = 0.5625f / Camera.main.aspect;
                                if (scaleSize < 1.0f)
                                {
                                    scaleSize = 1.0f;
                                }

                                Vector2 pos = obstacle.pos;
                                if (obstacle.length > 0)
                                {
                                    float lengthOffsetX = 0.5f * obstacle.length * Mathf.Cos(obstacle.rotation / 180.0f * Mathf.PI) * scaleSize;
                                    float lengthOffsetY = 0.5f * obstacle.length * Mathf.Sin(obstacle.rotation / 180.0f * Mathf.PI) * scaleSize;
                                    pos.y += m;
                                    CutRoundedLine(pos + new Vector2(-lengthOffsetX, -lengthOffsetY), pos + new Vector2(lengthOffsetX, lengthOffsetY), obstacle.radius * scaleSize, false);
                                }
                                else
                                {
                                    Debug.Log("pos:" + pos);
                                    var heavyButton = go.GetComponent<HeavyButtonScript>();
                                    pos = MainView.instance.GetButtonPos(heavyButton.index);
                                    CutRoundHoleAt(pos, obstacle.radius * scaleSize, false);
                                }
                                go.transform.position = new Vector3(pos.x, pos.y, 2.9f);
                                go.transform.localScale = new Vector3(scaleSize, scaleSize, 1);
                            }
                            break;


                        case LevelData.ObstacleType.Logo_dig:
                        case LevelData.ObstacleType.Logo_it:
                            {
                                // Logos use the same aspect-based scale and are spread
                                // horizontally about x = 20: newPos.x = 20 + (x − 20) × scale, and
                                // y is unchanged apart from m. With scale 1.25, a logo at x 28
                                // moves to 30. The polygon collider's outline, enlarged by 1.01 ×
                                // scale, is then cut from the soil at the new position.
                                float localScale = 0.5625f / Camera.main.aspect;
                                if (localScale < 1.0f)
                                {
                                    localScale = 1.0f;
                                }
                                go.transform.localScale = new Vector3(localScale, localScale, 1.0f);

                                // do the stretching
                                Vector2 center = new Vector3(20, obstacle.pos.y);
                                Vector2 ballvec = obstacle.pos - center;
                                Vector2 newPos = center + ballvec * localScale;
                                newPos.y += m;
                                go.transform.position = new Vector3(newPos.x, newPos.y, 1.3f);

                                PolygonCollider2D logoCollider = go.GetComponent<PolygonCollider2D>();
                                CutPolygon(newPos, logoCollider, 1.01f * localScale);
                            }
                            break;
                        case LevelData.ObstacleType.SeeSaw:
                            {
                                Vector3 pos = new Vector3(obstacle.pos.x, obstacle.pos.y, 4f);
                                // offset is how far the pivot sits from the board's middle in
                                // world units; length 10 and offset 0.7 give 2. The board is
                                // shifted by −2 along local x. Its hinge anchor is set in
                                // board-local units to 0.2, which the length scale turns back into
                                // 2 world units, and the connected anchor is the obstacle
                                // position. The board hole is shifted the same 2 units against
                                // board.right, and an 0.85 hole clears the pivot.
                                float offset = obstacle.length * (obstacle.offset - 0.5f);
                                Vector3 offsetV = Vector3.right * offset;
                                go.transform.position = pos;
                                GameObject board = go.transform.GetChild(0).gameObject;
                                board.transform.localScale = new Vector3(obstacle.length, 1f, 1f);
                                board.transform.eulerAngles = new Vector3(0f, 0f, obstacle.rotation);
                                board.transform.localPosition = -offsetV;
                                Vector2 pos2 = offset * -board.transform.right;
                                CutBoxHoleAt(obstacle.pos + pos2, new Vector2(obstacle.length + (2f * growth), 1.2f + (2f * growth)), obstacle.rotation, false);
                                CutRoundHoleAt(obstacle.pos, 0.85f, false);
                                Material boardMaterial = board.GetComponent<MeshRenderer>().material;
                                boardMaterial.SetTextureScale("_MainTex", new Vector2(obstacle.length * 0.025f, 1f));
                                boardMaterial.SetTextureOffset("_MainTex", new Vector2(0f, RSRandom.Value(1f)));
                                HingeJoint2D boardJoint = board.GetComponent<HingeJoint2D>();
                                boardJoint.anchor = Vector2.right * (obstacle.offset - 0.5f);
                                boardJoint.connectedAnchor = pos;
                                levelObjects.Add(go);
                            }
                            break;
                        case LevelData.ObstacleType.Turbine:
                            {
                                Vector3 pos = new Vector3(obstacle.pos.x, obstacle.pos.y, 4f);
                                go.transform.position = pos;
                                go.transform.eulerAngles = new Vector3(0f, 0f, obstacle.rotation);
                                // Turbines sit at z 4, turned by rotation, with a fixed 3.6-unit
                                // round hole.
                                CutRoundHoleAt(obstacle.pos, 3.6f, false);
                            }
                            break;


                        case LevelData.ObstacleType.Bumper:
                            {
                                Vector3 pos = new Vector3(obstacle.pos.x, obstacle.pos.y, 4f);
                                go.transform.position = pos;
                                go.transform.eulerAngles = new Vector3(0f, 0f, obstacle.rotation);
                                // The bumper's box hole is 6 × 2 with no growth, since the growth
                                // terms are multiplied by 0, and it is centered 0.5 units along
                                // the bumper's rotated up axis. TriggerBumper later clears a
                                // larger 6 × 5 box 3 units along that axis.
                                Vector2 bumpOffset = go.transform.up * 0.5f;
                                CutBoxHoleAt(obstacle.pos + bumpOffset, new Vector2(6f + (0f * growth), 2f + (0f * growth)), obstacle.rotation, false);
                            }
                            break;


                        case LevelData.ObstacleType.Cross:
                            {
                                // The child board is rotated, and both of its children get the
                                // length as x scale. One box hole is cut at rotation and one at
                                // rotation + 90, giving a plus-shaped opening. An 0.85 hole clears
                                // the hub, where the hinge's connected anchor is set.
                                Vector3 pos = new Vector3(obstacle.pos.x, obstacle.pos.y, 4f);
                                go.transform.position = pos;
                                GameObject board = go.transform.GetChild(0).gameObject;
                                board.transform.eulerAngles = new Vector3(0f, 0f, obstacle.rotation);
                                GameObject board1 = board.transform.GetChild(0).gameObject;
                                GameObject board2 = board.transform.GetChild(1).gameObject;
                                board1.transform.localScale = new Vector3(obstacle.length, 1f, 1f);
                                board2.transform.localScale = new Vector3(obstacle.length, 1f, 1f);
                                CutBoxHoleAt(obstacle.pos, new Vector2(obstacle.length + (2f * growth), 1.2f + (2f * growth)), obstacle.rotation, false);
                                CutBoxHoleAt(obstacle.pos, new Vector2(obstacle.length + (2f * growth), 1.2f + (2f * growth)), obstacle.rotation + 90f, false);
                                CutRoundHoleAt(obstacle.pos, 0.85f, false);
                                Material boardMaterial = board1.GetComponent<MeshRenderer>().material;
                                boardMaterial.SetTextureScale("_MainTex", new Vector2(obstacle.length * 0.025f, 1f));
                                boardMaterial.SetTextureOffset("_MainTex", new Vector2(0f, RSRandom.Value(1f)));
                                Material board2Material = board2.GetComponent<MeshRenderer>().material;
                                board2Material.SetTextureScale("_MainTex", new Vector2(obstacle.length * 0.025f, 1f));
                                board2Material.SetTextureOffset("_MainTex", new Vector2(0f, RSRandom.Value(1f)));
                                HingeJoint2D boardJoint = board.GetComponent<HingeJoint2D>();
                                boardJoint.connectedAnchor = pos;
                                levelObjects.Add(go);
                            }
                            break;


                        case LevelData.ObstacleType.StoneBox:
                            {
                                // Stone boxes are square with side length. Mass is assigned twice
                                // and the later value, 0.22 × length², is the one kept, so side 3
                                // gives 1.98. The hole grows by 0.1 on each side.
                                go.transform.localScale = new Vector3(obstacle.length, obstacle.length, 9f);
                                go.GetComponent<Rigidbody2D>().mass = 0.22f * obstacle.length;

                                CutBoxHoleAt(obstacle.pos + new Vector2(0 * growth, 0 * growth), new Vector2(obstacle.length + (2f * growth), obstacle.length + (2f * growth)), obstacle.rotation, false);
                                go.GetComponent<Rigidbody2D>().mass = 0.22f * obstacle.length * obstacle.length;
                                go.GetComponent<MeshRenderer>().material.SetTextureOffset("_MainTex", new Vector2(RSRandom.Value(1f), 0f));
                            }
                            break;


                        case LevelData.ObstacleType.ArcWall:
                            {
                                // Here length holds an angle in degrees, which is converted to
                                // radians for ArcWallScript together with the arc radius, so 90
                                // becomes π/2. The texture tiles once per 16 units of that same
                                // value.
                                go.GetComponent<MeshRenderer>().material.SetTextureScale("_MainTex", new Vector2(obstacle.length / 16f, 1f));
                                go.GetComponent<ArcWallScript>().Setup(obstacle.radius, obstacle.length * Mathf.PI / 180.0f);
                            }
                            break;


                    }

                }

                // ignore collision between balls and baskets
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("ball"), LayerMask.NameToLayer("basket"));

                // change theme light for walls...
                GameObject.Find("Directional Light").GetComponent<Light>().color = theme.lightColor;

                // After all obstacles are placed, the scene's light, background and frame colors
                // are taken from the theme. The ball/basket collision setting just above is global
                // to Physics2D and stays in effect across levels.
                Camera.main.backgroundColor = backgroundColor1;

                // change theme boder colors
                frameMaterial.SetColor("_Color", frameColor);

            }
            #endregion
        }

        /// <summary>
        /// Nothing happens before the first SetupLevel, while levelObjects is still null. Poly and
        /// arc wall objects get their CleanUp call before each object is destroyed, including soil
        /// fragments and the effects that cutHole and the trigger methods added. The marker is
        /// parked at x = −1000, playback stops and the arrow is cleared. isRecordingSolution is
        /// left unchanged, and BeginRecordSolution relies on that when it restarts the level.
        /// </summary>
        public void CleanupLevel()
        {
            // remove mesh and marching squares... very expensive
            if (levelObjects == null)
                return;
            foreach (GameObject go in levelObjects)
            {
                if (go.GetComponent<Poly>() != null)
                {
                    go.GetComponent<Poly>().CleanUp();
                }
                if (go.GetComponent<ArcWallScript>() != null)
                {
                    go.GetComponent<ArcWallScript>().CleanUp();
                }
                Destroy(go);
            }
            marker.transform.position = new Vector3(-1000f, 0f, 0f);
            levelObjects.Clear();
            tutHand.SetBool("Pressed", false);
            isPlayingSolution = false;
            ShowSolution(false);
            solutionArrow.CleanUp(true);
        }


        /// <summary>Load empty level, then load last unfinised level, or first unlocked level</summary>
        public void SwitchToLevel(int level_id, LevelData levelDataIn = null, bool levelEditor = false)
        {
            // The given data, or a fresh LevelData built from the id, is stored before setup. The
            // level editor panel is shown when levelEditor is true or when running in the Unity
            // editor. Unlike StartLevel, no banner decision is made here.
            if (levelData != null)
            {
                CleanupLevel();
            }
            levelData = levelDataIn != null ? levelDataIn : new LevelData(level_id, level_id);
            playerData.EnterNewLevel(level_id);
            SetupLevel(level_id, levelData);
            UIManager.StateDidChange(GameState.gameView);

            if (levelEditor || Application.isEditor)
            {
                EditorViewScript.instance.Show();
            }
            else
            {
                EditorViewScript.instance.Hide();
            }
            solutionArrow.CleanUp(true);
        }

        public void ShowBannerAd()
        {
            // An app config value disable_banners of 1 turns banners off. Only the hidden state
            // moves on, to loading, after stopping any pending HideBannerInASec; loading, showing
            // and shouldHide only log. StopCoroutine by name affects only coroutines started by
            // name, which is why HideBannerInASec is always started with a string.
            if (localDB.GetAppConfigInt("disable_banners", 0) == 1)
                return;

            switch (bannerAdState)
            {
                case BannerAdState.loading:
                    Debug.Log("▩▩ShowBannerAd ▶already loading");
                    break;
                case BannerAdState.showing:
                    Debug.Log("▩▩ShowBannerAd ▶already showing");
                    break;
                case BannerAdState.hidden:
                    Debug.Log("▩▩ShowBannerAd ▶ShowBanner()");
                    // continue banner ad session
                    StopCoroutine("HideBannerInASec");
                    bannerAdState = BannerAdState.loading;
                    OptimizeFPS.instance.AddToMiniLog("ShowBanner()");
                    break;
                case BannerAdState.shouldHide:
                    Debug.Log("▩▩ShowBannerAd ▶in state shouldHide, do nothing");
                    break;
            }
        }

        // Callbacks from plugin
        public void BannerWillShow(float height)
        {
            OptimizeFPS.instance.AddToMiniLog("Banner Appears");
            Debug.Log("▩▩callback: BannerWillShow");
            // If a hide was requested, or the current level has bannerAd off, a hide is scheduled
            // 2 seconds later, replacing any pending one. A loading state then becomes showing, so
            // the scheduled hide finds showing and hides the banner.
            if (bannerAdState == BannerAdState.shouldHide || (levelData != null && !levelData.bannerAd))
            {
                // banner ad session has ended, original requestor decided not to show
                StopCoroutine("HideBannerInASec");
                StartCoroutine("HideBannerInASec", 2f);

            }
            if (bannerAdState == BannerAdState.loading)
            {
                bannerAdState = BannerAdState.showing;
            }
        }

        /// <summary>
        /// After the delay it polls every 0.25 s while the state is loading, then moves shouldHide
        /// or showing to hidden. A state that became hidden in the meantime stays hidden.
        /// </summary>
        IEnumerator HideBannerInASec(float duration)
        {
            Debug.Log("▩▩HideBannerInASec:" + duration);
            yield return new WaitForSeconds(duration);

            // wait until a banner that is still loading has finished loading
            while (bannerAdState == BannerAdState.loading)
            {
                Debug.Log("▩▩HideBannerInASec - banner is loading");
                yield return new WaitForSeconds(0.25f);
            }
            // banner ad session has ended, original requestor decided not to show
            if (bannerAdState == BannerAdState.shouldHide || bannerAdState == BannerAdState.showing)
            {
                bannerAdState = BannerAdState.hidden;
                Debug.Log("▩▩HideBannerInASec: HideBanner() now!");
                OptimizeFPS.instance.AddToMiniLog("HideBanner()");

            }
        }

        /// <summary>Called by points fetcher to remove banner ad at reward</summary>
        public void HideBannerAd()
        {
            // Only a showing banner is hidden right away. A loading banner keeps its state, so it
            // moves to showing when BannerWillShow arrives and is hidden later only if that
            // callback schedules a hide.
            if (bannerAdState == BannerAdState.showing)
            {
                Debug.Log("▩▩HideBannerAd ▶hide");
                bannerAdState = BannerAdState.hidden;
                OptimizeFPS.instance.AddToMiniLog("HideBanner()");
            }
            else if (bannerAdState == BannerAdState.loading)
            {
                Debug.Log("▩▩HideBannerAd ▶it's loading, maybe not possible to hide yet");
            }
            else if (bannerAdState == BannerAdState.hidden)
            {
                Debug.Log("▩▩HideBannerAd ▶already hidden");
                OptimizeFPS.instance.AddToMiniLog("HideBanner - please");
            }
            else if (bannerAdState == BannerAdState.shouldHide)
            {
                Debug.Log("▩▩HideBannerAd ▶already should hide");
            }
        }

        /// <summary>
        /// Cleans up any existing level, records the new level with playerData and builds it.
        /// Unless the player has no_ads, it then chooses show or hide from the bannerAd flag of the
        /// levelData that SetupLevel just stored.
        /// </summary>
        public void StartLevel(int level_id)
        {
            if (levelData != null)
            {
                CleanupLevel();
            }
            playerData.EnterNewLevel(level_id);
            SetupLevel(level_id, levelData);
            solutionArrow.CleanUp(true);


            if (!instance.playerData.no_ads)
            {
                if (levelData.bannerAd)
                {
                    ShowBannerAd();
                }
                else
                {
                    HideBannerAd();
                }
            }
        }

        /// <summary>Real restart and setup level plus data values</summary>
        public void RestartLevel()
        {
            // Rebuilds the current level without touching playerData, banner state or the restarts
            // count.
            if (levelData != null)
            {
                CleanupLevel();
            }

            SetupLevel(playerData.level_id, levelData);
            GameView.instance.RefreshSkipButton();
        }
    

        /// <summary>Restart current level with current theme (for levelEditor)</summary>
        public void RestartLevelWithTheme(int themeIndex)
        {
            // Same rebuild as RestartLevel, but SetupLevel applies the theme index first, so
            // out-of-range indexes fall back to theme 0.
            if (levelData != null)
            {
                CleanupLevel();
            }
            Debug.Log("restart level with theme index:" + themeIndex);
            SetupLevel(playerData.level_id, levelData, themeIndex);
            GameView.instance.RefreshSkipButton();
        }


        /// <summary>Destroy the dirt i.e. cut a round hole</summary>
        public void CutRoundHoleAt(Vector3 pos, float radius, bool animated)
        {
            // z is zeroed so the cast and the cutter lie in the soil's plane. Only colliders on
            // layer 8 are hit, and each hit is expected to carry a Poly. GetCutterTouchPath with
            // equal ends gives a full circle of 2 × (8 + 3 × ⌊radius⌋) points, for example 34
            // points for radius 3.
            pos.z = 0;

            RaycastHit2D[] hits = Physics2D.CircleCastAll(pos, radius, Vector2.right, 0f, 1 << 8);
            if (hits.Length == 0)
                return;
            foreach (RaycastHit2D hit in hits)
            {
                Poly poly = hit.collider.gameObject.GetComponent<Poly>();
                this.cutHole(pos, poly, GetCutterTouchPath(pos, pos, radius), animated, radius);
            }
        }

        /// <summary>Destroy the dirt i.e. cut a rectangular hole</summary>
        public void CutBoxHoleAt(Vector3 pos, Vector2 size, float angle, bool animated)
        {
            // BoxCastAll with zero distance works as an overlap test of the box turned by angle
            // degrees. Each overlapped Poly is cut with the four-corner path from
            // GetCutterBoxPath.
            pos.z = 0;

            RaycastHit2D[] hits = Physics2D.BoxCastAll(pos, size, angle, Vector2.right, 0f, 1 << 8);
            if (hits.Length == 0)
                return;
            foreach (RaycastHit2D hit in hits)
            {
                Poly poly = hit.collider.gameObject.GetComponent<Poly>();
                this.cutHole(pos, poly, GetCutterBoxPath(pos, size, angle), animated, 0f);
            }
        }


        /// <summary>Dispatch a touch event</summary>
        void HandleTouch(Touch touch)
        {
            // When physics is paused for anything other than solution playback or recording,
            // touches are dropped entirely, so the soil cannot be dug while paused.
            if (physicsPaused && !isPlayingSolution && !isRecordingSolution)
            {
                return;
            }

            // touches over the UI near their start position are ignored
            float dist = (fromTouchPos - touch.position).magnitude;
            // The UI check runs only when a touch begins or while it stays within 10 screen pixels
            // of its start. A touch that begins over UI is ignored, but a drag that moves more
            // than 10 pixels from its start is handled even if it began over UI.
            if ((touch.phase == TouchPhase.Began) || (dist < 10.0f))
            {
                if (touch.phase == TouchPhase.Began)
                {
                    fromTouchPos = touch.position;
                }
                if (EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                {
                    tutHand.SetBool("Pressed", false);
                    return;
                }
            }

            // convert current and previous touch position to world positions
            Vector3 screenPos = touch.position;
            // Setting z to minus the camera's z gives the distance from the camera to the z = 0
            // plane, so ScreenToWorldPoint lands on the soil's plane. The previous position is
            // rebuilt from deltaPosition in the same way.
            screenPos.z = -Camera.main.transform.position.z;
            Vector2 pos = Camera.main.ScreenToWorldPoint(screenPos);

            Vector3 oldScreenPos = touch.position - touch.deltaPosition;
            oldScreenPos.z = -Camera.main.transform.position.z;
            Vector2 oldPos = Camera.main.ScreenToWorldPoint(oldScreenPos);

            // On first contact oldPos equals pos, so the cut below is a single circle. When the
            // first finger goes down during recording or playback, physics is paused, so the drag
            // is recorded or replayed with everything frozen. touchingFingers counts fingers for
            // the release logic.
            if (touch.phase == TouchPhase.Began)
            {
                fromTouchPos = touch.position;
                oldPos = pos;
                if (touchingFingers == 0 && isRecordingSolution)
                {
                    PausePhysics();
                }
                if (touchingFingers == 0 && isPlayingSolution)
                {
                    PausePhysics();
                }
                touchingFingers++;

                UIManager.instance.gameView.levelPlate.Hide(0.2f);

                // show skip level button...
                if (UIManager.instance.gameView.skipButton.isShowing)
                {
                    GameView.instance.skipButton.Shrink();
                }
            }

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                // The count is clamped at zero in case an end arrives without a matching begin.
                touchingFingers--;
                if (touchingFingers < 0)
                {
                    touchingFingers = 0;
                }

                // Each release adds the time since the last activity to the level's time spent,
                // but a gap over 15 s adds only 5 s. Releasing 40 s after the previous release
                // adds 5, and 9 s adds 9.
                float timeSinceActive = Time.time - lastActiveTime;
                if (timeSinceActive > 15)
                {
                    Debug.Log("too long idle, cap time");
                    localDB.AddTimeSpent(playerData.level_id, 5);
                }
                else
                {
                    localDB.AddTimeSpent(playerData.level_id, timeSinceActive);
                }

                lastActiveTime = Time.time;

                tutHand.Play("Hidden");
                tutHand.SetBool("Pressed", false);

                if (touchingFingers == 0 && (isRecordingSolution || isPlayingSolution))
                {
                    // When the last finger lifts during recording, physics resumes and a new
                    // section starts. The indexes are reset, and dragList and playbackFrames now
                    // point at the new section's lists, which solution.sectionList holds.
                    // FixedUpdate records the following physics frames into this section, and the
                    // next touch adds its drag path after them, so each section holds frames
                    // followed by drags.
                    if (isRecordingSolution)
                    {
                        ResumePhysics();
                        solutionSectionIndex++;

                        solutionPlaybackIndex = 0;
                        solutionDragIndex = 0;
                        SolutionSection newSection = new SolutionSection();
                        this.dragList = newSection.dragList;
                        solutionArrow.lastDragIndex = -1;
                        this.playbackFrames = newSection.playbackFrames;
                        solution.sectionList.Add(newSection);
                    }

                    // During playback the next section loads only once every drag point of the
                    // current one has been traced. Releasing early keeps the same section, so the
                    // user carries on from where they stopped. Past the last section, the solution
                    // display and arrow are cleared.
                    if (isPlayingSolution && solutionDragIndex >= dragList.Count)
                    {
                        // play back the next section
                        solutionSectionIndex++;

                        if (solutionSectionIndex < solution.sectionList.Count)
                        {
                            solutionPlaybackIndex = 0;
                            solutionDragIndex = 0;
                            this.dragList = solution.sectionList[solutionSectionIndex].dragList;
                            if (dragList == null || dragList.Count == 0)
                            {
                                solutionArrow.CleanUp(true);
                            }
                            this.playbackFrames = solution.sectionList[solutionSectionIndex].playbackFrames;
                            solutionArrow.lastDragIndex = -1;
                            Debug.Log("section index:" + solutionSectionIndex + " of " + solution.sectionList.Count);
                            ShowSolution(false);
                            solutionArrow.CleanUp(true);
                        }
                        else
                        {
                            Debug.Log("solution playback done?");
                            ShowSolution(false);
                            solutionArrow.CleanUp(true);
                        }
                    }
                }
            }
            else if (touch.phase == TouchPhase.Stationary)
            {
                //when holding finger down
                tutHand.SetBool("Pressed", false);
            }
            else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Began)
            {
                // Began also reaches this branch after the handling above, so the first contact
                // records or cuts too.
                Vector2 toPos = pos;
                if (isRecordingSolution)
                {
                    // During recording every moved or began position is appended, in world units,
                    // to the current section's drag path. The cut itself happens in the free-cut
                    // branch below.
                    DragPos newDrag = new DragPos(pos);
                    dragList.Add(newDrag);
                }

                if (isPlayingSolution && dragList != null)
                {
                    if (dragList.Count == 0 || solutionDragIndex >= dragList.Count)
                    {
                        // no drag to play back
                    }
                    else
                    {
                        float size = 0;
                        Vector2 fromDrag = dragList[solutionDragIndex].ToVector2();

                        // The loop walks the recorded path ahead of the finger and cuts each
                        // recorded segment. It stops once the walk has covered 3 units from
                        // fromDrag or the finger is 3 or more units from the next point, and i
                        // caps it at 10000 steps. With points at x = 0, 1, 2, 3, 4 and the finger
                        // at 1.5, segments 0–1, 1–2 and 2–3 are cut and the index stops at 3. If
                        // the first next point is already 3 or more away, nothing is cut.
                        for (int i = 0;
                            size < 3f &&
                            solutionDragIndex < dragList.Count &&
                            i < 10000; i++)
                        {
                            Vector2 fromPos = dragList[solutionDragIndex].ToVector2();
                            var toDrag = fromPos;
                            if (solutionDragIndex + 1 < dragList.Count)
                            {
                                toDrag = dragList[solutionDragIndex + 1].ToVector2();
                            }
                            var slowDist = (fromPos - fromDrag).magnitude;
                            size = Mathf.Max(slowDist, (toDrag - toPos).magnitude);
                            if (size < 3f)
                            {
                                if (solutionDragIndex < dragList.Count)
                                {
                                    solutionDragIndex++;
                                }

                                bool cutted = CutRoundedLine(fromPos, toDrag, GameGlobals.cutRadius, OptimizeFPS.instance.isHighEnd);
                                tutHand.SetBool("Pressed", cutted);
                            }
                            else if (i == 0)
                            {
                                // acceptable distance
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Outside playback, an admin tutorial-hand mode moves the hand to the finger
                    // and plays it. The cut runs from the previous to the current world position.
                    // Pressed shows whether cutHole reported falling sand, which needs an animated
                    // cut (high-end device) with gravel enabled.
                    if (AdminSettingsView.instance.tutHand != AdminSettingsView.Types.None)
                    {
                        tutHand.transform.position = toPos;
                        tutHand.Play(AdminSettingsView.instance.tutHand.ToString());
                    }
                    bool cutted = CutRoundedLine(oldPos, toPos, GameGlobals.cutRadius, OptimizeFPS.instance.isHighEnd);
                    tutHand.SetBool("Pressed", cutted);
                }
            }
        }

        void ShowSolution(bool on)
        {
            isShowingSolution = on;
        }

        /// <summary>Actually destroy the dirt</summary>
        bool CutRoundedLine(Vector2 fromPos, Vector2 toPos, float radius, bool animated)
        {
            // A circle swept from fromPos along the segment finds every layer-8 Poly that the
            // capsule touches, and each one is cut with a capsule path whose ends are the two
            // positions. The result is true if any cut reported falling sand; a sweep that hits
            // nothing returns false.
            bool cuttedSand = false;
            // the polygon is destroyed at old pos and at new pos
            Vector2 diff = toPos - fromPos;

            // find all polygons along the cut
            RaycastHit2D[] hits = Physics2D.CircleCastAll(fromPos, radius, diff.normalized, diff.magnitude, 1 << 8, 0f);
            if (hits.Length == 0)
                return false;

            List<IntPoint> start = GetCutterTouchPath(toPos, fromPos, radius);
            foreach (RaycastHit2D hit in hits)
            {
                Poly poly = hit.collider.gameObject.GetComponent<Poly>();
                if (cutHole(toPos, poly, start, animated, radius))
                {
                    cuttedSand = true;
                }
            }

            return cuttedSand;
        }


        private void CutPolygon(Vector2 pos, PolygonCollider2D collider, float scaleUp)
        {
            // The collider's world bounds select the Poly pieces to cut. The cutter itself is
            // built from the collider's local points, placed at pos and scaled by scaleUp, not
            // from these bounds.
            Bounds bounds = collider.bounds;
            Vector2 center = bounds.center;
            bounds = collider.bounds;
            Vector2 size = bounds.size;

            RaycastHit2D[] hits = Physics2D.BoxCastAll(center, size, 0f, Vector2.zero, 0f, 1 << 8, 0f);

            if (hits.Length == 0)
                return;

            List<IntPoint> start = GetPathForCollider(pos, collider, scaleUp);
            foreach (RaycastHit2D hit in hits)
            {
                Poly poly = hit.collider.gameObject.GetComponent<Poly>();
                this.cutHole(pos, poly, start, false, 0f);
            }
        }

        public List<IntPoint> GetPathForCollider(Vector2 pos, PolygonCollider2D collider, float scaleUp)
        {
            // Local collider points are scaled by scaleUp, offset by pos and converted to Clipper
            // units; the collider's own rotation is not applied. Local (1, −2) with pos (20, 5)
            // and scaleUp 1.2 gives (21.2, 2.6), which is IntPoint (2120, 260).
            List<IntPoint> list = new List<IntPoint>(collider.points.Length);
            foreach (Vector2 localPoint in collider.points)
            {
                list.Add(new IntPoint(scale * (pos.x + scaleUp * localPoint.x), scale * (pos.y + scaleUp * localPoint.y)));
            }
            return list;
        }

        void Update()
        {
            // Every active touch goes through HandleTouch once per frame, in Input's order; with
            // no touches the loop does nothing.
            int count = Input.touchCount;
            for (int i = 0; i < count; ++i)
            {
                HandleTouch(Input.GetTouch(i));
            }
        }
        void FixedUpdate()
        {
            // Recording and playback advance only in the game view. While recording with no finger
            // down, obstacles and balls add their changes to a new frame through RecordChanges.
            // The frame is kept only if something changed, so steps where nothing changed add no
            // entries.
            if (UIManager.state != GameState.gameView)
            {
                return;
            }

            if (isRecordingSolution)
            {
                if (touchingFingers == 0)
                {
                    SolutionPlaybackFrame pFrame = new SolutionPlaybackFrame();
                    // record all changes
                    obstaclesParent.BroadcastMessage("RecordChanges", pFrame, SendMessageOptions.DontRequireReceiver);
                    this.ballsParent.BroadcastMessage("RecordChanges", pFrame);
                    if (pFrame.pList.Count > 0)
                    {
                        playbackFrames.Add(pFrame);
                    }
                }
            }

            if (isRecordingSolution)
            {
                // While recording, the admin marker follows the mouse in world space, using the
                // same camera-distance depth as touches.
                Vector3 point = Input.mousePosition;
                point.z = -Camera.main.transform.position.z;
                marker.transform.position = Camera.main.ScreenToWorldPoint(point);
            }

            if (isPlayingSolution)
            {
                // Playback applies exactly one recorded frame per physics step, and recording also
                // stored at most one RecordChanges frame per step. Default entries are broadcast
                // as Playback. Explode, EnterBasket and Bump entries look up the object in
                // levelObjects by index and trigger it directly, stopping at the first match.
                if (solutionPlaybackIndex < playbackFrames.Count)
                {
                    foreach (SolutionPlayback play in playbackFrames[solutionPlaybackIndex].pList)
                    {
                        switch (play.action)
                        {
                            case PlaybackAction.Default:
                                this.obstaclesParent.BroadcastMessage("Playback", play, SendMessageOptions.DontRequireReceiver);
                                this.ballsParent.BroadcastMessage("Playback", play);
                                break;
                            case PlaybackAction.Explode:
                                foreach (GameObject obj in levelObjects)
                                {
                                    if (obj.GetComponent<BombScript>() != null && obj.GetComponent<ObstacleScript>().index == play.i)
                                    {
                                        obj.GetComponent<BombScript>().ExplodeNow();
                                        break;
                                    }
                                }
                                break;
                            case PlaybackAction.EnterBasket:
                                foreach (GameObject obj in levelObjects)
                                {
                                    if (obj.GetComponent<BallScript>() != null && obj.GetComponent<BallScript>().index == play.i)
                                    {
                                        obj.GetComponent<BallScript>().CheckBallInBasket();
                                        break;
                                    }
                                }
                                break;
                            case PlaybackAction.Bump:
                                foreach (GameObject obj in levelObjects)
                                {
                                    if (obj.GetComponent<BumperScript>() != null && obj.GetComponent<ObstacleScript>().index == play.i)
                                    {
                                        obj.GetComponent<BumperScript>().BumpNow();
                                        break;
                                    }
                                }
                                break;
                        }
                    }

                    solutionPlaybackIndex++;
                }
                else
                {
                    // When the frames run out, playback ends and physics resumes if this is the
                    // last section and it has no drag path. Otherwise the arrow shows the
                    // remaining path from solutionDragIndex, and the solution stays on screen
                    // until HandleTouch has traced it. With the admin hand enabled and the mouse
                    // held, the hand sits on the next recorded point.
                    if (solutionSectionIndex + 1 == solution.sectionList.Count && this.dragList.Count == 0)
                    {
                        // end solution 
                        Debug.Log("solution playback done!");
                        isPlayingSolution = false;
                        ShowSolution(false);
                        ResumePhysics();
                    }
                    else
                    {
                        solutionArrow.UpdateArrow1(dragList, solutionDragIndex);

                        // solution is there - show tutorial hand but follow at slower pace
                        if (AdminSettingsView.instance.tutHand != AdminSettingsView.Types.None && Input.GetMouseButton(0))
                        {
                            // catch up tutorial hand at slower point
                            if (solutionDragIndex >= 0 && solutionDragIndex < dragList.Count)
                            {
                                tutHand.transform.position = dragList[solutionDragIndex].ToVector2();
                                tutHand.Play(AdminSettingsView.instance.tutHand.ToString());
                            }
                        }
                        else
                        {
                            tutHand.Play("Hidden");
                            tutHand.SetBool("Pressed", false);
                        }
                        ShowSolution(true);
                    }
                }
            }
        }
        List<IntPoint> GetCutterTouchPath(Vector2 toPos, Vector2 fromPos, float radius)
        {
            // Builds a capsule in Clipper units from two half circles: one around fromPos on the
            // side facing away from toPos, then one around toPos on the far side. Each half has
            // vertexCount points, with vertexCount = 8 + 3 × ⌊radius⌋ taken before scaling, so
            // radius 1.5 gives 9 per half. For a direction along +x, the first half runs from 90°
            // to about 270° and the second from 270° to about 450°, joining into one
            // counter-clockwise outline.
            int vertexCount = 8 + 3 * (int)radius;
            radius *= scale;
            float angle1 = Mathf.Atan2(toPos.y - fromPos.y, toPos.x - fromPos.x);
            List<IntPoint> cutterPath = new List<IntPoint>(vertexCount);
            for (int i = 0; i < vertexCount; i++)
            {
                float angle = Mathf.PI * i / vertexCount + angle1 + Mathf.PI * 0.5f;
                cutterPath.Add(new IntPoint(scale * fromPos.x + radius * Mathf.Cos(angle),
                    scale * fromPos.y + radius * Mathf.Sin(angle)));
            }
            for (int i = 0; i < vertexCount; i++)
            {
                float angle = Mathf.PI * i / vertexCount + angle1 + Mathf.PI * 1.5f;
                cutterPath.Add(new IntPoint(scale * toPos.x + radius * Mathf.Cos(angle),
                    scale * toPos.y + radius * Mathf.Sin(angle)));
            }
            return cutterPath;
        }

        /// <summary>get a list of points with rectangular shape</summary>
        List<IntPoint> GetCutterBoxPath(Vector2 pos, Vector2 size, float angle)
        {
            // The angle arrives in degrees. Each corner is the center plus ±half the size, rotated
            // by the angle, in the order (+,+), (−,+), (−,−), (+,−) of the unrotated box, and then
            // scaled by 100. At angle 0 with pos (10, 5) and size (4, 2), the corners are (12, 6),
            // (8, 6), (8, 4) and (12, 4), giving IntPoints (1200, 600) and so on.
            angle = angle / 180.0f * Mathf.PI;
            List<IntPoint> cutterPath = new List<IntPoint>(4);
            cutterPath.Add(new IntPoint(
                scale * (pos.x + 0.5 * size.x * Mathf.Cos(angle) - 0.5 * size.y * Mathf.Sin(angle)),
                scale * (pos.y + 0.5 * size.x * Mathf.Sin(angle) + 0.5 * size.y * Mathf.Cos(angle))));
            cutterPath.Add(new IntPoint(scale * (pos.x - 0.5 * size.x * Mathf.Cos(angle) - 0.5 * size.y * Mathf.Sin(angle)),
                scale * (pos.y - 0.5 * size.x * Mathf.Sin(angle) + 0.5 * size.y * Mathf.Cos(angle))));
            cutterPath.Add(new IntPoint(scale * (pos.x - 0.5 * size.x * Mathf.Cos(angle) + 0.5 * size.y * Mathf.Sin(angle)),
                scale * (pos.y - 0.5 * size.x * Mathf.Sin(angle) - 0.5 * size.y * Mathf.Cos(angle))));
            cutterPath.Add(new IntPoint(scale * (pos.x + 0.5 * size.x * Mathf.Cos(angle) + 0.5 * size.y * Mathf.Sin(angle)),
                scale * (pos.y + 0.5 * size.x * Mathf.Sin(angle) - 0.5 * size.y * Mathf.Cos(angle))));
            return cutterPath;
        }

        private void CutRoundedCorner(Vector2 pos, float radius, int angle)
        {
            // Builds a 10-point quarter arc around pos, from angle to just short of angle + 90°,
            // then closes it with the corner of the enclosing square on that side, (+r, +r) for
            // angle 0. The cutter is the sliver between the arc and that corner, which rounds the
            // soil corner. Angles other than 0, 90, 180 and 270 get no closing point. radius is
            // converted to Clipper units, so 1.25 becomes 125.
            float angleRadian = angle * Mathf.PI / 180.0f;
            int vertexCount = 10;
            radius *= scale;
            // find all polygons withing min area box
            RaycastHit2D[] hits = Physics2D.CircleCastAll(pos, radius, Vector2.right, 0f, 1 << 8);
            if (hits.Length == 0)
                return;
            foreach (RaycastHit2D hit in hits)
            {
                Poly poly = hit.collider.gameObject.GetComponent<Poly>();
                List<IntPoint> cutterPath = new List<IntPoint>(vertexCount + 1);
                for (int i = 0; i < vertexCount; i++)
                {
                    float ang = Mathf.PI * 0.5f * i / vertexCount + angleRadian;
                    cutterPath.Add(new IntPoint(scale * pos.x + radius * Mathf.Cos(ang), scale * pos.y + radius * Mathf.Sin(ang)));
                }
                if (angle == 0) cutterPath.Add(new IntPoint(scale * pos.x + radius, scale * pos.y + radius));
                if (angle == 90) cutterPath.Add(new IntPoint(scale * pos.x - radius, scale * pos.y + radius));
                if (angle == 180) cutterPath.Add(new IntPoint(scale * pos.x - radius, scale * pos.y - radius));
                if (angle == 270) cutterPath.Add(new IntPoint(scale * pos.x + radius, scale * pos.y - radius));
                this.cutHole(pos, poly, cutterPath, false, 0f);
            }
        }

        /// <summary>cut given polygon with given path</summary>
        /// <returns>true if sand fell burrowed</returns>
        public bool cutHole(Vector2 cutPosition, Poly poly, List<IntPoint> cutterPath, bool animated, float radius)
        {
            bool cuttedSand = false;
            // Subtracts the cutter from the piece's path with a Clipper difference and simplifies
            // the result with positive fill. If nothing remains, the piece is deactivated and
            // false is returned, even for an animated cut.
            Clipper c = new Clipper();
            // add polygon ( soil )
            c.AddPaths(new List<List<IntPoint>>() { poly.path }, PolyType.ptSubject, true);

            // add clip polygon
            c.AddPaths(new List<List<IntPoint>>() { cutterPath }, PolyType.ptClip, true);

            // cut dirt from polygons
            List<List<IntPoint>> newPolygons = new List<List<IntPoint>>();
            c.Execute(ClipType.ctDifference, newPolygons);
            List<List<IntPoint>> simplifiedPolygons = Clipper.SimplifyPolygons(newPolygons, PolyFillType.pftPositive);

            if (simplifiedPolygons.Count == 0)
            {
                // small piece destroyed, hide it
                poly.gameObject.SetActive(false);
                return false;
            }
            else
            {
                // totalVolume starts as the old area and ends as the area removed. The first
                // result replaces the existing mesh. Further pieces, produced when the cut splits
                // the soil, become new Poly objects under soilParent and are added to levelObjects
                // so CleanupLevel destroys them. A first piece whose UpdateMesh reports nothing is
                // deactivated.
                float totalVolume = poly.area;

                int i = 0;
                foreach (List<IntPoint> newPolygon in simplifiedPolygons)
                {
                    if (i == 0)
                    {
                        // main piece, update polygon mesh
                        bool hasStuff = poly.UpdateMesh(simplifiedPolygons[0]);
                        totalVolume -= poly.area;
                        if (!hasStuff)
                            poly.gameObject.SetActive(false);
                    }
                    else
                    {
                        // splitted rest polygons, add as new poly object
                        GameObject newObject =
                            Instantiate(PrefabManager.instance.getPrefab("Poly"),
                            new Vector3(0f, 0f, 0f),
                            Quaternion.identity);
                        newObject.name = "Poly";
                        newObject.transform.SetParent(this.soilParent.transform);
                        Poly newPoly = newObject.GetComponent<Poly>();
                        newPoly.UpdateMesh(newPolygon);
                        levelObjects.Add(newPoly.gameObject);
                        totalVolume -= newPoly.area;
                    }
                    i++;
                }


                // Sand is reported only for animated cuts with gravel enabled, when ceil(0.2 ×
                // removed area) is positive; a removed area of 3 gives 1. SandLoop is stopped and
                // restarted by name, so only one run is active at a time.
                if (animated)
                {
                    if (AdminSettingsView.instance.gravelOn)
                    {
                        int sand = Mathf.CeilToInt(totalVolume * 0.2f);
                        if (sand > 0)
                        {
                            cuttedSand = true;
                            StopCoroutine("SandLoop");
                            StartCoroutine("SandLoop");
                        }
                    }
                }
            }

            return cuttedSand;
        }

        IEnumerator SandLoop()
        {
            // Counts frame time up to 0.5 s, capped at the duration, waiting for the end of each
            // frame. Restarting it from cutHole starts the half second again.
            float elapsedTime = 0.0f;
            float duration = 0.5f;
            while (elapsedTime < duration)
            {
                elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }

        List<IntPoint> GetCutterExplosionPath(Vector2 fromPos, float outerRadius, float innerRadius)
        {
            // Builds a star outline with an even vertex count of 12 + 2 × ⌊outerRadius⌋,
            // alternating outer and inner radius and starting at the top (90°). A bomb of scale 1
            // passes 8 and 5.5, giving 28 vertices: 14 tips at 800 and 14 notches at 550 Clipper
            // units.
            int vertexCount = 12 + 2 * (int)outerRadius;
            outerRadius *= scale;
            innerRadius *= scale;
            List<IntPoint> cutterPath = new List<IntPoint>(vertexCount);

            // make sure each polygon has same star shape
            UnityEngine.Random.State oldState = UnityEngine.Random.state;
            UnityEngine.Random.InitState((int)(fromPos.x));

            for (int i = 0; i < vertexCount; i++)
            {
                float angle = 2f * Mathf.PI * i / vertexCount + Mathf.PI * 0.5f;
                float range = 1.0f;
                cutterPath.Add(new IntPoint(scale * fromPos.x + range * (i % 2 == 0 ? outerRadius : innerRadius) * Mathf.Cos(angle),
                    scale * fromPos.y + range * (i % 2 == 0 ? outerRadius : innerRadius) * Mathf.Sin(angle)));
            }

            UnityEngine.Random.state = oldState;
            return cutterPath;
        }

        public void CutExplosionHoleAt(Vector3 pos, float outerRadius, float innerRadius)
        {
            // Every layer-8 Poly within the outer radius is cut with the star, animated on
            // high-end devices so falling sand can start.
            pos.z = 0;

            RaycastHit2D[] hits = Physics2D.CircleCastAll(pos, outerRadius, Vector2.right, 0f, 1 << 8);
            if (hits.Length == 0)
                return;
            foreach (RaycastHit2D hit in hits)
            {
                Poly poly = hit.collider.gameObject.GetComponent<Poly>();
                this.cutHole(pos, poly, GetCutterExplosionPath(pos, outerRadius, innerRadius), OptimizeFPS.instance.isHighEnd, (outerRadius + innerRadius) / 2.0f);
            }
        }


        public bool TriggerBallExplosion(BallScript ball)
        {
            // While dragObject is set, nothing happens and false is returned. Otherwise a star
            // hole with outer radius 8 × scale and inner radius 5.5 × scale is cut at the ball,
            // and the explosion and party effects are spawned. The party object is added to
            // levelObjects so the next cleanup destroys it. Unlike bombs, no broadcast or
            // recording takes place.
            if (dragObject != null)
                return false;
            Debug.Log("trigger bomb explosion");
            CutExplosionHoleAt(ball.transform.position, 8f * ball.scale, 5.5f * ball.scale);
           
            GameObject explosion = Instantiate(PrefabManager.instance.getPrefab("Explosion"), ball.transform.position, Quaternion.identity);
            explosion.GetComponent<Explosion>().Show(ball.scale);

            GameObject boom = Instantiate(PrefabManager.instance.getPrefab("BombParty"), ball.transform.position, Quaternion.identity);
            boom.GetComponent<StarParty>().Show(ball.scale);
            levelObjects.Add(boom);

            return true;
        }

        public bool TriggerBombExplosion(BombScript bomb)
        {
            // Same cut and effects as a ball explosion, plus a BombDidExplode broadcast to
            // obstacles and balls so they can react to this bomb.
            if (dragObject != null)
                return false;
            Debug.Log("trigger bomb explosion");
            CutExplosionHoleAt(bomb.transform.position, 8f * bomb.scale, 5.5f * bomb.scale);
            obstaclesParent.BroadcastMessage("BombDidExplode", bomb, SendMessageOptions.DontRequireReceiver);
            ballsParent.BroadcastMessage("BombDidExplode", bomb);

            GameObject explosion = Instantiate(PrefabManager.instance.getPrefab("Explosion"), bomb.transform.position, Quaternion.identity);
            explosion.GetComponent<Explosion>().Show(bomb.scale);

            GameObject boom = Instantiate(PrefabManager.instance.getPrefab("BombParty"), bomb.transform.position, Quaternion.identity);
            boom.GetComponent<StarParty>().Show(bomb.scale);
            levelObjects.Add(boom);

            // During recording the explosion is saved as its own frame with the bomb's obstacle
            // index. FixedUpdate playback uses that index to find the bomb and call ExplodeNow.
            if (isRecordingSolution)
            {
                SolutionPlaybackFrame frame = new SolutionPlaybackFrame();
                frame.pList.Add(new SolutionPlayback(DigIt.PlaybackItem.obstacle,
                    bomb.GetComponent<ObstacleScript>().index,
                    bomb.transform.position,
                    bomb.transform.eulerAngles.z,
                    DigIt.PlaybackAction.Explode));
                this.playbackFrames.Add(frame);
            }

            return true;
        }

        public bool TriggerBumper(BumperScript bumper)
        {
            // The bumper clears an animated 6 × 5 box, 3 units along its up axis from the stored
            // obstacle position and turned by the obstacle's rotation. During recording it also
            // stores a Bump frame, which playback turns into BumpNow on the obstacle with that
            // index.
            if (dragObject != null)
                return false;
            Debug.Log("trigger bump");
            Obstacle obstacle = bumper.transform.GetComponent<ObstacleScript>().obstacle;
            Vector2 bumpOffset = bumper.transform.up * 3f;
            CutBoxHoleAt(obstacle.pos + bumpOffset, new Vector2(6f, 5f), obstacle.rotation, true);
            if (isRecordingSolution)
            {
                SolutionPlaybackFrame frame = new SolutionPlaybackFrame();
                frame.pList.Add(new SolutionPlayback(DigIt.PlaybackItem.obstacle,
                    bumper.GetComponent<ObstacleScript>().index,
                    bumper.transform.position,
                    bumper.transform.eulerAngles.z,
                    DigIt.PlaybackAction.Bump));
                this.playbackFrames.Add(frame);
            }
            return true;
        }

        public void LoadThemePack()
        {
            // Loads the asset named ThemePack from Resources; path is built only for the second
            // log message. A loaded pack selects theme 0. If loading fails, theme keeps its
            // previous value, while SetupLevel still needs a theme.
            string assetName = "ThemePack";
            string assetPath = "Assets/Resources/" + assetName + ".asset";
            string path = Application.dataPath.Substring(0, Application.dataPath.Length - "Assets".Length) + assetPath;

            themePack = Resources.Load<ThemePack>(assetName);
            if (themePack == null)
            {
                Debug.Log("could not load from resources: " + assetName);
            }
            else
            {
                SetTheme(0);
            }


            if (themePack == null)
            {
                Debug.Log("could not load:" + path);
            }
        }

        public void BallEnteredBasket(BallScript ball, BallItem basketItem, bool correctColor)
        {
            // The outcome depends on the UI state. In the main view only a correct ball on the
            // menu level counts: a goal effect is spawned, and the easter egg popup starts if that
            // level is already marked solved. States other than the two handled here do nothing.
            switch (UIManager.state)
            {
                case GameState.mainView:
                    {
                        if (correctColor && levelData.level_id == mainMenuLevelID)
                        {
                            GameObject goal = Instantiate(PrefabManager.instance.getPrefab("GoalParty"), ball.transform.position, Quaternion.identity);
                            levelObjects.Add(goal);

                            if (localDB.DidSolveLevel(levelData.level_id))
                            {
                                StartCoroutine("ShowEasterEggReward");
                            }
                        }
                        break;
                    }
                case GameState.gameView:
                    {
                        if (correctColor)
                        {
                            // In the game view a correct ball lowers ballsLeft and spawns the goal
                            // effect. During recording it also stores an EnterBasket frame with
                            // the ball's index.
                            ballsLeft--;
                            Debug.Log("balls left:" + ballsLeft);
                            GameObject goal = Instantiate(PrefabManager.instance.getPrefab("GoalParty"), ball.transform.position, Quaternion.identity);
                            levelObjects.Add(goal);
                            if (isRecordingSolution)
                            {
                                SolutionPlaybackFrame frame = new SolutionPlaybackFrame();
                                frame.pList.Add(new SolutionPlayback(DigIt.PlaybackItem.ball,
                                    ball.index,
                                    ball.transform.position,
                                    ball.transform.eulerAngles.z,
                                    DigIt.PlaybackAction.EnterBasket));
                                this.playbackFrames.Add(frame);
                            }

                            // The last ball either ends recording, which saves and restarts, or
                            // completes the level. On completion the idle gap is added only if it
                            // is under 15 s and is dropped otherwise. Whether the level was
                            // already solved is read before LevelCompleted is called, and a next
                            // level id of 0 is not unlocked.
                            if (ballsLeft == 0)
                            {
                                Debug.Log("level completed");
                                if (isRecordingSolution)
                                {
                                    EndRecordSolution();
                                }
                                else
                                {
                                    // level completed remove any time gaps
                                    float timeSinceActive = Time.time - lastActiveTime;
                                    if (timeSinceActive < 15)
                                    {
                                        localDB.AddTimeSpent(playerData.level_id, timeSinceActive);
                                    }

                                    bool solved = localDB.DidSolveLevel(playerData.level_id);
                                    UIManager.instance.LevelCompleted(playerData.level_id, solved);
                                    int nextLevel = localDB.FindNextLevelIDInStage(playerData.level_id, true);
                                    if (nextLevel != 0)
                                    {
                                        localDB.UnlockLevel(nextLevel, true);
                                    }
                                }
                            }
                        }
                        else
                        {
                            Debug.Log("wrong ball in wrong basket");
                        }
                        break;
                    }
            }
        }

        IEnumerator ShowEasterEggReward()
        {
            // The reward count comes from the app config key easter_egg_reward, defaulting to 3,
            // and is formatted into the localized text, whose fallback has a {0} slot. The popup's
            // OK callback is EasterEggReward.
            int rew = localDB.GetAppConfigInt("easter_egg_reward", 3);
            string titleStr = LocalizationManager.GetLocalizedValue("Congrats", "Congratulations");
            string secretStr = LocalizationManager.GetLocalizedValue("menu_solved.body", "You found our easter egg!");
            string rewardStr1 = LocalizationManager.GetLocalizedValue("menu_solved.reward", "Your reward is {0} new solutions!");
            string newLine = "\n";
            string rewardStr = secretStr + newLine + string.Format(rewardStr1, rew);
            string okStr = LocalizationManager.GetLocalizedValue("OK", "OK");

            PopupView.instance.Setup(titleStr, rewardStr, okStr,
                null, EasterEggReward, null, "EasterEgg");
            yield return null;
        }

        public void EasterEggReward()
        {
            // Reads the same config value, so the granted count matches the popup's text, and
            // marks the egg as collected in PlayerPrefs.
            playerData.AddSolutions(localDB.GetAppConfigInt("easter_egg_reward", 3));

            PlayerPrefs.SetInt("easter_egg_collected", 1);
        }


        /// <summary>Animate Restart Button if user needs help</summary>
        public void IronBallEnteredCup()
        {
            Debug.Log("Animate Restart Button");
        }

        /// <summary>Animate Restart Button if user needs help</summary>
        public void BallIsLost(bool force = false)
        {
            Debug.Log("Animate Restart Button");
        }

        /// <summary>Continue playing the next unfinished level</summary>
        public void LevelUp(bool showAd)
        {
            // A next level id of 0 leaves the current level as it is. startShowInterstitialTime is
            // stamped with unscaled time so InterstitialClosed can measure how quickly the ad was
            // closed.
            int nextLevel_id = localDB.FindNextLevelIDInStage(playerData.level_id, true);

            Debug.Log("LevelUp.nextLevel:" + nextLevel_id);

            if (nextLevel_id != 0)
            {
                SwitchToLevel(nextLevel_id);
            }
            
            Debug.Log("▩▩AppodooSauce.ShowInterstitial()");
            startShowInterstitialTime = Time.unscaledTime; // Time since startup...
        }

        /// <summary>Jump to the next level by spending a solution. </summary>
        public void SkipLevel()
        {
            // The skip is reported, the next level in the stage is unlocked, LevelUp switches to
            // it, and the view is then set to the game view.
            localDB.ReportLevelSkipped(playerData.level_id);
            // mark as skipped
            int nextLevel_id = localDB.FindNextLevelIDInStage(playerData.level_id, true);

            GameManager.instance.localDB.UnlockLevel(nextLevel_id, true);

            // Directly show next level
            GameManager.instance.LevelUp(false);

            UIManager.StateDidChange(GameState.gameView);
        }

        /// <summary>Restart level without any ad</summary>
        public void RestartLevelNow()
        {
            SwitchToLevel(playerData.level_id);
            GameView.instance.RefreshSkipButton();
        }

        /// <summary>Show ad before actually starting a game level</summary>
        public void RestartButtonTapped()
        {
            // Playback is stopped first so physics runs again. An active recording is ended, which
            // saves and rebuilds the level, instead of counting as a restart; otherwise localDB
            // logs the restart. restarts then grows, the interstitial timer is stamped, and
            // RestartLevelNow switches to the same level through SwitchToLevel.
            if (isPlayingSolution)
            {
                isPlayingSolution = false;
                ResumePhysics();
            }
            if (isRecordingSolution)
            {
                EndRecordSolution();
            }
            else
            {
                localDB.DidRestartLevel(playerData.level_id);
            }

            restarts++;

            startShowInterstitialTime = Time.unscaledTime; // Time since startup...
            RestartLevelNow();
        }
        public void InterstitialClosed()
        {
            // A close within 2 s of the stamp is ignored, so neither the ad count nor a restart
            // happens. A close 1.5 s after RestartButtonTapped does nothing; a close after 30 s
            // counts the ad and restarts the level.
            float detectionDelay = Time.unscaledTime - startShowInterstitialTime;
            Debug.Log("▩▩InterstitialClosed after " + detectionDelay + " secs");
            if (detectionDelay <= 2.0f)
            {
                // could not retrieve from cache
                Debug.Log("▩▩ignore quick close, it's probably mistake and more like error");
                return;
            }
            shownAds++;

            RestartLevelNow();
        }

        /// <summary>When hint Button is tapped, maybe we should show ad first</summary>
        public void HintButtonTapped(bool free = false)
        {
            Debug.Log("Hint button tapped");

            // The admin solutions switch makes every hint free. The level is rebuilt first so
            // playback starts from the initial layout. The stored solution JSON is then parsed,
            // and section 0's lists become the shared dragList and playbackFrames, so the solution
            // needs at least one section. Physics is paused as for any playback; a paid hint costs
            // one solution and the new count is shown.
            if (AdminSettingsView.instance.solutionsOn)
            {
                free = true;
            }

            // still need to restart level so that hint can be shown properly
            RestartLevel();
            solution = JsonUtility.FromJson<Solution>(localDB.GetSolution(levelData.level_id));
            // Play back solution...
            isPlayingSolution = true;
            solutionSectionIndex = 0;

            solutionPlaybackIndex = 0;

            // index where drag points are visualized with arrow
            solutionDragIndex = 0;
            this.dragList = solution.sectionList[solutionSectionIndex].dragList;
            this.playbackFrames = solution.sectionList[solutionSectionIndex].playbackFrames;

            PausePhysics();
            if (!free)
            {
                playerData.AddSolutions(-1);
            }
            UIManager.instance.UpdateSolutions(playerData.solutions);

        }

        /// <summary>Switch to Record mode</summary>
        public void BeginRecordSolution()
        {
            // Playback is turned off, and a fresh solution with one empty section is set up, its
            // lists shared with FixedUpdate and HandleTouch. The recording flag is set before
            // RestartLevel, so the rebuilt level is recorded from its start and CleanupLevel
            // leaves recording on.
            isPlayingSolution = false;
            isShowingSolution = false;

            solution = new Solution();
            solutionSectionIndex = 0;
            solutionPlaybackIndex = 0;
            solutionDragIndex = 0;
            SolutionSection section = new SolutionSection();
            this.dragList = section.dragList;
            this.playbackFrames = section.playbackFrames;
            solution.sectionList.Add(section);
            isRecordingSolution = true;
            RestartLevel();
        }

        /// <summary>Stop recording, save changes</summary>
        public void EndRecordSolution()
        {
            // The flag is cleared before the level is rebuilt. The marker is parked off-screen,
            // and the whole solution is stored as JSON under the level id with the cached
            // solutions version.
            isRecordingSolution = false;
            marker.transform.position = new Vector3(-1000f, 0f, 0f);

            localDB.UpdateSolution(levelData.level_id, JsonUtility.ToJson(solution), localDB.GetVersion("solutions"), 0);
            RestartLevel();
        }


        /// <summary>Pause all obstacles and balls</summary>
        public void PausePhysics()
        {
            // Calls made while already paused do nothing. Pausing also shows the solution, and
            // every object under the two parents receives Pause.
            if (physicsPaused)
                return;

            Debug.Log("Pause Physics");

            ShowSolution(true);

            obstaclesParent.BroadcastMessage("Pause", SendMessageOptions.DontRequireReceiver);
            ballsParent.BroadcastMessage("Pause");
            this.physicsPaused = true;
        }

        /// <summary>Resume all obstacles and balls</summary>
        public void ResumePhysics()
        {
            // Does nothing unless physics is paused. It restarts music if music is enabled and not
            // already playing, hides the solution and sends Resume.
            if (!physicsPaused)
                return;

            Debug.Log("Resume Physics");
            if (!musicSource.isPlaying && SettingsView.instance.musicOn)
            {
                musicSource.Play();
            }
            ShowSolution(false);

            obstaclesParent.BroadcastMessage("Resume", SendMessageOptions.DontRequireReceiver);
            ballsParent.BroadcastMessage("Resume");
            this.physicsPaused = false;
        }

        /// <summary>Collect screenshot, user id, level data and solution into an upload form</summary>
        public void UploadLevel(LevelData levelData)
        {
            // Marks an upload as in progress and starts the screenshot capture, which fills the
            // form.
            isUploading = true;

            Debug.Log("UploadLevel");
            StartCoroutine(TakeScreenshot());
        }

        IEnumerator TakeScreenshot()
        {
            Debug.Log("TakeScreenshotA");
            // ReadPixels has to wait for the end of the frame so it reads the finished image. The
            // capture is halved in each dimension with bilinear scaling, so 1080 × 1920 becomes
            // 540 × 960. It is encoded as JPG at quality 99, and the texture is destroyed once its
            // bytes exist. The form then carries the frame count, user id, image, level and
            // solution JSON, and level id.
            yield return new WaitForEndOfFrame();
            int width = Screen.width;
            int height = Screen.height;
            Debug.Log("TakeScreenshotB");
            Texture2D screenImage = new Texture2D(Screen.width, Screen.height);
            //Get Image from screen
            screenImage.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenImage.Apply();
            TextureScale.Bilinear(screenImage, (int)(0.5 * width), (int)(0.5 * height));
            //Convert to jpg
            byte[] imageBytes = screenImage.EncodeToJPG(99);
            Destroy(screenImage);

            //Create a Web Form
            WWWForm form = new WWWForm();
            form.AddField("frameCount", Time.frameCount.ToString());
            form.AddField("user_id", localDB.user_id);
            form.AddBinaryData("screenshot", imageBytes, "level.jpg", "image/jpg");
            form.AddField("leveldata", JsonUtility.ToJson(levelData));
            form.AddField("solution", JsonUtility.ToJson(solution));
            form.AddField("level_id", levelData.level_id);
            form.AddField("user_id", localDB.user_id);
            Debug.Log("TakeScreenshotC");
        }

        private void OnApplicationPause(bool p)
        {
            // Only a resume (p false) checks for a sync. A sync runs when one was recorded before
            // (lastSync above −1) and more than 600 s have passed, such as on resuming 15 minutes
            // later.
            if (!p)
            {
                float timeSinceSync = Time.time - lastSync;
                Debug.Log("OnApplicationPause:" + p + " timeSinceSync:" + timeSinceSync);
                if (lastSync > -1 && timeSinceSync > 600f)
                {
                    SyncAllData();
                }
            }
        }
    }
}
