/*
 * Broadcasts "EndTrigger" whenever a collider named "moveItem" enters this trigger, ignoring all
 * others.
 */
using UnityEngine;
using UnityEngine.UI;

public class Num6End : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.name == "moveItem")
        {
            Debug.Log("EndTrigger OnTriggerEnter2D");
            QMCommon.Messenger.Broadcast("EndTrigger");
        }
    }
}
