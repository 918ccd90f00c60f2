using UnityEngine;

public class deathZone : MonoBehaviour {
	void OnTriggerExit(Collider other) {
		if (other.gameObject.tag == "Player")						// if the colliding object is 'player'
		{
		GameObject Player = GameObject.FindWithTag("Player");		// find the player
		Player.GetComponent<machine>().Out();						// get the machine script and execute Out function
		}
	}
}
