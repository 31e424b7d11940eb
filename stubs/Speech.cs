// Stand-in for Unity's keyword speech recognizer: no microphone; a phrase handed to Hear, typed by
// the player, stands for one heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Windows.Speech
{
    public struct PhraseRecognizedEventArgs
    {
        public string text;
    }

    public class KeywordRecognizer
    {
        public static readonly List<KeywordRecognizer> started = new List<KeywordRecognizer>();
        private readonly string[] keywords;
        public event Action<PhraseRecognizedEventArgs> OnPhraseRecognized;

        public KeywordRecognizer(string[] keywords)
        {
            this.keywords = keywords;
        }

        public void Start()
        {
            started.Add(this);
        }

        public void Dispose()
        {
            started.Remove(this);
        }

        // Reports the phrase to each started recognizer that listens for it, and to no other.
        public static void Hear(string phrase)
        {
            foreach (var recognizer in started.ToArray().Where(r => r.keywords.Contains(phrase)))
            {
                recognizer.OnPhraseRecognized?.Invoke(new PhraseRecognizedEventArgs { text = phrase });
            }
        }
    }
}
