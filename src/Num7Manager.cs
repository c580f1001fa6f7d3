/*
 * Runs a number-seven exercise in two steps. In step 1 the drag grows leaves; in step 2 it picks
 * grapes with the hand. Both steps share one set of children under "leafs". Dragging from "start"
 * along "collider" moves the hand through movePath1 then movePath2, and items are tested at the
 * hand's position. Reaching "end" advances the step, and leaving the path resets every item
 * reported since the last reset. An idle loop demonstrates the current step, and after step 2 the
 * area hands off to the next one.
 */
using System.Collections;
using System.Collections.Generic;
using Fairyland;
using QMCommon;
using UnityEngine;

public class Num7Manager : BaseNumManager
{
    GameObject items;

    GameObject touchObject;
    bool isTouched;
    bool reseting;

    /// <summary>
    /// 0 before BeginPlay, 1 for leaves, 2 for grapes; once it goes past totalStep the exercise is
    /// finished.
    /// </summary>
    int stepIndex;
    int totalStep;

    IList<GameObject> itemList;

    GameObject leafs;
    GameObject hand;

    /// <summary>
    /// Set on reaching "end"; it stops dragging, item checks and ResetItem until the next press
    /// clears it.
    /// </summary>
    bool isEnd;

    private bool isGuideing;

    private Vector3[] pathNodes;

    private LinearMovePath movePath1;
    private LinearMovePath movePath2;

    private int movePathIndex;

    /// <summary>
    /// Highest "itemN" number reported since the last reset, used directly as an itemList index; -1
    /// means none.
    /// </summary>
    private int triggerIndex;

    void Start()
    {
        BaseStart((int)NumEnum.Seven);
        stepIndex = 0;
        totalStep = 2;
        triggerIndex = -1;
        // Children of "leafs" may carry Num7Leaf or Num7Grape; CheckItem and ResetItem pick the
        // component by step.
        leafs = area1.transform.Find("leafs").gameObject;
        hand = area1.transform.Find("hand").gameObject;

        itemList = new List<GameObject>();
        for (int i = 0; i < leafs.transform.childCount; i++)
        {
            GameObject child = leafs.transform.GetChild(i).gameObject;
            itemList.Add(child);
        }

        Messenger<GameObject>.AddListener("ItemTrigger", ItemTrigger);
        iTweenPath itweenPath = GameObject.Find("guidePath").GetComponent<iTweenPath>();
        pathNodes = itweenPath.nodes.ToArray();

        movePath1 = GameObject.Find("movePath1").GetComponent<LinearMovePath>();
        movePath2 = GameObject.Find("movePath2").GetComponent<LinearMovePath>();
        movePath1.OnMoveComplete = MovePathComplete;
    }

    void OnDestroy()
    {
        Messenger<GameObject>.RemoveListener("ItemTrigger", ItemTrigger);
    }

    protected override void BeginPlay()
    {
        // PlayStep moves stepIndex from 0 to 1 and starts the demonstration.
        PlayStep();
        PlayAudioDub("num7/num7_dub1");
    }

    private void Guide()
    {
        if (isGuideing)
            return;
        StartCoroutine(AutoFillCoroutine());
    }

    private void StopGuide()
    {
        isGuideing = false;
        // StopAllCoroutines also ends a ResetItem coroutine that is still in progress.
        StopAllCoroutines();
    }

