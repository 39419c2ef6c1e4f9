using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in and the scripts keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Tests compare the scene lines whole, so any change to the set of tappable objects in either
    /// scene must be made here too.
    /// </summary>
    const string HomeScene = "scene: home (tap: HomePanel/StartScreenLogo, HomePanel/StartTextLabel, HomePanel/ExitBtnLabel, HomePanel/AboutBtnLabel, HomePanel/ShareBtn, SettingsBtn, InfoBtn)";
    const string GameScene = "scene: game (tap: planchette/planchette_sprit, QuitBtn)";
    const string Start = "tap HomePanel/StartTextLabel", Planchette = "tap /planchette/planchette_sprit";

    // Plays the scenes from the start, as `dotnet run --project example` does, on a device that
    // is online unless told otherwise.
    static List<string> Play(params string[] commands) => Play(NetworkReachability.ReachableViaLocalAreaNetwork, commands);

    /// <summary>
    /// The reachability stays set on Host after the run; the overload without a network argument
    /// always resets it to online before the next run.
    /// </summary>
    static List<string> Play(NetworkReachability network, params string[] commands)
    {
        Host.Reachability = network;
        var lines = new List<string>();
        new Player(lines.Add).Run(new StringReader(string.Join("\n", commands)));
        return lines;
    }

    /// <summary>
    /// Keeps only the board lines and strips the seven-character prefix, so "board: YES" gives
    /// "YES".
    /// </summary>
    static string[] Board(List<string> lines) => lines.Where(l => l.StartsWith("board: ")).Select(l => l.Substring(7)).ToArray();

    [Fact]
    public void SeanceFromHomeAndBack()
    {
        // Twelve seconds leave time for the answer to be spelled out, and eight more for the
        // farewell after QuitBtn that leads back home.
        var lines = Play(Start, Planchette, "type Are you a spirit?", "wait 12", "tap QuitBtn", "wait 8");
        Assert.Equal(new[] { HomeScene, GameScene, HomeScene }, lines.Where(l => l.StartsWith("scene: ")));
        Assert.Contains("screen: Are you a spirit?", lines);
        Assert.Contains("screen: The spirit is answering...", lines);
        string answer = lines.Last(l => l.StartsWith("screen: I am a ")).Substring(8);
        Assert.Matches(@"^I am a (spirit|ghost|psyche|soul)\.$", answer);
        Assert.Contains("screen: I a", lines);
        string[] spelled = answer.ToUpperInvariant().Where(char.IsLetter).Select(c => c.ToString()).ToArray();
        Assert.Equal(spelled.Concat(new[] { "G", "O", "D", "B", "Y", "E" }), Board(lines));
    }

    [Fact]
    public void YesOrNoGoesToItsTargetAnEmptyEntryAsksNothingAndEachPanelHoldsItsOwnAnswer()
    {
        // Four entries but only three answers: the empty entry asks nothing and so adds no
        // "answering" line.
        var lines = Play(Start, Planchette, "type yes", "wait 4", Planchette, "type", "wait 2", Planchette, "type No!", "wait 4",
            Planchette, "type will i be rich", "wait 14");
        // "yes" and "No!" each land on a single target, while the last reply is spelled letter by
        // letter; a doubled letter shows once, as WILL gives W, I, L.
        Assert.Equal(new[] { "YES", "NO", "Y", "O", "U", "W", "I", "L", "B", "E", "R", "I", "C", "H" }, Board(lines));
        Assert.Equal(3, lines.Count(l => l == "screen: The spirit is answering..."));
        Assert.Contains("screen: no!", lines);
        Assert.Contains("screen: You will be rich.", lines);
        // Each new answer must replace the panel text, not be appended to the previous one.
        Assert.DoesNotContain(lines, l => l.StartsWith("screen: yesno") || l.StartsWith("screen: no!Y"));
    }

    [Fact]
    public void GoodbyeQuestionSpellsByeAndTheNextSeanceStartsClean()
    {
        // "Bye Bob" is answered normally ("Bye bob."), whereas "Good bye!" spells BYE and ends the
        // séance; the final Start checks that a new game loads.
        var lines = Play(Start, Planchette, "type Bye Bob", "wait 8", Planchette, "type Good bye!", "wait 6", Start, "wait 1");
        Assert.Equal(new[] { "B", "Y", "E", "B", "O", "B", "B", "Y", "E" }, Board(lines));
        Assert.Contains("screen: Bye bob.", lines);
        Assert.Equal(new[] { HomeScene, GameScene, HomeScene, GameScene }, lines.Where(l => l.StartsWith("scene: ")));
        int farewell = lines.IndexOf("screen: The spirit has left.");
        // The farewell line must fall between the BYE screen and the last return home, and must
        // appear only once.
        Assert.InRange(farewell, lines.IndexOf("screen: BYE"), lines.LastIndexOf(HomeScene));
        Assert.Equal(farewell, lines.LastIndexOf("screen: The spirit has left."));
    }

    [Fact]
    public void HomeScreenPlacesItsLabelsAndPulses()
    {
        // Each look command writes the object's position and pixel size; the half-second wait lets
        // the home labels appear before their texts are checked.
        var lines = Play("look HomePanel/ExitBtnLabel", "look HomePanel/AboutBtnLabel", "look SettingsBtn", "look InfoBtn", "wait 0.5");
        Assert.Equal(new[] { "label StartTextLabel: Tap to begin", "label GameNameTextLabel: OUIJA", "label ExitBtnLabel: Exit", "label AboutBtnLabel: About" },
            lines.Where(l => l.StartsWith("label ")));
        Assert.Contains("HomePanel/ExitBtnLabel: at (792, 192), 192 x 192 px", lines);
        Assert.Contains("HomePanel/AboutBtnLabel: at (346, 192), 192 x 192 px", lines);
        Assert.Contains("SettingsBtn: at (888, 1786), 192 x 192 px", lines);
        Assert.Contains("InfoBtn: at (192, 1786), 192 x 192 px", lines);
        SpriteRenderer background = GameObject.Find("OpacityBackground").GetComponent<SpriteRenderer>();
        // The alphas are read between two runs, so the second run's extra time must have changed
        // both the prompt's and the background's fade.
        float prompt = StartGameBtn.startLabel.color.a, shade = background.color.a;
        Play("wait 1.5");
        Assert.NotEqual(prompt, StartGameBtn.startLabel.color.a);
        Assert.NotEqual(shade, GameObject.Find("OpacityBackground").GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void EitherStartControlChecksTheConnectionAndLoadsTheGame()
    {
        var lines = Play(Start);
        // Online, the start label turns to "Loading..." and the game scene follows at once.
        Assert.Equal(new[] { "label StartTextLabel: Loading...", GameScene }, lines.TakeLast(2));
        // Tapping the logo must start the game as well.
        Assert.Equal(GameScene, Play("tap HomePanel/StartScreenLogo").Last());
    }

    [Fact]
    public void OfflineStartShowsTheErrorUntilOkThenANewTapChecksAgain()
    {
        // The first five lines come before the tap and are skipped; OK restores the prompt, and
        // the new tap runs the connection check again.
        var lines = Play(NetworkReachability.NotReachable, Start, "press OK", "wait 0.1", "tap HomePanel/StartScreenLogo");
        Assert.Equal(new[] {
            "label StartTextLabel: Checking the connection...",
            "screen: No internet connection. The spirits answer only while you are online.", "screen: OK",
            "label StartTextLabel: Tap to begin",
            "label StartTextLabel: Checking the connection...",
            "screen: No internet connection. The spirits answer only while you are online.", "screen: OK" }, lines.Skip(5));
    }

    [Fact]
    public void SettingsSaveTheVolumeAndTheAnalyticsChoice()
    {
        // Sliding to 0.3 must reach AudioListener.volume and the stored SoundVolume; the stored
        // analytics choice is "False" after Yes, and the language defaults to English.
        var lines = Play("tap SettingsBtn", "slide 0.3", "press Yes", "press Save & Quit");
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("SoundVolume"));
        Assert.Equal("False", PlayerPrefs.GetString("GoogleAnalyticsEnabled"));
        Assert.Equal("English", PlayerPrefs.GetString("Language"));
        // The first three shown or hidden lines come from opening the settings; closing must show
        // the home panel and background again and hide the settings.
        Assert.Equal(new[] { "shown: HomePanel", "shown: OpacityBackground", "hidden: SettingsPanel" }, lines.Where(l => l.StartsWith("shown") || l.StartsWith("hidden")).Skip(3));
    }

    [Fact]
    public void AnalyticsReachThePlugInOnlyWhileAllowed()
    {
        var lines = Play("tap SettingsBtn", "press Yes", "press Save & Quit", Start, Planchette, "tap QuitBtn", "wait 8",
            "tap HomePanel/AboutBtnLabel", "tap InfoBtn", "tap SettingsBtn");
        // Once the choice is saved, the About, Info and Settings screens of the same run send no
        // events.
        Assert.Equal(new[] { "analytics: Settings Screen", "analytics: Analytics - False" }, lines.Where(l => l.StartsWith("analytics: ")));
        Assert.Equal("screen: No", lines.Last(l => l.StartsWith("screen: Yes") || l.StartsWith("screen: No")));
        // A new launch reads the stored choice, allowed by default, before a panel is opened.
        Assert.Equal(new[] { "analytics: Terms Of Use Screen", "analytics: Tutorial Screen" },
            Play("tap HomePanel/AboutBtnLabel", "tap InfoBtn").Where(l => l.StartsWith("analytics: ")));
    }

    [Fact]
    public void TermsOfUseShowAndScrollWithADrag()
    {
        // The two drags add up: 40 + 25 gives a scroll position of 65.
        var lines = Play("tap HomePanel/AboutBtnLabel", "drag 40", "drag 25");
        Assert.Contains("shown: TermsOfUsePanel", lines);
        // The terms are written out in order, headings included, each as its own screen line.
        Assert.Equal(new[] { "Terms of use", "Basic terms", "1. The game is for entertainment only.", "2. The answers come from chat bots, not from spirits.",
            "3. Take no answer as advice.", "General conditions", "1. The game needs an internet connection to answer.",
            "2. The game sends anonymous usage data while you allow it in the settings.", "3. These terms may change with a new version of the game." },
            lines.Where(l => l.StartsWith("screen: ")).Select(l => l.Substring(8)));
        Assert.Equal(65, GameObject.Find("TermsOfUsePanel").GetComponent<TermsOfUsePanel>().scrollPosition.y);
    }

    [Fact]
    public void TutorialShowsItsPictureScaledToTheView()
    {
        var lines = Play("tap InfoBtn", "look TutorialPanel/tutorial");
        // The picture is centered in the 1080 x 1920 view at 983 x 1101 px.
        Assert.Equal(new[] { "analytics: Tutorial Screen", "hidden: HomePanel", "hidden: OpacityBackground", "shown: TutorialPanel", "TutorialPanel/tutorial: at (540, 960), 983 x 1101 px" }, lines.Skip(5));
    }

    [Fact]
    public void ShareOpensTheFeedDialogWithEscapedFields()
    {
        Assert.Equal("url: http://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=http%3A%2F%2Fgame.example"
            + "&picture=http%3A%2F%2Fgame.example%2Fshare%2Fouija_game_sharing_icon.png&name=Talking+Board&caption=Ask+the+spirits+your+questions"
            + "&description=Type+a+question+and+watch+the+spirit+spell+its+answer+on+the+board.&redirect_uri=https%3A%2F%2Fwww.facebook.com%2F",
            Play("tap HomePanel/ShareBtn").Last());
    }

    [Fact]
    public void ExitQuitsTheProgram()
    {
        var lines = Play("tap HomePanel/ExitBtnLabel", "tap SettingsBtn");
        // Quitting must be followed only by the Exit event, so the later settings tap opens
        // nothing.
        Assert.Equal(new[] { "quit", "analytics: Exit" }, lines.TakeLast(2));
    }

    [Fact]
    public void TwoTapsOnTheAnswerPanelShowTheWholeAnswerAtOnce()
    {
        // One tap on an answer arms no skip of the next one, and a skipped farewell still ends the séance.
        var lines = Play(Start, Planchette, "type will i be rich", "wait 2", "press", "wait 10", Planchette, "type are you my friend", "wait 1.5", "press", "wait 10",
            Planchette, "type will i be rich and famous", "wait 5", "press", "press", "wait 1", Planchette, "type bye", "wait 0.3", "press", "press", "wait 3");
        Assert.Contains("screen: I am your friend", lines);
        // The slice runs from the question to the next planchette click, which starts the
        // following question.
        var famous = lines.SkipWhile(l => l != "screen: will i be rich and famous").TakeWhile(l => l != "analytics: Planchette Click").ToList();
        Assert.Equal(new[] { "analytics: Skip Animation", "screen: You will be rich and famous." }, famous.TakeLast(2));
        // A full spelling of "You will be rich and famous." would need well over ten letters, so
        // fewer proves the skip cut it short.
        Assert.True(Board(famous).Length < 10);
        var farewell = lines.SkipWhile(l => l != "screen: bye").SkipWhile(l => l != "analytics: Skip Animation").ToList();
        // The skipped farewell still shows BYE and ends the séance with the quit event.
        Assert.Equal(new[] { "analytics: Skip Animation", "screen: BYE", "analytics: Quit Seans" }, farewell.Take(3));
        Assert.Contains("screen: The spirit has left.", farewell);
        Assert.Equal(HomeScene, farewell.Last(l => l.StartsWith("scene: ")));
    }

    [Fact]
    public void EndSeanceButtonSpellsGoodbyeWhenIdle()
    {
        var lines = Play(Start, "tap QuitBtn", "wait 8");
        Assert.Equal(new[] { "G", "O", "D", "B", "Y", "E" }, Board(lines));
        // The question count is read from the static field at assert time, so the test holds
        // whatever that counter contains.
        Assert.Equal(new[] { "analytics: Quit Seans", "analytics: Game Time: 0 m", "analytics: Question Count: " + PlanchetteMoving.questionCount, "screen: The spirit has left.", HomeScene },
            lines.SkipWhile(l => !l.StartsWith("analytics: Quit")).Take(5));
    }

    [Fact]
    public void EndSeanceButtonMidAnswerPausesItUntilNoOrGoesHomeOnYes()
    {
        // The local Planchette command only looks at the planchette and hides the field of the
        // same name, which is reached as GameTests.Planchette.
        const string Planchette = "look /planchette/planchette_sprit", Dialog = "screen: The spirit is still answering. Leave anyway?";
        var lines = Play(Start, GameTests.Planchette, "type will i be rich and famous", "wait 3", "tap QuitBtn", Planchette, "wait 2", Planchette,
            "press No", "wait 14", GameTests.Planchette, "type are you there", "wait 3", "tap QuitBtn", "press Yes", "wait 1");
        var paused = lines.Where(l => l.StartsWith("/planchette")).ToList();
        // The two looks taken two seconds apart during the dialog must match, proving the
        // planchette stood still.
        Assert.Equal(paused[0], paused[1]);
        Assert.Contains("screen: You will be rich and famous.", lines);
        // The dialog appears once per QuitBtn tap: No resumes the answer, while Yes forces the
        // quit.
        Assert.Equal(2, lines.Count(l => l == Dialog));
        Assert.Contains("analytics: Force Quit", lines);
        Assert.Equal(HomeScene, lines.Last(l => l.StartsWith("scene: ")));
        // The pause must not outlive the forced quit, so the time scale is back at 1.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ResizeScriptsFillTheCameraView()
    {
        var lines = Play("look Background", "look Quad");
        // Both objects must be centered and fill the whole 1080 x 1920 view.
        Assert.Equal(new[] { "Background: at (540, 960), 1080 x 1920 px", "Quad: at (540, 960), 1080 x 1920 px" }, lines.TakeLast(2));
    }

    [Fact]
    public void TapsAreIgnoredWhileALoadIsPendingOrAnAnswerRuns()
    {
        // Offline, Start leaves the load pending, so none of the later home taps may open a panel,
        // send an event, open a link or quit.
        var home = Play(NetworkReachability.NotReachable, Start, "tap SettingsBtn", "tap InfoBtn", "tap HomePanel/AboutBtnLabel", "tap HomePanel/ShareBtn", "tap HomePanel/ExitBtnLabel");
        Assert.DoesNotContain(home, l => l.StartsWith("analytics: ") || l.StartsWith("shown: ") || l.StartsWith("url: ") || l == "quit");
        var game = Play(Start, Planchette, "type will i be rich", "wait 3", Planchette, "type are you there", "wait 12");
        // The second planchette tap falls during the first answer, so it must add neither a click
        // event nor a second answer.
        Assert.Single(game, "analytics: Planchette Click");
        Assert.Single(game, "screen: The spirit is answering...");
    }
}
