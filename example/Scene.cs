/*
 * Builds scene 0 in the order its scripts rely on: first the camera and the GameManager with its
 * sources and clips, then the score bar, the Player, AI, Ball, Shadow, Ground and Block, then the
 * Ready and Select panels, the hidden windows and the chart. SceneManager.Apply runs Build while
 * loading is set, so no Awake goes out until every object and field below is in place. Start then
 * runs in creation order on the first frame, which is why moving a block can change what a script
 * finds. The names given here are the words the host prints.
 */
using System;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0 as the Unity scene would hold it: every object, tag, layer, parent and inspector value that
/// the scripts read. Art and sounds that the scene assigns directly are blank placeholders.
/// </summary>
public static class Scene
{
    public static void Build()
    {
        // Tagged so that Camera.main finds it. With the camera at x and y zero and 48 pixels per
        // unit (480 / (2 × 5)), WorldToScreenPoint maps world (0, 0) to screen (400, 240) and the
        // Player's start (2.8, -3) to (534.4, 96).
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);

        // Created before Player and Ball, so that its Start sets PAUSE before theirs read the state.
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager._audioSource = manager.gameObject.AddComponent<AudioSource>();
        manager._bgmSource = manager.gameObject.AddComponent<AudioSource>();
        // These clip names are what the heard line prints: PlayOneShot logs "sound" plus the name,
        // and Play logs "music" plus the name of the source's clip.
        manager.bgm_inGame = Clip("bgm_inGame");
        manager.bgm_menu = Clip("bgm_menu");
        manager.btn_sound = Clip("btn");
        manager.goal_sound = Clip("goal");
        manager.miss_sound = Clip("miss");
        manager.win_sound = Clip("win");
        manager.lose_sound = Clip("lose");
        manager.saozi_sound = Clip("whistle");
        manager.ball_sound = new[] { Clip("ball1"), Clip("ball2") };

        Transform canvas = Node("Canvas", null).transform;
        Transform ui = Node("UI", canvas).transform;
        manager.text_time = Label("time", ui, "1 : 30");
        // Disabled, so Show skips this text until a script enables it.
        manager.fullTime = Label("fullTime", ui, "");
        manager.fullTime.enabled = false;
        manager.btn_music_sprites = new[] { Blank("music_on"), Blank("music_off") };
        // The button starts on the first of its two sprites.
        manager.btn_music = Picture("music", ui, manager.btn_music_sprites[0]);
        // A root object with nothing that Describe prints and no children, so it never gets a
        // panel line.
        UIManager scores = new GameObject("UIManager").AddComponent<UIManager>();
        // Two of each, one per side; the scores start at 0.
        scores.flags = new[] { Picture("flag0", ui), Picture("flag1", ui) };
        scores.teamNames = new[] { Label("name0", ui, ""), Label("name1", ui, "") };
        scores.scores = new[] { Label("score0", ui, "0"), Label("score1", ui, "0") };
        // With no parent this is a root object outside the Canvas; the Player and AI share this
        // one inactive label.
        Text tips = Label("tips", null, "");
        tips.gameObject.SetActive(false);

