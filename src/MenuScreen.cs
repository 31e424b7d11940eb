/*
 * Listens for the spoken word "start" and loads the scene at build index 1 when it is heard. The
 * recognizer's keyword list is built from the dictionary's keys, so each recognized phrase has a
 * matching action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Windows.Speech;
using System.Linq;

public class MenuScreen : MonoBehaviour
{
    private Dictionary<string, System.Action> actions = new Dictionary<string, System.Action>();
    private KeywordRecognizer keywordRecognizer;
    // Start is called before the first frame update
    void Start()
    {
        actions.Add("start", StartGame);
        keywordRecognizer = new KeywordRecognizer(actions.Keys.ToArray());
        keywordRecognizer.OnPhraseRecognized += RecognizedSpeech;
        keywordRecognizer.Start();
    }

    private void RecognizedSpeech(PhraseRecognizedEventArgs speech)
    {
        Debug.Log(speech.text);
        actions[speech.text].Invoke();
    }

    private void StartGame()
    {
        SceneManager.LoadScene(1);
    }

    private void OnDestroy()
    {
        // Stops and releases the recognizer when this object is destroyed.
        keywordRecognizer.Dispose();
    }
}
