/*
 * Runs a number-six tracing exercise that is played twice: the player drags moveItem along stroke
 * colliders from the start collider to an end collider. Start wires the scene objects and the
 * EndTrigger and ItemTrigger messages. After that, iTween completion callbacks arriving in
 * iTweenOncomplete drive the passes. Leaving the strokes or releasing calls GoOriginal, which
 * sends moveItem home and resets every light reported since the last reset. Reaching the end
 * shrinks moveItem; the first pass then restarts at the start position, and the second pass hands
 * off to the next area. While idle on the first pass, AutoFillCoroutine loops a demonstration
 * until a drag begins.
 */
using System.Collections;
using System.Collections.Generic;
using Fairyland;
using QMCommon;
using UnityEngine;

public class Num6Manager : BaseNumManager
{
    GameObject items;

    GameObject touchObject;
    /// <summary>
    /// Set by a press on the start collider; while set, Update drags moveItem every frame.
    /// </summary>
    bool isTouched;
    /// <summary>
    /// True from GoOriginal until ResetValue; it blocks new presses, dragging and ItemTrigger
    /// counting.
    /// </summary>
    bool reseting;

    /// <summary>
    /// Starts at -1; each ShowMoveItem callback adds one, so 0 is the first pass and 1 is the
    /// second and final pass.
    /// </summary>
    int writeIndex;
    GameObject curPart;
    bool writeEnd;

    protected string ItemIdleAnimName = null;

    protected string ItemMoveAnimName = null;

    DragonBones.UnityArmatureComponent armatureMoveItem;

    /// <summary>
    /// Name of the collider a press must hit to begin dragging.
    /// </summary>
    string startName;

    WritePath writePath;
    int nodeIndex;

    private GameObject moveItem;

    private LayerMask defaultLayer;

    /// <summary>
    /// Children of "lights" in hierarchy order. ItemTrigger turns "lightN" into index N-1, so the
    /// child at position N-1 must be the one named lightN.
    /// </summary>
    IList<GameObject> lightList;

    /// <summary>
    /// Becomes true the first time the drag reaches strokes2 in the current attempt; ResetValue
    /// clears it.
    /// </summary>
    bool strokes3Enable;

    private PolygonCollider2D strokes3Collider;

    private PolygonCollider2D strokes2Collider;

    private PolygonCollider2D strokes1Collider;

    private bool isEnd;

    private CircleCollider2D colliderLight1;
    private CircleCollider2D colliderLight2;
    private CircleCollider2D colliderLight3;
    private CircleCollider2D colliderLight4;
    private CircleCollider2D colliderLight5;
    private BoxCollider2D colliderEnd;

    private bool isGuideing;

    private Vector3[] pathNodes;

    private GameObject light1;

    private RadialMovePath movePath1;
    private RadialMovePath movePath2;

    /// <summary>
    /// 0 drags along movePath1; 1 drags along movePath2 once movePath1 reports completion.
    /// </summary>
    private int movePathIndex;

    private int lightAnimName;

    /// <summary>
    /// Highest light index reported since the last reset; -1 means none.
    /// </summary>
    private int triggerIndex;

