/*
 * Snaps moveItem onto a path collider found by short 2D raycasts from a touch point, cast across
 * the path's axis, or fires OnMoveComplete instead when the collider hit is named movePathEnd.
 * Start must run first to build the layer mask and a usable ray length. After that, callers feed
 * touch positions to Move.
 */
using System;
using UnityEngine;

/// <summary>
/// 线性轨迹移动
/// </summary>
public class LinearMovePath : MonoBehaviour
{
    public GameObject moveItem;
    public LinearMoveType moveType;
    public string layerName;
    public float raycastDistance;

    [HideInInspector] public Action<GameObject> OnMoveComplete;

    private LayerMask pathLayer;

    private void Start()
    {
        // Turns the layer name into a single-bit mask so the casts ignore colliders on every other
        // layer.
        pathLayer = 1 << LayerMask.NameToLayer(layerName);
        // Any non-positive ray length becomes 1, so the casts always reach at least one world unit
        // from the touch.
        if(raycastDistance <= 0)
        {
            raycastDistance = 1;
        }
    }

    public void Move(Vector3 touchPostion)
    {
        LinearMove(touchPostion);
    }

    /// <summary>
    /// 一条轨迹线，线上的点都可以移动
    /// </summary>
    /// <param name="touchPosition"></param>
    public void LinearMove(Vector3 touchPosition)
    {
        // Vector2.zero serves as the "no hit" marker that is checked before moving.
        Vector2 currentPoint = Vector2.zero;
        if(moveType == LinearMoveType.Vertical)
        {
            // A vertical path is searched sideways: left first, and right only when the left cast
            // hits nothing.
            RaycastHit2D leftCast = Physics2D.Raycast(touchPosition, Vector2.left, raycastDistance, pathLayer);
            if (leftCast.collider != null)
            {
                if(leftCast.collider.gameObject.name == "movePathEnd")
                {
                    OnMoveComplete?.Invoke(this.gameObject);
                    return;
                }

                currentPoint = leftCast.point;
            } 
            else
            {
                RaycastHit2D rightCast = Physics2D.Raycast(touchPosition, Vector2.right, raycastDistance, pathLayer);
                if (rightCast.collider != null)
                {
                    if (rightCast.collider.gameObject.name == "movePathEnd")
                    {
                        OnMoveComplete?.Invoke(this.gameObject);
                        return;
                    }
                    currentPoint = rightCast.point;
                }
            }
        }
        else if(moveType == LinearMoveType.Horizontal)
        {
            // A horizontal path is searched up and down. Both casts always run, so when both hit,
            // the down hit replaces the up hit.
            RaycastHit2D upCast = Physics2D.Raycast(touchPosition, Vector2.up, raycastDistance, pathLayer);
            if (upCast.collider != null)
            {
                if (upCast.collider.gameObject.name == "movePathEnd")
                {
                    OnMoveComplete?.Invoke(this.gameObject);
                    return;
                }

                currentPoint = upCast.point;
            }

            RaycastHit2D downCast = Physics2D.Raycast(touchPosition, Vector2.down, raycastDistance, pathLayer);
            if (downCast.collider != null)
            {
                if (downCast.collider.gameObject.name == "movePathEnd")
                {
                    OnMoveComplete?.Invoke(this.gameObject);
                    return;
                }
                currentPoint = downCast.point;
            }
        }

        if (currentPoint != Vector2.zero)
        {
            // Z is fixed at 1 regardless of the touch depth.
            moveItem.transform.position = new Vector3(currentPoint.x, currentPoint.y, 1f);
        }
    }

    /// <summary>
    /// Horizontal casts up and down; Vertical casts left and right.
    /// </summary>
    public enum LinearMoveType
    {
        Horizontal,
        Vertical
    }
}
