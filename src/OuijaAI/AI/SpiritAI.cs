/*
 * Sends a user's question to three remote chat bots through ChatterBotAPI sessions and returns the
 * first reply that passes filtering, with machine wording turned into spirit wording. ReplaceQuery
 * first swaps words in the question using ReplaceWordsBack. DecodeAnswer then unescapes each
 * reply, and ValidateAnswer checks it and swaps bot words for spirit words from ReplaceWords.
 * GetAnswerSync tries the sessions in a fixed order and falls back to a canned line; GetAnswer
 * does the same on a new thread and reports through AnswerEvent. Both word tables are static and
 * shared by every instance.
 */
using System;
using System.Text;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.Threading;
using System.Text.RegularExpressions;
using ChatterBotAPI;

using UnityEngine;

namespace OuijaAI.AI
{
    /// <summary>
    /// Starts as valid with an empty answer. ValidateAnswer clears IsValid on the first failed
    /// check, and otherwise fills Answer with the trimmed, rewritten reply.
    /// </summary>
    public class AnswerValidationResult
    {
        public AnswerValidationResult()
        {
            IsValid = true;
            Answer = string.Empty;
        }

        public bool IsValid { get; set; }
        public string Answer { get; set; }
    }

    /// <summary>
    /// Maps lowercase words that mark a machine speaker to spirit synonyms, and ValidateAnswer
    /// picks one entry at random for each matching token of a reply. Plural keys map to plural-only
    /// lists. Keys must stay lowercase, because the lookup lowercases the token before comparing.
    /// </summary>
    public static class ReplaceWords
    {
        static ReplaceWords()
        {
            ReplaceWordsDictionary = new Dictionary<string, string[]>();
            ReplaceWordsDictionary.Add("bot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("cleverbot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("clever-bot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("chatterbot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("chatterbots", new string[] { "spirits", "ghosts", "souls" });
            ReplaceWordsDictionary.Add("chatbot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("chatbots", new string[] { "spirits", "ghosts", "souls" });
            ReplaceWordsDictionary.Add("chat-bot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("man-robot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("woman-robot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("robot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("bioroid", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("autobot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("cleverme", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("jabberwackybot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("pandora", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("pandorabot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("pandora-bot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("pandorabots", new string[] { "spirits", "ghosts", "souls" });
            ReplaceWordsDictionary.Add("computer", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("computers", new string[] { "spirits", "ghosts", "souls" });
            ReplaceWordsDictionary.Add("jabberwacky", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("program", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("programs", new string[] { "spirits", "ghosts", "souls" });
            ReplaceWordsDictionary.Add("chomsky", new string[] { "spirit", "ghost", "psyche", "soul" });
        }

        public static Dictionary<string, string[]> ReplaceWordsDictionary { get; set; }
    }

    /// <summary>
    /// Used by ReplaceQuery on the lowercased question before it is sent, so spirit words become
    /// bot words and bot words become spirit words. Keys must be lowercase, since the regex match
    /// against the lowercased query is case-sensitive. Keys may contain spaces or hyphens, as
    /// "clever bot" and "clever-bot" do.
    /// </summary>
    public static class ReplaceWordsBack
    {
        static ReplaceWordsBack()
        {
            ReplaceWordsDictionary = new Dictionary<string, string[]>();
            ReplaceWordsDictionary.Add("spirit", new string[] { "bot", "chatbot", "program", "computer", "cleverbot" });
            ReplaceWordsDictionary.Add("ghost", new string[] { "bot", "chatbot", "program", "computer", "cleverbot" });
            ReplaceWordsDictionary.Add("psyche", new string[] { "bot", "chatbot", "program", "computer", "cleverbot" });
            ReplaceWordsDictionary.Add("soul", new string[] { "bot", "chatbot", "program", "computer", "cleverbot" });
            ReplaceWordsDictionary.Add("cleverbot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("bot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("robot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("program", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("clever-bot", new string[] { "spirit", "ghost", "psyche", "soul" });
            ReplaceWordsDictionary.Add("clever bot", new string[] { "spirit", "ghost", "psyche", "soul" });
        }

        public static Dictionary<string, string[]> ReplaceWordsDictionary { get; set; }
    }

    public class SpiritAI
    {
        private readonly ChatterBot cleverBot;
        private readonly ChatterBot jabberwackyBot;
        private readonly ChatterBot pandoraBot;

        private readonly ChatterBotSession cleverBotSession;
        private readonly ChatterBotSession jabberwackyBotSession;
        private readonly ChatterBotSession pandoraBotSession;

        private bool iOSFuck;

        public delegate void AnswerEventHandler(object sender, AnswerEventArgs e);

        public event AnswerEventHandler AnswerEvent;

        /// <summary>
        /// Sessions in the order GetAnswerSync tries them: cleverBotSession, pandoraBotSession,
        /// then jabberwackyBotSession.
        /// </summary>
        private readonly List<ChatterBotSession> bots = new List<ChatterBotSession>();

        /// <summary>
        /// Creates one bot and one session per service with no try block, so a failure from the
        /// factory or from CreateSession surfaces from this constructor.
        /// </summary>
        public SpiritAI()
        {
            var factory = new ChatterBotFactory();

            cleverBot = factory.Create(ChatterBotType.CLEVERBOT);
            pandoraBot = factory.Create(ChatterBotType.PANDORABOTS, "YOUR_PANDORABOTS_BOT_ID");
            jabberwackyBot = factory.Create(ChatterBotType.JABBERWACKY);            

            cleverBotSession = cleverBot.CreateSession();
            pandoraBotSession = pandoraBot.CreateSession();
            jabberwackyBotSession = jabberwackyBot.CreateSession();

            bots.Add(cleverBotSession);
            bots.Add(pandoraBotSession);
            bots.Add(jabberwackyBotSession);

            iOSFuck = new object().Equals(new object());
            if (!iOSFuck)
            {
                GetRandomAnswer();
            }
        }

        /// <summary>
        /// Tries the sessions in list order and returns the first reply that survives decoding and
        /// validation. The query is rewritten inside the loop, so each bot may get a different
        /// random word choice. Any exception, including one from a null query or a failed request,
        /// is logged and the next bot is tried. If no bot gives a usable reply, a canned line is
        /// returned, so the result is not null on any path.
        /// </summary>
        public string GetAnswerSync(string query)
        {
            foreach (var bot in bots)
            {
                try
                {
                    var q = ReplaceQuery(query.ToLowerInvariant());
                    string answer = bot.Think(q);
                    answer = DecodeAnswer(answer);

                    // With Utils.DEBUG set, the first bot that answers without throwing wins, and
                    // its decoded reply is returned unfiltered and without word swapping.
                    if (!Utils.DEBUG)
                    {
                        var result = ValidateAnswer(answer);
                        if (result.IsValid)
                        {
                            return result.Answer;
                        }
                    }
                    else
                    {
                        return answer;
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log(ex);
                }
            }

            return GetRandomAnswer();
        }

        /// <summary>
        /// Non-blocking form: each call starts its own thread, and AnswerEvent is raised on that
        /// thread rather than the caller's. Replies to overlapping calls may arrive in any order.
        /// </summary>
        public void GetAnswer(string query)
        {
            var thread = new Thread(() =>
            {
                var answer = GetAnswerSync(query);
                DoAnswerEvent(answer);
            });
            thread.Start();
        }

        /// <summary>
        /// The generator is seeded with the current millisecond, 0 to 999, so calls in the same
        /// millisecond pick the same line. Next excludes its upper bound, giving indexes 0 to 4.
        /// </summary>
        private string GetRandomAnswer()
        {
            var answers = new[] { "I don't know.", "I don't understand.", "I don't care.", "I'm tired of your questions.", "Ask Google!" };
            var r = new System.Random(DateTime.Now.Millisecond);
            return answers[r.Next(0, answers.Length)];
        }

        /// <summary>
        /// Same seeding and picking as GetRandomAnswer, over three greetings.
        /// </summary>
        private string GetRandomFirstQuery()
        {
            var queries = new[] { "Hi", "Hello", "Hi, how are you?" };
            var r = new System.Random(DateTime.Now.Millisecond);
            return queries[r.Next(0, queries.Length)];
        }

        /// <summary>
        /// Returns the words and every delimiter as its own one-character token, so joining the
        /// tokens rebuilds the input exactly. For "Hi, bot!" it yields "Hi", ",", " ", "bot", "!".
        /// A run of delimiters gives one token each and never an empty word. The sequence is lazy
        /// and splits the string again each time it is enumerated.
        /// </summary>
        private IEnumerable<string> SplitAndKeep(string s)
        {
            char[] delims = { ' ', ',', '.', ':', ';', '"', '!', '?', '\t', '\n', '\r' };
            int start = 0, index;

            while ((index = s.IndexOfAny(delims, start)) != -1)
            {
                if (index - start > 0)
                    yield return s.Substring(start, index - start);
                yield return s.Substring(index, 1);

                start = index + 1;
            }

            // Emits text after the last delimiter; input that ends with a delimiter yields nothing
            // more.
            if (start < s.Length)
            {
                yield return s.Substring(start);
            }
        }

        /// <summary>
        /// Every '|' is first rewritten to a backslash-u. Then each backslash-u (or U) followed by
        /// four uppercase hex digits becomes that UTF-16 code unit, with Substring(2) dropping the
        /// two-character prefix. For example "|0041" becomes "A". Lowercase hex digits do not match
        /// and stay as text. A null reply throws here, and GetAnswerSync catches it.
        /// </summary>
        private string DecodeAnswer(string answer)
        {
            answer = answer.Replace("|", @"\u");
            var regex = new Regex(@"\\[uU]([0-9A-F]{4})");
            return regex.Replace(answer, match => ((char)int.Parse(match.Value.Substring(2), NumberStyles.HexNumber)).ToString());
        }

        /// <summary>
        /// Checks run in this order: null or empty, a character outside the allowed set, a
        /// web-address marker, then a stop word. The first failure returns with IsValid false;
        /// otherwise the reply comes back trimmed and with bot words replaced.
        /// </summary>
        private AnswerValidationResult ValidateAnswer(string answer)
        {
            var result = new AnswerValidationResult();

            if (string.IsNullOrEmpty(answer))
            {
                result.IsValid = false;
                return result;
            }

            result.Answer = answer.Trim();

            // Allows ASCII letters, digits, underscore, space and the listed punctuation; ",-." is
            // a range covering comma, hyphen and period. Any other decoded character, such as an
            // accented letter or an inner line break, makes the reply invalid.
            var characterRegex = new Regex("[^a-zA-Z0-9_ ,-.+():;?!'\"]+");
            if (characterRegex.IsMatch(result.Answer))
            {
                result.IsValid = false;
                return result;
            }

            const string domainPattern = @"(http|https|www|.com|.net)";
            // The match is whole-word and case-insensitive, so a reply in which "www" or "HTTP"
            // stands as a word is rejected.
            if (Regex.Match(result.Answer, @"\b" + domainPattern + @"\b", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant).Success)
            {
                result.IsValid = false;
                return result;
            }

            var words = SplitAndKeep(result.Answer);
            foreach (var word in words)
            {
                var lowerWord = word.ToLowerInvariant();
                // Each lowercased token is looked up in StopWords.StopWordsDictionary, including
                // the space and punctuation tokens.
                if (StopWords.StopWordsDictionary.Contains(lowerWord))
                {
                    result.IsValid = false;
                    return result;
                }
            }

            // Holds the tokens whose lowercase form is a ReplaceWords key. It is lazy, so it is
            // evaluated again on each FirstOrDefault below.
            var exists = words.Where(w => ReplaceWords.ReplaceWordsDictionary.Any(a => a.Key == w.ToLowerInvariant()));
            var r = new System.Random(DateTime.Now.Millisecond);

            var sb = new StringBuilder();
            foreach (var word in words)
            {
                var q = exists.FirstOrDefault(w => w == word);
                if (word == q) // same word
                {
                    var key = q.ToLowerInvariant();
                    string[] values;
                    if (ReplaceWords.ReplaceWordsDictionary.TryGetValue(key, out values))
                    {
                        sb.Append(values[r.Next(0, values.Length)]);
                    }
                    continue;
                }
                sb.Append(word);
            }

            // Delimiter tokens were kept, so the trimmed reply keeps its spacing and punctuation
            // around the swapped words.
            result.Answer = sb.ToString();

            return result;
        }

        private void DoAnswerEvent(string answer)
        {
            // Copying the delegate first means an unsubscribe on another thread between the null
            // check and the call cannot leave it null.
            var handler = AnswerEvent;
            if (handler != null)
            {
                handler(this, new AnswerEventArgs(answer));
            }
        }

        /// <summary>
        /// Picks a random replacement for each match, so "are you a spirit?" might be sent as "are
        /// you a chatbot?". Keys are escaped for regex and tried longest first, so a key that
        /// starts a longer key cannot win over it. Because matching is case-sensitive and the query
        /// arrives lowercased, match.Value is always a dictionary key.
        /// </summary>
        private string ReplaceQuery(string query)
        {
            var r = new System.Random(DateTime.Now.Millisecond);
            // Whole words, all in one pass, so that a word swapped in is not swapped again.
            var pattern = @"\b(" + string.Join("|", ReplaceWordsBack.ReplaceWordsDictionary.Keys.OrderByDescending(k => k.Length).Select(Regex.Escape)) + @")\b";
            return Regex.Replace(query, pattern, match => ReplaceWordsBack.ReplaceWordsDictionary[match.Value][r.Next(0, ReplaceWordsBack.ReplaceWordsDictionary[match.Value].Length)]);
        }
    }

    public class AnswerEventArgs : EventArgs
    {
        public AnswerEventArgs(string answer)
        {
            Answer = answer;
        }

        public string Answer { get; set; }
    }
}
