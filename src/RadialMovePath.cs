/*
 * Snaps moveItem onto a path collider found by casting from the touch point toward targetPoint,
 * and when needed away from it. It fires OnMoveComplete instead when the chosen hit is named
 * movePathEnd. Start builds the layer mask and ray length before Move, the entry point, is used.
 */
using System;
using UnityEngine;

/// <summary>
/// 径向轨迹移动
/// </summary>
public class RadialMovePath : MonoBehaviour
{
    public GameObject moveItem;
    public Vector2 targetPoint;
    public float raycastDistance;
    public string layerName;
    public bool bothway;

    [HideInInspector] public Action<GameObject> OnMoveComplete;

    private LayerMask pathLayer;
    private Vector2 direction;

    private void Start()
    {
        pathLayer = 1 << LayerMask.NameToLayer(layerName);
        if(raycastDistance <= 0)
        {
            raycastDistance = 1;
        }
    }

    public void Move(Vector3 touchPostion)
    {
        RadialMove(touchPostion);
    }

    public void RadialMove(Vector3 touchPosition)
    {
        Vector2 currentPoint = Vector2.zero;
        // The direction is recomputed on every call from the touch point to targetPoint, so the
        // path is searched along the line joining them.
        direction = new Vector2(targetPoint.x - touchPosition.x, targetPoint.y - touchPosition.y);

        RaycastHit2D forwardCast = Physics2D.Raycast(touchPosition, direction, raycastDistance, pathLayer);

        var forwardName = "";
        var bothwardName = "";
        Vector2 forwardPoint = Vector2.zero;
        Vector2 bothwardPoint = Vector2.zero;
        float forwardDis = 0;
        float bothwardDis = 0;
        // Name, point and distance are filled only when the forward cast hits a collider.
        if (forwardCast.collider != null)
        {
            forwardName = forwardCast.collider.gameObject.name;
            forwardPoint = forwardCast.point;
            forwardDis = forwardCast.distance;
        }

        // The reverse cast runs when the forward cast missed, or on every call when bothway is
        // set.
        if(forwardCast.collider == null || bothway)
        {
            var bothwardDirection = -direction;
            RaycastHit2D bothwardCast = Physics2D.Raycast(touchPosition, bothwardDirection, raycastDistance, pathLayer);
            if (bothwardCast.collider != null)
            {
                bothwardName = bothwardCast.collider.gameObject.name;
                bothwardPoint = bothwardCast.point;
                bothwardDis = bothwardCast.distance;
            }
        }

        if (forwardName != "" && bothwardName != "")
        {
            // With two hits the nearer one wins, and on equal distance the reverse hit is used.
            // For example, forward 0.4 and reverse 0.25 picks the reverse point.
            if (forwardDis < bothwardDis)
            {
                if (forwardName == "movePathEnd")
                {
                    OnMoveComplete?.Invoke(this.gameObject);
                    return;
                }

                currentPoint = forwardPoint;
            }
            else
            {
                if (bothwardName == "movePathEnd")
                {
                    OnMoveComplete?.Invoke(this.gameObject);
                    return;
                }

                currentPoint = bothwardPoint;
            }
        }
        else if(forwardName != "")
        {
            if (forwardName == "movePathEnd")
            {
                OnMoveComplete?.Invoke(this.gameObject);
                return;
            }

            currentPoint = forwardPoint;
        }
        else 
        {
            // Reached when only the reverse cast hit or when neither did. With no hit,
            // currentPoint stays zero and nothing moves.
            if (bothwardName == "movePathEnd")
            {
                OnMoveComplete?.Invoke(this.gameObject);
                return;
            }

            currentPoint = bothwardPoint;
        }

        if (currentPoint != Vector2.zero)
        {
            // Z is fixed at 1 regardless of the touch depth.
            moveItem.transform.position = new Vector3(currentPoint.x, currentPoint.y, 1f);
        }
    }
}
