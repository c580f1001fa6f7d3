/*
 * Runs a two-stage tracing activity. First the player drags along a path to fill a WritePath
 * image. Then the player drags a cream object along movePath1, past trigger items, until it
 * reaches an "end" collider. Update turns press, drag and release into actions according to
 * playStatus, which moves from None to DrawNum in BeginPlay, to CompleteDraw in OnFillComplete,
 * and to AddCream on the next release. A looping guide coroutine demonstrates the current stage
 * until a drag stops it. Items report through the "ItemTrigger" message, and triggerIndex keeps
 * the highest one reached so an abandoned drag can rewind them in reverse order while reseting
 * blocks input.
 */
using System;
using UnityEngine;
using DragonBones;
using System.Collections.Generic;
using System.Collections;

public class Num1Manager: BaseNumManager {

    private GameObject path;
    private GameObject goImgPath;
    private UnityEngine.UI.Image imgPath;
    private GameObject ny;
    private GameObject cream;
    private GameObject creams;
    /// <summary>
    /// Stage of the activity; Update and GoOriginal branch on it, and CompleteDraw is a one-release
    /// pause between drawing and adding cream.
    /// </summary>
    private enum PlayStatus {None,DrawNum,CompleteDraw,AddCream}
    private PlayStatus playStatus;
    /// <summary>
    /// Set by a press on "pathBegin", "cream" or "path"; cleared on release and by OnFillComplete
    /// so the rest of a finishing drag does nothing.
    /// </summary>
    private bool isTouched;
    /// <summary>
    /// Only a press on "pathBegin" or "cream" sets this, so a press that starts on the path body
    /// registers a touch but never draws.
    /// </summary>
    private bool canDraw;
    /// <summary>
    /// Vertical gap between the pressed object and the click; MoveCream adds it to the target
    /// height.
    /// </summary>
    private float offsetY;

    WritePath writePath; 

    /// <summary>
    /// Set once the cream reaches "end"; afterwards drag handling, CheckItem and ResetItem all stop
    /// early.
    /// </summary>
    private bool isEnd = false;
    /// <summary>
    /// True while triggered items are being rewound; presses and drags are ignored until it clears.
    /// </summary>
    private bool reseting = false;
    private GameObject itemToEat;

    private BoxCollider2D colliderBegin;
    private BoxCollider2D colliderPath;

    private bool isGuideing;
    private LinearMovePath movePath1;



    private IList<GameObject> itemList;
    /// <summary>
    /// Highest item number reported through ItemTrigger, or -1 when no item has been triggered
    /// since the last rewind.
    /// </summary>
    private int triggerIndex;

    void Start(){
      BaseStart(1);
      goImgPath = GameObject.Find("imgPath");
      imgPath = goImgPath.GetComponent<UnityEngine.UI.Image>();
      
      triggerIndex = -1;
      
      ny = GameObject.Find("ny");
      cream = GameObject.Find("cream");
      creams = area1.transform.Find("creams").gameObject;
      // ResetItem indexes this list with the number parsed from an item's name, so the child at
      // position n must be the one named with n.
      itemList = new List<GameObject>();
      for (int i = 0; i < creams.transform.childCount; i++)
      {
          GameObject item = creams.transform.GetChild(i).gameObject;
          itemList.Add(item);
      }
      path = GameObject.Find("path");
      canDraw = false;
      playStatus = PlayStatus.None;
      writePath = goImgPath.GetComponent<WritePath>();
      // WritePath calls these back when the fill finishes or a reset ends.
      writePath.OnFillComplete = OnFillComplete;
      writePath.OnResetComplete = OnResetComplete;
      colliderBegin = GameObject.Find("pathBegin").GetComponent<BoxCollider2D>();
      colliderPath = path.GetComponent<BoxCollider2D>();

      // Paired with the RemoveListener in OnDestroy so a destroyed manager receives no more
      // messages.
      QMCommon.Messenger<GameObject>.AddListener("ItemTrigger",ItemTrigger);
      itemToEat = area2.transform.Find("item1/item").gameObject;
      movePath1 = GameObject.Find("movePath1").GetComponent<LinearMovePath>();

    }

