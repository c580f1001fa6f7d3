/*
 * Lets the player drag 2D objects with the primary mouse button. On press, the object under the
 * cursor is grabbed if Condition accepts it, and MouseDownCallback receives it. Every frame while
 * held, it follows the pointer at depth MoveObjectZ; release fires MouseUpCallback and drops it.
 */
using UnityEngine;

public class MoveTouch : MonoBehaviour
{
    public float MoveObjectZ;
    [HideInInspector] public System.Action<GameObject> MouseDownCallback;
    [HideInInspector] public System.Action MouseUpCallback;
    [HideInInspector] public System.Func<GameObject, bool> Condition;

    private bool isTouched;
    private GameObject touchObject;

    private void Start()
    {
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (isTouched == true)
            {
                // A press while already holding is ignored, so the first grabbed object stays
                // attached.
                return;
            }

            // A zero direction makes this a point test at the cursor's world position.
            var hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null)
            {
                // Condition must be assigned, since it is invoked without a null check.
                if (Condition(hit.collider.gameObject))
                {
                    isTouched = true;
                    touchObject = hit.collider.gameObject;
                    if (MouseDownCallback != null)
                    {
                        MouseDownCallback(touchObject);
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (MouseUpCallback != null)
            {
                MouseUpCallback();
            }
            isTouched = false;
        }

        if (isTouched == true)
        {
            if (touchObject != null)
            {
                var pos = TouchUtil.GetCurrentPlatformClickPosition(Camera.main);
                // Overriding z keeps the object at a fixed depth, whatever the screen-to-world
                // conversion produced.
                pos.z = MoveObjectZ;
                touchObject.transform.position = pos;
            }
        }
    }
}
