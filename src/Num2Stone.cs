/*
 * A stone that, when the drill enters its trigger and IsGoOriginal is false, broadcasts
 * "StoneTrigger" with itself and deactivates itself.
 */
using UnityEngine;


public class Num2Stone: MonoBehaviour {

    [HideInInspector]
    public bool IsGoOriginal;

    void Start(){
        IsGoOriginal =  false;
    }
    void OnTriggerEnter2D(Collider2D other){
        if (other.name == "drill") {
          if (IsGoOriginal) {
                return;
            }
            QMCommon.Messenger<GameObject>.Broadcast("StoneTrigger", gameObject);
            gameObject.SetActive(false);
            
            

        }
    }
}
