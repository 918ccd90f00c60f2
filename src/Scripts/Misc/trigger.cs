/*
 * On Player contact, passes this trigger's tag to the checkpoint method on the Player-tagged
 * object.
 */
using UnityEngine;

public class trigger : MonoBehaviour {
  void OnTriggerEnter(Collider other){
   if(other.gameObject.tag == "Player")//player hits checkpoint, simple signal
   {
       GameObject player = GameObject.FindWithTag("Player");
       player.GetComponent<machine>().checkpoint(this.tag);
   }
  }
}
