/*
 * Runs a two-step tracing game for the digit 9: in step 1 a kettle is dragged over the turnips, in
 * step 2 a hand, and each hit in step 2 spawns a turnip copy that flies to a random spot. A drag
 * starts on start and must stay on collider1 to collider3, with collider3 opened only after
 * collider2 is reached, while the mover follows movePath1 to movePath3. Turnips report hits
 * through ItemTrigger, which records the furthest index. A release or leaving the path resets them
 * in reverse. Reaching end advances the step, and after step 2 the next area starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QMCommon;
using System;
using DragonBones;

public class Num9Manager : BaseNumManager
{
    GameObject frameTurnip;
    GameObject touchObject;
    private bool isTouched;
    private bool reseting; //触摸回弹中

    private int stepIndex; //步骤
    private int totalStep; //总步骤

    //Num9
    IList<Num9Turnip> turnipList;
    /// <summary>
    /// Turnip objects in child order, parallel to turnipList. ItemTrigger uses the number in a name
    /// such as item3 directly as the index, so item0 must be the first child.
    /// </summary>
    IList<GameObject> itemList;
    GameObject items;

    GameObject kettle;
    /// <summary>
    /// Kettle animations chain through kettleEventHandler: 2 runs into 3, and 4 runs into 1.
    /// </summary>
    UnityArmatureComponent kettleArmature;

    /// <summary>
    /// collider3 stays disabled until the drag reaches collider2; ResetValue closes it again.
    /// </summary>
    bool collider3Enable;
    PolygonCollider2D collider3;
    GameObject hand;

    /// <summary>
    /// Copied in step 2 for each hit turnip.
    /// </summary>
    private GameObject turnipPrefab;

    private bool isEnd;
    private bool isGuideing;

    /// <summary>
    /// Array form of the guide path, as iTween.PointOnPath takes it.
    /// </summary>
    private Vector3[] pathNodes;

    private RadialMovePath movePath1;
    private RadialMovePath movePath2;
    private RadialMovePath movePath3;

    private int movePathIndex; //第几个movepath在移动

    private int triggerIndex;

    void Start()
    {
        BaseStart(9);
        stepIndex = 0;
        totalStep = 2;
        triggerIndex = -1;

        items = area1.transform.Find("items").gameObject;
        kettle = area1.transform.Find("kettle").gameObject;
        hand = area1.transform.Find("hand").gameObject;
        frameTurnip = area1.transform.Find("frameTurnip").gameObject;

        kettleArmature = kettle.transform.Find("kettleAnim").GetComponent<UnityArmatureComponent>();
        kettleArmature.AddEventListener(EventObject.COMPLETE, kettleEventHandler);
        turnipPrefab = Resources.Load<GameObject>("Prefabs/turnip");

        itemList = new List<GameObject>();
        turnipList = new List<Num9Turnip>();
        for (int i = 0; i < items.transform.childCount; i++)
        {
            var turnip = items.transform.GetChild(i).gameObject;
            itemList.Add(turnip);
            Num9Turnip turipScript = turnip.GetComponent<Num9Turnip>();
            turnipList.Add(turipScript);
        }

        collider3 = GameObject.Find("collider3").GetComponent<PolygonCollider2D>();
        collider3.enabled = false;

        // Turnips announce hits through this message; OnDestroy removes the listener.
        Messenger<GameObject>.AddListener("ItemTrigger", ItemTrigger);


        var guidePath = GameObject.Find("guidePath").GetComponent<iTweenPath>();
        pathNodes = guidePath.nodes.ToArray();

        movePath1 = GameObject.Find("movePath1").GetComponent<RadialMovePath>();
        movePath2 = GameObject.Find("movePath2").GetComponent<RadialMovePath>();
        movePath3 = GameObject.Find("movePath3").GetComponent<RadialMovePath>();

        // Only the first two paths report completion, so the mover passes movePath1 and movePath2
        // and then stays on movePath3.
        movePath1.OnMoveComplete = MovePathComplete;
        movePath2.OnMoveComplete = MovePathComplete;

    }

    void OnDestroy()
    {
        Messenger<GameObject>.RemoveListener("ItemTrigger", ItemTrigger);
    }

    protected override void BeginPlay()
    {
        // Moves stepIndex from 0 to 1 and starts the guide.
        PlayStep();
        PlayAudioDub("num9/num9_dub1");
    }

    private void Guide()
    {
        if (isGuideing)
        {
            return;
        }
        StartCoroutine(AutoFillCoroutine());
    }

    private void StopGuide()
    {
        isGuideing = false;
        // Stops every coroutine of this component, including a running ResetItem, not only the
        // guide.
        StopAllCoroutines();
    }

    IEnumerator AutoFillCoroutine()
    {
        isGuideing = true;
        yield return new WaitForSeconds(1.5f);
        isEnd = false;
        // Samples the smooth path from 0 in steps of 0.03 while below 1 (about 34 points), at most
        // one per frame. The kettle moves in step 1 and the hand in step 2, and items are checked
        // at each point. Then it resets as a release would and repeats after 1.5 s until
        // StopGuide.
        var percent = 0f;
        while (percent < 1f)
        {
            Vector3 newPos;
            if (stepIndex == 2)
            {
                newPos = iTween.PointOnPath(pathNodes, percent);
                hand.transform.position = newPos;
            }
            else
            {
                newPos = iTween.PointOnPath(pathNodes, percent);
                kettle.transform.position = newPos;
            }
            CheckItem(newPos);
            percent += 0.03f;
            yield return new WaitForSeconds(0.001f);
        }
        GoOriginal();
        yield return new WaitForSeconds(1.5f);
        yield return AutoFillCoroutine();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Presses are ignored during teaching, once the next area is starting, during a touch
            // and during a reset.
            if (isTeaching)
            {
                return;
            }
            if (playNextArea)
            {
                return;
            }
            if (isTouched)
            {//如果已经触摸，再来一次触摸，返回
                return;
            }
            if (reseting)
            {
                //如果在重置的过程中，再来一次触摸，则返回
                return;
            }

            var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            RaycastHit2D hit = Physics2D.Raycast(position, Vector2.zero);
            if (hit.collider != null)
            {
                // Only a press on start begins a drag; in step 1 the kettle plays animation 2,
                // which kettleEventHandler follows with 3.
                if (hit.collider.gameObject.name == "start")
                {
                    isTouched = true;
                    isEnd = false;
                    if (stepIndex == 1)
                    {
                        kettleArmature.animation.Play("2");
                        PlayAudioEffect("num9/growcarrot", true);
                    }
                    else if (stepIndex == 2)
                    {
                        PlayAudioEffect("num9/pickcarrot", true);
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (isTeaching)
            {
                return;
            }
            // A release ends the drag and, unless a reset is already running, rewinds items and
            // mover.
            isTouched = false;
            if (!reseting)
            {
                GoOriginal();
            }
            if (stepIndex < 3)
            {
                audioEffects.Stop();
            }
        }

        if (isTouched)//触摸到屏幕上
        {
            if (reseting)
            {
                //如果在重置的过程中，再来一次触摸，则返回
                return;
            }
            if (isEnd)
            {
                return;
            }
            var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(position, Vector2.zero);
            if (hit.collider != null)
            {
                var name = hit.collider.gameObject.name;
                // Accepts start and the three path colliders; any other collider except end is
                // ignored for this frame.
                if (name == "start" || name == "collider1" || name == "collider2" || name == "collider3")
                {
                    if (isGuideing)
                    {
                        StopGuide();
                    }
                    // Opens collider3 once per attempt; until then its area finds no collider and
                    // counts as off the path.
                    if (!collider3Enable && name == "collider2")
                    {
                        collider3Enable = true;
                        collider3.enabled = true;
                    }

                    Vector3 newPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    if (movePathIndex == 0)
                    {
                        movePath1.Move(newPos);
                    }
                    else if (movePathIndex == 1)
                    {
                        movePath2.Move(newPos);
                    }
                    else
                    {
                        movePath3.Move(newPos);
                    }
                    // Items are tested at the mover's position: the kettle in step 1, the hand
                    // otherwise.
                    var itemPosition = Vector3.zero;
                    if (stepIndex == 1)
                    {
                        itemPosition = kettle.transform.position;
                    }
                    else
                    {
                        itemPosition = hand.transform.position;
                    }
                    CheckItem(itemPosition);
                }
                else if (hit.collider.gameObject.name == "end")
                {
                    // In step 1, ShowHand swaps the kettle for the hand before PlayStep moves to
                    // step 2.
                    isEnd = true;
                    if (stepIndex == 1)
                    {
                        ShowHand();
                    }
                    PlayStep();
                }
            }
            else //触摸到边界外面
            {
                // No collider under the pointer: the attempt is reset, and isTouched stays set
                // until release.
                if (!reseting)
                {
                    GoOriginal();
                    return;
                }
            }
        }
        else
        {
            // Idle branch: clears reseting once triggerIndex is below zero. This also covers a
            // ResetItem that returned early after end, since PlayStep sets triggerIndex to -1.
            if (reseting)
            {
                if (triggerIndex < 0)
                {
                    reseting = false;
                }
            }
        }
    }

    private void MovePathComplete(GameObject go)
    {
        if (go.name == "movePath1")
        {
            movePathIndex = 1;
        }
        else if (go.name == "movePath2")
        {
            movePathIndex = 2;
        }
    }

    /// <summary>
    /// Clears triggerIndex and advances stepIndex. On the third call, past totalStep, it hides the
    /// hand, stops effects and starts the next area after the closing dub, without restarting the
    /// guide. Otherwise it rewinds the path segment, switches all three paths to the hand in step 2
    /// and restarts the guide.
    /// </summary>
    private void PlayStep()
    {
        triggerIndex = -1;

        stepIndex++;
        if (stepIndex > totalStep)
        {
            playNextArea = true;
            iTweenUtil.ScaleTo(hand, this.gameObject, new Vector3(0f, 0f, 0), 0.5f, 0f,
                    "", iTween.EaseType.linear,
                    iTween.LoopType.none);
            audioEffects.Stop();
            PlayAudioDubAndCallback("num9/num9_dub3", () =>
             {
                 StartCoroutine(PlayNextArea());
             });
            return;
        }
        movePathIndex = 0;
        if (stepIndex == 2)
        {
            movePath1.moveItem = hand;
            movePath2.moveItem = hand;
            movePath3.moveItem = hand;
        }

        Guide();
    }

    /// <summary>
    /// 显示手
    /// </summary>
    void ShowHand()
    {
        // The kettle shrinks away and the hand grows in over 0.3 s; every turnip then switches to
        // show type 1 and the step 2 dub plays.
        iTweenUtil.ScaleTo(kettle, this.gameObject, new Vector3(0, 0, 0), 0.3f, 0f,
                "", iTween.EaseType.linear,
                iTween.LoopType.none);
        iTweenUtil.ScaleTo(hand, this.gameObject, new Vector3(1, 1, 1), 0.3f, 0f,
                "ShowHand", iTween.EaseType.linear,
                iTween.LoopType.none);
        for (int i = 0; i < turnipList.Count; i++)
        {
            turnipList[i].SetShowType(1);
        }

        PlayAudioDub("num9/num9_dub2");
    }

    /// <summary>
    /// Every turnip tests the position in both steps; nothing is checked once end was reached.
    /// </summary>
    void CheckItem(Vector3 touchPosition)
    {
        if (isEnd)
        {
            return;
        }
        for (int i = 0; i < turnipList.Count; i++)
        {
            turnipList[i].CheckItem(touchPosition);
        }
    }

    /// <summary>
    /// Keeps the highest index from names like item4, which gives 4 with no offset. In step 2 each
    /// hit also spawns a turnip copy under frameTurnip at the item's position, which tweens in 0.5
    /// s to y -2.6 at a random x between 2.56 and 3.9 while growing to scale 2.
    /// </summary>
    private void ItemTrigger(GameObject item)
    {
        if (reseting)
        {
            return;
        }
        var indexValue = DataConverter.ToInt(item.name.Replace("item", ""), 0);
        if (indexValue > triggerIndex)
        {
            triggerIndex = indexValue;
        }
        if (stepIndex == 2)
        {
            GameObject newTurnip = Instantiate(turnipPrefab, frameTurnip.transform);
            newTurnip.transform.position = item.transform.position;
            var x = UnityEngine.Random.Range(2.56f, 3.9f);
            iTweenUtil.MoveTo(newTurnip, this.gameObject, new Vector3(x, -2.6f, 1f), 0.5f, 0f, "MoveTumip",
                     iTween.EaseType.linear,
                     iTween.LoopType.none);
            iTweenUtil.ScaleTo(newTurnip, this.gameObject, new Vector3(2f, 2f, 2f), 0.5f, 0f,
                    "", iTween.EaseType.linear,
                    iTween.LoopType.none);

        }
    }

    /// <summary>
    /// ResetItem does not set reseting itself, so it is raised here to block presses and triggers
    /// until ResetValue clears it. The hand (step 2) or kettle then tweens back in 0.3 s; in step 1
    /// the kettle also plays 4, which is followed by 1. Skipped once the next area is starting.
    /// </summary>
    private void GoOriginal()
    {
        if (playNextArea)
        {
            return;
        }
        reseting = true;
        StartCoroutine(ResetItem());
        if (stepIndex == 2)
        {
            iTweenUtil.MoveTo(hand, this.gameObject, new Vector3(0.96f, 0.85f, 1f), 0.3f, 0f, "MoveHand",
                           iTween.EaseType.linear,
                           iTween.LoopType.none);
        }
        else
        {
            iTweenUtil.MoveTo(kettle, this.gameObject, new Vector3(0.67f, 0.88f, 1f), 0.3f, 0f, "MoveHand",
                          iTween.EaseType.linear,
                          iTween.LoopType.none);
        }

        if (stepIndex == 1)
        {
            kettleArmature.animation.Play("4");
        }
    }

    /// <summary>
    /// Skipped after end. Otherwise it resets each turnip from triggerIndex down to 0, 0.01 s apart
    /// (triggerIndex 3 resets 3, 2, 1, 0), then in step 2 destroys every spawned copy under
    /// frameTurnip. Destroy takes effect after the frame, so childCount stays fixed during that
    /// loop.
    /// </summary>
    IEnumerator ResetItem()
    {
        if (isEnd)
        {
            yield break;
        }
        if (triggerIndex < 0)
        {
            ResetValue();
            yield break;
        }
        while (triggerIndex > -1)
        {
            itemList[triggerIndex].GetComponent<Num9Turnip>().ResetItem();
            yield return new WaitForSeconds(0.01f);
            triggerIndex--;
        }
        if (stepIndex == 2)
        {
            for (int i = 0; i < frameTurnip.transform.childCount; i++)
            {
                Destroy(frameTurnip.transform.GetChild(i).gameObject);
            }
        }
        ResetValue();
    }

    /// <summary>
    /// Ends a reset: input is allowed again, and collider3 must be opened through collider2 anew.
    /// </summary>
    void ResetValue()
    {
        triggerIndex = -1;
        reseting = false;
        collider3.enabled = false;
        collider3Enable = false;
        movePathIndex = 0;
    }

    /// <summary>
    /// When animation 2 completes, 3 follows; when 4 completes, the kettle returns to 1. Other
    /// completions are left alone.
    /// </summary>
    private void kettleEventHandler(string type, EventObject eventObject)
    {
        if (type == EventObject.COMPLETE)
        {
            if (eventObject.animationState.name == "2")
            {
                kettleArmature.animation.Play("3");
            }
            else if (eventObject.animationState.name == "4")
            {
                kettleArmature.animation.Play("1");
            }
        }
    }

    /// <summary>
    /// After the base work, hides kettle and hand and destroys the turnips, the parent of the
    /// spawned copies and this area's frame object.
    /// </summary>
    protected override void PlayNextAreaExtra()
    {
        base.PlayNextAreaExtra();
        kettle.SetActive(false);
        hand.SetActive(false);
        for (int i = 0; i < items.transform.childCount; i++)
        {
            Destroy(items.transform.GetChild(i).gameObject);
        }
        Destroy(frameTurnip);
        Destroy(area1.transform.Find("frame").gameObject);
    }

    /// <summary>
    /// Plays animation 3 on the chosen item's armature, so each chosen item needs a
    /// UnityArmatureComponent.
    /// </summary>
    protected override void ActionItemComplete(GameObject chooseItem)
    {
        chooseItem.GetComponent<UnityArmatureComponent>().animation.Play("3");
    }

    /// <summary>
    /// Passes the parameter on to the inherited iTweenComplete.
    /// </summary>
    private void iTweenOncomplete(string param)
    {
        iTweenComplete(param);
    }
}
