// The host's part: the game's scene built in code (the objects and Inspector values the scripts
// look up), the assets they load, and the inputs the engine would deliver (taps, drags, the
// physics engine's moves). The start (Program) and the tests both load this scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DigIt;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Build assigns these three fields, so the input methods and Status can reach the ball, basket and
/// bomb only after Load has run.
/// </summary>
public static class Scene
{
    public static GameObject ball;
    public static GameObject basket;
    public static GameObject bomb;

    /// <summary>
    /// Creates a named object. Under a RectTransform parent it gets a RectTransform of its own,
    /// which is how every view and child built under the canvas becomes a UI rectangle. SetParent
    /// with false keeps the local position at zero rather than the world one.
    /// </summary>
    static GameObject Node(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent is RectTransform) go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component => Node(name, parent).gameObject.AddComponent<T>();

    /// <summary>
    /// Unlike Node, this always adds a RectTransform, whatever the parent.
    /// </summary>
    static RectTransform Rect(string name, Transform parent)
    {
        var go = new GameObject(name);
        var rect = go.AddComponent<RectTransform>();
        if (parent != null) rect.SetParent(parent, false);
        return rect;
    }

    /// <summary>Fills the Inspector fields still empty with blank objects: children for scene objects, placeholders for art.</summary>
    static T Fill<T>(T component) where T : Component
    {
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields already set are skipped. So is every value-type field, since its boxed value
            // is never null, and so is every field marked HideInInspector.
            if (f.GetValue(component) != null || f.IsDefined(typeof(HideInInspector))) continue;
            object value = Make(f.FieldType, f.Name, component.transform);
            // Make answers null for strings, lists and other types it cannot build, so such fields
            // stay null.
            if (value != null) f.SetValue(component, value);
        }
        return component;
    }

    static object Make(Type t, string name, Transform parent)
    {
        if (t == typeof(GameObject)) return Node(name, parent);
        if (t == typeof(Transform) || t == typeof(RectTransform)) return t == typeof(RectTransform) ? Rect(name, parent) : Node(name, parent).transform;
        if (typeof(Component).IsAssignableFrom(t))
        {
            // Renderer itself cannot be added, so a Renderer field gets a MeshRenderer with two
            // materials. Fill then fills the new component's own empty fields with children under
            // it.
            Component c = Node(name, parent).AddComponent(t == typeof(Renderer) ? typeof(MeshRenderer) : t);
            if (c is Renderer r) r.sharedMaterials = new[] { new Material(), new Material() };
            return Fill(c);
        }
        if (t == typeof(Texture2D)) return new Texture2D(1, 1);
        // Other engine objects, such as materials, are built with their parameterless constructor.
        if (typeof(UnityEngine.Object).IsAssignableFrom(t)) return Activator.CreateInstance(t);
        Type e = t.GetElementType();
        // Arrays of assets get five elements, each made the same way. Arrays of components or game
        // objects are not built and stay null.
        if (t.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(e) && !typeof(Component).IsAssignableFrom(e) && e != typeof(GameObject))
        {
            Array a = Array.CreateInstance(e, 5);
            for (int i = 0; i < a.Length; i++) a.SetValue(Make(e, name, parent), i);
            return a;
        }
        return null;
    }

    /// <summary>
    /// Build runs this first. The Dot, Start, End and LinePoint names registered here are the names
    /// Build then passes to Resources.Load.
    /// </summary>
    static void Assets()
    {
        Host.Asset("Poly", go =>
        {
            // Layer 8 is named soil in the table Load sets up, matching the tag.
            go.layer = 8;
            go.tag = "soil";
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            go.AddComponent<PolygonCollider2D>();
            go.AddComponent<Poly>();
        });
        Host.Asset("Explosion", go =>
        {
            go.AddComponent<RectTransform>();
            Fill(go.AddComponent<Explosion>());
        });
        // The particle object is kept so that both parties below can point at its transform.
        GameObject particle = Host.Asset("StarParticle", go =>
        {
            var p = go.AddComponent<StarParticle>();
            p.rectTRN = go.AddComponent<RectTransform>();
            Fill(p);
        });
        foreach (string name in new[] { "BombParty", "GoalParty" })
            Host.Asset(name, go =>
            {
                var party = go.AddComponent<StarParty>();
                party.rectTRN = go.AddComponent<RectTransform>();
                party.particlePrefab = particle.transform;
                party.moveOnEnable = true;
                // Both parties move on enable; only GoalParty also plays on enable.
                party.playOnEnable = name == "GoalParty";
                Fill(party);
            });
        // These four are registered as empty objects; SolutionScript receives only their
        // transforms.
        foreach (string name in new[] { "Dot", "Start", "End", "LinePoint" })
            Host.Asset(name, go => { });
        var themePack = ScriptableObject.CreateInstance<ThemePack>();
        themePack.themeList.Add(new Theme
        {
            texture = new Texture2D(1, 1),
            sandColor = new Color(0.8f, 0.6f, 0.4f),
            backgroundColor1 = new Color(0.2f, 0.4f, 0.8f),
            backgroundColor2 = new Color(0.1f, 0.2f, 0.4f),
            frameColor = new Color(0.3f, 0.3f, 0.3f),
            lightColor = Color.white
        });
        // The registered pack holds exactly one theme.
        Host.Register("ThemePack", themePack);
    }

    /// <summary>Loads the scene; the device and storage are set first.</summary>
    public static void Load(string persistentDataPath, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, SystemLanguage language = SystemLanguage.English)
    {
        // The device size, platform, language and storage path are set before the layers and
        // before the scene is built.
        Host.SetDevice(1080, 1920, platform, language, persistentDataPath);
        // The index is the layer number: 8 soil, 9 ball, 10 basket, 11 basket_ball, with empty
        // names at 3, 6 and 7.
        string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "soil", "ball", "basket", "basket_ball", "air", "obstacle", "star", "hidden" };
        for (int i = 0; i < layers.Length; i++) Host.SetLayer(i, layers[i]);
        Host.LoadScene(Build);
        Host.Frame();
    }

    static void Build()
    {
        Assets();

        // GameLevel with its Soil, Obstacles and Balls children forms the hierarchy that Soil()
        // reads through the path GameLevel/Soil.
        GameObject level = Node("GameLevel");
        Node("Soil", level.transform);
        Node("Obstacles", level.transform);
        Transform balls = Node("Balls", level.transform).transform;

        // The ball starts at (20, 70) and the basket sits at (20, 10), the same points given to
        // testBallItem below.
        ball = Node("MYBALL", balls);
        ball.tag = "NORMALBALL";
        ball.transform.position = new Vector3(20, 70, 0);
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>().radius = 1f;
        Fill(ball.AddComponent<BallScript>());

        basket = Node("Basket", level.transform);
        // Layer 11 is named basket_ball in the table Load sets up.
        basket.layer = 11;
        basket.transform.position = new Vector3(20, 10, 0);
        // With radius 3, a Hit from MYBALL finds the basket while the ball lies within about 3.1
        // units of (20, 10), the radius plus the 0.1 cast. For example, it finds it after ball 20
        // 9 0 -5.
        basket.AddComponent<CircleCollider2D>().radius = 3f;
        Fill(basket.AddComponent<BasketScript>());

        bomb = Node("Bomb", level.transform);
        bomb.transform.position = new Vector3(30, 50, 2);
        bomb.transform.localScale = Vector3.one * 5f;
        bomb.AddComponent<Rigidbody2D>();
        bomb.AddComponent<CircleCollider2D>();
        Fill(bomb.AddComponent<BombScript>());

        GameObject cam = Node("Main Camera");
        cam.tag = "MainCamera";
        // With following disabled the camera stays here. If following is enabled, the ball's start
        // (20, 70, 0) plus the offset (0, -30, -100) gives this same point, (20, 40, -100).
        cam.transform.position = new Vector3(20, 40, -100);
        cam.AddComponent<Camera>();
        var follow = cam.AddComponent<MYCAMFOLLOW>();
        follow.target = ball.transform;
        follow.offset = new Vector3(0, -30, -100);
        follow.enabled = false;
        GameObject gradient = Node("Gradient", cam.transform);
        gradient.AddComponent<MeshRenderer>();
        Fill(gradient.AddComponent<GradientSprite>());

        Node("Directional Light").AddComponent<Light>();

        // The prefab fields are set before Fill, so Fill leaves them alone and makes only what
        // remains.
        var solution = Add<SolutionScript>("Solution", null);
        solution.dotPrefab = Resources.Load<Transform>("Dot");
        solution.startPrefab = Resources.Load<Transform>("Start");
        solution.endPrefab = Resources.Load<Transform>("End");
        solution.linePointPrefab = Resources.Load<Transform>("LinePoint");
        Fill(solution);

        GameObject manager = Node("Game Manager");
        var game = manager.AddComponent<GameManager>();
        game.solutionArrow = solution;
        game.gameLevel = level;
        game.MYBALL = ball;
        game.basket3mm = new[] { basket.transform };
        // The array fields get empty arrays rather than null. Fill would leave int, float and
        // GameObject arrays null, so these are set here.
        game.Rowno = 20;
        game.Colno = 10;
        game.GROUPBALLS = new GameObject[0];
        game.boxes = new GameObject[0];
        game.height = new int[0];
        game.width = new int[0];
        game.boxesangle = new float[0];
        game.testBallItem = new List<BallItem> { new BallItem { ballColor = BallColor.red, startPos = new Vector2(20, 70), basketPos = new Vector2(20, 10) } };
        Fill(game);
        manager.AddComponent<PrefabManager>();
        manager.AddComponent<OptimizeFPS>();
        manager.AddComponent<LocalizationManager>();
        manager.AddComponent<BuildSettings>().version = "1.0";
        manager.AddComponent<EventSystem>();

        // The canvas is a RectTransform child of the manager, sized 1080 by 1920 like the device
        // set in Load. Every view made with Add under it gets a RectTransform through Node.
        RectTransform canvas = Rect("UI Manager", manager.transform);
        canvas.gameObject.AddComponent<Canvas>();
        var ui = canvas.gameObject.AddComponent<UIManager>();
        ui.canvasTransform = canvas;
        canvas.sizeDelta = new Vector2(1080, 1920);

        var main = Add<MainView>("MainView", canvas);
        // Fill cannot make lists, so the button list is built here with one button carrying an
        // Image.
        main.buttons = new List<Button> { Add<Button>("PlayButton", main.transform) };
        main.buttons[0].gameObject.AddComponent<Image>();
        Fill(main);

        var gameView = Add<GameView>("GameView", canvas);
        var skip = Add<SkipButton>("SkipButton", gameView.transform);
        // The cast holds because the SkipButton's parent, GameView, was created under the canvas
        // and so carries a RectTransform.
        skip.trn = (RectTransform)skip.transform;
        skip.buttonTRN = Rect("Button", skip.transform);
        skip.buttonTRN.sizeDelta = new Vector2(300, 60);
        gameView.skipButton = Fill(skip);
        var plate = Node("LevelPlate", gameView.transform);
        plate.AddComponent<CanvasGroup>();
        gameView.levelPlate = Fill(plate.AddComponent<LevelPlateScript>());
        ui.gameView = Fill(gameView);

        Fill(Add<SettingsView>("SettingsView", canvas));
        Fill(Add<LevelCompleteView>("LevelCompleteView", canvas));
        Fill(Add<PopupView>("PopupView", canvas));
        Fill(Add<EditorViewScript>("EditorView", canvas));
        Fill(Add<AdminSettingsView>("AdminSettingsView", canvas));
        // StageView is filled first because Fill makes its content RectTransform, which then
        // parents the level cell and the level button.
        var stage = Fill(Add<StageView>("StageView", canvas));
        Fill(Add<LevelCellScript>("LevelCell", stage.content));
        Fill(Add<LevelCellButtonScript>("LevelButton", stage.content));
        // UIManager is filled last, after canvasTransform and gameView are set, so Fill makes only
        // its remaining empty fields, such as the solutions label.
        Fill(ui);
    }

    // ---- inputs the engine delivers ----

    static Vector2 ToScreen(float x, float y) => Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));

    /// <summary>A finger pressed at world point (x1, y1), moved to (x2, y2) over a few frames, lifted.</summary>
    public static void Drag(float x1, float y1, float x2, float y2, int moves = 8)
    {
        // Example: drag 0 0 10 20 with 8 moves sends Began at (0, 0), then Moved at (1.25, 2.5),
        // (2.5, 5) and on to (10, 20), then Ended there. That is ten frames of 1/60 s, each point
        // projected to screen pixels. With moves 0 the loop is skipped, and Began and Ended fall
        // on one point.
        Vector2 last = ToScreen(x1, y1);
        Host.Frame(1f / 60f, new Touch { fingerId = 0, position = last, phase = TouchPhase.Began });
        for (int i = 1; i <= moves; i++)
        {
            Vector2 pos = ToScreen(x1 + (x2 - x1) * i / moves, y1 + (y2 - y1) * i / moves);
            // deltaPosition is measured from the previously sent position, so the first Moved
            // delta is taken from the Began point.
            Host.Frame(1f / 60f, new Touch { fingerId = 0, position = pos, deltaPosition = pos - last, phase = TouchPhase.Moved });
            last = pos;
        }
        // Ended sets no deltaPosition, so it stays zero.
        Host.Frame(1f / 60f, new Touch { fingerId = 0, position = last, phase = TouchPhase.Ended });
    }

    /// <summary>The physics engine's part: the player's ball moved there with that velocity.</summary>
    public static void Ball(float x, float y, float vx, float vy)
    {
        // Only x and y change; the ball keeps its z.
        ball.transform.position = new Vector3(x, y, ball.transform.position.z);
        ball.GetComponent<Rigidbody2D>().velocity = new Vector2(vx, vy);
        Host.Frame();
    }

    /// <summary>The physics engine's contact: the scene object NAME hits what lies at its position with that relative velocity.</summary>
    public static void Hit(string name, float vx, float vy)
    {
        GameObject self = GameObject.Find(name);
        Vector2 at = self.transform.position;
        // A cast of radius 0.1 and distance 0 collects the colliders overlapping that point,
        // excluding the object's own. If the name is not found or nothing else is there, the
        // exception reaches Program's catch, which prints its message.
        Collider2D other = Physics2D.CircleCastAll(at, 0.1f, Vector2.zero, 0).Select(h => h.collider).First(c => c.gameObject != self);
        Host.Contact(self, other, new Vector2(vx, vy), at);
        Host.Frame();
    }

    /// <summary>A button calling the public handler Type.Method on the scene's component of that type.</summary>
    public static object Tap(string handler, params string[] args)
    {
        // The handler text is Type.Method. For example, UIManager.LevelCompleted 3 true converts
        // the arguments 3 and true to an int and a bool.
        string[] parts = handler.Split('.');
        // The type is the first one in the game's assembly with that simple name, so a namespace
        // is not part of the handler.
        Type type = typeof(GameManager).Assembly.GetTypes().First(t => t.Name == parts[0]);
        // If no scene instance is found, target is null, which only a static handler accepts.
        UnityEngine.Object target = UnityEngine.Object.FindObjectOfType(type);
        // The first overload with that name is chosen whose required parameters number no more
        // than the arguments and whose total parameters number at least as many.
        MethodInfo method = type.GetMethods().First(m => m.Name == parts[1] && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
        // Arguments are converted with the invariant culture, so decimals use a point. Parameters
        // beyond the given arguments take their default values.
        object[] values = method.GetParameters().Select((p, i) => i < args.Length
            ? Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
        // An exception thrown inside the handler comes wrapped by Invoke, which is why Program
        // prints the inner exception's message.
        object result = method.Invoke(target, values);
        // One frame runs after the handler, so Program's next Status follows that frame.
        Host.Frame();
        return result;
    }

    /// <summary>
    /// Only direct children of GameLevel/Soil count, and only those active in the hierarchy that
    /// carry a Poly.
    /// </summary>
    public static IEnumerable<Poly> Soil() => GameObject.Find("GameLevel/Soil").transform.Cast<Transform>()
        .Where(t => t.gameObject.activeInHierarchy && t.GetComponent<Poly>() != null).Select(t => t.GetComponent<Poly>());

    public static string Status()
    {
        // views lists, comma-separated, the names of the UIManager's direct children that are
        // active themselves and carry a ViewScript. It is empty when no UIManager is found.
        var views = UnityEngine.Object.FindObjectOfType(typeof(UIManager)) == null ? "" : string.Join(",",
            ((UIManager)UnityEngine.Object.FindObjectOfType(typeof(UIManager))).transform.Cast<Transform>()
                .Where(t => t.gameObject.activeSelf && t.GetComponent<ViewScript>() != null).Select(t => t.name));
        // Status needs Load to have run, since ball, GameManager.instance,
        // LevelCompleteView.instance and GameView.instance are read without checks.
        BallScript ballScript = ball.GetComponent<BallScript>();
        PlayerData player = GameManager.instance.playerData;
        // Area is summed in world units squared and printed with one decimal, the position with
        // two, both in the invariant culture. A ball at 20, 70 prints as ball=(20.00,70.00).
        return string.Format(CultureInfo.InvariantCulture,
            "state={0} views={1} soil={2} area={3:F1} ball=({4:F2},{5:F2}) inBasket={6} levelComplete={7} score={8} solutions={9} level={10} continue={11} skip={12}",
            UIManager.state, views, Soil().Count(), Soil().Sum(p => p.area), ball.transform.position.x, ball.transform.position.y,
            ballScript.inBasket, LevelCompleteView.instance.gameObject.activeSelf, player.score, player.solutions, player.level_id,
            LevelCompleteView.instance.continueButton.gameObject.activeInHierarchy, GameView.instance.skipButton.isShowing);
    }
}
