/*
 * Runs a three-stage activity. The player drags a drill from a "start" collider along three move
 * paths in turn, knocking out stones, and then traces a series of WritePath parts to lay a rail.
 * After that, a locomotive animation and a chain of tweens carry the train, the number and two
 * carriage items away, and the level completes. stepIndex selects the stage (0 drilling, 1
 * writing, 3 train) and movePathIndex selects the drill path; MovePathComplete and OnFillComplete
 * advance them. Stones report through "StoneTrigger" so an early release can restore them in
 * reverse, and tween completions return by name through iTweenOncomplete to start the next step.
 */
using System;
using UnityEngine;
using DragonBones;
using System.Collections.Generic;
using System.Collections;

public class Num2Manager: BaseNumManager {
    private GameObject path;
    private iTweenPath tweenPath;
    private GameObject drill;
    private GameObject pathWay;

    private GameObject locomotives;
    private GameObject train;
    private List<Vector3> pathNodes;
    private GameObject stones;
    private UnityArmatureComponent armatureLocomotives;
    private UnityArmatureComponent armatureTrain;
    /// <summary>
    /// Index into pathNodes that the guide uses to step the drill through its demonstration.
    /// </summary>
    private int nodeIndex;
    GameObject touchObject;
    bool isTouched;
    bool reseting = false;
    bool showLocomotives = false;

    private Vector2 rectSize = new Vector2(1,1);

    private IList<GameObject> itemList;
    /// <summary>
    /// 0 while drilling, 1 while tracing the rail, 3 once the train sequence begins.
    /// </summary>
    private int stepIndex;
    /// <summary>
    /// Index in partList of the rail part being traced.
    /// </summary>
    private int writeIndex;
    private GameObject curPart;
    private WritePath writePath;
  
    /// <summary>
    /// One entry per child of parts, in child order; a child without a WritePath adds null.
    /// </summary>
    private IList<WritePath> partList;

    private bool isGuideing;
    private RadialMovePath movePath1;
    private RadialMovePath movePath2;
    private LinearMovePath movePath3;

    /// <summary>
    /// Selects movePath1, movePath2 or movePath3 (0, 1, 2); GoOriginal returns it to 0.
    /// </summary>
    private int movePathIndex;

    /// <summary>
    /// Highest stone number reported through StoneTrigger, or -1 when none.
    /// </summary>
    private int triggerIndex;

    void Start()
    {
        BaseStart(2);
         
        path = GameObject.Find("path");
        drill = GameObject.Find("drill");
        stones = GameObject.Find("stones");
         train = GameObject.Find("train");
        pathWay = GameObject.Find("pathway");
        locomotives = GameObject.Find("locomotives");

        
        triggerIndex = -1;
        tweenPath = path.GetComponent<iTweenPath>();
        pathNodes = tweenPath.nodes;
        nodeIndex = 0;
        isTouched = false;
        reseting = false;
        showLocomotives = false;
         
        QMCommon.Messenger<GameObject>.AddListener("StoneTrigger", StoneTrigger);

        // ResetStone indexes this list by the number in a stone's name, so child order must match
        // that numbering.
        itemList = new List<GameObject>();
        for (int i = 0; i < stones.transform.childCount; i++)
        {
            GameObject item = stones.transform.GetChild(i).gameObject;
            itemList.Add(item);
        }

        armatureLocomotives = locomotives.transform.Find("hct").
                                        GetComponent<UnityArmatureComponent>();
        // The locomotive stays still until ShowLocomotives plays animation "1".
        armatureLocomotives.animation.Stop();                                   
        armatureLocomotives.AddEventListener(EventObject.COMPLETE, locomotivesEventHandler);
 
       
        armatureTrain = train.transform.Find("huoche").
                                        GetComponent<UnityArmatureComponent>();
        armatureTrain.AddEventListener(EventObject.COMPLETE, trainEventHandler);
        
     

        partList = new List<WritePath>();
        for (int i = 0; i < parts.transform.childCount; i++)
        {
            GameObject item = parts.transform.GetChild(i).gameObject;
            WritePath writePath = item.GetComponent<WritePath>();
            if (writePath != null) {
                 writePath.OnFillComplete = OnFillComplete;
                writePath.OnResetComplete = OnResetComplete;
            }
           
            partList.Add(writePath);
        }
       

        movePath1 = GameObject.Find("movePath1").GetComponent<RadialMovePath>();
        movePath2 = GameObject.Find("movePath2").GetComponent<RadialMovePath>();
        movePath3 = GameObject.Find("movePath3").GetComponent<LinearMovePath>();

        // All three paths report to one handler, which tells them apart by object name.
        movePath1.OnMoveComplete = MovePathComplete;
        movePath2.OnMoveComplete = MovePathComplete;
        movePath3.OnMoveComplete = MovePathComplete;
    }

