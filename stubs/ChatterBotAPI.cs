// Stand-in for the ChatterBotAPI library. The chat services can't be reached here, so each bot
// works its reply out of the text it is given: a question comes back as a statement with I/you,
// my/your and am/are swapped, and a single word comes back as it came.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ChatterBotAPI
{
    public enum ChatterBotType { CLEVERBOT, JABBERWACKY, PANDORABOTS }

    public class ChatterBotFactory
    {
        public ChatterBot Create(ChatterBotType type, object arg = null) => new ChatterBot();
    }

    public class ChatterBot
    {
        public ChatterBotSession CreateSession() => new Session();
    }

    public interface ChatterBotSession
    {
        string Think(string text);
    }

    class Session : ChatterBotSession
    {
        static readonly Dictionary<string, string> Persons = new Dictionary<string, string>
        {
            { "i", "you" }, { "me", "you" }, { "you", "I" }, { "my", "your" }, { "your", "my" },
            { "am", "are" }, { "are", "am" }, { "mine", "yours" }, { "yours", "mine" },
        };
        static readonly string[] Verbs = { "am", "are", "is", "was", "were", "do", "does", "did", "can", "could", "will", "would", "shall", "should", "have", "has" };

        public string Think(string text)
        {
            string[] words = text.Trim().TrimEnd('?', '!', '.').Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2)
                return text.Trim();
            words = words.Select(w => Persons.TryGetValue(w.ToLowerInvariant(), out string swapped) ? swapped : w).ToArray();
            // "am I a ghost" becomes "I am a ghost".
            if (Verbs.Contains(words[0].ToLowerInvariant()))
                (words[0], words[1]) = (words[1], words[0]);
            string reply = string.Join(" ", words);
            return char.ToUpperInvariant(reply[0]) + reply.Substring(1) + ".";
        }
    }
}
