/*
 * Drives a 2D player character by voice. Speech callbacks only set the run, stop, jump and back
 * flags. Update reads those flags each frame, sets horizontal velocity, picks a sprite from
 * vertical speed, moves the camera with the player and shows the distance from the start point as
 * the score. Collisions re-enable jumping on "ground", send the player back to the start and
 * update the high score on "trap", and show the win text on "gameover".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Windows.Speech;
using System.Linq;
using TMPro;

public class VoiceRecognition : MonoBehaviour
{
    private Dictionary<string, System.Action> actions = new Dictionary<string, System.Action>();
    private KeywordRecognizer keywordRecognizer;
    private Rigidbody2D body;
    public Camera camera;
    public Sprite[] walkSprite;
    private SpriteRenderer renderer;
    public Sprite idleSprite;
    public Sprite jumpSprite;
    public Sprite fallSprite;
    private bool run, stop, jump, back;
    [SerializeField] private float jumpForceMultiplier;
    [SerializeField] private GameObject startPoint;
    [SerializeField] private TextMeshProUGUI highScore;
    [SerializeField] private TextMeshProUGUI currentScore;
    [SerializeField] private TextMeshProUGUI winScreen;
    private bool isMoving = false;
    private float velocity;
    private int runCounter = 0;
    private int jumpCounter = 0;
    private float distanceCovered;
    private float currentDistance;
    private float highestDistance = 0;
    private const float STEP_RATE = 0.15f;
    private float stepTime = 0.0f;
    private int currentStep = 0;

    private void Awake()
    {
        // The player is placed at the start point before Start runs, so the first score reads 0.
        gameObject.transform.position = startPoint.transform.position;
        winScreen.enabled = false; 
    }

    // Start is called before the first frame update
    void Start()
    {
        renderer = GetComponent<SpriteRenderer>();
        actions.Add("stop", Stop);
        actions.Add("jump", Jump);
        actions.Add("run", Run);
        actions.Add("go back", Back);
        // The recognizer only reports these four phrases, so RecognizedSpeech always finds a
        // dictionary entry.
        keywordRecognizer = new KeywordRecognizer(actions.Keys.ToArray());
        keywordRecognizer.OnPhraseRecognized += RecognizedSpeech;
        keywordRecognizer.Start();
        body = GetComponent<Rigidbody2D>();
        isMoving = false;
    }

    // Update is called once per frame
    void Update()
    {
        camera.transform.position = new Vector3(gameObject.transform.position.x, camera.transform.position.y, camera.transform.position.z);
        if (run == true)
        {
            // Each "run" raises the speed in steps: 3, then 5, then 7. Once runCounter reaches 3,
            // the speed stays at 7.
            if(runCounter == 0)
            {
                isMoving = true;
                velocity = 3;
                run = false;
                runCounter += 1; 
            } else if(runCounter < 3)
            {
                isMoving = true;
                velocity += 2;
                run = false;
                runCounter += 1;
            }
            // A positive x scale faces right; "go back" uses -5 to mirror the sprite.
            gameObject.transform.localScale = new Vector2(5f, 5f); 
        }

        if (stop == true)
        {
            // The stop flag is cleared only by Run or Back, so velocity is forced to 0 on every
            // frame until one of those is heard.
            velocity = 0;
            runCounter = 0;
            isMoving = false;
        }

        // Jumping is allowed only while jumpCounter is 0, which is reset by touching ground; a
        // "jump" heard in the air waits while the player is in the air and is dropped on landing.
        if (jump == true && jumpCounter == 0)
        {
            // The upward force is applied once. jumpCounter then blocks further jumps until a
            // "ground" collision resets it.
            body.AddForce(new Vector2(0, 250*jumpForceMultiplier));
            jumpCounter += 1;
            jump = false;
        }

        if (back == true)
        {
            // Going back uses a fixed slow speed and resets runCounter, as "stop" does, so a later
            // "run" starts again at 3.
            velocity = -1.25f;
            runCounter = 0;
            gameObject.transform.localScale = new Vector2(-5f, 5f);
            back = false;
            isMoving = true;
        }
        // Only the x speed is overwritten here; the y speed from physics is kept, so jumps and
        // gravity still work.
        body.velocity = new Vector2(velocity, body.velocity.y);

        // Rising faster than 1 shows the jump sprite and falling faster than 0.1 shows the fall
        // sprite. Only near-level motion shows the walk animation or the idle sprite.
        if (body.velocity.y > 1f)
        {
            renderer.sprite = jumpSprite;
        }  else if(body.velocity.y < -0.1f)
        {
            renderer.sprite = fallSprite;
        }
        else if (isMoving)
        {
            UpdateWalk();
        }
        else
        {
            renderer.sprite = idleSprite;
        }

        // Rounded to two decimals, so an x offset of 12.347 shows as 12.35. The value is negative
        // if the player goes back past the start.
        distanceCovered = (float)System.Math.Round(gameObject.transform.position.x - startPoint.transform.position.x, 2);
        currentScore.text = "Score: " + distanceCovered;
    }

    private void RecognizedSpeech (PhraseRecognizedEventArgs speech)
    {
        Debug.Log(speech.text);
        actions[speech.text].Invoke();
    }

    private void Stop ()
    {
        stop = true;
        run = false;
        back = false;
    }

    private void Jump ()
    {
        jump = true;
    }

    private void Run ()
    {
        run = true;
        stop = false;
        back = false;
    }

    private void Back ()
    {
        back = true;
        stop = false;
        run = false;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.transform.tag == "ground")
        {
            jumpCounter = 0;
            jump = false;
        } else if(collision.transform.tag == "trap")
        {
            // The score is saved before the player is moved back to the start, which would reset
            // it to 0.
            currentDistance = distanceCovered;
            gameObject.transform.position = startPoint.transform.position;
            isMoving = false;
            run = false;
            // Setting stop zeroes the velocity on the next Update.
            stop = true;
            if (currentDistance > highestDistance)
            {
                highestDistance = currentDistance;
                highScore.text = "High Score: " + highestDistance;
            }
        }
        else if(collision.transform.tag == "gameover")
        {
            winScreen.enabled = true;
        }
    }
    void UpdateWalk()
    {
        // Subtracting STEP_RATE keeps any leftover time. For example, 0.16 seconds becomes 0.01,
        // so frames stay evenly paced. The modulo wraps the sprite index back to 0 after the last
        // walk frame.
        stepTime += Time.deltaTime;

        if (stepTime > STEP_RATE)
        {
            stepTime -= STEP_RATE;

            currentStep = (currentStep + 1) % walkSprite.Length;

            renderer.sprite = walkSprite[currentStep];
        }
    }
}