    void OnDestroy(){
       QMCommon.Messenger<GameObject>.RemoveListener("StoneTrigger", StoneTrigger);
    }

    protected override void BeginPlay() {
        // Grows the drill to full size over 0.5 s before the player can drag it.
        iTweenUtil.ScaleTo(drill, gameObject, new Vector3(1f, 1f, 1f), 0.5f, 0f, "");
        
        Guide();
        PlayAudioDub("num2/num2_dub1");
    }

    private void Guide() {

        if (isGuideing) {
            return;
        }
        StartCoroutine(AutoFillCoroutine());
    }
    private void StopGuide() {
        isGuideing = false;
        StopAllCoroutines();
    }

    /// <summary>
    /// In stage 1 it fills the current part from 0 in steps of 0.005 up to 0.4 (80 steps).
    /// Otherwise it places the drill on the first nine path nodes at 0.05 s each, so the path needs
    /// at least nine nodes. GoOriginal then undoes the demonstration, and after 1.5 s the loop runs
    /// again until StopGuide.
    /// </summary>
    IEnumerator AutoFillCoroutine() {
        isGuideing = true;
        yield return new WaitForSeconds(1.5f);
        if (stepIndex == 1) {
            writePath.Fill(0);
            while (writePath.fillAmount < 0.4f) {
                writePath.fillAmount += 0.005f;
                writePath.Fill(writePath.fillAmount);
                yield return new WaitForSeconds(0.001f);
            }
        } else { 
            
            nodeIndex = 0;
            while(nodeIndex < 9) {
                 drill.transform.position = pathNodes[nodeIndex];
                 nodeIndex++;
                yield return new WaitForSeconds(0.05f); 
            }
        }
        GoOriginal();
        yield return new WaitForSeconds(1.5f);
        yield return AutoFillCoroutine();
    }

    void Update()
    {
        // A press only counts when it lands on "start", and only when no drag, rewind, teaching or
        // area change is in progress.
        if (Input.GetMouseButtonDown(0)) {
            
            if (isTeaching) return;
            if (playNextArea) return;
            if (isTouched) return;
            if (reseting) {
                return;
            }
             
            
            RaycastHit2D rayHit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (rayHit.collider != null) {
               if (rayHit.collider.gameObject.name == "start") {
                   isTouched = true;
                   if (stepIndex == 0) {
                       PlayAudioEffect("num2/drill");
                   } else {
                       PlayAudioEffect("num2/layrail");
                   }
               }
             
            }
           
        } else if (Input.GetMouseButtonUp(0)) {
            
            if (isTeaching) return;
            // Only the drill and rail sounds are cut on release; the train sound of later stages
            // keeps playing.
            if (stepIndex <= 1) {
                audioEffects.Stop();
            }
            // An early release undoes the partial rail or sends the drill back and restores
            // stones.
            if (isTouched && !reseting) {
                GoOriginal();
            }

            isTouched = false;
        }
        
        // Every frame of a drag stops the guide and passes the pointer to the current rail part or
        // to the drill path chosen by movePathIndex.
        if (isTouched) {
           
            if (isGuideing) {
                StopGuide();
            }
            Vector3 touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (stepIndex == 1) {
               if (writePath != null) {
                     writePath.Fill(touchPoint);
               }
            } else {
                if (movePathIndex == 0) {
                    movePath1.Move(touchPoint);
                    
                } else if (movePathIndex == 1) {
                    movePath2.Move(touchPoint);
                } else if (movePathIndex == 2) {
                    movePath3.Move(touchPoint);
                }
            }
        }
    }

    /// <summary>
    /// Chains the drill paths in order. Finishing movePath3 switches to stage 1 and starts the
    /// rail.
    /// </summary>
    private void MovePathComplete(GameObject go) {
        if (go.name == "movePath1") {
            movePathIndex = 1;
        } else if (go.name == "movePath2") {
            movePathIndex = 2;
        } else if (go.name == "movePath3") {
            stepIndex = 1;
            ShowPathWay();

        }
    }