        // The Player starts on the right at x 2.8 and the AI on the left at -2.8, with the Block
        // between them at x 0.
        Player player = Body("Player", Tags.Player, 2.8f).AddComponent<Player>();
        player.jumpSpeed = 6;
        player._tips_pre = tips;
        Body("AI", Tags.AI, -2.8f).AddComponent<AI>()._tips_pre = tips;
        // In the stub's layer list Ball is layer 9 and Human is 8, so contacts between ball and
        // bodies hang on that one layer pair.
        GameObject ball = new GameObject("Ball") { tag = Tags.Ball, layer = LayerMask.NameToLayer("Ball") };
        ball.transform.position = new Vector3(0, 1, 0);
        // Mass 1 and gravity on. Its half size is 0.25, so when it rests on a surface its centre
        // sits 0.25 above that surface.
        ball.AddComponent<Rigidbody>().mass = 1;
        ball.AddComponent<Collider>().size = new Vector3(0.5f, 0.5f, 1);
        ball.AddComponent<SpriteRenderer>().sprite = Blank("ball");
        // Nothing moves until a script calls DOPlay. After that the scale swings between its start
        // and (1.1, 0.9) every 0.25 s: loops -1 repeats without end, and Yoyo runs each odd loop
        // backwards.
        DOTweenAnimation squash = ball.AddComponent<DOTweenAnimation>();
        squash.animationType = DOTweenAnimation.AnimationType.Scale;
        squash.endValue = new Vector3(1.1f, 0.9f, 1);
        squash.duration = 0.25f;
        squash.loops = -1;
        squash.loopType = LoopType.Yoyo;
        // No body or collider: ShadowFollow moves it. It starts just above the Ground's top, which
        // is at -3.7.
        GameObject shadow = new GameObject("Shadow");
        shadow.transform.position = new Vector3(0.1f, -3.65f, 0);
        shadow.AddComponent<SpriteRenderer>().sprite = Blank("shadow");
        shadow.AddComponent<ShadowFollow>().target = ball.transform;
        ball.AddComponent<Ball>().mShadow = shadow;
        // 40 units wide, with its top at -4.2 + 0.5 = -3.7. The Ground and the Block have no
        // Rigidbody, so they only stop the bodies and the ball and never move.
        GameObject ground = new GameObject("Ground") { tag = Tags.Ground };
        ground.transform.position = new Vector3(0, -4.2f, 0);
        ground.AddComponent<Collider>().size = new Vector3(40, 1, 1);
        // Spans -0.15 to 0.15 in x and -3.7 to -2.2 in y, standing on the Ground's top.
        GameObject block = new GameObject("Block") { tag = Tags.Block };
        block.transform.position = new Vector3(0, -2.95f, 0);
        block.AddComponent<Collider>().size = new Vector3(0.3f, 1.5f, 1);
        block.AddComponent<AnimaController>().sr = block.AddComponent<SpriteRenderer>();
        Black black = block.AddComponent<Black>();
        black.normal = Blank("block");
        // One still sprite, then three frames for each side.
        black.left = new[] { Blank("block_left0"), Blank("block_left1"), Blank("block_left2") };
        black.right = new[] { Blank("block_right0"), Blank("block_right1"), Blank("block_right2") };

