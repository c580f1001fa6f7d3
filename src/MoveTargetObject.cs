/*
 * Reports 2D trigger entry and exit for colliders whose names start with triggerName. It
 * broadcasts a leave flag, the other object and this object under messengerName, the same default
 * name MoveTargetTouch listens on.
 */
using UnityEngine;

public class MoveTargetObject : MonoBehaviour
{
    public string messengerName;
    public string triggerName;

    private void Start()
    {
        if(string.IsNullOrEmpty(messengerName))
        {
            messengerName = "CollisionTarget";
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other == null)
        {
            return;
        }

        if(other.name.StartsWith(triggerName))
        {
            // Entering sends leave = false; OnTriggerExit2D sends true for the same pair.
            QMCommon.Messenger<bool, GameObject, GameObject>.Broadcast(messengerName, false, other.gameObject, this.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other == null)
        {
            return;
        }

        if (other.name.StartsWith(triggerName))
        {
            QMCommon.Messenger<bool, GameObject, GameObject>.Broadcast(messengerName, true, other.gameObject, this.gameObject);
        }
    }
}
