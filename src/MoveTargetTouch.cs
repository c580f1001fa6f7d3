/*
 * Drags a pressed object, or a clone of it, with the pointer, then tweens it onto a target or back
 * to where the drag began. Update handles press, release and following. CollisionTarget receives
 * enter and leave messages and records the current target. MoveToTarget and MoveOrigin start
 * iTween moves, and iTweenOncomplete, called back when a tween ends, clears the drag state.
 * isMoveing stays set for the whole tween and blocks input, messages and new tweens until then.
 * Condition and CheckCorrect are invoked directly, so they must be assigned before use.
 */
using System;
using UnityEngine;

public class MoveTargetTouch : MonoBehaviour
{
    public bool IsCopy;
    public bool AutoMoveToTarget;
    public bool IsMoveToTouchPosition;
    public string MessengerName;
    public float MoveObjectZ;
    /// <summary>
    /// These speed values reach iTween as the time argument with speed 0, so they are durations in
    /// seconds. A zero from the inspector becomes 0.5 in Start.
    /// </summary>
    public float MoveSpeed;
    public float MoveOriginSpeed;
    public float RotateSpeed;
    public float ScaleSpeed;

    [HideInInspector] public Func<GameObject, bool> Condition;
    [HideInInspector] public Action<GameObject> MouseDownCallback;
    [HideInInspector] public Action<GameObject> MouseUpCallback;
    public Func<GameObject, GameObject, bool> CheckCorrect;
    public Action<GameObject, Vector3> MoveObjectInject;
    public Func<GameObject, GameObject, Vector3> MoveTargetPosition;
    public Func<GameObject, GameObject, Vector3> RotationTargetVector;
    public Func<GameObject, GameObject, GameObject> RotationTargetObject;
    public Func<GameObject, GameObject, Vector3> ScaleTargetVector;
    public Func<GameObject, GameObject, GameObject> ScaleTargetObject;
    [HideInInspector] public Action<GameObject, GameObject> MoveTargetCallback;
    [HideInInspector] public Action<GameObject, GameObject> MoveTargetCompleteCallback;
    [HideInInspector] public Action<GameObject> MoveOriginCompleteCallback;
    [HideInInspector] public Func<GameObject, Vector3, Vector3> MoveOriginInject;

    /// <summary>
    /// Set on a successful press and cleared only in iTweenOncomplete or when a release finds no
    /// object.
    /// </summary>
    private bool isTouched;
    private GameObject touchObject;
    private bool isInTarget;
    /// <summary>
    /// World position of the pressed object at press time; MoveOrigin returns here.
    /// </summary>
    private Vector3 originPosition;
    private bool isMoveing;
    private GameObject targetObject;

    /// <summary>
    /// Object position minus pointer position at press time, so the object keeps its grip point
    /// instead of jumping its center to the pointer.
    /// </summary>
    private Vector3 offset;

    private void Start()
    {
        isInTarget = false;
        originPosition = Vector3.zero;
        isMoveing = false;

        if(MoveSpeed == 0)
        {
            MoveSpeed = 0.5f;
        }

        if(MoveOriginSpeed == 0)
        {
            MoveOriginSpeed = 0.5f;
        }

        if(RotateSpeed == 0)
        {
            RotateSpeed = 0.5f;
        }

        if(ScaleSpeed == 0)
        {
            ScaleSpeed = 0.5f;
        }

        if(string.IsNullOrEmpty(MessengerName))
        {
            MessengerName = "CollisionTarget";
        }
        QMCommon.Messenger<bool, GameObject, GameObject>.AddListener(MessengerName, CollisionTarget);
    }

    public void ModifyMessengerName(string name)
    {
        // The old subscription is removed before renaming; removing afterwards would target the
        // new name and leave the old listener registered.
        QMCommon.Messenger<bool, GameObject, GameObject>.RemoveListener(MessengerName, CollisionTarget);
        MessengerName = name;
        QMCommon.Messenger<bool, GameObject, GameObject>.AddListener(MessengerName, CollisionTarget);
    }

