using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in and the scripts keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    const string HomeScene = "scene: home (tap: HomePanel/StartScreenLogo, HomePanel/StartTextLabel, HomePanel/ExitBtnLabel, HomePanel/AboutBtnLabel, HomePanel/ShareBtn, SettingsBtn, InfoBtn)";
    const string GameScene = "scene: game (tap: planchette/planchette_sprit, QuitBtn)";
    const string Start = "tap HomePanel/StartTextLabel", Planchette = "tap /planchette/planchette_sprit";

    // Plays the scenes from the start, as `dotnet run --project example` does, on a device that
    // is online unless told otherwise.
    static List<string> Play(params string[] commands) => Play(NetworkReachability.ReachableViaLocalAreaNetwork, commands);

    static List<string> Play(NetworkReachability network, params string[] commands)
    {
        Host.Reachability = network;
        var lines = new List<string>();
        new Player(lines.Add).Run(new StringReader(string.Join("\n", commands)));
        return lines;
    }

    static string[] Board(List<string> lines) => lines.Where(l => l.StartsWith("board: ")).Select(l => l.Substring(7)).ToArray();

    [Fact]
    public void SeanceFromHomeAndBack()
    {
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
        var lines = Play(Start, Planchette, "type yes", "wait 4", Planchette, "type", "wait 2", Planchette, "type No!", "wait 4",
            Planchette, "type will i be rich", "wait 14");
        Assert.Equal(new[] { "YES", "NO", "Y", "O", "U", "W", "I", "L", "B", "E", "R", "I", "C", "H" }, Board(lines));
        Assert.Equal(3, lines.Count(l => l == "screen: The spirit is answering..."));
        Assert.Contains("screen: no!", lines);
        Assert.Contains("screen: You will be rich.", lines);
        Assert.DoesNotContain(lines, l => l.StartsWith("screen: yesno") || l.StartsWith("screen: no!Y"));
    }

    [Fact]
    public void GoodbyeQuestionSpellsByeAndTheNextSeanceStartsClean()
    {
        var lines = Play(Start, Planchette, "type Good bye!", "wait 6", Start, "wait 1");
        Assert.Equal(new[] { "B", "Y", "E" }, Board(lines));
        Assert.Equal(new[] { HomeScene, GameScene, HomeScene, GameScene }, lines.Where(l => l.StartsWith("scene: ")));
        int farewell = lines.IndexOf("screen: The spirit has left.");
        Assert.InRange(farewell, lines.IndexOf("screen: BYE"), lines.LastIndexOf(HomeScene));
        Assert.Equal(farewell, lines.LastIndexOf("screen: The spirit has left."));
    }
}