    void Start()
    {
        BaseStart((int)NumEnum.Six);
        lightList = new List<GameObject>();
        triggerIndex = -1;
        lightAnimName = 1;

        strokes3Enable = false;
        strokes3Collider = GameObject.Find("strokes3").GetComponent<PolygonCollider2D>();
        strokes3Collider.enabled = false;
        strokes1Collider = GameObject.Find("strokes1").GetComponent<PolygonCollider2D>();
        strokes2Collider = GameObject.Find("strokes2").GetComponent<PolygonCollider2D>();

        GameObject lights = GameObject.Find("lights");

        for (int i = 0; i < lights.transform.childCount; i++)
        {
            GameObject child = lights.transform.GetChild(i).gameObject;
            lightList.Add(child);
        }

        moveItem = GameObject.Find("moveItem");
        // Bit mask of the Default layer, so the raycasts in Update only see colliders on that
        // layer.
        defaultLayer = 1 << LayerMask.NameToLayer("Default");

        moveItem.GetComponent<CircleCollider2D>().enabled = false;
        light1 = GameObject.Find("light1");

        Messenger.AddListener("EndTrigger", EndTrigger);
        Messenger<GameObject>.AddListener("ItemTrigger", ItemTrigger);

        writeIndex = -1;
        startName = "start1";

        colliderLight1 = GameObject.Find("light22").GetComponent<CircleCollider2D>();
        colliderLight2 = GameObject.Find("light23").GetComponent<CircleCollider2D>();
        colliderLight3 = GameObject.Find("light24").GetComponent<CircleCollider2D>();
        colliderLight4 = GameObject.Find("light25").GetComponent<CircleCollider2D>();
        colliderLight5 = GameObject.Find("light26").GetComponent<CircleCollider2D>();
        colliderEnd = GameObject.Find("end").GetComponent<BoxCollider2D>();
        // End colliders stay off until the drag first reaches strokes2.
        HideEndLight();

        iTweenPath itweenPath = GameObject.Find("guidePath").GetComponent<iTweenPath>();
        pathNodes = itweenPath.nodes.ToArray();

        movePath1 = GameObject.Find("movePath1").GetComponent<RadialMovePath>();
        movePath2 = GameObject.Find("movePath2").GetComponent<RadialMovePath>();
        // Only movePath1 gets a completion handler, and MovePathComplete uses it to switch
        // dragging to movePath2.
        movePath1.OnMoveComplete = MovePathComplete;
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("EndTrigger", EndTrigger);
        Messenger<GameObject>.RemoveListener("ItemTrigger", ItemTrigger);
    }

    protected override void BeginPlay()
    {
        // The ShowMoveItem callback at the end of this scale moves writeIndex from -1 to 0 and
        // calls Play.
        iTweenUtil.ScaleTo(moveItem, gameObject, new Vector3(1f, 1f, 1f), 0.3f, 0, "ShowMoveItem", iTween.EaseType.linear, iTween.LoopType.none);
        PlayAudioDub("num6/num6_dub1");
    }

    void Play()
    {
        triggerIndex = -1;
        isEnd = false;
        // Second pass: the lights switch to showType 1, light1 plays animation "2", and "line" is
        // replaced by a fade-in of "line2".
        if (writeIndex == 1)
        {
            for (int i = 0; i < lightList.Count; i++)
            {
                lightList[i].GetComponent<Num6Light>().showType = 1;
            }

            light1.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("2", -1);
            GameObject.Find("line").SetActive(false);
            SpriteRenderer render = GameObject.Find("line2").GetComponent<SpriteRenderer>();
            StartCoroutine(ShowLine2(render));

            PlayAudioDub("num6/num6_dub2");
        }

        // ResetValue runs before Guide, so the stroke colliders and movePathIndex are back at
        // their starting state for the new pass.
        ResetValue();
        Guide();
    }

    private void Guide()
    {
        if (isGuideing)
            return;

        // The demonstration is started only when writeIndex is 0 or 2.
        if (writeIndex == 0 || writeIndex == 2)
        {
            StartCoroutine(AutoFillCoroutine());
        }
    }

    private void StopGuide()
    {
        isGuideing = false;
        Debug.Log("StopGuide");
        // StopAllCoroutines ends every coroutine on this component, including a ShowLine2 fade
        // still in progress.
        StopAllCoroutines();
    }

    private IEnumerator AutoFillCoroutine()
    {
        isGuideing = true;
        yield return new WaitForSeconds(1.5f);
        // moveItem's collider is off while the demo moves it along the path and is turned back on
        // afterwards.
        moveItem.GetComponent<CircleCollider2D>().enabled = false;
        light1.transform.localScale = new Vector3(0, 0, 0);
        float percent = 0f;
        // percent rises 0, 0.03, 0.06 and so on, and the loop ends at the first value not below
        // 0.5 (about 0.51 after 17 steps). The second loop walks back by 0.03 until the value is
        // no longer above 0. Each step waits a frame or more.
        for (; percent < 0.5f;)
        {
            iTween.PutOnPath(moveItem, pathNodes, percent);
            percent += 0.03f;
            yield return new WaitForSeconds(0.001f);
        }
        for (; percent > 0;)
        {
            iTween.PutOnPath(moveItem, pathNodes, percent);
            percent -= 0.03f;
            yield return new WaitForSeconds(0.001f);
        }
        moveItem.GetComponent<CircleCollider2D>().enabled = true;
        yield return new WaitForSeconds(1.5f);
        // Re-entering itself repeats the demonstration until StopGuide stops it.
        yield return AutoFillCoroutine();
    }

