/*
 * Tests SpiritAI, first with its own bot sessions and then with scripted sessions put in their
 * place. WithBots reaches the private bots list through reflection, empties it and adds the given
 * sessions in order, so each test controls which replies the AI sees and in what order. The tests
 * check how the question is rewritten for a bot, how a bot's reply is cleaned and reworded, which
 * replies are rejected so that the next bot is tried, and the canned answer given when no bot
 * passes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using ChatterBotAPI;
using OuijaAI.AI;
using Xunit;

public class SpiritAITests
{
    // A bot session that gives the reply it is told to and keeps what it heard.
    class Scripted : ChatterBotSession
    {
        private readonly Func<string, string> reply;
        public readonly List<string> Heard = new List<string>();
        public Scripted(Func<string, string> reply) { this.reply = reply; }
        public string Think(string text) { Heard.Add(text); return reply(text); }
    }

    static SpiritAI WithBots(params ChatterBotSession[] sessions)
    {
        var ai = new SpiritAI();
        // This depends on the private field being named bots and holding a
        // List<ChatterBotSession>; a rename or a change of type makes the lookup fail.
        var bots = (List<ChatterBotSession>)typeof(SpiritAI).GetField("bots", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ai);
        bots.Clear();
        // Order matters, since the rejection tests expect the sessions to be tried one after
        // another.
        bots.AddRange(sessions);
        return ai;
    }

    const string SpiritWord = "(spirit|ghost|psyche|soul)";

    [Fact]
    public void GetAnswerSyncSpeaksAsASpirit()
    {
        Assert.Matches("^I am a " + SpiritWord + @"\.$", new SpiritAI().GetAnswerSync("Are you a spirit?"));
    }

    [Fact]
    public void GetAnswerRaisesAnswerEvent()
    {
        var ai = new SpiritAI();
        string answer = null;
        var answered = new ManualResetEventSlim();
        // The handler stores the answer and sets the event, which lets the test wait up to ten
        // seconds for it.
        ai.AnswerEvent += (sender, e) => { answer = e.Answer; answered.Set(); };
        ai.GetAnswer("Do you love me?");
        Assert.True(answered.Wait(TimeSpan.FromSeconds(10)));
        Assert.Equal("I do love you.", answer);
    }

    [Fact]
    public void QueryWordsAreSwappedForTheBot()
    {
        var bot = new Scripted(q => "Fine.");
        WithBots(bot).GetAnswerSync("Are you a ROBOT or a spirit?");
        // The question reaches the bot in lower case, with "spirit" and "ROBOT" each swapped for
        // one word of the other kind.
        Assert.Matches("^are you a " + SpiritWord + " or a (bot|chatbot|program|computer|cleverbot)\\?$", bot.Heard[0]);
    }

    [Fact]
    public void ReplyIsDecodedAndBotWordsBecomeSpiritWords()
    {
        Assert.Equal("I am A.", WithBots(new Scripted(q => "I am |0041.")).GetAnswerSync("who are you"));
        // Surrounding spaces are trimmed, and "Chatbot" becomes a spirit word.
        Assert.Matches("^A " + SpiritWord + ", my friend!$", WithBots(new Scripted(q => "  A Chatbot, my friend! ")).GetAnswerSync("who are you"));
    }

    [Theory]
    [InlineData("")]
    [InlineData("Let us chat")]
    [InlineData("Get the app for more")]
    [InlineData("See www.example.com")]
    [InlineData("Look at http now")]
    [InlineData("I \u2665 you")]
    [InlineData("Hello <friend>")]
    [InlineData(null)]
    public void RejectedReplyGoesToTheNextBot(string rejected)
    {
        var next = new Scripted(q => "Fine.");
        // A null entry makes the first bot throw, so a failure must be skipped just like a
        // rejected reply, and the next bot must be asked exactly once.
        var ai = WithBots(new Scripted(q => rejected ?? throw new InvalidOperationException("no service")), next);
        Assert.Equal("Fine.", ai.GetAnswerSync("how are you"));
        Assert.Single(next.Heard);
    }

    [Fact]
    public void FallbackWhenNoBotPasses()
    {
        // All three sessions fail, through two rejected replies and one timeout, so the answer
        // must be one of the five canned replies.
        var ai = WithBots(new Scripted(q => "Visit facebook"), new Scripted(q => "www.example"), new Scripted(q => throw new TimeoutException()));
        Assert.Contains(ai.GetAnswerSync("hello"), new[] { "I don't know.", "I don't understand.", "I don't care.", "I'm tired of your questions.", "Ask Google!" });
    }
}