    void OnDestroy(){
      QMCommon.Messenger<GameObject>.RemoveListener("ItemTrigger",ItemTrigger);
    }

    /// <summary>
    /// DrawNum runs before Guide so the first guide pass, after its 1.5 s wait, finds DrawNum and
    /// demonstrates drawing.
    /// </summary>
    protected override void BeginPlay() {
        base.BeginPlay();

        DrawNum();
        Guide();
        PlayAudioDub("num1/num1_dub1");

    }

    private void Guide() {
        // Prevents a second guide loop from stacking on one that is already running.
        if (isGuideing) {
            return;
        }
        StartCoroutine(AutoFillCoroutine());
    }
    private void StopGuide() {
        isGuideing = false;
        // This stops every coroutine on this component, including a ResetItem that is running, not
        // only the guide loop.
        StopAllCoroutines();
    }

    /// <summary>
    /// In DrawNum it fills from 0 in steps of 0.005 up to 0.3 (60 steps), then GoOriginal undoes
    /// the unfinished fill. In AddCream it lowers the cream 0.03 per step until y reaches 1.5; from
    /// the home height 2.51 used by CreamGoOriginal that is 34 steps. In other stages it only
    /// waits. Each pass then waits 1.5 s and runs again.
    /// </summary>
    IEnumerator AutoFillCoroutine() {
        isGuideing = true;
        yield return new WaitForSeconds(1.5f);
        if (playStatus == PlayStatus.DrawNum) {
            writePath.Fill(0);
            while(writePath.fillAmount < 0.3f) {
                writePath.fillAmount += 0.005f;
                writePath.Fill(writePath.fillAmount);
                yield return new WaitForSeconds(0.001f);
            }
            GoOriginal();
        } else if (playStatus == PlayStatus.AddCream) {
            Vector3 creamPosition = cream.transform.position;
            // Zeroed so MoveCream places the cream exactly at the demonstrated height.
            offsetY = 0;
            while(creamPosition.y > 1.5f) {
                 creamPosition.y -= 0.03f;
                 MoveCream(creamPosition);
                yield return new WaitForSeconds(0.001f);

            }
            GoOriginal();
        }
        yield return new WaitForSeconds(1.5f);
        // Yields a nested run of itself, so the demonstration repeats until StopGuide ends it.
        yield return AutoFillCoroutine();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) {
            
            // A press is ignored during teaching, during a rewind, or once the next area is
            // loading.
            if (isTeaching) return;
            if (reseting) {
                return;
            }
            if (playNextArea) return;
        
            // A zero-direction ray returns the collider lying under the pointer, if any.
            RaycastHit2D rayHit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (rayHit.collider != null) {
                if (rayHit.collider.gameObject.name == "pathBegin" || rayHit.collider.gameObject.name == "cream") {
                     
                    canDraw = true;
                    isTouched = true;
                    isEnd = false;
                    if (playStatus == PlayStatus.AddCream) {
                        PlayAudioEffect("num1/addcream");
                    } else {
                        PlayAudioEffect("num1/drawcream");
                    }
                } else if (rayHit.collider.gameObject.name == "path") {
                    isTouched = true;
                }
                // Only AddCream records the offset between the pressed object and the click.
                if (isTouched && playStatus == PlayStatus.AddCream) {

                    
                    offsetY = (rayHit.collider.gameObject.transform.position - TouchUtil.GetCurrentPlatformClickPosition(Camera.main)).y;
                }
            }
            
        } else if (Input.GetMouseButtonUp(0)) {
            if (playNextArea) return;
          
            // Stops the draw or cream sound started on the press.
            audioEffects.Stop();
            
            if (isTeaching) return;
            
            canDraw = false;
            // A release before completion undoes the partial fill or sends the cream back.
            if (isTouched && !reseting) {
                GoOriginal();
            }

            isTouched = false;
            // The release that ends a completed drawing moves the activity into its cream stage.
            if (playStatus == PlayStatus.CompleteDraw) {
                playStatus = PlayStatus.AddCream;
                PlayAudioDub("num1/num1_dub2");
            }
        }
        // Drag handling runs each frame while the press started on a drawable object. It stops
        // during a rewind, after the end has been reached, or when the press started only on the
        // path.
        if (isTouched) {
            if (reseting) return;
            if (isEnd) {
                return;
            }
            if (!canDraw) return;
            RaycastHit2D rayHit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (rayHit.collider != null) {
                // While the pointer stays on these colliders, the first contact stops the guide
                // and then each frame advances the current stage.
                if (rayHit.collider.gameObject.name == "pathBegin" || rayHit.collider.gameObject.name == "path" || rayHit.collider.gameObject.name == "cream") {
                    if (isGuideing) {
                        StopGuide();
                    }
                    Vector3 touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    if (playStatus == PlayStatus.AddCream) {
                        movePath1.Move (touchPoint);
                        CheckItem(cream.transform.position);
                    } else if (playStatus == PlayStatus.DrawNum) {
                        writePath.Fill(touchPoint);
                    
                    }
                    
                } else if (rayHit.collider.gameObject.name == "end") {
                    
                    // Reaching "end" in AddCream shrinks the cream to zero over 0.5 s; its
                    // "HideCream" callback starts PlayNextArea.
                    if (playStatus == PlayStatus.AddCream) {
                          isEnd = true;
                        Debug.Log("到达最后");
                        iTweenUtil.ScaleTo(cream, gameObject, new Vector3(0, 0, 0), 0.5f,0, "HideCream");
                    }
                }
            } else { 
                if (!reseting) {
                    GoOriginal();
                }
            }
        } else {
            // Clears the rewind flag once no items remain triggered, because ResetItem leaves
            // triggerIndex at -1 without clearing reseting itself.
            if (reseting && triggerIndex<0) {
                reseting = false;
            }
        }
    }
    private void DrawNum() {
        playStatus = PlayStatus.DrawNum;
        
       
        
    }
    /// <summary>
    /// Runs when the path is fully filled. It advances to CompleteDraw, scales ny in, drops the
    /// current touch, enables the "end" collider that finishes the cream stage, and restarts the
    /// guide that the drag had stopped.
    /// </summary>
    private void OnFillComplete(GameObject o) {
        Debug.Log("OnFillComplete");
        playStatus = PlayStatus.CompleteDraw;
        AddCream();
        isTouched = false; 
        GameObject.Find("end").GetComponent<BoxCollider2D>().enabled = true;
        Guide();
    }
    private void OnResetComplete(GameObject o) {
         
    }

    /// <summary>
    /// Undoes unfinished progress for the current stage. A completed fill is kept, and CompleteDraw
    /// or None do nothing.
    /// </summary>
    private void GoOriginal() {
        if (playNextArea) {
            return;
        }
        if (playStatus == PlayStatus.DrawNum) {
            if (!writePath.completed) {
                writePath.Reset();
            }
            
        } else if (playStatus == PlayStatus.AddCream) {
            CreamGoOriginal();
        }
    }

    /// <summary>
    /// Receives the callback names passed to iTweenUtil. Names not handled here go to the base
    /// iTweenComplete, including "ScaleCreamToEat" and "ShowPathWay".
    /// </summary>
    private void iTweenOncomplete(string param) {
        if (param == "completeGoOriginal") {
        } else if (param == "HideCream") {
            StartCoroutine(PlayNextArea());
        } else if (param == "AddCream") {
        } else if (param == "MoveCreamToEat") {
            
            // Chains the eating sound, then the third dub, then MoveNumToEnd.
            PlayAudioEffectAndCallback("num1/eatcake2", () => {
                PlayAudioDubAndCallback("num1/num1_dub3", () => {

                    MoveNumToEnd();
                });
            });
            // numEventHandler follows animation "7" with "4".
            armatureNum.animation.Play("7");
            Destroy(itemToEat);
        } else {
            iTweenComplete(param);
        }
    }

    private void AddCream() {
        iTweenUtil.ScaleTo(ny, gameObject, new Vector3(1f,1f,1f), 1f, 0f, "AddCream");
        
    }

    private void MoveCream(Vector3 touchPoint) {
        // Keeps the cream on ny's x and at z 1, and moves it only vertically.
        float y = touchPoint.y + offsetY;
        
        cream.transform.position = new Vector3(ny.transform.position.x, y, 1);
        CheckItem(cream.transform.position);
    }
    
    private void CheckItem(Vector3 creamPosition) {
        if (isEnd) return;
        // The z value is dropped so each Num1Cream compares a 2D point.
        Vector3 positionChecker = new Vector3(creamPosition.x, creamPosition.y);
     
        for (int i = 0; i < creams.transform.childCount; i++)
        {
           GameObject item = creams.transform.GetChild(i).gameObject; 
           item.GetComponent<Num1Cream>().CheckItem(positionChecker);
        }
    }
    
    private void CreamGoOriginal() {
        // Tweens the cream back to its home (0, 2.51) over 0.5 s while the items rewind.
        iTweenUtil.MoveTo(cream, gameObject, new Vector3(0f,2.51f,1), 0.5f, 0, "");
        StartCoroutine(ResetItem());
    }

    private void ItemTrigger(GameObject item) {
        if (reseting) {
            return;
        }
        // The number comes from the name with "cream" removed. After "cream2" then "cream1",
        // triggerIndex stays 2.
        int i = DataConverter.ToInt(item.name.Replace("cream",""));
        if (i > triggerIndex) {
             triggerIndex = i;
        }
    }

    /// <summary>
    /// Rewinds items from triggerIndex down to 0, one every 0.01 s. For triggerIndex 2 it resets
    /// items 2, 1 and 0 and leaves triggerIndex at -1.
    /// </summary>
    IEnumerator ResetItem() {
        if (isEnd) yield break;
        reseting = true;
        if (triggerIndex < 0) {
            reseting = false;
            yield break;
        }
        
        while(triggerIndex > -1) {
            itemList[triggerIndex].GetComponent<Num1Cream>().ResetItem();
            yield return new WaitForSeconds(0.01f);
            triggerIndex--;
        }
    }

    protected override void ActionItemComplete(GameObject chooseItem) {
        // Moves the item toward (-3.3, -1.5) while it shrinks to 0.4 over the same 0.8 s; only the
        // move's "MoveCreamToEat" callback continues the sequence.
        iTweenUtil.MoveTo(itemToEat, gameObject, new Vector3(-3.3f,-1.5f,1), 0.8f, 0f, "MoveCreamToEat");
        iTweenUtil.ScaleTo(itemToEat, gameObject, new Vector3(0.4f,0.4f,1f), 0.8f, 0f, "ScaleCreamToEat");

    }

    protected override void ActionCompleteCard() {
    }

    /// <summary>
    /// Animations "2" and "3" hand off to each other in a loop, and "7" settles into "4".
    /// </summary>
    protected override void numEventHandler(string type, EventObject eventObject) {
        if (type == EventObject.COMPLETE) {
            if (eventObject.animationState.name == "2") {
                armatureNum.animation.Play("3");
            } else if (eventObject.animationState.name == "3") {
                armatureNum.animation.Play("2");
            } else if (eventObject.animationState.name == "7") {
                armatureNum.animation.Play("4");
            }
        }
    }
}
