/*
 * Runs one round of a drag-the-pieces puzzle for the piece set chosen by the static NumIndex:
 * Awake loads that set's four pin sprites and resets the static counters, and Start runs an intro
 * that moves the target animation in and drops the pins under gravity for three seconds. Update
 * lets the player drag one pin at a time and enables its matching collision box while held. When
 * the static finishCount passes 3, GameEnd plays the assembly and rocket flight and spawns end
 * objects; when effectFinishCount passes 24, ReturnMain advances the stored ShowIndex and loads
 * Write_Loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DragonBones;

public class Write_Pin_1 : MonoBehaviour
{
    /// <summary>
    /// Static fields outlive a scene reload, so Awake resets all of them except NumIndex, which
    /// selects the piece set across loads.
    /// </summary>
    public static bool isFinished = false;
    public static int NumIndex = 2;
    public static int finishCount = 0;
    public static int effectFinishCount = 0;

    /// <summary>
    /// An empty style draws the return button as the bare texture with no button background.
    /// </summary>
    GUIStyle _style = new GUIStyle();
    UnityArmatureComponent targetAni;
    GameObject pinObjectbg;
    GameObject pinObjctbg0;
    GameObject pin_1;
    GameObject pin_2;
    GameObject pin_3;
    GameObject pin_4;
    ParticleSystem breakEffect;
    ParticleSystem Lightning;
    /// <summary>
    /// isTouched means the button is held but no pin is grabbed yet; isMouseDown means a pin is
    /// being dragged as _objectMove.
    /// </summary>
    bool isTouched = false;
    bool isMouseDown= false;
    UnityArmatureComponent _star;
    bool isEnd;
    public Texture _pic;
    GameObject game_mask;
    GameObject game_edge_1;
    GameObject game_edge_2;
    UnityArmatureComponent magicBox;
    GameObject AudioPlayerWalk;
    UnityArmatureComponent guangquan;

    AudioClip _game_audio;
    bool isShowEndTip;
    GameObject _objectMove;

    void OnGUI()
    {
        // The texture comes from Awake, which loads return_main over any Inspector value; this
        // exit does not advance ShowIndex, unlike ReturnMain.
        if (GUI.Button(new Rect(25, 80, _pic.width, _pic.height),_pic, _style))
        {
            Write_Loading.curGameName = "write_main";
            SceneManager.LoadScene("Write_Loading");
        }
    }

    void Awake()
    {
        isTouched = false;
        isMouseDown = false;
        isEnd = false;
        finishCount = 0;
        effectFinishCount = 0;
        isFinished = false;
        _objectMove = null;

        // Scene objects are numbered one above NumIndex: with NumIndex 2 this finds ani_3,
        // pinnum_tip_3 and the Sprites/pin_3 pieces.
        targetAni = GameObject.Find("ani_" + (NumIndex + 1)).GetComponent<UnityArmatureComponent>();
        pinObjectbg = GameObject.Find("pinnum_tip_" + (NumIndex + 1));
        pinObjctbg0 = GameObject.Find("pinnum_tip_0");
        // Puts this set's tip background on the shared pinnum_tip_0 spot, where the intro also
        // moves the target.
        pinObjectbg.transform.position = pinObjctbg0.transform.position;
        pin_1 = GameObject.Find("pin_1");
        pin_2 = GameObject.Find("pin_2");
        pin_3 = GameObject.Find("pin_3");
        pin_4 = GameObject.Find("pin_4");
        pin_1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/pin_" + (NumIndex + 1) + "/1");
        pin_2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/pin_" + (NumIndex + 1) + "/2");
        pin_3.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/pin_" + (NumIndex + 1) + "/3");
        pin_4.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/pin_" + (NumIndex + 1) + "/4");
        breakEffect = GameObject.Find("breakEffect").GetComponent<ParticleSystem>();
        // Both effects start stopped; gameStar later plays Lightning.
        breakEffect.Stop();
        Lightning = GameObject.Find("Lightning").GetComponent<ParticleSystem>();
        Lightning.Stop();
        // Each collision box stays off until its pin is grabbed in Update and goes off again on
        // release.
        GameObject.Find("collision_1").GetComponent<BoxCollider2D>().enabled = false;
        GameObject.Find("collision_2").GetComponent<BoxCollider2D>().enabled = false;
        GameObject.Find("collision_3").GetComponent<BoxCollider2D>().enabled = false;
        GameObject.Find("collision_4").GetComponent<BoxCollider2D>().enabled = false;
        _star = GameObject.Find("star").GetComponent<UnityArmatureComponent>();
        _star.gameObject.SetActive(false);
        _pic = Resources.Load<Texture>("Sprites/return_main");
        game_mask = GameObject.Find("game_mask");
        game_mask.SetActive(false);

        game_edge_1 = GameObject.Find("Edge_1");
        game_edge_2 = GameObject.Find("Edge_2");
        AudioPlayerWalk = GameObject.Find("AudioPlayerWalk");

        guangquan = GameObject.Find("guangquan").GetComponent<UnityArmatureComponent>();
        // The halo is shrunk almost to nothing until GameEnd restores full scale and plays it.
        guangquan.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1);

    }

    // Use this for initialization
    void Start ()
    {
        magicBox = GameObject.Find("Rocket").GetComponent<UnityArmatureComponent>();
        // The listener must be in place before GameEnd plays animation 5 once, so that its
        // completion switches the rocket to animation 2.
        magicBox.AddEventListener(EventObject.COMPLETE, RocketAnimationEventHandler);

        StartCoroutine(gameStar());
    }

    void RocketAnimationEventHandler(string type, EventObject eventObject)
    {
        if (type == EventObject.COMPLETE)
        {
            // Only completion of animation 5 hands over; other completions leave the rocket as it
            // is.
            if (eventObject.animationState.name == "5")
            {
                magicBox.animation.Play("2", -1);
            }
        }
    }

    IEnumerator openBox()
    {
        yield return new WaitForSeconds(1.0f);
        magicBox.animation.Play("6", -1);
        yield return new WaitForSeconds(0.8f);
        pin_1.GetComponent<Rigidbody2D>().simulated = true;
        pin_2.GetComponent<Rigidbody2D>().simulated = true;
        pin_3.GetComponent<Rigidbody2D>().simulated = true;
        pin_4.GetComponent<Rigidbody2D>().simulated = true;
        pin_1.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
        pin_2.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
        pin_3.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
        pin_4.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
        yield return new WaitForSeconds(3.0f);
        pin_1.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
        pin_2.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
        pin_3.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
        pin_4.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
        yield return null;
    }

    IEnumerator gameStar()
    {
        // Each wait matches the tween time before it, so the next move starts where the last one
        // ended.
        iTween.MoveTo(targetAni.gameObject, iTween.Hash("position", new Vector3(-2, -2, 0), "easeType", iTween.EaseType.linear, "time", 2.0f));
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/rocket/rocket_begin"), new Vector3(0, 0, -10));
        yield return new WaitForSeconds(2.0f);
        iTween.MoveTo(targetAni.gameObject, iTween.Hash("position", GameObject.Find("pinnum_tip_0").transform.position, "easeType", iTween.EaseType.linear, "time", 1.0f));
        yield return new WaitForSeconds(1.0f);
        AudioPlayerWalk.SetActive(false);
        targetAni.animation.Play("1", -1);
        yield return new WaitForSeconds(0.5f);
        // Hides the shared tip spot and the target, then releases the pins, which fall under
        // gravity for 1.5 + 1.5 = 3 seconds.
        GameObject.Find("pinnum_tip_0").transform.localScale = Vector3.zero;
        targetAni.gameObject.SetActive(false);
        iTween.FadeTo(GameObject.Find("pinnum_tip_0"), 0.0f, 1.0f);
        targetAni.gameObject.SetActive(false);
        Lightning.Play();
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/pin/leidian"), new Vector3(0, 0, -10));
        // Enabling simulation hands the pins to 2D physics; the later zero gravity scale stops the
        // downward pull.
        pin_1.GetComponent<Rigidbody2D>().simulated = true;
        pin_2.GetComponent<Rigidbody2D>().simulated = true;
        pin_3.GetComponent<Rigidbody2D>().simulated = true;
        pin_4.GetComponent<Rigidbody2D>().simulated = true;
        pin_1.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
        pin_2.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
        pin_3.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
        pin_4.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
        yield return new WaitForSeconds(1.5f);
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/rocket/rocket_break"), new Vector3(0, 0, -10));
        yield return new WaitForSeconds(1.5f);
        pin_1.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
        pin_2.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
        pin_3.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
        pin_4.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
        yield return null;
    }

    /// <summary>
    /// Called on every release so that no collision box is left enabled once a pin is dropped.
    /// </summary>
    void resetCollision()
    {
        GameObject.Find("collision_1").GetComponent<BoxCollider2D>().enabled = false;
        GameObject.Find("collision_2").GetComponent<BoxCollider2D>().enabled = false;
        GameObject.Find("collision_3").GetComponent<BoxCollider2D>().enabled = false;
        GameObject.Find("collision_4").GetComponent<BoxCollider2D>().enabled = false;
    }

    /// <summary>
    /// Plays the step clip start_N for N = NumIndex + 1, e.g. NumIndex 2 plays start_3, and returns
    /// its length in seconds so GameEnd can wait on it.
    /// </summary>
    float showStepAudio_1()
    {
        switch (NumIndex)
        {
            case 0:
                _game_audio = Resources.Load<AudioClip>("Audios/rocket/start_1");
                break;
            case 1:
                _game_audio = Resources.Load<AudioClip>("Audios/rocket/start_2");
                break;
            case 2:
                _game_audio = Resources.Load<AudioClip>("Audios/rocket/start_3");
                break;
            case 3:
                _game_audio = Resources.Load<AudioClip>("Audios/rocket/start_4");
                break;
            case 4:
                _game_audio = Resources.Load<AudioClip>("Audios/rocket/start_5");
                break;
            case 5:
                _game_audio = Resources.Load<AudioClip>("Audios/rocket/start_6");
                break;
            case 6:
                _game_audio = Resources.Load<AudioClip>("Audios/rocket/start_7");
                break;
            case 7:
                _game_audio = Resources.Load<AudioClip>("Audios/rocket/start_8");
                break;
            case 8:
                _game_audio = Resources.Load<AudioClip>("Audios/rocket/start_9");
                break;
            case 9:
                _game_audio = Resources.Load<AudioClip>("Audios/rocket/start_10");
                break;
        }

        // For a NumIndex outside 0 to 9 no case matches, so the clip already in _game_audio,
        // rocket_fixed when called from GameEnd, plays again.
        AudioSource.PlayClipAtPoint(_game_audio, new Vector3(0, 0, -10));
        return _game_audio.length;
    }

    /// <summary>
    /// Started once the static finishCount passes 3: the halo runs for two seconds, then the pins
    /// and tip background give way to the target, which rides off with the rocket.
    /// </summary>
    IEnumerator GameEnd()
    {
        iTween.FadeTo(GameObject.Find("pinnum_tip_0"), 1.0f, 0.1f);
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/pin/finish_effect"), new Vector3(0, 0, -10));
        guangquan.gameObject.transform.localScale = new Vector3(1, 1, 1);
        guangquan.animation.Play("1", 1);
        yield return new WaitForSeconds(2);

        _star.gameObject.SetActive(true);
        targetAni.gameObject.SetActive(true);
        pin_1.SetActive(false);
        pin_2.SetActive(false);
        pin_3.SetActive(false);
        pin_4.SetActive(false);
        pinObjectbg.SetActive(false);
        guangquan.gameObject.SetActive(false);
        targetAni.animation.Play("4", 0);
        // Parenting the target to the rocket makes it follow the rocket's later move and shrink.
        targetAni.transform.parent = magicBox.gameObject.transform;
        magicBox.animation.Play("4", -1);
        _game_audio = Resources.Load<AudioClip>("Audios/rocket/rocket_fixed");
        AudioSource.PlayClipAtPoint(_game_audio, new Vector3(0, 0, -10));
        // Waiting the clip's own length keeps it from overlapping the step clip that follows.
        yield return new WaitForSeconds(_game_audio.length);

        float _audio_length = showStepAudio_1();
        // Starts the launch half a second before the step clip ends, e.g. a 3.2 second clip gives
        // a 2.7 second wait.
        yield return new WaitForSeconds(_audio_length-0.5f);
        magicBox.animation.Play("5", 1);
        _star.gameObject.SetActive(false);
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/pin/au_fly"), new Vector3(0, 0, -10));
        // The move lasts 5 seconds but the wait below is 4, so end objects begin while the rocket
        // is still flying.
        iTween.MoveTo(magicBox.gameObject, iTween.Hash("position", new Vector3(-15, 0, -10), "time", 5.0f, "easeType", iTween.EaseType.linear));
        iTween.ScaleTo(magicBox.gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 4.0f, "easeType", iTween.EaseType.linear));

        yield return new WaitForSeconds(4.0f);
        StartCoroutine(showEndObjects());
        yield return null;
    }

    IEnumerator showEndObjects()
    {
        game_edge_1.SetActive(false);
        game_mask.SetActive(true);

        // Integer Range gives 1 to 99, so 0 (the 49 even values) picks EndRocket and 1 (the 50 odd
        // values) picks EndPao for the whole run.
        int randNum = UnityEngine.Random.Range(1, 100) % 2;

        // Spawns 25 objects one second apart, the same count as the more-than-24 effectFinishCount
        // check in Update.
        for (int i = 0; i < 25; i++)
        {
            if (randNum == 0)
            {
                GameObject prefab = Resources.Load<GameObject>("Prefabs/EndRocket");
                // Integer Range excludes its upper bound, so x is -2, -1, 0 or 1 at y = -3, and
                // each object is pushed upward.
                GameObject instance = Instantiate(prefab, new Vector3(Random.Range(-2, 2), -3, 0), Quaternion.identity);
                instance.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 50));
            }
            else
            {
                GameObject prefab = Resources.Load<GameObject>("Prefabs/EndPao");
                GameObject instance = Instantiate(prefab, new Vector3(Random.Range(-2, 2), -3, 0), Quaternion.identity);
                instance.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 50));
            }
            yield return new WaitForSeconds(1.0f);

            // The tip clip matching the chosen prefab plays once, one second after the first
            // spawn.
            if (!isShowEndTip)
            {
                isShowEndTip = true;
                if (randNum == 0)
                {
                    AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/rocket/touched_rocket"), new Vector3(0, 0, -10));
                }
                else
                {
                    AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/rocket/touched_pao"), new Vector3(0, 0, -10));
                }
            }
        }
        yield return null;
    }

    IEnumerator ReturnMain()
    {
        // ShowIndex is saved in PlayerPrefs and cycles 0 to 9: 9 wraps to 0 and other values rise
        // by one.
        int index = PlayerPrefs.GetInt("ShowIndex", 0);
        if (index == 9)
        {
            index = 0;
        }
        else
        {
            index += 1;
        }
        PlayerPrefs.SetInt("ShowIndex", index);
        Write_Loading.curGameName = "write_main";
        SceneManager.LoadScene("Write_Loading");
        yield return null;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A press only arms the search; the pin is picked below, possibly on a later frame.
            isTouched = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Release puts the dragged pin back at sorting order -45, disables every collision box
            // and clears isFinished so dragging can resume.
            isTouched = false;
            isMouseDown = false;
            resetCollision();
            if (_objectMove != null)
            {
                _objectMove.GetComponent<SpriteRenderer>().sortingOrder = -45;
            }
            _objectMove = null;
            isFinished = false;
        }

        if(isTouched)
        {
            // While the button stays down with no pin grabbed, this repeats every frame, so
            // sliding onto a pin picks it up.
            Collider2D[] colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            if (colliders.Length > 0)
            {
                // All colliders under the pointer are visited, so when pins overlap the last match
                // becomes _objectMove, while every matched pin's collision box stays enabled until
                // release.
                foreach (Collider2D _hit in colliders)
                {
                    if (_hit.gameObject.name.Contains("pin_1"))
                    {
                        isMouseDown = true;
                        isTouched = false;
                        _objectMove = _hit.gameObject;
                        // Order 1000 draws the held pin above the others, and the rotation reset
                        // straightens any tilt left from the fall.
                        _objectMove.GetComponent<SpriteRenderer>().sortingOrder = 1000;
                        _objectMove.transform.rotation = Quaternion.identity;
                        GameObject.Find("collision_1").GetComponent<BoxCollider2D>().enabled = true;
                    }
                    else if (_hit.gameObject.name.Contains("pin_2"))
                    {
                        isMouseDown = true;
                        isTouched = false;
                        _objectMove = _hit.gameObject;
                        _objectMove.transform.rotation = Quaternion.identity;
                        _objectMove.GetComponent<SpriteRenderer>().sortingOrder = 1000;
                        GameObject.Find("collision_2").GetComponent<BoxCollider2D>().enabled = true;
                    }
                    else if (_hit.gameObject.name.Contains("pin_3"))
                    {
                        isMouseDown = true;
                        isTouched = false;
                        _objectMove = _hit.gameObject;
                        _objectMove.transform.rotation = Quaternion.identity;
                        _objectMove.GetComponent<SpriteRenderer>().sortingOrder = 1000;
                        GameObject.Find("collision_3").GetComponent<BoxCollider2D>().enabled = true;
                    }
                    else if (_hit.gameObject.name.Contains("pin_4"))
                    {
                        isMouseDown = true;
                        isTouched = false;
                        _objectMove = _hit.gameObject;
                        _objectMove.transform.rotation = Quaternion.identity;
                        _objectMove.GetComponent<SpriteRenderer>().sortingOrder = 1000;
                        GameObject.Find("collision_4").GetComponent<BoxCollider2D>().enabled = true;
                    }
                }
            }
        }

        // The pin follows the pointer only while isFinished is false and its CircleCollider2D is
        // enabled, so turning either off holds it in place.
        if (!isFinished)
        {
            if (isMouseDown && _objectMove != null)
            {
                if (_objectMove.GetComponent<CircleCollider2D>().enabled)
                {
                    // Adding farClipPlane as z gives ScreenToWorldPoint a depth in front of the
                    // camera, while x and y track the pointer.
                    _objectMove.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, Camera.main.farClipPlane));
                }
            }
        }

        // isEnd makes GameEnd start only once even though finishCount stays above 3 on later
        // frames.
        if (finishCount > 3 && !isEnd)
        {
            isEnd = true;
            StartCoroutine(GameEnd());
        }

        if(effectFinishCount > 24)
        {
            StartCoroutine(ReturnMain());
        }
    }
}