    private void OnDestroy()
    {
        QMCommon.Messenger<bool, GameObject, GameObject>.RemoveListener(MessengerName, CollisionTarget);
    }

    public void Update()
    {
        // Returning here also stops the follow step below while a tween runs, because isTouched
        // stays true until the tween completes.
        if(isMoveing)
        {
            return;
        }
        if(Input.GetMouseButtonDown(0))
        {
            // A zero-direction ray tests only the point under the cursor.
            RaycastHit2D hit2d = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if(hit2d.collider != null)
            {
                if(Condition.Invoke(hit2d.collider.gameObject))
                {
                    isTouched = true;

                    // Example: an object at (2,1,0) pressed at (1.5,1,0) gives offset (0.5,0,0),
                    // so later frames place it half a unit right of the pointer.
                    offset = hit2d.collider.gameObject.transform.position - TouchUtil.GetCurrentPlatformClickPosition(Camera.main);

                    originPosition = hit2d.collider.gameObject.transform.position;
                    //Instantiate a object
                    if(IsCopy)
                    {
                        // The clone appears at the original's position and is the object that gets
                        // dragged and tweened, while the original stays put.
                        touchObject = GameObject.Instantiate(hit2d.collider.gameObject, hit2d.collider.gameObject.transform.position, Quaternion.identity);
                    }
                    else
                    {
                        touchObject = hit2d.collider.gameObject;
                    }
                    MouseDownCallback?.Invoke(touchObject);
                }
            }
        }
        else if(Input.GetMouseButtonUp(0))
        {
            // In auto mode, target decisions happen when the trigger message arrives, so a release
            // that reaches this point with no tween running sends the object home.
            if(!AutoMoveToTarget)
            {
                CheckInTarget();
            }
            else
            {
                MoveOrigin();
            }
            // A release with nothing pressed still reaches here; CheckInTarget and MoveOrigin both
            // return early when touchObject is null.
            if(MouseUpCallback != null && touchObject != null)
            {
                MouseUpCallback.Invoke(touchObject);
            }
        }

        if(isTouched && touchObject != null)
        {
            var touchPosition = TouchUtil.GetCurrentPlatformClickPosition(Camera.main) + offset;
            // Depth is forced to MoveObjectZ, because the pointer position always has z = 0.
            touchPosition.z = MoveObjectZ;
            touchObject.transform.position = touchPosition;
            MoveObjectInject?.Invoke(touchObject, touchPosition);
        }
    }

    private void CheckInTarget()
    {
        if(touchObject == null)
        {
            isTouched = false;
            return;
        }
        if(isMoveing)
        {
            return;
        }

        // The object goes to the target only when it is over a target and CheckCorrect accepts the
        // pair. Every other case returns it home.
        if(isInTarget)
        {
            if(CheckCorrect.Invoke(touchObject, targetObject))
            {
                MoveToTarget();
            }
            else
            {
                MoveOrigin();
            }
        }
        else
        {
            MoveOrigin();
        }
    }

    private void CollisionTarget(bool leave, GameObject touch, GameObject target)
    {
        if (isMoveing)
        {
            return;
        }

        // Messages about any object other than the one being dragged are ignored, which also drops
        // them when nothing is held.
        if (touchObject != touch)
        {
            return;
        }

        // targetObject is kept even on leave, so afterwards it still names the last target
        // touched.
        targetObject = target;
        if (!leave)
        {
            isInTarget = true;
        }
        else
        {
            isInTarget = false;
        }

        // In auto mode the check runs at once: entering a correct target starts MoveToTarget, and
        // entering a wrong one or leaving starts MoveOrigin.
        if (AutoMoveToTarget)
        {
            CheckInTarget();
        }
    }

