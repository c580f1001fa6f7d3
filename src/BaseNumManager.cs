/*
 * Drives one number-learning level, from a subclass's call to BaseStart through to loading the
 * next scene. Control moves by callbacks. Each iTween tag, such as "ShowNum", "ShowArea1",
 * "moveBg" or "moveNumToEnd", is matched in iTweenComplete, which starts the next stage. The
 * teaching strokes chain through WritePath.OnFillComplete, and the card stage hands control to
 * CardManager and returns through ActionItemComplete and ActionCompleteCard. Subclasses hook in at
 * BeginPlay, start PlayNextArea themselves and may override the virtual steps. All sound goes
 * through shared AudioSources, so starting a clip on a source stops whatever it was playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BaseNumManager : MonoBehaviour {
    public Action ActionPlay;

    protected GameObject area1;
    protected GameObject area2;
    protected GameObject parts;
    protected GameObject bg;
    /// <summary>
    /// True from BaseStart until area1 has finished scaling in; it is cleared just before BeginPlay
    /// runs.
    /// </summary>
    protected bool isTeaching;
    protected bool playNextArea;

    WritePath writeTeaching;
    GameObject teachings;
    IList<GameObject> teachingList;
    /// <summary>
    /// Index of the next teaching child to play; it starts at 0 and is incremented even on the call
    /// that ends the sequence.
    /// </summary>
    int teachingIndex;
    Image imgTeaching;

    private int studyNum;
    protected GameObject num;
    /// <summary>
    /// Seconds each move of the number takes, both entering and leaving; set to 2 in BaseStart.
    /// </summary>
    private float numSpeed;
    protected UnityArmatureComponent armatureNum;
    protected AudioSource audioEffects;
    protected AudioSource audioDub;

    private GUIStyle _style = new GUIStyle();
    public Texture _pic;

    void Awake()
    {
        _pic = Resources.Load<Texture>("Sprites/return_main");
    }
	void OnGUI()
    {
        // Return button drawn at (25, 100) at the texture's own size with an empty style, so only
        // the picture shows; clicking it records "write_main" as the current game and loads that
        // scene.
        if (GUI.Button(new Rect(25, 100, _pic.width, _pic.height), _pic, _style))
        {
            Write_Loading.curGameName = "write_main";
            SceneManager.LoadScene(Write_Loading.curGameName);
        }
    }

    /// <summary>
    /// A subclass must call this before any other stage, because every later step uses the objects
    /// and audio sources found here; number is kept for CompleteLevel and CardManager.
    /// </summary>
    protected void BaseStart(int number)
    {
        isTeaching = true;

        area1 = GameObject.Find("area1");
        area2 = GameObject.Find("area2");
        parts = GameObject.Find("parts");
        bg = GameObject.Find("num_bg");

        num = GameObject.Find("number");
        studyNum = number;
        numSpeed = 2.0f;

        // 播放背景音乐
        AudioSource bgSource = GameObject.Find("AudioBg").GetComponent<AudioSource>();
        // The overload that takes a source is needed here because audioEffects is not assigned
        // until below.
        PlayAudioEffect(bgSource, "common/num_bg", true);

        // 获取组件
        audioEffects = GameObject.Find("AudioEffects").GetComponent<AudioSource>();
        audioDub = GameObject.Find("AudioDub").GetComponent<AudioSource>();

        this.armatureNum = num.GetComponent<UnityArmatureComponent>();
        // Every finished animation of the number is routed to numEventHandler.
        this.armatureNum.AddEventListener(EventObject.COMPLETE, this.numEventHandler);

        // Runs last because it needs audioEffects and armatureNum, both assigned above.
        ShowNum();
    }

    void ShowNum()
    {
        PlayAudioEffect("common/num_walk", true);

        // Moves the number to its teaching spot over numSpeed seconds with no delay; the "ShowNum"
        // tag brings control to iTweenComplete, which stops this looping sound and starts
        // Teaching.
        iTweenUtil.MoveTo(num, gameObject,
            new Vector3(-3.41f, -2.33f, 1), 0.0f, numSpeed, "ShowNum",
            iTween.EaseType.linear, iTween.LoopType.none);
        this.armatureNum.animation.Play("2");
    }

    void Teaching()
    {
        this.armatureNum.animation.Play("4");

        teachings = GameObject.Find("teaching");
        imgTeaching = teachings.GetComponent<Image>();
        teachingList = new List<GameObject>();
        int childs = teachings.transform.childCount;
        for (int i = 0; i < childs; i++)
        {
            GameObject teaching = teachings.transform.GetChild(i).gameObject;
            teachingList.Add(teaching);

            // Each stroke reports its finish to CompletePlayTeaching, so the children play one
            // after another in child order rather than all at once.
            teaching.GetComponent<WritePath>().OnFillComplete = CompletePlayTeaching;
        }
        PlayTeaching();
    }

    void PlayTeaching()
    {
        // With three children, the calls see indices 0, 1 and 2 and fill each one; the fourth call
        // sees index 3, equal to Count, and starts the fade-out instead.
        if (teachingList.Count > teachingIndex)
            teachingList[teachingIndex].GetComponent<WritePath>().AutoFill();
        else
            StartCoroutine(HideTeaching());

        teachingIndex++;
    }

    void CompletePlayTeaching(GameObject go)
    {
        PlayTeaching();
    }

    IEnumerator HideTeaching()
    {
        // Lowers alpha by 0.1 every 0.1 seconds on the parent image and on every stroke image
        // alike, stopping once it is at or below 0.2; from alpha 1 this takes about eight steps.
        while (imgTeaching.color.a > 0.2f)
        {
            float alpha = imgTeaching.color.a - 0.1f;
            Color color = new Color(255.0f, 255.0f, 255.0f, alpha);
            imgTeaching.color = color;
            for (int i = 0; i < teachingList.Count; i++)
            {
                teachingList[i].GetComponent<Image>().color = color;
            }
            yield return new WaitForSeconds(0.1f);
        }

        // Only after the fade does area1 scale to full size in 0.5 seconds; its "ShowArea1" tag
        // ends the teaching phase in iTweenComplete.
        Destroy(teachings);
        iTweenUtil.ScaleTo(area1, gameObject,
            new Vector3(1, 1, 1), 0.5f, 0, "ShowArea1",
            iTween.EaseType.linear, iTween.LoopType.none);
        PlayAudioEffect("common/show_item", false);
    }

	/// <summary>
	/// Tags with no branch here, such as "moveCanvas" from PlayNextArea, are ignored, so only the
	/// background tween leads to completeMoveBg.
	/// </summary>
	protected void iTweenComplete(string param) {
        if (param.Equals("ShowNum"))
        {
            audioEffects.Stop();

            Teaching();
        }
        else if (param.Equals("ShowArea1"))
        {
            isTeaching = false;
            BeginPlay();
        }
        else if (param.Equals("moveBg"))
        {
            audioEffects.Stop();

            completeMoveBg();
        }
        else if (param.Equals("moveNumToEnd"))
        {
            CompleteLevel();
        }
	}

    protected virtual void BeginPlay()
    {
    }

    // 声骨动画完成
    protected virtual void numEventHandler(string type, EventObject eventObject)
    {
        // Animations "2" and "3" restart each other when they complete, so once "2" plays the pair
        // keeps cycling until another animation, such as "4", replaces it.
        if (type == EventObject.COMPLETE)
        {
            if (eventObject.animationState.name.Equals("2"))
            {
                this.armatureNum.animation.Play("3");
            }
            else if (eventObject.animationState.name.Equals("3"))
            {
                this.armatureNum.animation.Play("2");
            }
        }
    }

    protected IEnumerator PlayNextArea()
    {
        // A subclass starts this to move on to area2: after 0.75 seconds area2 is shown, and the
        // background and parts slide left together over the same 3 seconds.
        playNextArea = true;

        yield return new WaitForSeconds(0.75f);
        area2.SetActive(true);
        this.armatureNum.animation.Play("2");
        PlayNextAreaExtra();
        iTweenUtil.MoveTo(bg, gameObject,
            new Vector3(-16.64f, 0, 0), 0.0f, 3, "moveBg",
            iTween.EaseType.linear, iTween.LoopType.none);
        // GameObject.Find returns null when no object named "parts" exists, so a level without one
        // moves only the background.
        if (parts != null)
        {
            iTweenUtil.MoveTo(parts, gameObject,
            new Vector3(-1664, 0, 0), 0.0f, 3, "moveCanvas",
            iTween.EaseType.linear, iTween.LoopType.none);
        }
    }

    protected virtual void PlayNextAreaExtra()
    {
        PlayAudioEffect("common/num_walk", true);
    }

    /// <summary>
    /// Runs when the background slide ends: area1 is removed, and CardManager on area2 receives the
    /// number and both callbacks before the card prompt plays.
    /// </summary>
    protected virtual void completeMoveBg()
    {
        GameObject.Destroy(area1);
        this.armatureNum.animation.Play("4"); 
        var cardCtrl = area2.GetComponent<CardManager>();
        cardCtrl.studyNum = studyNum;
        cardCtrl.ActionItemComplete = ActionItemComplete;
        cardCtrl.ActionCompleteCard = ActionCompleteCard;

        PlayAudioDub("common/dub_card", false);
    }

    protected virtual void ActionItemComplete(GameObject chooseItem)
    {
        chooseItem.GetComponent<UnityArmatureComponent>().animation.Play("2");
    }

    protected virtual void ActionCompleteCard()
    {
        // Integer Range excludes the upper bound, so the clip is one of dub_praise1 to
        // dub_praise3; the number leaves only after that clip's full length.
        int audIndex = UnityEngine.Random.Range(1, 4);
        PlayAudioDubAndCallback("common/dub_praise" + audIndex, () => {
            MoveNumToEnd();
        });
    }

    protected virtual void MoveNumToEnd() {
        iTweenUtil.MoveTo(num, gameObject,
            new Vector3(10f, -2.33f, 0), 0.0f, numSpeed, "moveNumToEnd",
            iTween.EaseType.linear, iTween.LoopType.none);
        this.armatureNum.animation.Play("2");
        PlayAudioEffect("common/num_walk", true);
    }

    protected void PlayAudioEffect(string audioPath, bool loop = false)
    {
        PlayAudioEffect(audioEffects, audioPath, loop);
    }

    protected void PlayAudioDub(string audioPath, bool loop = false)
    {
        PlayAudioEffect(audioDub, audioPath, loop);
    }

    protected void PlayAudioEffect(AudioSource audioSource, string audioPath, bool loop = false)
    {
        // Stopping first lets a new clip replace any sound on the same source; the clip is loaded
        // from Resources under "Audios/".
        audioSource.Stop();
        audioSource.clip = Resources.Load<AudioClip>("Audios/" + audioPath);
        audioSource.loop = loop;
        audioSource.Play();
    }

    protected void PlayAudioDubAndCallback(string audioPath, Action callback)
    {
        PlayAudioEffectAndCallback(audioDub, audioPath, callback);
    }

    protected void PlayAudioEffectAndCallback(string audioPath, Action callback)
    {
        PlayAudioEffectAndCallback(audioEffects, audioPath, callback);
    }

    protected void PlayAudioEffectAndCallback(AudioSource audioSource, string audioPath, Action callback)
    {
        audioSource.Stop();
        audioSource.clip = Resources.Load<AudioClip>("Audios/" + audioPath);
        audioSource.Play();
        // The callback is timed from the clip's length rather than from playback, so it fires even
        // if the source is stopped or replaced earlier; loop is left as the source already had it.
        StartCoroutine(AudioEffectCallback(audioSource.clip.length, callback));
    }

    IEnumerator AudioEffectCallback(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    protected virtual void CompleteLevel()
    {
        Debug.Log("CompleteLevel");
        // Range(1, 100) yields 1 to 99; the 49 even values pick "Write_Ping1" and the 50 odd
        // values pick "Write_Ping".
        if (UnityEngine.Random.Range(1, 100) % 2 == 0)
            Write_Loading.curGameName = "Write_Ping1";
        else
            Write_Loading.curGameName = "Write_Ping";
        // A studyNum of 1 to 10 sets both NumIndex fields to studyNum minus one (for example, 4
        // gives 3) and then loads the "Write_Loading" scene; any other value loads nothing.
        switch (studyNum)
        {
            case 1:
                {
                    Write_Pin.NumIndex = 0;
                    Write_Pin_1.NumIndex = 0;
                    SceneManager.LoadScene("Write_Loading");
                    break;
                }
            case 2:
                {
                    Write_Pin.NumIndex = 1;
                    Write_Pin_1.NumIndex = 1;
                    SceneManager.LoadScene("Write_Loading");
                    break;
                }
            case 3:
                {
                    Write_Pin.NumIndex = 2;
                    Write_Pin_1.NumIndex = 2;
                    SceneManager.LoadScene("Write_Loading");
                    break;
                }
            case 4:
                {
                    Write_Pin.NumIndex = 3;
                    Write_Pin_1.NumIndex = 3;
                    SceneManager.LoadScene("Write_Loading");
                    break;
                }
            case 5:
                {
                    Write_Pin.NumIndex = 4;
                    Write_Pin_1.NumIndex = 4;
                    SceneManager.LoadScene("Write_Loading");
                    break;
                }

            case 6:
                {
                    Write_Pin.NumIndex = 5;
                    Write_Pin_1.NumIndex = 5;
                    SceneManager.LoadScene("Write_Loading");
                    break;
                }
            case 7:
                {
                    Write_Pin.NumIndex = 6;
                    Write_Pin_1.NumIndex = 6;
                    SceneManager.LoadScene("Write_Loading");
                    break;
                }
            case 8:
                {
                    Write_Pin.NumIndex = 7;
                    Write_Pin_1.NumIndex = 7;
                    SceneManager.LoadScene("Write_Loading");
                    break;
                }
            case 9:
                {
                    Write_Pin.NumIndex = 8;
                    Write_Pin_1.NumIndex = 8;
                    SceneManager.LoadScene("Write_Loading");
                    break;
                }
            case 10:
                {
                    Write_Pin.NumIndex = 9;
                    Write_Pin_1.NumIndex = 9;
                    SceneManager.LoadScene("Write_Loading");
                    break;
                }

            default:
                break;
        }
        
    }
}
