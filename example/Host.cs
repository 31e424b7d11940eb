// Does the engine's part: builds the two scenes and runs their frames; typed lines stand for speech.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Windows.Speech;

public class Host
{
    /// <summary>
    /// Frame length in seconds: Frame sets Time.deltaTime to it and integrates with it, and Main
    /// sleeps 20 ms per frame to match.
    /// </summary>
    private const float Step = 0.02f;
    /// <summary>
    /// Filled by Main's reader thread or by tests and emptied by Frame, so two threads can touch it
    /// at once.
    /// </summary>
    public readonly ConcurrentQueue<string> heard = new ConcurrentQueue<string>();
    /// <summary>
    /// Null while the constructor's menu is shown; Frame and Status take a null player to mean the
    /// menu.
    /// </summary>
    public GameObject player, camera;
    public TextMeshProUGUI score, highScore, winScreen;
    private readonly List<GameObject> objects = new List<GameObject>();
    /// <summary>
    /// Tagged boxes the player already overlaps, so OnCollisionEnter2D goes out once per entry
    /// rather than every frame.
    /// </summary>
    private readonly HashSet<GameObject> touching = new HashSet<GameObject>();

    public Host()
    {
        SceneManager.sceneLoader = Load;
        // The list is static, so recognizers started by an earlier Host, such as another test's,
        // would otherwise still answer phrases.
        KeywordRecognizer.started.Clear();
        Load(0);
    }

    public static void Main()
    {
        var host = new Host();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                host.heard.Enqueue(line.Trim());
            }
        });
        reader.Start();
        // Keeps running after end of input until every queued line has been handled.
        for (int frame = 0; reader.IsAlive || !host.heard.IsEmpty; frame++)
        {
            host.Frame();
            if (frame % 25 == 0)
            {
                Console.WriteLine(host.Status());
            }
            Thread.Sleep(20);
        }
    }

    private void Load(int index)
    {
        objects.ForEach(o => o.SendMessage("OnDestroy"));
        objects.Clear();
        if (index == 0)
        {
            Add(null, 0, 0, 1, 1).AddComponent<MenuScreen>();
        }
        else
        {
            BuildLevel();
        }
        // Every object gets Awake before any gets Start, as in Unity.
        objects.ForEach(o => o.SendMessage("Awake"));
        objects.ForEach(o => o.SendMessage("Start"));
    }

    private void BuildLevel()
    {
        // The ground's top is y 0 from x -1000 to 1000; the trap spans x 4 to 5 up to 0.5, the
        // goal x 20 to 21 up to 10.
        Add("ground", -1000, -1, 2000, 1);
        Add("trap", 4, 0, 1, 0.5f);
        Add("gameover", 20, 0, 1, 10);
        camera = Add(null, 0, 0, 1, 1);
        score = new TextMeshProUGUI();
        highScore = new TextMeshProUGUI();
        winScreen = new TextMeshProUGUI { text = "You win!" };
        player = Add(null, 0, 0, 5, 5);
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Rigidbody2D>();
        var script = player.AddComponent<VoiceRecognition>();
        script.camera = camera.AddComponent<Camera>();
        script.idleSprite = new Sprite { name = "idle" };
        script.jumpSprite = new Sprite { name = "jump" };
        script.fallSprite = new Sprite { name = "fall" };
        script.walkSprite = new[] { new Sprite { name = "walk1" }, new Sprite { name = "walk2" } };
        // Private fields are set by reflection; a misspelt name makes GetField give null and
        // SetValue throw.
        var fields = new (string, object)[]
        {
            ("jumpForceMultiplier", 1f), ("startPoint", Add(null, 0, 0, 1, 1)),
            ("currentScore", score), ("highScore", highScore), ("winScreen", winScreen),
        };
        foreach (var (name, value) in fields)
        {
            typeof(VoiceRecognition).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
        }
    }

    // A box from its position, as wide and high as its scale.
    private GameObject Add(string tag, float x, float y, float width, float height)
    {
        var thing = new GameObject { tag = tag };
        thing.transform.position = new Vector3(x, y, 0);
        thing.transform.localScale = new Vector3(width, height, 1);
        objects.Add(thing);
        return thing;
    }

    public void Frame()
    {
        // Phrases go out before Update, so a command acts in this frame's Update.
        while (heard.TryDequeue(out var phrase))
        {
            KeywordRecognizer.Hear(phrase);
        }
        Time.deltaTime = Step;
        objects.ForEach(o => o.SendMessage("Update"));
        if (player == null)
        {
            return;
        }
        var body = player.GetComponent<Rigidbody2D>();
        // Each frame takes 9.81 × 0.02 = 0.1962 off the vertical speed, and position then moves by
        // the new velocity times 0.02, which is 0.06 at x speed 3.
        var velocity = new Vector2(body.velocity.x, body.velocity.y - 9.81f * Step);
        var position = player.transform.position;
        position.x += velocity.x * Step;
        position.y += velocity.y * Step;
        // The floor is y 0 at every x, not just over the ground box.
        if (position.y <= 0)
        {
            position.y = 0;
            velocity.y = 0;
        }
        body.velocity = velocity;
        player.transform.position = position;
        foreach (var solid in objects.Where(o => o.tag != null))
        {
            Vector3 corner = solid.transform.position, size = solid.transform.localScale;
            // Only the player's position point is tested: it touches a box when x is within the
            // box's width and y is at or below its top, so x 4.02, y 0 is inside the trap.
            if (position.x < corner.x || position.x > corner.x + size.x || position.y > corner.y + size.y)
            {
                touching.Remove(solid);
            }
            else if (touching.Add(solid))
            {
                player.SendMessage("OnCollisionEnter2D", new Collision2D { transform = solid.transform });
            }
        }
    }

    public string Status()
    {
        if (player == null)
        {
            return "menu: say start";
        }
        var position = player.transform.position;
        return $"x {position.x:0.00} y {position.y:0.00} camera {camera.transform.position.x:0.00} "
            + $"{player.GetComponent<SpriteRenderer>().sprite?.name} {score.text} {highScore.text}"
            + (winScreen.enabled ? " " + winScreen.text : "");
    }
}
