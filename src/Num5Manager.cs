/*
 * Runs the digit-five tracing scene in two steps of two strokes each. A press on a start collider
 * begins a drag that feeds the pointer into the active move-path segment, and a hidden follower's
 * position then advances the mover one path node at a time. Each node reached checks the current
 * stroke's crops, which report back through the "ItemTrigger" message so the furthest one is
 * recorded. Releasing early sends the mover back, restores crops from the furthest down to the
 * first and rewinds node progress. Segment completions call Play, which moves to the next stroke
 * and, after the second stroke, to the next step through PlayStep; an untouched stroke replays an
 * automatic demo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Num5Manager : BaseNumManager
{
    private GameObject path;
    private iTweenPath tweenPath;
    private GameObject paths;
    private IList<Vector3> pathNodes;
    private GameObject items;
    /// <summary>
    /// Index of the next path node the mover must reach; the drag, the demo coroutine and ResetItem
    /// all share it, and ResetItem puts it back to 0.
    /// </summary>
    private int nodeIndex;
    private GameObject touchObject;
    private Vector2 rectSize;
    private bool isTouched;
    /// <summary>
    /// True while ResetItem is restoring crops; it blocks new presses and ItemTrigger updates.
    /// </summary>
    private bool reseting;

    /// <summary>
    /// 1 for the first mover and 2 for the second; 2 also switches to shrinking crops and a
    /// rotating mover, and values above totalStep end the scene.
    /// </summary>
    private int stepIndex;
    private int totalStep;

    /// <summary>
    /// Current stroke, 1 or 2; it is also the key into dicWheatScript and the suffix of the path
    /// names.
    /// </summary>
    private int strokesNum;
    private int totalStrokes;

    private string curColliderName;

    private string curMoveItemName;
    private GameObject moveItem;
    private DragonBones.UnityArmatureComponent armatureMoveItem;
    protected string ItemIdleAnimName;
    protected string ItemMoveAnimName;

    /// <summary>
    /// Crop scripts of each stroke, keyed by stroke number and kept in child order; ResetItem
    /// indexes these lists with the number taken from a crop's name, so that order must match the
    /// names.
    /// </summary>
    private Dictionary<int, IList<Num5Wheat>> dicWheatScript;

    private bool scaleZero;

    private bool isGuideing;

    private GameObject start1;
    private GameObject start2;
    private GameObject collider1;
    private GameObject collider2;
    /// <summary>
    /// movePathIndex picks the segment that receives the drag: 0 and 1 during the first stroke, 2
    /// during the second.
    /// </summary>
    private LinearMovePath movePath1;
    private RadialMovePath movePath2;
    private LinearMovePath movePath3;
    //当前移动的过程
    private int movePathIndex;

    /// <summary>
    /// Follower whose position, rather than the raw pointer, is tested against path nodes each
    /// frame while dragging.
    /// </summary>
    private GameObject virtualMoveItem;

    private IList<GameObject> itemList1;
    private IList<GameObject> itemList2;

    // Use this for initialization
    void Start()
    {

        // triggerIndex starts at -1, which means no crop has been touched yet.
        BaseStart(5);

        ItemIdleAnimName = "jingzhi";
        ItemMoveAnimName = "dao";

        triggerIndex = -1;

        paths = GameObject.Find("paths");

        start1 = GameObject.Find("start1");
        start2 = GameObject.Find("start2");
        collider1 = GameObject.Find("collider1");
        collider2   = GameObject.Find("collider2");

        virtualMoveItem = GameObject.Find("virtualMoveItem");

        rectSize = new Vector2(1, 1);
        stepIndex = 0;
        totalStep = 2;

        strokesNum = 0;
        totalStrokes = 2;

        scaleZero = false;
        // Crops broadcast this message when touched; OnDestroy removes the listener again.
        QMCommon.Messenger<GameObject>.AddListener("ItemTrigger", ItemTrigger);
        dicWheatScript = new Dictionary<int, IList<Num5Wheat>>();
        //第一笔
        IList<Num5Wheat> wheatList1 = new List<Num5Wheat>();
        GameObject strokesObject = GameObject.Find("strokes1");
        for (int i = 0; i < strokesObject.transform.childCount; i++)
        {
            // Children without a Num5Wheat component are skipped, so list indexes count only crop
            // children.
            Num5Wheat script = strokesObject.transform.GetChild(i).gameObject.GetComponent<Num5Wheat>();
            if (script != null)
                wheatList1.Add(script);
        }
        dicWheatScript.Add(1, wheatList1);
        //第二笔
        IList<Num5Wheat> wheatList2 = new List<Num5Wheat>();
        GameObject strokesObject2 = GameObject.Find("strokes2");
        for (int i = 0; i < strokesObject2.transform.childCount; i++)
        {
            Num5Wheat script = strokesObject2.transform.GetChild(i).gameObject.GetComponent<Num5Wheat>();
            if (script != null)
                wheatList2.Add(script);
        }
        dicWheatScript.Add(2, wheatList2);
        movePath1 = GameObject.Find("movePath1").GetComponent<LinearMovePath>();
        movePath2 = GameObject.Find("movePath2").GetComponent<RadialMovePath>();
        movePath3 = GameObject.Find("movePath3").GetComponent<LinearMovePath>();
        // All three segments share one completion handler, which tells them apart by GameObject
        // name.
        movePath1.OnMoveComplete = MovePathComplete;
        movePath2.OnMoveComplete = MovePathComplete;
        movePath3.OnMoveComplete = MovePathComplete;
    }

    private void OnDestroy()
    {
        QMCommon.Messenger<GameObject>.RemoveListener("ItemTrigger", ItemTrigger);
    }

    protected override void BeginPlay()
    {
        // PlayStep moves from step 0 to step 1 and starts the first stroke.
        PlayStep();
        PlayAudioDub("num5/num5_dub1", false);
    }

    private void Guide()
    {
        // Keeps a second demo coroutine from starting while one is already running.
        if (isGuideing) return;
        StartCoroutine(AutoFillCoroutine());
    }

    private void StopGuide()
    {
        isGuideing = false;
        StopAllCoroutines();
    }

    private IEnumerator AutoFillCoroutine()
    {
        isGuideing = true;
        yield return new WaitForSeconds(1.5f);
        armatureMoveItem.animation.Play(ItemMoveAnimName, -1);
        // Only nodes 0 to 6 are demonstrated, 0.1 s apart, so one pass takes about 0.7 s after the
        // 1.5 s wait.
        while (nodeIndex < 7)
        {
            Vector3 node = pathNodes[nodeIndex];
            MoveItem(node);
            CheckItem(node);
            nodeIndex++;
            yield return new WaitForSeconds(0.1f);
        }
        armatureMoveItem.animation.Play(ItemIdleAnimName, -1);
        // GoOriginal returns the mover and starts ResetItem, which sets nodeIndex back to 0 before
        // the next round.
        GoOriginal();
        yield return new WaitForSeconds(1.5f);
        // Yielding the nested iterator runs a full new round, so the demo repeats until StopGuide
        // ends all coroutines.
        yield return AutoFillCoroutine();
    }

    // Update is called once per frame
    void Update()
    {
        // A press is ignored during teaching, after the scene ends, while already dragging or
        // while resetting; only a collider whose name starts with "start" begins a drag, and the
        // looping sound depends on the step.
        if (Input.GetMouseButtonDown(0))
        {
            if (isTeaching)
                return;

            if (playNextArea) return;

            if (isTouched) return;

            if (reseting)
                return;


            // A zero direction makes this a point query at the pointer's world position.
            RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit2D.collider != null && hit2D.collider.gameObject.name.StartsWith("start"))
            {

                isTouched = true;
                armatureMoveItem.animation.Play(ItemMoveAnimName, -1);
                if (stepIndex == 1)
                {
                    PlayAudioEffect("num5/seed", true);
                }
                else if (stepIndex == 2)
                {
                    PlayAudioEffect("num5/harvester", true);
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (isTeaching)
                return;
            if (playNextArea) return;

            audioEffects.Stop();
            if (armatureMoveItem != null)
            {
                armatureMoveItem.animation.Play(ItemIdleAnimName, -1);
            }
            // A release always ends the drag. GoOriginal does nothing while nodeIndex is 0, so a
            // release after a finished stroke leaves the mover where it is.
            isTouched = false;
            if (!reseting)
                GoOriginal();
        }

        // While dragging, any running demo stops, the pointer goes to the active segment, and the
        // follower's new position drives node progress.
        if (isTouched)
        {
            if (playNextArea) return;
            if (isGuideing)
                StopGuide();

            
            Vector3 touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            //移动
            if (movePathIndex == 0)
            {
                movePath1.Move(touchPoint);
            }
            else if (movePathIndex == 1)
            {
                movePath2.Move(touchPoint);
            }
            else if (movePathIndex == 2)
            {
                movePath3.Move(touchPoint);
            }
            GetTouchContainsPoint(virtualMoveItem.transform.position);


        }
    }

    /// <summary>
    /// The first segment finishing hands the drag to the second. The second finishing snaps the
    /// mover to a fixed pose for the step and ends stroke 1 through Play. The third finishing ends
    /// stroke 2.
    /// </summary>
    private void MovePathComplete(GameObject go)
    {
        if(go.name == "movePath1")
        {
            movePathIndex = 1;
        }
        else if (go.name == "movePath2")
        {
            movePathIndex = 2;
            if(stepIndex == 2)
            {
                iTweenUtil.MoveTo(moveItem, this.gameObject, new Vector3(-0.8f, 1.75f, 1f), 0.5f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
                iTweenUtil.RotateTo(moveItem, this.gameObject, new Vector3(0f, 0f, 90f), 0.5f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
            }else
            {
                armatureMoveItem.animation.Play(ItemIdleAnimName, -1);
                iTweenUtil.MoveTo(moveItem, this.gameObject, new Vector3(0.55f, 2.77f, 1f), 0.5f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
            }
            Play();
        }else if (go.name == "movePath3")
        {
            Play();
        }
    }

    private void PlayStep()
    {
        // The stroke count is cleared so that Play starts again at stroke 1. Past the last step,
        // the mover idles and shrinks, and PlayNextArea starts after the closing dub.
        strokesNum = 0;
        movePathIndex = 0;
        stepIndex++;
        if (stepIndex > totalStep)
        {
            playNextArea = true;
            armatureMoveItem.animation.Play(ItemIdleAnimName, -1);
            iTweenUtil.ScaleTo(moveItem, this.gameObject, new Vector3(0, 0, 0), 0.5f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);

            audioEffects.Stop();
            PlayAudioDubAndCallback("num5/num5_dub3", delegate ()
            {
                
                StartCoroutine(PlayNextArea());

            });
            return;
        }

        curMoveItemName = "moveItem" + stepIndex;

        
        // The previous mover is destroyed before the next one is looked up under area1 by step
        // number.
        Destroy(moveItem);

        moveItem = area1.transform.Find("moveItem" + stepIndex).gameObject;
        armatureMoveItem = moveItem.GetComponent<DragonBones.UnityArmatureComponent>();
        // The second mover grows to full size and gets its own dub.
        if (stepIndex == 2)
        {
            iTweenUtil.ScaleTo(moveItem, this.gameObject, new Vector3(1, 1, 1), 0.5f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
            PlayAudioDub("num5/num5_dub2", false);
        }
        Play();
    }

    /// <summary>
    /// Clears the drag state and moves to the next stroke. After stroke 2 it hands over to
    /// PlayStep, which calls back here with strokesNum reset to 0.
    /// </summary>
    private void Play()
    {
        if (stepIndex == 2)
            scaleZero = true;

        nodeIndex = 0;
        isTouched = false;
        reseting = false;
        strokesNum++;
        if (strokesNum > totalStrokes)
        {
            PlayStep();
            return;
        }

        // Only the current stroke's start and body colliders stay enabled, so a press can begin
        // only on that stroke.
        if (strokesNum == 2)
        {
            start1.GetComponent<BoxCollider2D>().enabled = false;
            collider1.GetComponent<PolygonCollider2D>().enabled = false;
            start2.GetComponent<BoxCollider2D>().enabled = true;
            collider2.GetComponent<BoxCollider2D>().enabled = true;
        }else
        {
            start1.GetComponent<BoxCollider2D>().enabled = true;
            collider1.GetComponent<PolygonCollider2D>().enabled = true;
            start2.GetComponent<BoxCollider2D>().enabled = false;
            collider2.GetComponent<BoxCollider2D>().enabled = false;
        }

        curColliderName = "collider" + strokesNum;
        triggerIndex = -1;
        path = paths.transform.Find("path" + strokesNum).gameObject;
        tweenPath = path.GetComponent<iTweenPath>();
        pathNodes = tweenPath.nodes;

        // In step 2 the crops drop the touched status left over from step 1, so the harvester can
        // trigger them again.
        if (stepIndex == 2)
        {
            for (int i = 0; i < dicWheatScript[strokesNum].Count; i++)
            {
                dicWheatScript[strokesNum][i].ResetItemStatus();
            }
        }

        // Starts the demo for the new stroke; the first drag stops it.
        Guide();
    }

    

    /// <summary>
    /// Advances at most one node per frame, and only onto the next expected node.
    /// </summary>
    private void GetTouchContainsPoint(Vector3 touchPoint)
    {
        Rect rect = new Rect();
        // The center is set while the size is still zero, and the size then grows from that
        // corner, so the 1x1 box ends up centred on the point. For example, (2, 3) gives x from
        // 1.5 to 2.5 and y from 2.5 to 3.5.
        rect.center = (Vector2)touchPoint - rectSize / 2;
        rect.size = rectSize;
        IList<Vector3> touchNodes = new List<Vector3>();
        
        for (int i = 0; i < pathNodes.Count; i++) 
        {
            // Collects the nodes inside the box from nodeIndex on, keeping only a consecutive run.
            // pathNodes[i - 1] is reached only once an earlier i has been added, so i is at least
            // 1 there.
            if (rect.Contains(pathNodes[i]) && i >= nodeIndex)
            {
                
                if (touchNodes.Count == 0)
                {
                    touchNodes.Add(pathNodes[i]);
                }
                else if (touchNodes[touchNodes.Count - 1] == pathNodes[i - 1])
                {
                    touchNodes.Add(pathNodes[i]);
                }
            }
        }

        // If nodes 3 and 4 are inside and nodeIndex is 3, the mover goes to node 3 and nodeIndex
        // becomes 4. If only node 5 is inside, nothing moves.
        for (int i = 0; i < touchNodes.Count; i++)
        {
            Vector3 node = pathNodes[nodeIndex];
            if (touchNodes[i] == node)
            {
                MoveItem(node);
                nodeIndex++;
                break;
            }
        }



    }

    /// <summary>
    /// 移动想要拖动的物体
    /// </summary>
    /// <param name="position"></param>
    private void MoveItem(Vector3 position)
    {

        Vector3 pos = new Vector3();
        // The second mover sits on the node and is turned so its local down points at the next
        // node. The first mover is offset by (0.37, 0.5) and not rotated. z stays 0 in both cases.
        if (stepIndex == 2)
        {
            pos.x = position.x;
            pos.y = position.y;

            //旋转
            if(nodeIndex + 1 < pathNodes.Count)
            {
                moveItem.transform.rotation = Quaternion.FromToRotation(Vector3.down, pathNodes[nodeIndex + 1] - position);
            }


        }
        else {
            pos.x = position.x + 0.37f;
            pos.y = position.y + 0.5f;
        }
        moveItem.transform.position = pos;


        

        // Crops are tested against the node itself, not the offset position.
        CheckItem(position);

        
    }

    private void GoOriginal()
    {
        if (playNextArea) return;
        // Nothing needs undoing when no node has been reached or the path has too few nodes.
        if (pathNodes == null || pathNodes.Count <= 1 || nodeIndex == 0) return;
        if (stepIndex == 2)
        {
            if(strokesNum == 1)
            {
                iTweenUtil.RotateTo(moveItem, this.gameObject, new Vector3(0, 0, 0), 0.3f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
                iTweenUtil.MoveTo(moveItem, this.gameObject, new Vector3(-0.53f, 2.14f, 1f), 0.3f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
            }
            else
            {
                iTweenUtil.MoveTo(moveItem, this.gameObject, new Vector3(-0.53f, 1.72f, 1f), 1f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
            }
        }
        else {
            iTweenUtil.MoveTo(moveItem, this.gameObject, new Vector3(0.05f, 2.42f, 1f), 0f, 7, "", iTween.EaseType.linear, iTween.LoopType.none);
        }
        StartCoroutine(ResetItem());
        // Stroke 1 restarts on the first segment; stroke 2 keeps its segment index.
        if(strokesNum == 1)
        {
            movePathIndex = 0;
        }
    }

    private int triggerIndex;
    /// <summary>
    /// 麦穗trigger
    /// </summary>
    /// <param name="wheat"></param>
    private void ItemTrigger(GameObject wheat)
    {
        if (reseting)
            return;
        int index = DataConverter.ToInt(wheat.name.Replace("item", ""), 0);
        if (index > triggerIndex)
            triggerIndex = index;
    }

    private void CheckItem(Vector3 touchPosition)
    {
        // Only strokes 1 and 2 have crop lists; any other value touches nothing.
        if (strokesNum == 1 || strokesNum == 2)
        {
            for (int i = 0; i < dicWheatScript[strokesNum].Count; i++)
            {
                dicWheatScript[strokesNum][i].CheckItem(touchPosition, scaleZero);
            }
        }
    }

    /// <summary>
    /// Restores crops from the furthest triggered one down to index 0, one every 0.07 s, then
    /// rewinds nodeIndex. With triggerIndex 3 that is items 3, 2, 1 and 0 over about 0.28 s, and
    /// reseting blocks input the whole time.
    /// </summary>
    private IEnumerator ResetItem()
    {

        reseting = true;
        if (triggerIndex < 0)
        {
            nodeIndex = 0;

            reseting = false;
            yield break;
        }
        IList<Num5Wheat> itemList = dicWheatScript[strokesNum];
        while (triggerIndex > -1)
        {
            itemList[triggerIndex].ResetItem(scaleZero);
            yield return new WaitForSeconds(0.07f);
            triggerIndex--;
        }
        nodeIndex = 0;
        reseting = false;
    }

    /// <summary>
    /// Passes an iTween completion parameter on to the base class handler.
    /// </summary>
    private void iTweenOncomplete(string param)
    {
        iTweenComplete(param);
    }
}
