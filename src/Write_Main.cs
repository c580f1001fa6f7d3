/*
 * Drives a book-style menu scene with ten tags, of which at most one is visible at a time. A tap
 * on the left or right book half hides the current tag and plays the opening armature animation.
 * That animation's COMPLETE event starts showNewSub, which steps the index with wraparound, saves
 * it under the ShowIndex preference and refreshes the page-number sprite. The working flag blocks
 * further page turns until a second after each step, and isShowAlert stops all tap handling while
 * privacy, parental-gate or settings panels are up. Tapping a tag records its zero-based index in
 * Write_Learn, plays that tag's title audio and then loads the loading scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using QMCommon;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Write_Main : MonoBehaviour
{
    /// <summary>
    /// Filled in order from tag_1 to tag_10, so a list position equals the showIndex value that
    /// refers to it.
    /// </summary>
    private List<GameObject> subList; //滚轮10个图片
    private GameObject bookLeft;
    private GameObject bookRight;

    /// <summary>
    /// Index into subList of the current tag, 0 to 9, restored from and saved to the ShowIndex
    /// preference; a stored value outside that range would make subList indexing throw.
    /// </summary>
    private int showIndex; //一共展开几个图片 
    /// <summary>
    /// True between mouse press and release, and cleared as soon as a tap is handled, so one press
    /// triggers one action.
    /// </summary>
    private bool _isTouched;

    //动画
    private ParticleSystem turn_effect;
    private ParticleSystem show_effect;
    private ParticleSystem login_effect;
    private UnityArmatureComponent OpeningBook;

    private void Awake()
    {
        _isTouched = false;
        working = false;
        isFisrtLogin = false;
        diretcion = 0;
        showIndex = PlayerPrefs.GetInt("ShowIndex", 0);
        subList = new List<GameObject>();
        subList.Add(GameObject.Find("tag_1"));
        subList.Add(GameObject.Find("tag_2"));
        subList.Add(GameObject.Find("tag_3"));
        subList.Add(GameObject.Find("tag_4"));
        subList.Add(GameObject.Find("tag_5"));
        subList.Add(GameObject.Find("tag_6"));
        subList.Add(GameObject.Find("tag_7"));
        subList.Add(GameObject.Find("tag_8"));
        subList.Add(GameObject.Find("tag_9"));
        subList.Add(GameObject.Find("tag_10"));
        // Every tag starts hidden; the first handled COMPLETE of animation 1 reveals the one at
        // showIndex.
        for (var i = 0; i < subList.Count; i++)
        {
            var item = subList[i];
            item.SetActive(false);
        }

        bookLeft = GameObject.Find("book_left");
        bookRight = GameObject.Find("book_right");

        turn_effect = GameObject.Find("TurnEffect").GetComponent<ParticleSystem>();
        // Each particle system is stopped here so it plays only when a tap or a page step starts
        // it.
        turn_effect.Stop();
        show_effect = GameObject.Find("showEffect").GetComponent<ParticleSystem>();
        show_effect.Stop();
        login_effect = GameObject.Find("loginEffect").GetComponent<ParticleSystem>();
        login_effect.Stop();

        OpeningBook = GameObject.Find("OpeningBook").GetComponent<UnityArmatureComponent>();
        // Every animation completion goes through OpenAnimationEventHandler, which reacts only to
        // the animation named 1.
        OpeningBook.AddEventListener(EventObject.COMPLETE, OpenAnimationEventHandler);

        _numRender = GameObject.Find("page_num").GetComponent<SpriteRenderer>();
        // Shows the page number for the restored index before any turn happens.
        StartCoroutine(showPageNum(showIndex));


        ShowPrivacy();
        // Lets other components clear isShowAlert by sending this message; OnDestroy removes the
        // listener so a destroyed instance is not called.
        Messenger.AddListener("Msg_ResetAlert", ResetAlert);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("Msg_ResetAlert", ResetAlert);
    }

    private SpriteRenderer _numRender;

    /// <summary>
    /// Maps a zero-based index to the page_N sprite, so 0 shows page_1 and 9 shows page_10; other
    /// values leave the sprite unchanged. StartCoroutine runs the body up to the first yield at
    /// once, so the sprite changes within the calling frame.
    /// </summary>
    private IEnumerator showPageNum(int num)
    {
        switch (num)
        {
            case 0:
                _numRender.sprite = Resources.Load<Sprite>("Sprites/page_1");
                break;
            case 1:
                _numRender.sprite = Resources.Load<Sprite>("Sprites/page_2");
                break;
            case 2:
                _numRender.sprite = Resources.Load<Sprite>("Sprites/page_3");
                break;
            case 3:
                _numRender.sprite = Resources.Load<Sprite>("Sprites/page_4");
                break;
            case 4:
                _numRender.sprite = Resources.Load<Sprite>("Sprites/page_5");
                break;
            case 5:
                _numRender.sprite = Resources.Load<Sprite>("Sprites/page_6");
                break;
            case 6:
                _numRender.sprite = Resources.Load<Sprite>("Sprites/page_7");
                break;
            case 7:
                _numRender.sprite = Resources.Load<Sprite>("Sprites/page_8");
                break;
            case 8:
                _numRender.sprite = Resources.Load<Sprite>("Sprites/page_9");
                break;
            case 9:
                _numRender.sprite = Resources.Load<Sprite>("Sprites/page_10");
                break;
        }

        yield return null;
    }

    /// <summary>
    /// For animation 1 it hides the current tag, which a tap has already hidden, and starts
    /// showNewSub to reveal the next one.
    /// </summary>
    void OpenAnimationEventHandler(string type, EventObject eventObject)
    {
        if (type == EventObject.COMPLETE)
        {
            if (eventObject.animationState.name == "1")
            {
                subList[showIndex].SetActive(false);
                StartCoroutine(showNewSub());
            }
        }
    }

    private bool working;
    /// <summary>
    /// False until the first handled completion, which only reveals the saved tag without moving
    /// the index.
    /// </summary>
    private bool isFisrtLogin;
    /// <summary>
    /// Set by Update before each turn and read by showNewSub to pick the step direction.
    /// </summary>
    private int diretcion;//0 左翻 1右翻

    /// <summary>
    /// 展示新的单词列表图标      
    /// </summary>
    /// <returns></returns>
    IEnumerator showNewSub()
    {
        // The 0.15 s wait lets the show effect start before the tag appears. On the first pass the
        // saved tag is revealed and working is left as it is. Later passes step with wraparound:
        // showIndex 0 turned left becomes 9, and 9 turned right becomes 0. Each such step then
        // saves the index and updates the page number.
        show_effect.Play();
        yield return new WaitForSeconds(0.15f);
        if (!isFisrtLogin)
        {
            isFisrtLogin = true;
            subList[showIndex].SetActive(true); //展示第0个
        }
        else
        {
            if (diretcion == 0)
            {
                if (showIndex > 0)
                {
                    subList[showIndex - 1].SetActive(true);
                    showIndex--;
                    PlayerPrefs.SetInt("ShowIndex", showIndex);
                    StartCoroutine(showPageNum(showIndex));
                }
                else
                {
                    subList[9].SetActive(true);
                    showIndex = 9;
                    PlayerPrefs.SetInt("ShowIndex", showIndex);
                    StartCoroutine(showPageNum(showIndex));
                }

                // Keeps working true for another second, so no new turn can start while the reveal
                // plays.
                yield return new WaitForSeconds(1f);
                working = false;
            }
            else
            {
                if (showIndex < 9)
                {
                    subList[showIndex + 1].SetActive(true);
                    showIndex++;
                    PlayerPrefs.SetInt("ShowIndex", showIndex);
                    Debug.Log("ShowIndex:" + showIndex);
                    StartCoroutine(showPageNum(showIndex));
                }
                else
                {
                    subList[0].SetActive(true);
                    showIndex = 0;
                    PlayerPrefs.SetInt("ShowIndex", showIndex);
                    StartCoroutine(showPageNum(showIndex));
                }

                yield return new WaitForSeconds(1f);
                working = false;
            }

            yield return null;
        }
    }

    void Start()
    {
        StartCoroutine(gameStart());
    }

    /// <summary>
    /// 游戏开始
    /// </summary>
    /// <returns></returns>
    IEnumerator gameStart()
    {
        // Plays the page-turn sound, waits for its length, then plays the appear sound. The clip
        // is loaded once to read its length and again for playback.
        AudioClip clip = Resources.Load<AudioClip>("Audios/fanye");
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/fanye"), new Vector3(0, 0, -10));
        yield return new WaitForSeconds(clip.length);
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/appear"), new Vector3(0, 0, -8));
        yield return null;
    }

    /// <summary>
    /// 展示下一个图标
    /// </summary>
    /// <returns></returns>
    IEnumerator showNextPage()
    {
        // Activating the armature and playing animation 1 leads to the COMPLETE event, and that
        // event is what advances the tag; the sounds here only go with it.
        OpeningBook.gameObject.SetActive(true);
        OpeningBook.animation.Play("1", -1);
        AudioClip clip = Resources.Load<AudioClip>("Audios/fanye");
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/fanye"), new Vector3(0, 0, -10));
        yield return new WaitForSeconds(clip.length);
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/appear"), new Vector3(0, 0, -8));
        yield return null;
    }

    /// <summary>
    /// Set once a tag is chosen and never cleared in this class, so Update ignores further taps.
    /// </summary>
    private bool isLogin;

    IEnumerator Login(int index, Vector3 touch_pos)
    {
        Debug.Log(touch_pos);
        // Drops the depth from the converted point so the press effect spawns at z 0.
        touch_pos = new Vector3(touch_pos.x, touch_pos.y, 0);

        isLogin = true;

        //点击界面的动画
        int r = (UnityEngine.Random.Range(1, 4) + UnityEngine.Random.Range(1, 4)) / 2;
        // r averages two draws from 1 to 3 with integer division. The pair sums 2 to 6 halve to 1,
        // 1, 2, 2 and 3, so across the nine pairs r is 1 three times, 2 five times and 3 once.
        Instantiate(Resources.Load<ParticleSystem>("Prefabs/UI_Press_" + r), touch_pos, Quaternion.identity);

        // index is one-based here, so tag_3 plays title_3 while Write_Learn.showNumIndex was set
        // to 2.
        AudioClip clip = Resources.Load<AudioClip>("Audios/num_title/title_" + index);
        AudioSource.PlayClipAtPoint(clip, new Vector3(0, 0, -10));
        yield return new WaitForSeconds(clip.length);
        // curGameName is assigned before LoadScene, so the value is already in place when the
        // loading scene starts.
        Write_Loading.curGameName = "Write_Learn";
        SceneManager.LoadScene("Write_Loading");
        yield return null;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
            _isTouched = true;
        else if (Input.GetMouseButtonUp(0))
            _isTouched = false;

        if (_isTouched && !isLogin)
        {
            // An open panel blocks hit testing for as long as the press is held.
            if (isShowAlert)
            {
                return;
            }

            Vector3 touch_pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var p = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,
                Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
            // Converts the pointer to world space and collects every 2D collider under it; the
            // loop then checks each collider in turn.
            Collider2D[] objs = Physics2D.OverlapPointAll(p);

            if (objs.Length > 0)
            {
                foreach (Collider2D col2D in objs)
                {
                    Debug.Log(col2D.gameObject.name);

                    // A book half responds only when no turn is in progress. The current tag is
                    // hidden now, and the next one appears after the animation completes.
                    if (col2D.gameObject.name.Contains("book_left") && !working)
                    {
                        _isTouched = false;
                        turn_effect.gameObject.transform.position = bookLeft.transform.position;
                        turn_effect.Play();
                        iTween.ShakeScale(bookLeft, iTween.Hash("amount", new Vector3(0.9f, 0.9f, 0.9f), "easeType",
                            iTween.EaseType.linear, "loopType", iTween.LoopType.none, "time", 0.2f));
                        // Direction 0 steps showIndex down and 1 steps it up.
                        diretcion = 0;
                        subList[showIndex].SetActive(false);
                        working = true;
                        StartCoroutine(showNextPage());
                    }
                    else if (col2D.gameObject.name.Contains("book_right") && !working)
                    {
                        _isTouched = false;
                        turn_effect.gameObject.transform.position = bookRight.transform.position;
                        turn_effect.Play();
                        iTween.ShakeScale(bookRight, iTween.Hash("amount", new Vector3(0.9f, 0.9f, 0.9f), "easeType",
                            iTween.EaseType.linear, "loopType", iTween.LoopType.none, "time", 0.2f));
                        diretcion = 1;
                        subList[showIndex].SetActive(false);
                        working = true;
                        StartCoroutine(showNextPage());
                    }
                    else if (col2D.gameObject.name.Equals("tag_1"))
                    {
                        // tag_1 and tag_10 are matched with Equals because Contains("tag_1") would
                        // also match tag_10; the other tags use Contains. Tag taps do not check
                        // working.
                        _isTouched = false;
                        // showNumIndex is zero-based, one less than the tag number passed to
                        // Login.
                        Write_Learn.showNumIndex = 0;
                        StartCoroutine(Login(1, touch_pos));
                    }
                    else if (col2D.gameObject.name.Contains("tag_2"))
                    {
                        _isTouched = false;
                        Write_Learn.showNumIndex = 1;
                        StartCoroutine(Login(2, touch_pos));
                    }
                    else if (col2D.gameObject.name.Contains("tag_3"))
                    {
                        _isTouched = false;
                        Write_Learn.showNumIndex = 2;
                        StartCoroutine(Login(3, touch_pos));
                    }
                    else if (col2D.gameObject.name.Contains("tag_4"))
                    {
                        _isTouched = false;
                        Write_Learn.showNumIndex = 3;
                        StartCoroutine(Login(4, touch_pos));
                    }
                    else if (col2D.gameObject.name.Contains("tag_5"))
                    {
                        _isTouched = false;
                        Write_Learn.showNumIndex = 4;
                        StartCoroutine(Login(5, touch_pos));
                    }
                    else if (col2D.gameObject.name.Contains("tag_6"))
                    {
                        _isTouched = false;
                        Write_Learn.showNumIndex = 5;
                        StartCoroutine(Login(6, touch_pos));
                    }
                    else if (col2D.gameObject.name.Contains("tag_7"))
                    {
                        _isTouched = false;
                        Write_Learn.showNumIndex = 6;
                        StartCoroutine(Login(7, touch_pos));
                    }
                    else if (col2D.gameObject.name.Contains("tag_8"))
                    {
                        _isTouched = false;
                        Write_Learn.showNumIndex = 7;
                        StartCoroutine(Login(8, touch_pos));
                    }
                    else if (col2D.gameObject.name.Contains("tag_9"))
                    {
                        _isTouched = false;
                        Write_Learn.showNumIndex = 8;
                        StartCoroutine(Login(9, touch_pos));
                    }
                    else if (col2D.gameObject.name.Equals("tag_10"))
                    {
                        _isTouched = false;
                        Write_Learn.showNumIndex = 9;
                        StartCoroutine(Login(10, touch_pos));
                    }
                }
            }
        }
    }

    public void OnClickSetting()
    {
        // Places the parental gate under the Canvas; isShowAlert stays true until a callback or
        // the reset message clears it.
        GameObject canvas = GameObject.Find("Canvas");
        GameObject _alert = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/ParentalgateUI"));
        _alert.transform.parent = canvas.transform;
        _alert.transform.localScale = Vector3.one;
        _alert.transform.localPosition = Vector3.zero;
        ParentalgateBehaviour alert = _alert.GetComponent<ParentalgateBehaviour>();
        isShowAlert = true;
        alert.ShowParentalgate(() =>
        {
            // The first callback adds the Setting prefab to the Canvas with zero offsets, so it
            // stretches over its parent. It does not clear isShowAlert, so only ResetAlert or the
            // second callback can.
            GameObject _settingAlert = Instantiate(Resources.Load<GameObject>("Prefabs/setting/Setting"));
            _settingAlert.transform.parent = canvas.transform;
            RectTransform settingTransform = _settingAlert.GetComponent<RectTransform>();
            settingTransform.offsetMin = new Vector2(0, 0);
            settingTransform.offsetMax = new Vector2(0, 0);
            settingTransform.localScale = new Vector3(1, 1, 1);
        }, () => { isShowAlert = false; });
    }

    bool isShowAlert = false;

    /// <summary>
    /// Handler for Msg_ResetAlert; it re-enables tap handling in Update.
    /// </summary>
    void ResetAlert()
    {
        isShowAlert = false;
    }

    public AudioSource audioDub;

    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="audioSource"></param>
    /// <param name="audioPath"></param>
    private void PlayAudio(AudioSource audioSource, string audioPath, Action callback = null)
    {
        audioSource.Stop();
        audioSource.clip = Resources.Load("Audios/" + audioPath) as AudioClip;
        audioSource.Play();

        if (callback != null)
        {
            StartCoroutine(AudioEffectCallback(audioSource.clip.length, callback));
        }
    }

    IEnumerator AudioEffectCallback(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    private void ShowPrivacy()
    {
        // Skips the panel once the stored agreement flag equals 1; a missing key reads as 0, so
        // the panel appears until that flag is stored.
        if (PlayerPrefs.GetInt("UserDefaultKey_AgreePrivacy") == 1)
            return;

        GameObject popPanel = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/main/PanelPrivacy"));
        popPanel.transform.parent = GameObject.Find("Canvas").transform;
        RectTransform settingTransform = popPanel.GetComponent<RectTransform>();
        settingTransform.offsetMin = new Vector2(0, 0);
        settingTransform.offsetMax = new Vector2(0, 0);
        settingTransform.localScale = new Vector3(1, 1, 1);

        // Blocks taps on the book and the tags while the panel is up; within this class only
        // ResetAlert clears the flag on this path.
        isShowAlert = true;
    }

    public void ShowHelp()
    {
        // Uses the same gate flow as OnClickSetting, but here both callbacks clear isShowAlert.
        GameObject canvas = GameObject.Find("Canvas");
        GameObject _alert = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/ParentalgateUI"));
        _alert.transform.parent = canvas.transform;
        _alert.transform.localScale = Vector3.one;
        _alert.transform.localPosition = Vector3.zero;
        ParentalgateBehaviour alert = _alert.GetComponent<ParentalgateBehaviour>();
        isShowAlert = true;
        alert.ShowParentalgate(() =>
        {
            if (CheckQQInstall())
            {
                Application.OpenURL("mqq://im/chat?chat_type=wpa&uin=123456789& version=1&src_type=web");
            }
            isShowAlert = false;
        }, () => { isShowAlert = false; });
    }

    private bool CheckQQInstall()
    {
        return true;
    }
}
