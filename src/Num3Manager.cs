/*
 * Runs a tracing activity in which the player drags over an object named "collider" to fill four
 * WritePath parts in order, with writeIndex picking the current one. Start wires each part's fill
 * and reset callbacks and gathers the iTweenPath node arrays. BeginPlay starts the first part
 * through Play. Update turns press, drag and release into fills or rewinds, and a demo coroutine
 * loops on parts 0 and 2 until the player touches. The callbacks advance writeIndex or step it
 * back, and after the fourth part the flower animation plays, followed by the next area.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Num3Manager : BaseNumManager
{
    private GameObject items;
	private GameObject touchObject;
	/// <summary>
	/// Set by a press on the collider and cleared on release; OnFillComplete reads it so that fills
	/// of parts 0 and 2 count only while the player is dragging.
	/// </summary>
	bool isTouched = false;
	/// <summary>
	/// Set by GoOriginal while a part rewinds and cleared by Play, so presses and drags are ignored
	/// until the rewind has finished.
	/// </summary>
	bool reseting = false;
    int stepIndex;
    int totalStep;
    private WritePath writePath;
    /// <summary>
    /// Index into partList of the part being traced, from 0 to 3; a value of 4 means every part is
    /// done.
    /// </summary>
    private int writeIndex;
    private GameObject moveItem;
    protected string ItemIdleAnimName;
    protected string ItemMoveAnimName;
    private IList<WritePath> partList;
    private GameObject paths;
    private IList<Vector3[]> pathList;
    /// <summary>
    /// Index into pathList for the path moveItem follows; it advances together with writeIndex on
    /// each fill completion.
    /// </summary>
    private int pathIndex;
    /// <summary>
    /// True while AutoFillCoroutine is running, which keeps Guide from starting a second copy.
    /// </summary>
    private bool isGuideing;
    private GameObject flower;
    private DragonBones.UnityArmatureComponent flowerArmature;
	
	// Use this for initialization
	void Start () {
        BaseStart(3);
		// 读取UI
        moveItem = area1.transform.Find("moveItem").gameObject;
        flower = GameObject.Find("flower");
		flowerArmature = flower.GetComponent<DragonBones.UnityArmatureComponent>();
		flowerArmature.AddEventListener(DragonBones.EventObject.COMPLETE, flowerEventHandler);

        partList = new List<WritePath>();
        for (int i = 0; i < parts.transform.childCount; i++)
        {
            WritePath path = parts.transform.GetChild(i).gameObject.GetComponent<WritePath>();
            if (path != null)
            {
                path.OnFillComplete = OnFillComplete;
                path.OnResetComplete = OnResetComplete;
                // Only the first two parts get OnReset, so moveItem is moved along its path only
                // while those parts rewind.
                if (i < 2)
                {
                    path.OnReset = OnReset;
                }
            }
            // A null entry is added too, so partList indices stay equal to child indices and
            // writeIndex can address the children directly.
            partList.Add(path);
        }

        pathList = new List<Vector3[]>();
        paths = GameObject.Find("paths");
        for (int i = 0; i < paths.transform.childCount; i++)
        {
            iTweenPath path = paths.transform.GetChild(i).gameObject.GetComponent<iTweenPath>();
            if (path != null)
            {
                // Only children with an iTweenPath are added, so pathList can be shorter than the
                // child list.
                pathList.Add(path.nodes.ToArray());
            }
        }

    }

    protected override void BeginPlay()
    {
        base.BeginPlay();
        Play();
        PlayAudioDub("num3/num3_dub1");
    }

    private void Play()
    {
        // Clears the rewind lock set by GoOriginal; Play is also reached from OnResetComplete once
        // a rewind ends.
        reseting = false;
        writePath = partList[writeIndex];
        writePath.EnableFill = true;
        Guide();
    }

    private void Guide()
    {
        if (isGuideing)
        {
            return;
        }
        // The demo runs only for parts 0 and 2.
        if (writeIndex == 0 || writeIndex == 2)
        {
            StartCoroutine(this.AutoFillCoroutine());
        }
    }

    private void StopGuide()
    {
        isGuideing = false;
        // StopAllCoroutines stops every coroutine started on this component, so the nested
        // AutoFillCoroutine chain ends with it.
        StopAllCoroutines();
    }

    private IEnumerator AutoFillCoroutine()
    {
        isGuideing = true;
        yield return new WaitForSeconds(1.5f);
        // Fill(0f) is applied first, then fillAmount rises by 0.005 per step until it reaches
        // 0.35, which takes 70 steps from 0; for parts 0 and 1 moveItem is placed at the matching
        // point of its path.
        writePath.Fill(0f);
        if (writeIndex < 2)
        {
            moveItem.SetActive(true);
        }
        while (writePath.fillAmount < 0.35f)
        {
            writePath.fillAmount += 0.005f;
            writePath.Fill(writePath.fillAmount);
            if (writeIndex < 2)
            {
                iTween.PutOnPath(moveItem, pathList[pathIndex], writePath.fillAmount);
            }
            yield return new WaitForSeconds(0.001f);
        }
        if (writeIndex < 2)
        {
            moveItem.SetActive(false);
        }
        // GoOriginal rewinds the demo fill; its OnResetComplete calls Play, and Guide returns
        // early there because isGuideing is still true.
        GoOriginal();
        yield return new WaitForSeconds(1.5f);
        // Yielding the nested enumerator repeats the demo after a 1.5 second pause, and this
        // continues until StopGuide.
        yield return AutoFillCoroutine();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A press starts a drag only when no teaching, area change, existing drag or rewind is
            // in progress, and only when the pointer is over the object named "collider".
            if (isTeaching)
            {
                return;
            }
            if (playNextArea)
            {
                return;
            }
            if (isTouched)
            {
                return;
            }
            if (reseting)
            {
                return;
            }
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null)
            {
                if (hit.collider.gameObject.name == "collider")
                {
                    // Parts 0 and 1 show moveItem with a shovel sound, while parts 2 and 3 play a
                    // water sound.
                    if (writeIndex < 2)
                    {
                        moveItem.SetActive(true);
                        PlayAudioEffect("num3/shovel");
                    }
                    else if (writeIndex < 4)
                    {
                        PlayAudioEffect("num3/water");
                    }
                    isTouched = true;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (isTeaching)
            {
                return;
            }
            // After the last part, releases no longer stop sounds or rewind anything.
            if (writeIndex > 3)
            {
                return;
            }
            audioEffects.Stop();
            moveItem.SetActive(false);
            // Releasing the button before a part is complete rewinds that part.
            if (isTouched)
            {
                if (!reseting)
                {
                    GoOriginal();
                }
            }
            isTouched = false;
        }

        if (isTouched)
        {
            if (reseting)
            {
                return;
            }
            if (playNextArea)
            {
                return;
            }
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null)
            {
                if (hit.collider.gameObject.name == "collider")
                {
                    // The first real drag over the collider ends the demo.
                    if (isGuideing)
                    {
                        StopGuide();
                    }
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // Fill receives the pointer's world position; for parts 0 and 1 moveItem
                    // follows it with z set to 0.
                    writePath.Fill(pos);
                    if (writeIndex < 2)
                    {
                        moveItem.transform.position = new Vector3(pos.x, pos.y, 0f);
                    }
                    return;
                }
            }
            // Dragging off the collider rewinds the unfinished part even while the button stays
            // down.
            if (!reseting)
            {
                GoOriginal();
            }
        }
    }

    private void GoOriginal()
    {
        if (playNextArea)
        {
            return;
        }
        // Completed parts and the final flower phase are never rewound.
        if (writePath.completed)
        {
            return;
        }
        // reseting stays true until OnResetComplete reaches Play.
        reseting = true;
        if (!writePath.completed)
        {
            writePath.Reset();
        }
        else
        {
            reseting = false;
        }
    }

    private void OnFillComplete(GameObject o)
    {
        // For parts 0 and 2, a fill reached without a drag, as from the demo, is undone by
        // clearing completed and rewinding the part.
        if (writeIndex == 0 || writeIndex == 2)
        {
            if (!isTouched)
            {
                writePath.completed = false;
                GoOriginal();
                return;
            }
        }

        // Example: finishing part 1 moves writeIndex and pathIndex from 1 to 2, clears isTouched,
        // plays the second dub and starts part 2.
        writeIndex++;
        pathIndex++;
        if (writeIndex == 4)
        {
            PlayFlower();
        }
        else if (writeIndex == 2)
        {
            isTouched = false;
            PlayAudioDub("num3/num3_dub2");
            Play();
        }
        else
        {
            Play();
        }
    }

    private void OnReset(float fillAmount)
    {
        // Keeps moveItem on its path at the fill amount of the part being rewound.
        iTween.PutOnPath(moveItem, pathList[pathIndex], fillAmount);
    }

    private void OnResetComplete(GameObject o)
    {
        // Rewinding part 1 also sends writeIndex back to 0 and rewinds part 0; that second reset
        // completes with writeIndex 0 and reaches Play. Part 3 falls back to part 2 in the same
        // way.
        if (writeIndex == 1)
        {
            writeIndex = 0;
            pathIndex = 0;
            partList[writeIndex].Reset();
        }
        else if (writeIndex == 3)
        {
            writeIndex = 2;
            pathIndex = 0;
            partList[writeIndex].Reset();
        }
        else
        {
            Play();
        }
    }

    private void iTweenOncomplete(string param)
    {
        // Passes the tween completion name on to iTweenComplete unchanged.
        iTweenComplete(param);
    }

    private void PlayFlower()
    {
        // From here on, playNextArea blocks presses, drags and GoOriginal.
        playNextArea = true;
        flowerArmature.animation.Play("2", -1);
        PlayAudioEffect("num3/flower", false);
    }

    private void flowerEventHandler(string type, DragonBones.EventObject eventObject)
    {
        // Only the end of animation "2" continues the sequence: animation "4" starts, then the
        // third dub plays, and its callback starts PlayNextArea.
        if (type == DragonBones.EventObject.COMPLETE && eventObject.animationState.name == "2")
        {
            flowerArmature.animation.Play("4", -1);
            PlayAudioDubAndCallback("num3/num3_dub3", () => StartCoroutine(PlayNextArea()));
        }
    }
}