        // Ready before SelectManager: SelectManager's Start fills the panel that Ready's Start looks up.
        Transform ready = Node("Ready", canvas).transform;
        ready.gameObject.AddComponent<Ready>();
        // Each side gets the same five child names, so a path such as p1/jumpBar under Ready
        // reaches its part.
        foreach (string side in new[] { "p1", "p2" })
        {
            Transform p = Node(side, ready).transform;
            Picture("icon", p);
            Bar("jumpBar", p);
            Bar("speedBar", p);
            Label("name", p, "");
            Picture("flags", p);
        }
        SelectManager select = Node("Select", canvas).AddComponent<SelectManager>();
        // 24 flags named flag00 to flag23; the two-digit names keep them in index order.
        select.flags = Enumerable.Range(0, 24).Select(i => Picture("flag" + i.ToString("00"), select.transform)).ToArray();
        select.PlayerIcon = Picture("icon", select.transform);
        select.teamName = Label("name", select.transform, "");
        select.speedBar = Bar("speedBar", select.transform);
        select.jumpBar = Bar("jumpBar", select.transform);
        // Read from Resources/TeamInfo.xml beside the program. A missing file throws here, inside
        // the first frame that Host.Start runs.
        select.teamInfoXml = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "TeamInfo.xml")));

        manager.winWindow = Window("win", canvas, "You Win");
        manager.winnerWindow = Window("winner", canvas, "Champions");
        manager.loseWindow = Window("lose", canvas, "You Lose");
        manager.gameOverWindow = Window("gameOver", canvas, "Game Over");
        // Added after its window is hidden, so GameOver first wakes when the game-over window is
        // shown.
        GameOver over = manager.gameOverWindow.AddComponent<GameOver>();
        over.CDNumber = Label("countdown", over.transform, "10");
        // Disabled, so the countdown is not printed until a script enables it.
        over.CDNumber.enabled = false;
        over.tips = Label("tips", over.transform, "Continue?");
        over.content = Label("content", over.transform, "Watch a video to play on");
        over.btn_no = Picture("no", over.transform, Blank("btn_no")).gameObject;
        over.btn_yes = Picture("yes", over.transform, Blank("btn_yes")).gameObject;
        manager.overTimeWindow = Window("overTime", canvas, "Overtime");
        manager.tryAgainWindow = Window("tryAgain", canvas, "Try Again");
        manager.pauseWindow = Window("pause", canvas, "Paused");
        manager.halfTimeWindow = Window("halfTime", canvas, "Half Time");
        HalfTime half = manager.halfTimeWindow.AddComponent<HalfTime>();
        half.flags = new[] { Picture("flag0", half.transform), Picture("flag1", half.transform) };
        half.scores = new[] { Label("score0", half.transform, ""), Label("score1", half.transform, "") };
        half.people = new[] { Picture("people0", half.transform), Picture("people1", half.transform) };

        manager.bg = Picture("bg", canvas, Blank("chart_bg"));
        // Disabled at first, so Show leaves the backdrop out.
        manager.bg.enabled = false;
        GameObject chartWindow = Node("Chart", canvas);
        // The chart waits Screen.height (480) above its end place. Played, its tween moves it to
        // (0, 0) in 0.5 s as a LocalMove, the enum's default.
        chartWindow.transform.localPosition = new Vector3(0, Screen.height, 0);
        manager.chartWindow = chartWindow.AddComponent<DOTweenAnimation>();
        manager.chartWindow.endValue = new Vector3(0, 0, 0);
        manager.chartWindow.duration = 0.5f;
        Chart chart = chartWindow.AddComponent<Chart>();
        // Eight, four and two slots for the three rounds, then one for the winner.
        chart.OutGame1 = Enumerable.Range(0, 8).Select(i => Picture("round0_" + i, chartWindow.transform)).ToArray();
        chart.OutGame2 = Enumerable.Range(0, 4).Select(i => Picture("round1_" + i, chartWindow.transform)).ToArray();
        chart.OutGame3 = Enumerable.Range(0, 2).Select(i => Picture("round2_" + i, chartWindow.transform)).ToArray();
        chart.Winner = Picture("winner", chartWindow.transform);
        manager.btn_Chart_back = Picture("back", chartWindow.transform, Blank("btn_back"));
    }

    /// <summary>Player or AI: a body on the Human layer standing on the ground, with its animator, hit tips and their anchor.</summary>
    private static GameObject Body(string name, string tag, float x)
    {
        GameObject body = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer("Human") };
        // With height 1.4 the body's bottom is at -3 - 0.7 = -3.7, exactly the Ground's top, so
        // the two are in contact within Physics' 0.001 tolerance from the first frame.
        body.transform.position = new Vector3(x, -3, 0);
        body.AddComponent<Rigidbody>();
        body.AddComponent<Collider>().size = new Vector3(0.8f, 1.4f, 1);
        body.AddComponent<AnimaController>().sr = body.AddComponent<SpriteRenderer>();
        body.AddComponent<UIFollow>().mOffset = new Vector2(0, 20);
        // The anchor is made at the origin and then parented, which keeps its world place. The
        // next line moves it to one unit above the body's centre: world (2.8, -2) for the Player.
        new GameObject("uiFollowPos").transform.SetParent(body.transform);
        body.transform.Find("uiFollowPos").localPosition = new Vector3(0, 1, 0);
        return body;
    }

    private static GameObject Node(string name, Transform parent)
    {
        // Every UI node gets a RectTransform, which Text.rectTransform needs in order to return a
        // value rather than null.
        GameObject node = new GameObject(name, typeof(RectTransform));
        // A null parent leaves the node a root object, which Show lists as a panel of its own.
        node.transform.SetParent(parent);
        return node;
    }

    private static Text Label(string name, Transform parent, string text)
    {
        Text label = Node(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Image Picture(string name, Transform parent, Sprite sprite = null)
    {
        Image picture = Node(name, parent).AddComponent<Image>();
        // With no sprite, Show prints nothing for the image.
        picture.sprite = sprite;
        return picture;
    }

    private static Slider Bar(string name, Transform parent)
    {
        // A new bar reads 0.00 until a script sets it.
        return Node(name, parent).AddComponent<Slider>();
    }

    /// <summary>A window, hidden at start, with its title.</summary>
    private static GameObject Window(string name, Transform canvas, string title)
    {
        GameObject window = Node(name, canvas);
        Label("title", window.transform, title);
        // Hidden after its title is added. Show skips the window and all under it until a script
        // activates it.
        window.SetActive(false);
        return window;
    }

    private static Sprite Blank(string name)
    {
        // Only a name, which Show prints in brackets.
        return new Sprite { name = name };
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
