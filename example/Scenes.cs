// The scenes "home" and "game", built in code as their scene files would hold them: the objects
// that the scripts look up, with the scripts on them and their inspector fields filled.
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Host keeps the builder and runs it on every load of that name, so each load starts with
    /// fresh objects.
    /// </summary>
    public static void Register()
    {
        Host.AddScene("home", Home);
        Host.AddScene("game", Game);
    }

    /// <summary>
    /// Each new GameObject joins the host's list at once, so creation order is the order in which
    /// scripts get their messages and Find searches. Positions are world positions: a child is
    /// placed at its own x and y, not offset from its parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var o = new GameObject(name);
        o.transform.parent = parent == null ? null : parent.transform;
        o.transform.position = new Vector3(x, y, 0);
        return o;
    }

    /// <summary>
    /// At z -10 the camera sits in front of the objects at z 0. The view is 2 * orthographicSize
    /// units high, so 5 gives 1920 / 10 = 192 px per unit and 25 gives 38.4.
    /// </summary>
    static void Camera(float orthographicSize)
    {
        GameObject camera = Make("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = orthographicSize;
    }

    static SpriteRenderer Sprite(GameObject o, float width, float height)
    {
        SpriteRenderer renderer = o.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite(width, height);
        return renderer;
    }

    static void Home()
    {
        Camera(5);
        GameObject background = Make("Background");
        Sprite(background, 10.8f, 19.2f);
        background.AddComponent<ResizeToScreen>();
        Make("Quad").AddComponent<ResizeQuad>();

        GameObject home = Make("HomePanel");
        Make("StartScreenLogo", home, 0, 2).AddComponent<StartGame>();
        GameObject start = Make("StartTextLabel", home, 0, -2);
        start.AddComponent<UILabel>();
        start.AddComponent<StartGameBtn>().AnswerLogSkin = new GUISkin();
        Make("GameNameTextLabel", home).AddComponent<UILabel>();
        GameObject exit = Make("ExitBtnLabel", home);
        exit.AddComponent<UILabel>();
        exit.AddComponent<QuitDialog>();
        GameObject about = Make("AboutBtnLabel", home);
        about.AddComponent<UILabel>();
        about.AddComponent<TermsOfUse>();
        Make("ShareBtn", home, 0, -3.5f).AddComponent<Sharing>();

        Sprite(Make("OpacityBackground"), 10.8f, 19.2f);
        Make("SettingsBtn").AddComponent<SettingsBtn>();
        Make("InfoBtn").AddComponent<TutorialBtn>();
        Make("AboutPanel");
        // The inner call runs first, so TutorialPanel exists before its child, which is found as
        // "TutorialPanel/tutorial".
        Sprite(Make("tutorial", Make("TutorialPanel")), 7.2f, 12.8f);
        SettingsScene settings = Make("SettingsPanel").AddComponent<SettingsScene>();
        settings.GameGUISkin = new GUISkin();
        settings.NextPrevBtn = new GUISkin();
        settings.GameDialogGUISkin = new GUISkin();
        settings.ComboBoxSkin = new GUISkin();
        Make("TermsOfUsePanel").AddComponent<TermsOfUsePanel>().ComboBoxSkin = new GUISkin();
        Make("GoogleAnalytics").AddComponent<GoogleAnalytics>();
        // This object is made last. Start runs in creation order, so this Start follows those of
        // the panels above.
        Make("MenuSound").AddComponent<MenuSound>();
    }

    static void Game()
    {
        Camera(25);
        GameObject state = Make("GameLoadScript");
        state.AddComponent<GameLoadScript>();
        state.AddComponent<KeyboardInput>();

        // The board: a row of letters A to M, one of N to Z, the digits, and YES and NO at the top.
        string[] rows = { "ABCDEFGHIJKLM", "NOPQRSTUVWXYZ", "1234567890" };
        for (int row = 0; row < rows.Length; row++)
            for (int i = 0; i < rows[row].Length; i++)
                Target(rows[row][i].ToString(), (i - (rows[row].Length - 1) / 2f) * 2f, 12 - 4 * row);
        Target("YES", -9, 17);
        Target("NO", 9, 17);

        // The sprite is given the same point as its parent because children do not follow their
        // parents. Program finds it as "/planchette/planchette_sprit".
        GameObject sprite = Make("planchette_sprit", Make("planchette", null, -0.8f, -5.8f), -0.8f, -5.8f);
        Sprite(sprite, 3, 4);
        Make("planchetteShadow", sprite, -0.8f, -5.8f);
        PlanchetteMoving planchette = sprite.AddComponent<PlanchetteMoving>();
        planchette.ComboBoxSkin = new GUISkin();
        planchette.QuitDialogGUISkin = new GUISkin();
        planchette.planchetteMovingSound250 = new AudioClip();
        planchette.planchetteMovingSound500 = new AudioClip();
        planchette.planchetteMovingSound1000 = new AudioClip();

        Make("Panel", null, 0, 25);
        Sprite(Make("PanelWithLight"), 28, 50);
        // With alpha 0 the fade screen starts fully clear.
        Sprite(Make("FadeScreen"), 28, 50).color = new Color(0, 0, 0, 0);
        GameObject quit = Make("QuitBtn", null, 11, -22);
        quit.AddComponent<AudioSource>();
        Quit_seans quitSeans = quit.AddComponent<Quit_seans>();
        quitSeans.AnswerLogSkin = new GUISkin();
        quitSeans.ComboBoxSkin = new GUISkin();
        quitSeans.planchetteMovingSound = new AudioClip();
        Make("GoogleAnalytics").AddComponent<GoogleAnalytics>();
    }

    // A board target, found as "NAME/NAME".
    static void Target(string name, float x, float y)
    {
        // Parent and child both get the point, since positions are world positions and the board
        // match compares the child's x and y with the planchette's.
        Make(name, Make(name, null, x, y), x, y);
    }
}