    private void GoOriginal() {
        // Stage 1 resets an unfinished part, which raises OnResetComplete. Stage 0 sends the drill
        // back and restores stones. movePathIndex returns to 0 in every stage, so the next drag
        // starts on movePath1.
        if (stepIndex == 1) {
            if (!writePath.completed) {
                writePath.Reset();
            }
           
        } else if  (stepIndex == 0) {
            
            // Stones are told to ignore the drill first, so the drill's 0.3 s return to (-1, 1.48)
            // knocks out nothing on the way.
            SetStoneStatue(true);
           iTweenUtil.MoveTo(drill, gameObject, new Vector3(-1, 1.480f, 1), 0.3f, 0, "");
            StartCoroutine(ResetStone());
        }
        movePathIndex = 0;
    }
    /// <summary>
    /// Num2Stone ignores drill contact while this flag is true.
    /// </summary>
    private void SetStoneStatue(bool isGoOriginal) {
         for (int i = 0; i < stones.transform.childCount; i++)
        {
            GameObject item = stones.transform.GetChild(i).gameObject;
            item.GetComponent<Num2Stone>().IsGoOriginal = isGoOriginal;
        }
    }

    private void StoneTrigger(GameObject stone) {
        if (reseting) {
            return;
        }
        // The number comes from the name with "stone" removed; only a higher number raises
        // triggerIndex.
        int i = DataConverter.ToInt(stone.name.Replace("stone", ""));
        if (i > triggerIndex) {
             triggerIndex = i;
        }
    }
    

    /// <summary>
    /// Reactivates stones from triggerIndex down to 0 at 0.05 s each, then clears the ignore flags
    /// and nodeIndex. For triggerIndex 3, four stones come back over about 0.2 s, and presses stay
    /// blocked until reseting clears.
    /// </summary>
    IEnumerator ResetStone() {
        reseting = true;
       
        while(triggerIndex > -1) {
             itemList[triggerIndex].SetActive(true);
            yield return new WaitForSeconds(0.05f);
            triggerIndex--;
        }
        SetStoneStatue(false);
        nodeIndex = 0;
        reseting = false;
    }

    private void ShowPathWay() {
        // The drill is hidden once drilling is done; the first rail part is then enabled and the
        // guide restarts for tracing.
        drill.SetActive(false);
        PlayWritePath();
        Guide();
        PlayAudioDub("num2/num2_dub2");
    }

    private void PlayWritePath() {
        // Once every part has been traced, the train sequence starts instead.
        if (writeIndex >= partList.Count) {
            CompleteWrite();
            return;
        }
        writePath = partList[writeIndex];
        writePath.EnableFill = true;
    }
    private void OnFillComplete(GameObject o) {
        // Parts 0 and 2 count only when they fill during an active drag. Otherwise the part is
        // marked incomplete and reset, and part 1 advances without this check.
        if (writeIndex == 0 || writeIndex ==2) {
            if (!isTouched) {
                writePath.completed = false;
                GoOriginal();
                return;
            }
        }
        writeIndex ++;
        PlayWritePath();
        
       
    }

    private void CompleteWrite() {
        ShowLocomotives();
    }

    /// <summary>
    /// A reset during part 1 sends tracing back to part 0 and resets that part too, so parts 0 and
    /// 1 are redone together. Any other reset re-enables the current part and restarts the guide.
    /// </summary>
    private void OnResetComplete(GameObject o) {
        if (writeIndex == 1) {
            writeIndex = 0;
            partList[writeIndex].Reset();
        } else { 
            PlayWritePath();
            Guide();
        }
    }



    void iTweenOnUpdate(object obj) {
        // The tween's update value is used as the pathway sprite's alpha.
        float percentage =(float) obj;
        pathWay.GetComponent<SpriteRenderer>().color 
                    = new Color(255,255,255,percentage);
    }

    /// <summary>
    /// Maps each tween callback name to the next step of the train sequence; other names go to the
    /// base iTweenComplete.
    /// </summary>
    private void iTweenOncomplete(string param) {
        if (param == "ShowPathWay") {
            ShowLocomotives();
        } else if (param == "moveTrain") {
            completeMoveTrain();
        } else if (param == "moveNum") {
            completeMoveNum();
        } else if (param == "moveTrainToArea2") {
            CompleteMoveTrainToArea2();
        } else if (param == "moveCheXiang1") {
            CompleteMoveCheXiang1();
        } else if (param == "moveCheXiang2") {
            CompleteMoveCheXiang2();
        } else if (param == "moveTrainToEnd") {
            CompleteTrainToEnd();
        } else {
            iTweenComplete(param);
        }
    }