    private void MoveToTarget()
    {
        if (isMoveing)
        {
            return;
        }

        if(touchObject == null)
        {
            return;
        }

        var target2Position = Vector3.zero;
        var targetZ = 0f;
        // Destination priority is the pointer position at the object's current depth, then
        // MoveTargetPosition, then the target's position. If none applies, the destination stays
        // at the world origin.
        if(IsMoveToTouchPosition)
        {
            target2Position = TouchUtil.GetCurrentPlatformClickPosition(Camera.main);
            targetZ = touchObject.transform.position.z;
        }
        else if(MoveTargetPosition != null)
        {
            target2Position = MoveTargetPosition.Invoke(touchObject, targetObject);
            targetZ = target2Position.z;
        }
        else if(targetObject != null)
        {
            target2Position = targetObject.gameObject.transform.position;
            targetZ = target2Position.z;
        }

        isMoveing = true;

        var dest = new Vector3(target2Position.x, target2Position.y, targetZ);

        // The "MoveTarget" tag comes back to iTweenOncomplete on this object when the move ends.
        iTweenUtil.MoveTo(touchObject, this.gameObject, dest, MoveSpeed, 0, "MoveTarget", iTween.EaseType.linear, iTween.LoopType.none);

        if (RotationTargetVector != null)
        {
            var vector3 = RotationTargetVector.Invoke(touchObject, targetObject);
            GameObject rotateObject = null;
            if(RotationTargetObject != null)
            {
                rotateObject = RotationTargetObject.Invoke(touchObject, targetObject);
            }
            else
            {
                //当RotationTargetObject方法为null时，touchObject即为参与旋转的物体
                rotateObject = touchObject;
            }
            // Rotation and scale tweens use an empty tag, which matches neither branch in
            // iTweenOncomplete and only clears isMoveing.
            iTweenUtil.RotateTo(rotateObject, this.gameObject, vector3, RotateSpeed, 0, "", iTween.EaseType.linear, iTween.LoopType.none);
        }

        if (ScaleTargetVector != null)
        {
            var vector3 = ScaleTargetVector.Invoke(touchObject, targetObject);
            GameObject scaleObject = null;
            if(ScaleTargetObject != null)
            {
                scaleObject = ScaleTargetObject.Invoke(touchObject, targetObject);
            }
            else
            {
                scaleObject = touchObject;
            }
            iTweenUtil.ScaleTo(scaleObject, this.gameObject, vector3, ScaleSpeed, 0, "", iTween.EaseType.linear, iTween.LoopType.none);
        }

        // Fires as the move starts; MoveTargetCompleteCallback fires when it ends.
        MoveTargetCallback?.Invoke(touchObject, targetObject);
    }

    private void MoveOrigin()
    {
        if (isMoveing)
        {
            return;
        }

        if (touchObject == null)
        {
            return;
        }

        // The object's current depth is kept. For example, origin (2,3,0) with the object at z 5
        // gives (2,3,5), unless MoveOriginInject replaces it.
        var originTarget = new Vector3(originPosition.x, originPosition.y, touchObject.transform.position.z);
        isMoveing = true;
        if (MoveOriginInject != null)
        {
            originTarget = MoveOriginInject.Invoke(touchObject, originTarget);
        }
        iTweenUtil.MoveTo(touchObject, this.gameObject, originTarget, MoveOriginSpeed, 0, "MoveOrigin", iTween.EaseType.linear, iTween.LoopType.none);
    }

    //iTween Callback
    private void iTweenOncomplete(string parame)
    {
        if(parame == "MoveOrigin")
        {
            // The callback runs before a clone is destroyed, so it still receives a live object.
            MoveOriginCompleteCallback?.Invoke(touchObject);
            if(IsCopy)
            {
                //delete object
                GameObject.Destroy(touchObject);
            }
            originPosition = Vector3.zero;
            touchObject = null;
            isTouched = false;
            isInTarget = false;
        }
        else if(parame == "MoveTarget")
        {
            MoveTargetCompleteCallback?.Invoke(touchObject, targetObject);
            // The object is released but not destroyed, so a clone stays at the target.
            touchObject = null;
            isTouched = false;
            isInTarget = false;
        }
        isMoveing = false;
    }
}