    private IEnumerator AutoFillCoroutine()
    {
        isGuideing = true;
        yield return new WaitForSeconds(1.5f);
        float percent = 0f;
        // percent advances by 0.03 per step, about 34 steps to 1. Step 2 moves the hand along the
        // path; step 1 grows leaves directly at each path point.
        for (; percent < 1f;)
        {
            if (stepIndex == 2)
            {
                iTween.PutOnPath(hand, pathNodes, percent);
            }
            else
            {
                Vector3 pos = iTween.PointOnPath(pathNodes, percent);
                CheckItem(pos);
            }
            percent += 0.03f;

            yield return new WaitForSeconds(0.001f);
        }

        // GoOriginal then undoes whatever the demonstration triggered before it loops.
        GoOriginal();

        yield return new WaitForSeconds(1.5f);
        yield return AutoFillCoroutine();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (isTeaching) return;
            if (playNextArea) return;
            if (isTouched)
                return;

            if (reseting)
                return;

            // Unlike the later Num6 checks, these raycasts use no layer mask.
            RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit2D.collider != null && hit2D.collider.gameObject.name == "start")
            {
                isTouched = true;
                isEnd = false;
                if (stepIndex == 1)
                {
                    PlayAudioEffect("num7/growgrape");
                }
                else if (stepIndex == 2)
                {
                    PlayAudioEffect("num7/pickgrape");
                }
            }

        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (isTeaching) return;
            isTouched = false;
            if (!reseting)
            {
                GoOriginal();
            }
            // Every release calls GoOriginal unless a reset is already running.
            if (stepIndex < 3)
            {
                audioEffects.Stop();
            }
        }

        if (isTouched)
        {
            if (reseting)
                return;

            if (isEnd)
            {
                return;
            }

            RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit2D.collider != null)
            {
                if (hit2D.collider.gameObject.name == "start" || hit2D.collider.gameObject.name == "collider")
                {
                    if (isGuideing)
                    {
                        StopGuide();
                    }
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    pos.z = 0;
                    if (movePathIndex == 0)
                    {
                        movePath1.Move(pos);
                    }
                    else
                    {
                        movePath2.Move(pos);
                    }
                    // Items are tested at the hand's position, not at the pointer.
                    CheckItem(hand.transform.position);
                    return;
                }
                else if (hit2D.collider.gameObject.name == "end")
                {
                    isEnd = true;
                    Debug.Log("到达最后");
                    // In step 1 the hand appears for step 2 before PlayStep advances the step.
                    if (stepIndex == 1) ShowHand();
                    PlayStep();
                }
                return;
            }
            Debug.Log("触摸到外面");
            // A touch over no collider is treated as leaving the path.
            if (!reseting)
            {
                GoOriginal();
                return;
            }
        }
        else if (reseting && triggerIndex < 0)
        {
            reseting = false;
        }
    }

    void MovePathComplete(GameObject go)
    {
        if (go.name == "movePath1")
        {
            Debug.Log("MovePathComplete movePath1");
            movePathIndex = 1;
        }
    }

    private void PlayStep()
    {
        triggerIndex = -1;
        stepIndex++;
        movePathIndex = 0;
        // With totalStep 2, the third call lands here: input is locked, the hand shrinks away, and
        // the next area starts after dub3.
        if (stepIndex > totalStep)
        {
            playNextArea = true;
            audioEffects.Stop();
            iTweenUtil.ScaleTo(hand, gameObject, Vector3.zero, 0.5f, 0, "", iTween.EaseType.linear, iTween.LoopType.none);
            PlayAudioDubAndCallback("num7/num7_dub3", () =>
            {
                StartCoroutine(PlayNextArea());
            });
        }
        else
        {
            Guide();
        }
    }

    private void ShowHand()
    {
        Debug.Log("ShowHand");
        hand.transform.position = new Vector3(-0.91f, 1.63f, 1f);
        iTweenUtil.ScaleTo(hand, gameObject, new Vector3(1f, 1f, 1f), 0.8f, 0, "ShowHand", iTween.EaseType.linear, iTween.LoopType.none);
        PlayAudioDub("num7/num7_dub2");
    }

    private void CheckItem(Vector3 touchPosition)
    {
        // Nothing is tested after the end is reached, so items near "end" are not triggered again.
        if (isEnd) return;
        for (int i = 0; i < leafs.transform.childCount; i++)
        {
            GameObject child = leafs.transform.GetChild(i).gameObject;
            if (stepIndex == 1)
            {
                Num7Leaf item = child.GetComponent<Num7Leaf>();
                if (item != null)
                {
                    item.CheckItem(touchPosition);
                }
            }
            else if (stepIndex == 2)
            {
                Num7Grape item = child.GetComponent<Num7Grape>();
                if (item != null)
                {
                    item.CheckItem(touchPosition);
                }
            }

        }
    }

    private void ItemTrigger(GameObject item)
    {
        if (reseting)
            return;
        // No one is subtracted here, unlike Num6: "item3" gives index 3, which is itemList[3].
        int index = DataConverter.ToInt(item.name.Replace("item", ""), 0);
        if (index > triggerIndex)
        {
            triggerIndex = index;
        }
    }

    private void GoOriginal()
    {
        if (playNextArea)
            return;

        StartCoroutine(ResetItem());

        if (stepIndex == 2)
        {
            iTweenUtil.MoveTo(hand, gameObject, new Vector3(-0.91f, 1.63f, 1f), 0.3f, 0, "MoveHand", iTween.EaseType.linear, iTween.LoopType.none);
        }
    }

    private IEnumerator ResetItem()
    {
        // After the end is reached, triggered items are kept.
        if (isEnd)
            yield break;
        reseting = true;
        // With nothing reported, the reset finishes at once without waiting.
        if (triggerIndex < 0)
        {
            reseting = false;
            yield break;
        }
        while (triggerIndex > -1)
        {
            GameObject child = itemList[triggerIndex];

            if (stepIndex == 1)
            {
                child.GetComponent<Num7Leaf>().ResetItem();
                yield return new WaitForSeconds(0.01f);
            }
            else if (stepIndex == 2)
            {
                // A child without Num7Grape is skipped without a wait, but triggerIndex still
                // moves down past it.
                Num7Grape item = child.GetComponent<Num7Grape>();
                if (item != null)
                {
                    item.ResetItem();
                    yield return new WaitForSeconds(0.01f);
                }
            }

            triggerIndex--;
        }

        reseting = false;
        // Dragging starts again from movePath1 on the next attempt.
        movePathIndex = 0;
    }

    protected override void PlayNextAreaExtra()
    {
        base.PlayNextAreaExtra();
        // The hand, every child of "leafs" and the "frame" object are removed before the next area
        // plays.
        hand.SetActive(false);
        for (int i = 0; i < leafs.transform.childCount; i++)
        {
            Destroy(leafs.transform.GetChild(i).gameObject);
        }
        var frame = area1.transform.Find("frame").gameObject;
        Destroy(frame);
    }

    void iTweenOncomplete(string param)
    {
        // Every callback goes to the base class; this manager names none itself.
        iTweenComplete(param);
    }

}