    private void ShowLocomotives() {
        // The flag keeps the animation and sounds to one play, whether this is reached from
        // CompleteWrite or from the "ShowPathWay" callback.
        stepIndex = 3;
        if (!showLocomotives) {

          locomotives.transform.Find("hct").GetComponent<UnityArmatureComponent>().animation.Play("1");
            showLocomotives = true;
            PlayAudioEffect("num2/train");
            PlayAudioDub("num2/num2_dub3");

        }
        
    }
    
    private void locomotivesEventHandler(string type, EventObject eventObject) {
        if (type == EventObject.COMPLETE) {
            // The locomotive's animation "1" finishing is what sends the train in.
            if (eventObject.animationState.name == "1") {
                playTrain();
            }
        }
    }

    private void playTrain() {
        armatureTrain.animation.Play("2");
        
        iTweenUtil.MoveTo(train, gameObject, new Vector3(-2.26f, -2.925f, 0), 0, 3, "moveTrain");
    }

    /// <summary>
    /// When the train arrives, it switches to animation "1" and the number walks to (-3.57, -2.16)
    /// over 1 s.
    /// </summary>
    private void completeMoveTrain() {
        audioEffects.Stop();
        armatureTrain.animation.Play("1");
        armatureNum.animation.Play("2", -1);
        iTweenUtil.MoveTo(num, gameObject, new Vector3(-3.57f, -2.16f,  0), 1f, 0, "moveNum");
        PlayAudioEffect("common/num_walk");
    }

    private void completeMoveNum() {
        armatureNum.animation.Play("4");
        // Parenting the number to the train makes it ride along in later train moves.
        num.transform.parent = train.transform;
        armatureTrain.animation.Play("2");
        StartCoroutine(PlayNextArea());
        PlayAudioEffect("num2/train");
    }

    protected override void PlayNextAreaExtra() {
         armatureNum.animation.Play("4");
    }
    protected override void completeMoveBg() {
        base.completeMoveBg();
        // After the background moves, the train drives on to x 2 in the second area.
        iTweenUtil.MoveTo(train, gameObject, new Vector3(2f, -2.925f, 0), 0, 3, "moveTrainToArea2");
    }

    private void CompleteMoveTrainToArea2() {
    }

    /// <summary>
    /// Moves and scales area2's item1 to (-1.6, -2.92) at 1.2 over 1 s; "moveCheXiang1" then brings
    /// in item2.
    /// </summary>
    protected override void MoveNumToEnd() {
        GameObject num = area2.transform.Find("item1").gameObject.transform.Find("item").gameObject;
     
        iTweenUtil.MoveTo(num, gameObject, new Vector3(-1.6f, -2.92f, 1), 1f, 0, "moveCheXiang1");
        iTweenUtil.ScaleTo(num, gameObject, new Vector3(1.2f, 1.2f, 1.0f), 1f, 0, "");
    }



    private void trainEventHandler(string type, EventObject eventObject) {
    }

    private void CompleteMoveCheXiang1() {
        PlayAudioEffect("num2/connect");
        GameObject num = area2.transform.Find("item2").gameObject.transform.Find("item").gameObject;
        // Item2 goes to (-3.9, -2.92), and its "moveCheXiang2" callback attaches both items.
        iTweenUtil.MoveTo(num, gameObject, new Vector3(-3.9f, -2.92f, 1), 1f, 0, "moveCheXiang2");
        iTweenUtil.ScaleTo(num, gameObject, new Vector3(1.2f, 1.2f, 1.0f), 1f, 0, "");
    }

    private void CompleteMoveCheXiang2() {
        // After the connect sound, both items are parented to the train and play "3", then the
        // train drives out to x 16; "moveTrainToEnd" completes the level.
        PlayAudioEffectAndCallback(audioEffects,"num2/connect", () => {
            
            GameObject item1 = area2.transform.Find("item1").gameObject.transform.Find("item").gameObject;
            GameObject item2 = area2.transform.Find("item2").gameObject.transform.Find("item").gameObject;
            item1.transform.parent = train.transform;
            item1.GetComponent<UnityArmatureComponent>().animation.Play("3");
            item2.transform.parent = train.transform;
            item2.GetComponent<UnityArmatureComponent>().animation.Play("3");
             
            armatureTrain.animation.Play("2");
            iTweenUtil.MoveTo(train, gameObject, new Vector3(16f, -2.925f, 0), 0, 3, "moveTrainToEnd");
            PlayAudioEffect("num2/train");
        });
        
    }

    private void CompleteTrainToEnd() {
         CompleteLevel();
     
    }

    
}