    private void EndTrigger()
    {
        // isEnd makes any following ResetItem return early, so lights already lit stay lit; the
        // CompleteMoveItem callback then decides what comes next.
        if (isTeaching) return;
        Debug.Log("EndTrigger");
        HideEndLight();
        isEnd = true;
        iTweenUtil.ScaleTo(moveItem, gameObject, new Vector3(0f, 0f, 0f), 0.3f, 0, "CompleteMoveItem", iTween.EaseType.linear, iTween.LoopType.none);
    }

    private IEnumerator ShowLine2(SpriteRenderer render)
    {
        var color = render.color;
        // Alpha rises by 0.1 every 0.05 s; starting from 0, it takes about ten steps, roughly half
        // a second.
        for (; color.a < 1;)
        {
            color.a += 0.1f;
            render.color = color;
            yield return new WaitForSeconds(0.05f);
        }
    }

    private void HideEndLight()
    {
        colliderLight1.enabled = false;
        colliderLight2.enabled = false;
        colliderLight3.enabled = false;
        colliderLight4.enabled = false;
        colliderLight5.enabled = false;
        // The end box is collapsed to zero size rather than disabled; ShowEndLight restores it to
        // 0.13 by 0.33.
        colliderEnd.size = new Vector2(0, 0);
    }

