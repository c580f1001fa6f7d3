/*
 * Runs a two-step tracing game for the digit 8: in step 1 a hand is dragged along the stroke past
 * clouds, in step 2 a ship past stars. A drag must begin on the start collider and then stay on a
 * window of stroke colliders (strokes1 to strokes4) that ChangeCollider moves one ahead, while the
 * mover follows movePath1 to movePath3 in turn. Items hit by position report back through the
 * ItemTrigger message, which records the furthest index reached. Releasing or leaving the path
 * calls GoOriginal, which resets touched items in reverse and returns the mover. Reaching end
 * calls PlayStep, and after step 2 the next area starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QMCommon;
using System;

public class Num8Manager : BaseNumManager
{

    GameObject items;
    GameObject touchObject;
    Vector2 rectSize;
    /// <summary>
    /// True from a press on start until release; while set, Update drags the mover every frame.
    /// </summary>
    private bool isTouched;
    private bool reseting; //触摸回弹中

    /// <summary>
    /// 0 before BeginPlay, 1 for clouds, 2 for stars, 3 once finished and handing over to the next
    /// area.
    /// </summary>
    private int stepIndex; //步骤
    private int totalStep; //总步骤

    GameObject start;
    GameObject end;
    GameObject clouds;
    GameObject stars;
    GameObject hand;
    GameObject ship;
    /// <summary>
    /// Items indexed by triggerIndex: clouds at first, replaced by stars in step 2. Child order
    /// must match the number in each item's name, because ItemTrigger turns that number into the
    /// index.
    /// </summary>
    IList<GameObject> itemList;

    /// <summary>
    /// Set once end is reached, so later drag frames, item checks and ResetItem are skipped until a
    /// new press or guide pass clears it.
    /// </summary>
    private bool isEnd;
    /// <summary>
    /// The stroke colliders a drag may be on: the current one and the one ahead. ChangeCollider
    /// advances them, and GoOriginal or PlayStep rewinds them to strokes1.
    /// </summary>
    private string curColliderName;
    private string nextColliderName;
    /// <summary>
    /// Position of the guide demo in pathNodes; ResetItem sets it back to 0.
    /// </summary>
    private int nodeIndex;

    private List<Vector3> pathNodes;
    private GameObject path;
    private iTweenPath tweenPath;

    /// <summary>
    /// True while the guide coroutine runs, so Guide does not start a second copy; a real drag on
    /// the path clears it through StopGuide.
    /// </summary>
    private bool isGuideing;

    //colliders
    GameObject strokes1;
    GameObject strokes2;
    GameObject strokes3;
    GameObject strokes4;

    private RadialMovePath movePath1;
    private RadialMovePath movePath2;
    private RadialMovePath movePath3;
    private int movePathIndex; //第几个movepath在移动

    /// <summary>
    /// Highest zero-based item index triggered in the current attempt, or -1 for none; ResetItem
    /// counts it back down to -1.
    /// </summary>
    private int triggerIndex;

    void Start()
    {
        BaseStart(8);
        stepIndex = 0;
        totalStep = 2;
        rectSize = new Vector2(1, 1);
        nodeIndex = 0;
        triggerIndex = -1;
        clouds = area1.transform.Find("clouds").gameObject;
        stars = area1.transform.Find("stars").gameObject;
        hand = area1.transform.Find("hand").gameObject;
        ship = area1.transform.Find("ship").gameObject;
        itemList = new List<GameObject>();
        for (int i = 0; i < clouds.transform.childCount; i++)
        {
            GameObject cloud = clouds.transform.GetChild(i).gameObject;
            itemList.Add(cloud);
        }

        start = GameObject.Find("start");
        end = GameObject.Find("end");
        curColliderName = "strokes1";
        path = GameObject.Find("path");

        // Items announce hits through this message; OnDestroy removes the listener again.
        Messenger<GameObject>.AddListener("ItemTrigger", ItemTrigger);

        tweenPath = path.GetComponent<iTweenPath>();
        pathNodes = tweenPath.nodes;

        movePath1 = GameObject.Find("movePath1").GetComponent<RadialMovePath>();
        movePath2 = GameObject.Find("movePath2").GetComponent<RadialMovePath>();
        movePath3 = GameObject.Find("movePath3").GetComponent<RadialMovePath>();

        // Only the first two paths report completion, so movePathIndex goes 0, 1, 2 and then stays
        // on movePath3 until a reset sets it to 0.
        movePath1.OnMoveComplete = MovePathComplete;
        movePath2.OnMoveComplete = MovePathComplete;

        strokes1 = GameObject.Find("strokes1");
        strokes2 = GameObject.Find("strokes2");
        strokes3 = GameObject.Find("strokes3");
        strokes4 = GameObject.Find("strokes4");

        // Leaves only start and strokes1 able to be hit.
        ResetCollider();
    }

    void OnDestroy()
    {
        Messenger<GameObject>.RemoveListener("ItemTrigger", ItemTrigger);
    }
    protected override void BeginPlay()
    {
        // Raises stepIndex from 0 to 1 and starts the guide demo.
        PlayStep();
        PlayAudioDub("num8/num8_dub1");
    }

    /// <summary>
    /// Starts the demo loop unless it is already running.
    /// </summary>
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
        // StopAllCoroutines stops every coroutine this component started, including a ResetItem in
        // progress, not only the guide.
        StopAllCoroutines();
    }

    IEnumerator AutoFillCoroutine()
    {
        // Stays true across every pass, because the coroutine runs itself again at its end.
        isGuideing = true;
        yield return new WaitForSeconds(1.5f);
        isEnd = false;

        // Walks the first seven path nodes (indices 0 to 6) 0.1 s apart, so pathNodes needs at
        // least seven entries. The ship moves in step 2 and the hand otherwise, and each node is
        // tested against the items as a real drag would be.
        while (nodeIndex < 7)
        {
            var pos = pathNodes[nodeIndex];
            if (stepIndex == 2)
            {
                ship.transform.position = pos;
            }
            else
            {
                hand.transform.position = pos;
            }
            CheckItem(pos);
            nodeIndex++;
            yield return new WaitForSeconds(0.1f);
        }
        nodeIndex = 0;
        // Resets items and mover as a release would, then after a pause runs the next pass; the
        // loop ends when StopGuide stops all coroutines.
        GoOriginal();
        yield return new WaitForSeconds(1.5f);
        yield return AutoFillCoroutine();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A press is ignored during teaching, once the next area is starting, during an
            // ongoing touch and while items are being reset.
            if (isTeaching)
            {
                Debug.Log("isTeaching");
                return;
            }
            if (playNextArea)
            {
                return;
            }
            if (isTouched)
            {//如果已经触摸，再来一次触摸，返回
                Debug.Log("isTouched");
                return;
            }
            if (reseting)
            {
                Debug.Log("reseting");
                //如果在重置的过程中，再来一次触摸，则返回
                return;
            }
            var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);


            // A zero-length ray returns the enabled collider under the point, if there is one.
            RaycastHit2D hit = Physics2D.Raycast(position, Vector2.zero);
            if (hit.collider != null)
            {
                Debug.Log("hit.collider.gameObject.name == " + hit.collider.name);
                // Only a press on start begins a drag; it clears isEnd so a new attempt can run
                // after a finished one.
                if (hit.collider.gameObject.name == "start")
                {
                    Debug.Log("hit.collider.gameObject.name == \"start\"");
                    isTouched = true;
                    isEnd = false;
                    if (stepIndex == 1)
                    {
                        PlayAudioEffect("num8/cloud", true);
                    }
                    else if (stepIndex == 2)
                    {
                        PlayAudioEffect("num8/ufo", true);
                    }
                }
            }
            else
            {
                Debug.Log("hit.collider == null");
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (isTeaching)
            {
                return;
            }
            // Any release ends the drag. Unless a reset is already running, it sends the mover
            // back and clears the touched items.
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
            // After end is reached, further drag frames do nothing until the next press.
            if (isEnd)
            {
                return;
            }
            var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(position, Vector2.zero);
            if (hit.collider != null)
            {
                var name = hit.collider.gameObject.name;
                // The pointer must be on start or on one of the two strokes ChangeCollider
                // currently allows. Any other collider that is not end is ignored for this frame.
                if (name == "start" || name == curColliderName || name == nextColliderName)
                {
                    if (isGuideing)
                    {
                        StopGuide();
                    }
                    ChangeCollider(hit.collider.gameObject.name);
                    Vector3 newPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    newPos.z = 0;
                    if (movePathIndex == 0)
                    {
                        // The active path segment moves the mover toward the pointer;
                        // MovePathComplete switches to the next segment.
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
                    // Items are tested at the mover's position, not the pointer's: the hand in
                    // step 1 and the ship otherwise.
                    var itemPosition = Vector3.zero;
                    if (stepIndex == 1)
                    {
                        itemPosition = hand.transform.position;
                    }
                    else
                    {
                        itemPosition = ship.transform.position;
                    }
                    CheckItem(itemPosition);
                }
                else if (hit.collider.gameObject.name == "end")
                {
                    // With isEnd set first, the later release finds ResetItem returning early, so
                    // completed items are not reset.
                    isEnd = true;
                    PlayStep();
                }
            }
            else //触摸到边界外面
            {
                Debug.Log("触摸到外面");
                // No collider under the pointer means the drag left the path, so the attempt is
                // reset at once. isTouched stays set, so once the reset ends the drag resumes if
                // the pointer is back on start or strokes1.
                if (!reseting)
                {
                    GoOriginal();
                    return;
                }
            }
        }
        else
        {
            // Idle branch: clears a leftover reseting flag once no item is recorded as triggered.
            if (reseting)
            {
                if (triggerIndex < 0)
                {
                    reseting = false;
                }
            }
        }
    }

    /// <summary>
    /// Switches to the next segment when movePath1 or movePath2 finishes, so a drag continues along
    /// movePath2 and then movePath3.
    /// </summary>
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
    /// Advances the collider window when the pointer first enters a stroke. Entering strokes2, for
    /// example, makes strokes2 current and strokes3 next, enables strokes3 and disables strokes1,
    /// so two strokes stay live. The nextColliderName guard makes each branch run once per attempt,
    /// and re-entering the current stroke changes nothing. Reaching strokes4 opens end.
    /// </summary>
    private void ChangeCollider(string curName)
    {
        if (curName == "strokes1" && nextColliderName != "strokes2")
        {
            curColliderName = "strokes1";
            nextColliderName = "strokes2";
            start.GetComponent<PolygonCollider2D>().enabled = false;
            strokes2.GetComponent<PolygonCollider2D>().enabled = true;
            return;
        }
        if (curName == "strokes2" && nextColliderName != "strokes3")
        {
            curColliderName = "strokes2";
            nextColliderName = "strokes3";
            strokes1.GetComponent<PolygonCollider2D>().enabled = false;
            strokes3.GetComponent<PolygonCollider2D>().enabled = true;
            return;
        }
        if (curName == "strokes3" && nextColliderName != "strokes4")
        {
            curColliderName = "strokes3";
            nextColliderName = "strokes4";
            strokes2.GetComponent<PolygonCollider2D>().enabled = false;
            strokes4.GetComponent<PolygonCollider2D>().enabled = true;
            return;
        }
        if (curName == "strokes4" && nextColliderName != "")
        {
            curColliderName = "strokes4";
            nextColliderName = "";
            strokes3.GetComponent<PolygonCollider2D>().enabled = false;
            end.GetComponent<PolygonCollider2D>().enabled = true;
        }
    }

    /// <summary>
    /// Restores the starting set: start and strokes1 enabled, every later stroke and end disabled.
    /// </summary>
    private void ResetCollider()
    {
        start.GetComponent<PolygonCollider2D>().enabled = true;
        strokes1.GetComponent<PolygonCollider2D>().enabled = true;
        strokes2.GetComponent<PolygonCollider2D>().enabled = false;
        strokes3.GetComponent<PolygonCollider2D>().enabled = false;
        strokes4.GetComponent<PolygonCollider2D>().enabled = false;
        end.GetComponent<PolygonCollider2D>().enabled = false;
    }

    /// <summary>
    /// Advances to the next step and resets colliders, stroke names, path segment and triggerIndex
    /// for it. Step 1 shows the hand. Step 2 hides it, shows the ship, makes all three paths move
    /// the ship and rebuilds itemList from the stars in child order. On the third call, when
    /// stepIndex passes totalStep, it hides the ship, stops effects and starts the next area after
    /// the closing dub, returning before Guide; otherwise the guide demo restarts.
    /// </summary>
    private void PlayStep()
    {
        triggerIndex = -1;

        ResetCollider();
        curColliderName = "strokes1";
        nextColliderName = "";
        movePathIndex = 0;
        stepIndex++;
        if (stepIndex == 1)
        {
            iTweenUtil.ScaleTo(hand, this.gameObject, new Vector3(0.7f, 0.7f, 0), 0.5f, 0f,
                    "", iTween.EaseType.linear,
                    iTween.LoopType.none);
        }
        else if (stepIndex == 2)
        {
            iTweenUtil.ScaleTo(hand, this.gameObject, new Vector3(0, 0, 0), 0.5f, 0f,
                    "", iTween.EaseType.linear,
                    iTween.LoopType.none);
            iTweenUtil.ScaleTo(ship, this.gameObject, new Vector3(1, 1, 1), 0.8f, 0f,
                    "ShowHand", iTween.EaseType.linear,
                    iTween.LoopType.none);


            movePath1.moveItem = ship;
            movePath2.moveItem = ship;
            movePath3.moveItem = ship;
            //重新加载star到itemlist
            itemList.Clear();
            for (int i = 0; i < stars.transform.childCount; i++)
            {
                GameObject star = stars.transform.GetChild(i).gameObject;
                iTweenUtil.ScaleTo(star, this.gameObject, new Vector3(1, 1, 1), 0.5f, 0f, "",
                  iTween.EaseType.linear,
                  iTween.LoopType.none);
                itemList.Add(star);
            }

            PlayAudioDub("num8/num8_dub2");


        }
        if (stepIndex > totalStep)
        {
            playNextArea = true;
            iTweenUtil.ScaleTo(ship, this.gameObject, new Vector3(0f, 0f, 0), 0.5f, 0f,
                    "", iTween.EaseType.linear,
                    iTween.LoopType.none);
            audioEffects.Stop();
            PlayAudioDubAndCallback("num8/num8_dub3", () =>
            {
                StartCoroutine(PlayNextArea());
            });
            return;
        }

        Guide();
    }

    /// <summary>
    /// Asks each item of the current step to test itself against the position; hits come back
    /// through ItemTrigger. Stars without a Num8Star are skipped.
    /// </summary>
    void CheckItem(Vector3 touchPosition)
    {
        if (isEnd)
        {
            return;
        }
        if (stepIndex == 1)
        {
            for (int i = 0; i < clouds.transform.childCount; i++)
            {
                var cloud = clouds.transform.GetChild(i);
                cloud.gameObject.GetComponent<Num8Cloud>().CheckItem(touchPosition);
            }
        }
        else if (stepIndex == 2)
        {
            for (int i = 0; i < stars.transform.childCount; i++)
            {
                var star = stars.transform.GetChild(i);
                var starScript = star.gameObject.GetComponent<Num8Star>();
                if (starScript != null)
                {
                    starScript.CheckItem(touchPosition);
                }
            }
        }
    }

    /// <summary>
    /// Turns the item's name into a zero-based index, e.g. star5 gives 5 - 1 = 4, and keeps only
    /// the highest, so triggerIndex marks the furthest item reached. Hits during a reset are
    /// ignored, which leaves the countdown in ResetItem undisturbed.
    /// </summary>
    private void ItemTrigger(GameObject item)
    {
        if (reseting)
        {
            return;
        }
        var tag = "";
        if (stepIndex == 2)
        {
            tag = "star";
        }
        else
        {
            tag = "cloud";
        }
        var itemNum = item.name.Replace(tag, "");
        var indexValue = DataConverter.ToInt(itemNum, 0) - 1;
        if (indexValue > triggerIndex)
        {
            triggerIndex = indexValue;
        }
    }

    /// <summary>
    /// Sends an attempt back to the beginning: start becomes hittable again, end closes, stroke
    /// names rewind and ResetItem runs, while the hand (step 1) or ship (step 2) tweens back to a
    /// fixed point in 0.3 s. Does nothing once the next area is starting.
    /// </summary>
    private void GoOriginal()
    {
        if (playNextArea)
        {
            return;
        }
        end.GetComponent<PolygonCollider2D>().enabled = false;
        start.GetComponent<PolygonCollider2D>().enabled = true;
        curColliderName = "strokes1";
        nextColliderName = "";
        StartCoroutine(ResetItem());

        if (stepIndex == 1)
        {
            iTweenUtil.MoveTo(hand, this.gameObject, new Vector3(0.58f, 0.32f, 1f), 0.3f, 0f, "MoveHand",
               iTween.EaseType.linear,
               iTween.LoopType.none);
        }
        else if (stepIndex == 2)
        {
            iTweenUtil.MoveTo(ship, this.gameObject, new Vector3(0.58f, 0.32f, 1f), 0.3f, 0f, "MoveShip",
               iTween.EaseType.linear,
               iTween.LoopType.none);
        }
    }

    /// <summary>
    /// Does nothing after a completed step. Otherwise reseting blocks input while every item from
    /// triggerIndex down to 0 is reset 0.01 s apart. With triggerIndex 2, items 2, 1 and 0 are
    /// reset and the loop stops at -1, so items below the furthest hit are reset whether or not
    /// they were hit. Colliders and the path segment are restored at the end, or at once when
    /// nothing was triggered.
    /// </summary>
    IEnumerator ResetItem()
    {
        if (isEnd)
        {
            yield break;
        }
        reseting = true;
        if (triggerIndex < 0)
        {
            reseting = false;
            movePathIndex = 0;
            ResetCollider();
            yield break;
        }
        while (triggerIndex > -1)
        {
            var item = itemList[triggerIndex];
            if (stepIndex == 1)
            {
                item.GetComponent<Num8Cloud>().ResetItem();
                yield return new WaitForSeconds(0.01f);
            }
            else if (stepIndex == 2)
            {
                var star = item.GetComponent<Num8Star>();
                if (star != null)
                {
                    star.ResetItem();
                    yield return new WaitForSeconds(0.01f);
                }
            }
            triggerIndex--;
        }
        nodeIndex = 0;
        reseting = false;
        triggerIndex = -1;
        movePathIndex = 0;
        ResetCollider();
    }

    /// <summary>
    /// Passes the parameter on to the inherited iTweenComplete.
    /// </summary>
    private void iTweenOncomplete(string param)
    {
        iTweenComplete(param);
    }

}
