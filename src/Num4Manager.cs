/*
 * Runs a six-part tracing activity in which the player starts each stroke on a start collider and
 * drags along a strokes collider to fill WritePath parts in order. There are two start/strokes
 * collider pairs; OnFillComplete enables one pair, disables the other, and keeps startName and
 * strokesName matched to the active pair. From part 3 on, a sleigh object is placed along an
 * iTweenPath at the current fill amount while filling, during the demo and while rewinding. A
 * looping demo coroutine shows every part except 1 and 4 until the player drags, and rewinds of
 * parts 1 and 4 also fall back to the part before. Finishing part 5 plays the closing dub and
 * moves to the next area.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Num4Manager : BaseNumManager
{
    private GameObject sleigh;
    private GameObject items;
	private GameObject touchObject;
	/// <summary>
	/// Set by a press on the active start collider and cleared on release; OnFillComplete reads it
	/// to reject fills of parts 0, 3 and 5 that happen without a drag.
	/// </summary>
	bool isTouched = false;
	/// <summary>
	/// Set by GoOriginal while a part rewinds and cleared by Play, so drags are ignored until the
	/// rewind has finished.
	/// </summary>
	bool reseting = false;
    /// <summary>
    /// Index into partList of the current part, from 0 to 5; it never goes past 5, because
    /// finishing part 5 returns before the increment.
    /// </summary>
    private int writeIndex;
    private GameObject curPart;
    private bool writeEnd;
    private DragonBones.UnityArmatureComponent armatureMoveItem;
    protected string ItemIdleAnimName;
    protected string ItemMoveAnimName;
    private GameObject strokes1;
    private GameObject strokes2;
    private GameObject start1;
    private GameObject start2;
    /// <summary>
    /// Name of the start collider that must be pressed to begin a drag; strokesName names the
    /// collider that keeps the drag going.
    /// </summary>
    private string startName;
    private string strokesName;
    private WritePath writePath;
    private IList<WritePath> partList;
    private GameObject paths;
    private IList<Vector3[]> pathList;
    /// <summary>
    /// Path used by the sleigh: 0 for part 3, 1 for part 4 and 2 for part 5, as set by
    /// OnFillComplete.
    /// </summary>
    private int pathIndex;
    /// <summary>
    /// True while AutoFillCoroutine is running, which keeps Guide from starting a second copy.
    /// </summary>
    private bool isGuideing;

    // Use this for initialization
    void Start () {
        BaseStart(4);

        strokes1 = GameObject.Find("strokes1");
        strokes2 = GameObject.Find("strokes2");
        start1 = GameObject.Find("start1");
        start2 = GameObject.Find("start2");
        sleigh = GameObject.Find("sleigh");

        partList = new List<WritePath>();
        for (int i = 0; i < parts.transform.childCount; i++)
        {
            WritePath path = parts.transform.GetChild(i).gameObject.GetComponent<WritePath>();
            if (path != null)
            {
                path.OnFillComplete = OnFillComplete;
                path.OnResetComplete = OnResetComplete;
                // Only parts from index 3 on get OnReset, so only their rewinds move the sleigh.
                if (i > 2)
                {
                    path.OnReset = OnReset;
                }
            }
            // A null entry is kept too, so partList indices match child indices.
            partList.Add(path);
        }

        pathList = new List<Vector3[]>();
        paths = GameObject.Find("paths");
        for (int i = 0; i < paths.transform.childCount; i++)
        {
            iTweenPath path = paths.transform.GetChild(i).gameObject.GetComponent<iTweenPath>();
            if (path != null)
            {
                pathList.Add(path.nodes.ToArray());
            }
        }

        // The first collider pair is active at start, so parts 0 and 1 begin on start1.
        writeIndex = 0;
        startName = "start1";
        strokesName = "strokes1";
    }

    protected override void BeginPlay()
    {
        base.BeginPlay();
        Play();
        PlayAudioDub("num4/num4_dub1");
    }

    private void Play()
    {
        writePath = partList[writeIndex];
        writePath.EnableFill = true;
        // Clears the rewind lock; Play is also reached from OnResetComplete after a rewind.
        reseting = false;
        Guide();
    }

    private void Guide()
    {
        if (isGuideing)
        {
            return;
        }
        // Parts 1 and 4 get no demo.
        if (writeIndex != 1 && writeIndex != 4)
        {
            StartCoroutine(this.AutoFillCoroutine());
        }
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
        writePath.Fill(0f);
        // The demo raises fillAmount by 0.01 up to 0.3 and then lowers it by 0.02 back to 0, which
        // is 30 and 15 steps from 0, so it rewinds itself without GoOriginal.
        while (writePath.fillAmount < 0.3f)
        {
            writePath.fillAmount += 0.01f;
            writePath.Fill(writePath.fillAmount);
            // For parts 3 and 5 the sleigh follows the demo fill, but it is not placed while the
            // fill amount is 0.
            if (writeIndex == 3 || writeIndex == 5)
            {
                if (writePath.fillAmount > 0f)
                {
                    iTween.PutOnPath(sleigh, pathList[pathIndex], writePath.fillAmount);
                }
            }
            yield return new WaitForSeconds(0.001f);
        }
        while (writePath.fillAmount > 0f)
        {
            writePath.fillAmount -= 0.02f;
            writePath.Fill(writePath.fillAmount);
            if (writeIndex == 3 || writeIndex == 5)
            {
                if (writePath.fillAmount > 0f)
                {
                    iTween.PutOnPath(sleigh, pathList[pathIndex], writePath.fillAmount);
                }
            }
            yield return new WaitForSeconds(0.001f);
        }
        yield return new WaitForSeconds(1.5f);
        // Yielding the nested enumerator repeats the demo after 1.5 seconds, and this continues
        // until StopGuide ends it.
        yield return AutoFillCoroutine();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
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
                // Only the active start collider begins a drag; parts 0 to 2 play a snow sound and
                // parts 3 to 5 play a sleigh sound.
                if (hit.collider.gameObject.name == startName)
                {
                    isTouched = true;
                    if (writeIndex < 3)
                    {
                        PlayAudioEffect("num4/snow");
                    }
                    else if (writeIndex < 6)
                    {
                        PlayAudioEffect("num4/sleigh");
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
            // After the last part, releases no longer stop sounds or rewind anything.
            if (writeIndex > 5)
            {
                return;
            }
            audioEffects.Stop();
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
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null)
            {
                // During a drag, either collider of the active pair keeps the fill going, so the
                // pointer can leave the start area and follow the stroke.
                if (hit.collider.gameObject.name == startName || hit.collider.gameObject.name == strokesName)
                {
                    if (isGuideing)
                    {
                        StopGuide();
                    }
                    if (writeIndex >= 3)
                    {
                        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        writePath.Fill(pos);
                        // The sleigh is placed on pathList[pathIndex] only once the fill is above
                        // zero.
                        if (writePath.fillAmount > 0f)
                        {
                            iTween.PutOnPath(sleigh, pathList[pathIndex], writePath.fillAmount);
                        }
                    }
                    else
                    {
                        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        writePath.Fill(pos);
                    }
                    return;
                }
            }
            // Moving off both active colliders rewinds the unfinished part.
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
        // Completed parts and the closing phase are never rewound.
        if (writePath.completed)
        {
            return;
        }
        reseting = true;
        if (!writePath.completed)
        {
            writePath.Reset();
        } else
        {
            reseting = false;
        }
    }

    private void OnFillComplete(GameObject o)
    {
        // Parts 1, 2 and 4 are accepted however they were filled, and the drag ends. Parts 0, 3
        // and 5 are undone unless the player was dragging, so demo fills do not count.
        if (writeIndex == 1 || writeIndex == 2 || writeIndex == 4)
        {
            isTouched = false;
        }
        else
        {
            if (!isTouched)
            {
                writePath.completed = false;
                GoOriginal();
                return;
            }
        }

        // Completing part 1 or 4 activates the second pair, and any other completion activates the
        // first. As a result, parts 0, 1, 3 and 4 are traced on pair 1 and parts 2 and 5 on pair
        // 2.
        if (writeIndex == 1 || writeIndex == 4)
        {
            startName = "start2";
            strokesName = "strokes2";
            start1.GetComponent<BoxCollider2D>().enabled = false;
            strokes1.GetComponent<PolygonCollider2D>().enabled = false;
            start2.GetComponent<BoxCollider2D>().enabled = true;
            strokes2.GetComponent<PolygonCollider2D>().enabled = true;
        }
        else
        {
            startName = "start1";
            strokesName = "strokes1";
            start1.GetComponent<BoxCollider2D>().enabled = true;
            strokes1.GetComponent<PolygonCollider2D>().enabled = true;
            start2.GetComponent<BoxCollider2D>().enabled = false;
            strokes2.GetComponent<PolygonCollider2D>().enabled = false;
        }

        // After part 2 the sleigh scales in; after part 3 it turns to 90 degrees about z; after
        // part 4 it scales to zero and iTweenOncomplete brings it back; after part 5 it scales
        // away and the activity ends.
        if (writeIndex == 2)
        {
            ShowSleigh();
        }
        else if (writeIndex == 3)
        {
            iTweenUtil.RotateTo(sleigh, gameObject, new Vector3(1, 1, 90f), 0.3f, 0f, "RotateSleigh", iTween.EaseType.linear, iTween.LoopType.none);
        }
        else if (writeIndex == 4)
        {
            iTweenUtil.ScaleTo(sleigh, gameObject, new Vector3(0, 0, 0), 0.5f, 0f, "ScaleZeroSleigh", iTween.EaseType.linear, iTween.LoopType.none);
        }
        else if (writeIndex == 5)
        {
            // playNextArea stops further rewinds and presses, and returning here keeps writeIndex
            // at 5.
            playNextArea = true;
            iTweenUtil.ScaleTo(sleigh, gameObject, new Vector3(0, 0, 0), 0.5f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
            CompleteWrite();
            return;
        }

        writeIndex++;
        // Example: completing part 3 makes writeIndex 4 and pathIndex 1, and completing part 4
        // makes them 5 and 2; part 3 itself uses pathIndex 0.
        if (writeIndex > 3)
        {
            pathIndex++;
        }
        Play();
    }

    private void OnReset(float fillAmount)
    {
        // Keeps the sleigh on its path at the fill amount of the part being rewound.
        if (writeIndex >= 3)
        {
            iTween.PutOnPath(sleigh, pathList[pathIndex], fillAmount);
        }
    }

    private void OnResetComplete(GameObject o)
    {
        // A rewind of part 1 also rewinds part 0, whose own reset completion then reaches Play.
        if (writeIndex == 1)
        {
            writeIndex = 0;
            partList[writeIndex].Reset();
        }
        else if (writeIndex == 4)
        {
            // A rewind of part 4 turns the sleigh to -16.41 degrees, returns to part 3 with
            // pathIndex 0 and rewinds that part, with the sleigh following through OnReset.
            iTweenUtil.RotateTo(sleigh, gameObject, new Vector3(1, 1, -16.41f), 0.2f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
            writeIndex = 3;
            pathIndex = 0;
            partList[writeIndex].Reset();
        }
        else
        {
            Play();
        }
    }

    private void ShowSleigh()
    {
        // Scales the sleigh to full size over 0.5 seconds and plays the second dub.
        iTweenUtil.ScaleTo(sleigh, gameObject, new Vector3(1f, 1f, 1f), 0.5f, 0f, "ShowSleigh", iTween.EaseType.linear, iTween.LoopType.none);
        PlayAudioDub("num4/num4_dub2");
    }

    private void iTweenOncomplete(string param)
    {
        // After the sleigh shrinks to zero, it is moved to a fixed position, its z rotation is
        // cleared and it is scaled back to full size. The resulting "ScaleNormalSleigh"
        // completion, like every other name, goes to iTweenComplete.
        if (param == "ScaleZeroSleigh")
        {
            sleigh.transform.position = new Vector3(0.66f, 1.76f, 1f);
            Vector3 eulerAngle = sleigh.transform.localEulerAngles;
            eulerAngle.z = 0f;
            sleigh.transform.localEulerAngles = eulerAngle;
            iTweenUtil.ScaleTo(sleigh, gameObject, new Vector3(1, 1, 1), 0.5f, 0f, "ScaleNormalSleigh", iTween.EaseType.linear, iTween.LoopType.none);
        }
        else
        {
            iTweenComplete(param);
        }
    }

    private void CompleteWrite()
    {
        // The third dub's callback starts PlayNextArea.
        PlayAudioDubAndCallback("num4/num4_dub3", () => StartCoroutine(PlayNextArea()));
    }
}