    private void ShowEndLight()
    {
        colliderLight1.enabled = true;
        colliderLight2.enabled = true;
        colliderLight3.enabled = true;
        colliderLight4.enabled = true;
        colliderLight5.enabled = true;
        colliderEnd.size = new Vector2(0.13f, 0.33f);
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

            // With direction Vector2.zero and distance 0, the raycast tests only the point under
            // the pointer.
            RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero,
            0, defaultLayer);
            if (hit2D.collider != null && hit2D.collider.gameObject.name == startName)
            {
                // Turns back on the moveItem collider that GoOriginal or the demo switched off.
                moveItem.GetComponent<CircleCollider2D>().enabled = true;
                isTouched = true;
                if (writeIndex == 0)
                {
                    PlayAudioEffect("num6/showlight");
                }
                else if (writeIndex == 1)
                {
                    PlayAudioEffect("num6/openlight");
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (isTeaching) return;
            if (isTouched && !reseting)
            {
                GoOriginal();
            }
            // Effect audio is stopped on release for passes 0 and 1.
            if (writeIndex < 2)
            {
                audioEffects.Stop();
            }
            isTouched = false;
        }

        if (isTouched)
        {
            if (reseting)
                return;

            RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero,
            0, defaultLayer);
            if (hit2D.collider != null)
            {
                string colliderName = hit2D.collider.gameObject.name;
                if (colliderName == startName || colliderName == "strokes1" || colliderName == "strokes2" ||
                colliderName == "strokes3")
                {
                    if (isGuideing)
                    {
                        StopGuide();
                    }

                    // The first reach of strokes2 swaps strokes1 for strokes3 and turns on the end
                    // colliders.
                    if (!strokes3Enable && colliderName == "strokes2")
                    {
                        strokes3Enable = true;
                        strokes3Collider.enabled = true;
                        strokes1Collider.enabled = false;
                        ShowEndLight();
                    }
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    pos.z = 0;
                    // Dragging follows movePath1 until its completion handler sets movePathIndex
                    // to 1.
                    if (movePathIndex == 0)
                    {
                        movePath1.Move(pos);
                    }
                    else
                    {
                        movePath2.Move(pos);
                    }
                    return;
                }
            }

            // A touch that is not over the start collider or a stroke collider counts as leaving
            // the path.
            if (!reseting)
            {
                GoOriginal();
            }
        }
    }

    void MovePathComplete(GameObject go)
    {
        if (go.name == "movePath1")
        {
            movePathIndex = 1;
        }
    }

    void GoOriginal()
    {
        // isTouched is cleared before the guards, so a press ends even when no reset is started.
        isTouched = false;

        if (reseting)
            return;

        if (playNextArea)
            return;

        Debug.Log("GoOriginal");
        reseting = true;

        strokes1Collider.enabled = false;
        strokes2Collider.enabled = false;
        strokes3Collider.enabled = false;
        moveItem.GetComponent<CircleCollider2D>().enabled = false;

        foreach (GameObject obj in lightList)
        {
            obj.GetComponent<Num6Light>().IsGoOriginal = true;
        }
        Debug.Log("Set IsGoOriginal=true");
        // moveItem returns to the fixed start position; the MoveItemGoOriginal callback clears
        // IsGoOriginal on the lights.
        iTweenUtil.MoveTo(moveItem, gameObject, new Vector3(1.231f, 1.364f, 1f), 0.3f, 0, "MoveItemGoOriginal", iTween.EaseType.linear, iTween.LoopType.none);

        // ResetItem has no yield after its first check, so it runs to completion here and clears
        // reseting through ResetValue. When isEnd is set, it returns at once and reseting stays
        // true until Play calls ResetValue.
        StartCoroutine(ResetItem());

        HideEndLight();
    }

    void ItemTrigger(GameObject item)
    {
        if (reseting)
            return;
        // For example, an item named "light3" gives 3 - 1 = 2. Only the highest index is kept.
        int index = DataConverter.ToInt(item.name.Replace("light", ""), 0) - 1;
        if (index > triggerIndex)
        {
            triggerIndex = index;
        }
    }

    IEnumerator ResetItem()
    {
        if (isEnd)
            yield break;
        while (triggerIndex > -1)
        {
            // Lights are reset from the highest reported index down to 0.
            GameObject child = lightList[triggerIndex];
            Num6Light light = child.GetComponent<Num6Light>();
            light.ResetItem();

            triggerIndex--;
        }

        ResetValue();
    }

    private void ResetValue()
    {
        moveItem.GetComponent<CircleCollider2D>().enabled = true;
        reseting = false;
        triggerIndex = -1;
        strokes3Enable = false;
        strokes1Collider.enabled = true;
        strokes2Collider.enabled = true;
        strokes3Collider.enabled = false;
        movePathIndex = 0;
    }

    void iTweenOncomplete(string param)
    {
        if (param == "CompleteMoveItem")
        {
            // Reaching the end on the second pass locks input with playNextArea and finishes the
            // exercise.
            if (writeIndex == 1)
            {
                playNextArea = true;
                CompleteWrite();
            }
            else
            {
                // After the first pass, moveItem jumps back to the start position and grows in
                // again, and ShowMoveItem advances the pass.
                moveItem.transform.position = new Vector3(1.231f, 1.364f, 1f);
                iTweenUtil.ScaleTo(moveItem, gameObject, new Vector3(1f, 1f, 1f), 0.3f, 0, "ShowMoveItem", iTween.EaseType.linear, iTween.LoopType.none);
            }
        }
        else if (param == "ShowMoveItem")
        {
            writeIndex++;
            movePathIndex = 0;
            Play();
        }
        else if (param == "HideLine1")
        {
            var line2 = GameObject.Find("line2");
            iTweenUtil.ScaleTo(line2, gameObject, new Vector3(1f, 1f, 1f), 0.2f, 0, "", iTween.EaseType.linear, iTween.LoopType.none);
        }
        else if (param == "MoveItemGoOriginal")
        {
            foreach (GameObject obj in lightList)
            {
                obj.GetComponent<Num6Light>().IsGoOriginal = false;
            }
        }
        else
        {
            // Callbacks not handled here go to the base class.
            iTweenComplete(param);
        }
    }

    private void CompleteWrite()
    {
        // The next area starts only after dub3 finishes.
        PlayAudioDubAndCallback("num6/num6_dub3", () =>
        {
            StartCoroutine(PlayNextArea());
        });
    }

    protected override void ActionItemComplete(GameObject chooseItem)
    {
        // lightAnimName starts at 1, so successive calls play "2", "3", "4", "5", then "2" again.
        lightAnimName++;
        if (lightAnimName > 5)
        {
            lightAnimName = 2;
        }
        chooseItem.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play(lightAnimName.ToString(), -1);
    }

}
