/*
 * Runs one number-learning round for the number whose index arrives in the static showNumIndex
 * (0–9). Awake collects scene objects and picks one of three backgrounds and a path direction.
 * Start hides everything except the chosen number, its hint and the background, then GameStart
 * plays the intro and sends the number patrolling the path. A tap caught in Update starts a chain
 * of coroutines (Choosed, beginLearnNum, NumOperate, NumLeave), each starting the next after
 * waiting out its audio or tweens. The shared _stop flag ends touch handling and the patrol once
 * the number is picked, and NumLeave ends by handing the exercise scene name to Write_Loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Write_Learn : MonoBehaviour
{
    /// <summary>
    /// Three background roots; only the one at showIndex stays active.
    /// </summary>
    private List<GameObject> bgList;
    /// <summary>
    /// Hint objects num_tip_1..10 stored at index 0..9 to match showNumIndex; only the target's
    /// hint is left active, and it is hidden once the number settles on it.
    /// </summary>
    private List<GameObject> numBgList;
    private List<GameObject> numDYList;
    /// <summary>
    /// Waypoints of the iTween path "NumPath", forward or reversed depending on showIndex; the
    /// number starts at its first point.
    /// </summary>
    private Vector3[] NumPath;
    /// <summary>
    /// Number armatures ani_num_1..10 in index order, so numList[showNumIndex] is the target.
    /// </summary>
    private List<UnityArmatureComponent> numList;
    private UnityArmatureComponent targetAni;
    private GameObject targetBg;
    /// <summary>
    /// Background index 0–2, which also decides the path direction.
    /// </summary>
    private int showIndex;
    /// <summary>
    /// Set outside this class; it must be 0–9 before Start because it indexes numBgList and numList
    /// directly.
    /// </summary>
    public static int showNumIndex;
    /// <summary>
    /// True from mouse-down until mouse-up, or until a tap on the number has been handled.
    /// </summary>
    private bool _isTouched;
    /// <summary>
    /// Set once in Choosed; it stops touch checks in Update and the slower patrol restart in
    /// GameStart.
    /// </summary>
    private bool _stop;
    private GUIStyle _style = new GUIStyle();
    public Texture _pic;
    private ParticleSystem changeEffect;
    private GameObject WalkPlayer;
    private UnityArmatureComponent class_1_5;
    private UnityArmatureComponent class_6_10;
    /// <summary>
    /// Whichever of class_1_5 or class_6_10 showTargetDY enlarged, so that NumOperate can slide it.
    /// </summary>
    private GameObject targetDYObject;
    /// <summary>
    /// Intro narration; its length sets how long the fast patrol runs and when the number becomes
    /// tappable.
    /// </summary>
    private AudioClip bgein_audio;
    private AudioClip _game_audio;

    /// <summary>
    /// Draws the return texture as a button at (25,100) with an empty GUIStyle, so only the picture
    /// shows; a click loads the scene named "write_main" directly, without the loading scene.
    /// </summary>
    private void OnGUI()
    {
        if (GUI.Button(new Rect(25f, 100f, _pic.width, _pic.height), _pic, _style))
        {
            Write_Loading.curGameName = "write_main";
            SceneManager.LoadScene(Write_Loading.curGameName);
        }
    }

    private void Awake()
    {
        _isTouched = false;
        _stop = false;
        bgList = new List<GameObject>();
        numBgList = new List<GameObject>();
        numDYList = new List<GameObject>();
        numList = new List<UnityArmatureComponent>();
        // GameObject.Find returns only active objects, so every lookup here must happen before
        // Start deactivates the backgrounds, hints and pictures.
        bgList.Add(GameObject.Find("learn_bg_1"));
        bgList.Add(GameObject.Find("learn_bg_2"));
        bgList.Add(GameObject.Find("learn_bg_3"));
        // Random.Range with ints excludes 100, giving 1–99, so the remainder is 0, 1 or 2. For
        // example, 47 % 3 = 2 picks the third background and the forward path, while 0 or 1 use
        // the reversed path.
        showIndex = UnityEngine.Random.Range(1, 100) % 3;
        Debug.Log("index is:" + showIndex);
        if (showIndex > 1)
            NumPath = iTweenPath.GetPath("NumPath");
        else
            NumPath = iTweenPath.GetPathReversed("NumPath");
        for (int index = 1; index < 11; ++index)
            numBgList.Add(GameObject.Find("num_tip_" + index));
        for (int index = 1; index < 11; ++index)
            numDYList.Add(GameObject.Find("num_dy_" + index));
        // Stopped at once so the particles appear only when NumOperate plays them.
        changeEffect = GameObject.Find("changeEffect").GetComponent<ParticleSystem>();
        changeEffect.Stop();
        _pic = Resources.Load<Texture>("Sprites/return_main");
        WalkPlayer = GameObject.Find("WalkPlayer");
        class_1_5 = GameObject.Find("class_1_5").GetComponent<UnityArmatureComponent>();
        class_6_10 = GameObject.Find("class_6_10").GetComponent<UnityArmatureComponent>();
        // The picture armatures stay active but are shrunk to 0.01, which keeps them invisible
        // until showTargetDY enlarges one.
        this.class_1_5.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        this.class_6_10.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
    }

    private void Start()
    {
        for (int index = 1; index < 11; ++index)
        {
            // The numbers are only shrunk, not deactivated, so they remain findable and the target
            // can later be enlarged to 0.65.
            numList.Add(GameObject.Find("ani_num_" + index).GetComponent<UnityArmatureComponent>());
            this.numList[index - 1].gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        }
        // The index here is 0-based, so numBgList[showNumIndex] is the hint for number
        // showNumIndex + 1.
        for (int index = 0; index < numBgList.Count; ++index)
        {
            if (index != Write_Learn.showNumIndex)
                numBgList[index].SetActive(false);
        }
        for (int index = 0; index < numDYList.Count; ++index)
            numDYList[index].SetActive(false);
        for (int index = 0; index < 3; ++index)
        {
            if (index != showIndex)
                bgList[index].SetActive(false);
            else
                bgList[index].SetActive(true);
        }
        targetBg = numBgList[Write_Learn.showNumIndex];
        targetAni = numList[Write_Learn.showNumIndex];
        targetAni.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
        // The number starts on the first path point so the patrol tween begins without a jump.
        targetAni.transform.position = NumPath[0];
        // Ties animation-complete events to NumAnimationEventHandler, which switches to animation
        // "4" after the tap reaction "6" ends.
        targetAni.AddEventListener(EventObject.COMPLETE, NumAnimationEventHandler);
        // The collider stays off until the intro narration ends, so Update cannot pick the number
        // earlier.
        targetAni.GetComponent<BoxCollider2D>().enabled = false;
        StartCoroutine(GameStart());
    }

    /// <summary>
    /// Indexes 0–4 use class_1_5 and indexes 5–9 use class_6_10, each playing animation "1".."5",
    /// so the animation name is showNumIndex % 5 + 1. For example, index 7 enlarges class_6_10 and
    /// plays "3". Only the chosen armature is scaled up and remembered in targetDYObject.
    /// </summary>
    private void showTargetDY()
    {
        if (Write_Learn.showNumIndex < 5)
        {
            class_1_5.gameObject.transform.localScale = new Vector3(0.65f, 0.65f, 1f);
            targetDYObject = class_1_5.gameObject;
            switch (showNumIndex)
            {
                case 0:
                    class_1_5.animation.Play("1", -1);
                    break;
                case 1:
                    class_1_5.animation.Play("2", -1);
                    break;
                case 2:
                    class_1_5.animation.Play("3", -1);
                    break;
                case 3:
                    class_1_5.animation.Play("4", -1);
                    break;
                case 4:
                    class_1_5.animation.Play("5", -1);
                    break;
            }
        }
        else
        {
            class_6_10.gameObject.transform.localScale = new Vector3(0.65f, 0.65f, 1f);
            targetDYObject = class_6_10.gameObject;
            switch (showNumIndex)
            {
                case 5:
                    class_6_10.animation.Play("1", -1);
                    break;
                case 6:
                    class_6_10.animation.Play("2", -1);
                    break;
                case 7:
                    class_6_10.animation.Play("3", -1);
                    break;
                case 8:
                    class_6_10.animation.Play("4", -1);
                    break;
                case 9:
                    class_6_10.animation.Play("5", -1);
                    break;
            }
        }
    }

    /// <summary>
    /// Only the completion of animation "6", started in Choosed, moves the number on to animation
    /// "4"; other completions are ignored.
    /// </summary>
    private void NumAnimationEventHandler(string type, EventObject eventObject)
    {
        if (type != EventObject.COMPLETE || eventObject.animationState.name != "6")
            return;
        targetAni.animation.Play("4", -1);
    }

    /// <summary>
    /// Loads step_n_1 for number n = showNumIndex + 1 (index 2 gives step_3_1) and plays it at
    /// (0,0,-10). It returns the clip length in seconds so beginLearnNum can shake the number and
    /// wait exactly that long.
    /// </summary>
    private float showStepAudio_1()
    {
        switch (showNumIndex)
        {
            case 0:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_1_1");
                break;
            case 1:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_2_1");
                break;
            case 2:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_3_1");
                break;
            case 3:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_4_1");
                break;
            case 4:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_5_1");
                break;
            case 5:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_6_1");
                break;
            case 6:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_7_1");
                break;
            case 7:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_8_1");
                break;
            case 8:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_9_1");
                break;
            case 9:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_10_1");
                break;
        }
        AudioSource.PlayClipAtPoint(_game_audio, new Vector3(0.0f, 0.0f, -10f));
        return _game_audio.length;
    }

    /// <summary>
    /// Same mapping as showStepAudio_1 but with the _2 clips; NumOperate waits this length plus one
    /// second before NumLeave.
    /// </summary>
    private float showStepAudio_2()
    {
        switch (showNumIndex)
        {
            case 0:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_1_2");
                break;
            case 1:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_2_2");
                break;
            case 2:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_3_2");
                break;
            case 3:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_4_2");
                break;
            case 4:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_5_2");
                break;
            case 5:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_6_2");
                break;
            case 6:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_7_2");
                break;
            case 7:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_8_2");
                break;
            case 8:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_9_2");
                break;
            case 9:
                _game_audio = Resources.Load<AudioClip>("Audios/learn/step_10_2");
                break;
        }
        AudioSource.PlayClipAtPoint(_game_audio, new Vector3(0.0f, 0.0f, -10f));
        return _game_audio.length;
    }

    /// <summary>
    /// Grows the number to full size while moving it for one second onto its hint, offset by (0.02,
    /// -0.1). The one-second wait matches the move, after which the hint is hidden because the
    /// number now covers its place. The number then wobbles about z for the whole first step clip
    /// before NumOperate starts.
    /// </summary>
    private IEnumerator beginLearnNum()
    {
        iTween.ScaleTo(this.targetAni.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
        iTween.MoveTo(this.targetAni.gameObject, iTween.Hash("position", this.targetBg.transform.position + new Vector3(0.02f, -0.1f, 0.0f), "easeType", iTween.EaseType.linear, "time", 1f));
        yield return new WaitForSeconds(1f);
        targetBg.SetActive(false);
        this.targetAni.animation.Play("4", -1);
        float audioLength = showStepAudio_1();
        iTween.ShakeRotation(this.targetAni.gameObject, iTween.Hash("x", 0, "y", 0, "z", 1.5f, "easeType", iTween.EaseType.linear, "time", audioLength));
        yield return new WaitForSeconds(audioLength);
        StartCoroutine(NumOperate());
        yield return null;
    }

    /// <summary>
    /// After the change effect and sound, waits half a second, then slides the number 1.5 units
    /// right and the picture 1.5 units left over one second, in opposite directions. The second
    /// step clip starts halfway through the slide, and NumLeave follows one second after it ends.
    /// </summary>
    private IEnumerator NumOperate()
    {
        changeEffect.Play();
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/learn/au_change"), new Vector3(0.0f, 0.0f, -10f));
        yield return new WaitForSeconds(0.5f);
        iTween.MoveBy(this.targetAni.gameObject, iTween.Hash("x", 1.5f, "easeType", iTween.EaseType.linear, "time", 1f));
        showTargetDY();
        iTween.MoveBy(this.targetDYObject, iTween.Hash("x", -1.5f, "easeType", iTween.EaseType.linear, "time", 1f));
        yield return new WaitForSeconds(0.5f);
        float audioLength = showStepAudio_2();
        yield return new WaitForSeconds(audioLength + 1f);
        StartCoroutine(NumLeave());
        yield return null;
    }

    /// <summary>
    /// Waits out the learn_again clip, using the copy loaded into _game_audio for its length. It
    /// then shows WalkPlayer during the three-second walk of 8 right and 2 down with animation "3".
    /// Finally it stores Write_n for number n = showNumIndex + 1 (index 4 gives Write_5) and loads
    /// the Write_Loading scene, which reads curGameName.
    /// </summary>
    private IEnumerator NumLeave()
    {
        _game_audio = Resources.Load<AudioClip>("Audios/learn/learn_again");
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/learn/learn_again"), new Vector3(0.0f, 0.0f, -10f));
        yield return new WaitForSeconds(this._game_audio.length);
        WalkPlayer.SetActive(true);
        this.targetAni.animation.Play("3", -1);
        iTween.MoveBy(this.targetAni.gameObject, iTween.Hash("x", 8f, "y", -2f, "easeType", iTween.EaseType.linear, "time", 3f));
        yield return new WaitForSeconds(3f);
        WalkPlayer.SetActive(false);
        switch (Write_Learn.showNumIndex)
        {
            case 0:
                Write_Loading.curGameName = "Write_1";
                SceneManager.LoadScene("Write_Loading");
                break;
            case 1:
                Write_Loading.curGameName = "Write_2";
                SceneManager.LoadScene("Write_Loading");
                break;
            case 2:
                Write_Loading.curGameName = "Write_3";
                SceneManager.LoadScene("Write_Loading");
                break;
            case 3:
                Write_Loading.curGameName = "Write_4";
                SceneManager.LoadScene("Write_Loading");
                break;
            case 4:
                Write_Loading.curGameName = "Write_5";
                SceneManager.LoadScene("Write_Loading");
                break;
            case 5:
                Write_Loading.curGameName = "Write_6";
                SceneManager.LoadScene("Write_Loading");
                break;
            case 6:
                Write_Loading.curGameName = "Write_7";
                SceneManager.LoadScene("Write_Loading");
                break;
            case 7:
                Write_Loading.curGameName = "Write_8";
                SceneManager.LoadScene("Write_Loading");
                break;
            case 8:
                Write_Loading.curGameName = "Write_9";
                SceneManager.LoadScene("Write_Loading");
                break;
            case 9:
                Write_Loading.curGameName = "Write_10";
                SceneManager.LoadScene("Write_Loading");
                break;
        }
        yield return null;
    }

    /// <summary>
    /// Picks begin_n for number n = showNumIndex + 1. While that clip plays, the number patrols the
    /// path fast at speed 15, ping-ponging between the ends.
    /// </summary>
    private IEnumerator GameStart()
    {
        switch (showNumIndex)
        {
            case 0:
                bgein_audio = Resources.Load<AudioClip>("Audios/learn/begin_1");
                break;
            case 1:
                bgein_audio = Resources.Load<AudioClip>("Audios/learn/begin_2");
                break;
            case 2:
                bgein_audio = Resources.Load<AudioClip>("Audios/learn/begin_3");
                break;
            case 3:
                bgein_audio = Resources.Load<AudioClip>("Audios/learn/begin_4");
                break;
            case 4:
                bgein_audio = Resources.Load<AudioClip>("Audios/learn/begin_5");
                break;
            case 5:
                bgein_audio = Resources.Load<AudioClip>("Audios/learn/begin_6");
                break;
            case 6:
                bgein_audio = Resources.Load<AudioClip>("Audios/learn/begin_7");
                break;
            case 7:
                bgein_audio = Resources.Load<AudioClip>("Audios/learn/begin_8");
                break;
            case 8:
                bgein_audio = Resources.Load<AudioClip>("Audios/learn/begin_9");
                break;
            case 9:
                bgein_audio = Resources.Load<AudioClip>("Audios/learn/begin_10");
                break;
        }
        AudioSource.PlayClipAtPoint(bgein_audio, new Vector3(0.0f, 0.0f, -10f));
        iTween.MoveTo(targetAni.gameObject, iTween.Hash("path", NumPath, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong, "speed", 15f));
        yield return new WaitForSeconds(bgein_audio.length);
        // Once the narration ends, the number becomes tappable and, unless it has already been
        // picked, restarts the patrol at the slower speed 5.
        targetAni.GetComponent<BoxCollider2D>().enabled = true;
        if (!_stop)
            iTween.MoveTo(targetAni.gameObject, iTween.Hash("path", NumPath, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong, "speed", 5f));
        yield return null;
    }

    /// <summary>
    /// Runs when the number is tapped. It hides WalkPlayer, plays the "ao" sound, sets _stop and
    /// halts all the number's tweens so the patrol ends where it was, then plays reaction "6".
    /// After the sound it plays "1" and starts beginLearnNum.
    /// </summary>
    private IEnumerator Choosed()
    {
        WalkPlayer.SetActive(false);
        _game_audio = Resources.Load<AudioClip>("Audios/learn/ao");
        AudioSource.PlayClipAtPoint(_game_audio, new Vector3(0.0f, 0.0f, -10f));
        _stop = true;
        iTween.Stop(targetAni.gameObject);
        targetAni.animation.Play("6", -1);
        yield return new WaitForSeconds(_game_audio.length);
        targetAni.animation.Play("1", -1);
        StartCoroutine(beginLearnNum());
        yield return null;
    }

    /// <summary>
    /// Tracks the mouse button or touch as pressed, and while it is pressed and not stopped, tests
    /// every 2D collider under the pointer each frame.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
            _isTouched = true;
        else if (Input.GetMouseButtonUp(0))
            _isTouched = false;
        if (!this._isTouched || this._stop)
            return;
        // The pointer's screen position is converted with the main camera; OverlapPointAll uses
        // only its x and y.
        Collider2D[] colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        if (colliders.Length == 0)
            return;
        foreach (Collider2D col2D in colliders)
        {
            Debug.Log(col2D.gameObject.name);
            // Every branch does the same thing, so any collider whose name contains an ani_num
            // prefix starts Choosed; "ani_num_10" already matches this first test. Clearing
            // _isTouched stops the next frame from triggering again before mouse-up.
            if (col2D.gameObject.name.Contains("ani_num_1"))
            {
                this._isTouched = false;
                StartCoroutine(Choosed());
            }
            else if (col2D.gameObject.name.Contains("ani_num_2"))
            {
                this._isTouched = false;
                StartCoroutine(Choosed());
            }
            else if (col2D.gameObject.name.Contains("ani_num_3"))
            {
                this._isTouched = false;
                StartCoroutine(Choosed());
            }
            else if (col2D.gameObject.name.Contains("ani_num_4"))
            {
                this._isTouched = false;
                StartCoroutine(Choosed());
            }
            else if (col2D.gameObject.name.Contains("ani_num_5"))
            {
                this._isTouched = false;
                StartCoroutine(Choosed());
            }
            else if (col2D.gameObject.name.Contains("ani_num_6"))
            {
                this._isTouched = false;
                StartCoroutine(Choosed());
            }
            else if (col2D.gameObject.name.Contains("ani_num_7"))
            {
                this._isTouched = false;
                StartCoroutine(Choosed());
            }
            else if (col2D.gameObject.name.Contains("ani_num_8"))
            {
                this._isTouched = false;
                StartCoroutine(Choosed());
            }
            else if (col2D.gameObject.name.Contains("ani_num_9"))
            {
                this._isTouched = false;
                StartCoroutine(Choosed());
            }
            else if (col2D.gameObject.name.Contains("ani_num_10"))
            {
                this._isTouched = false;
                StartCoroutine(Choosed());
            }
        }
    }
}
