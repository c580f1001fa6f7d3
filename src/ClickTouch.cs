/*
 * Reports left-button presses that land on a 2D collider, passing that collider's object to
 * MouseDownCallback, and reports every release through MouseUpCallback whether or not anything was
 * hit.
 */
using System;
using UnityEngine;

public class ClickTouch : MonoBehaviour
{
    [HideInInspector]
    public Action<GameObject> MouseDownCallback;
    [HideInInspector]
    public Action MouseUpCallback;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Because of the else-if, a release in the same frame as a press is not reported.
        if (Input.GetMouseButtonDown(0))
        {
            // A zero direction tests only the collider under the pointer's world point.
            RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit2D.collider != null)
            {
                if (MouseDownCallback != null)
                {
                    MouseDownCallback(hit2D.collider.gameObject);
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (MouseUpCallback != null)
            {
                MouseUpCallback();
            }
        }
    }
}
