using System;
using UnityEngine;

public class cameraControl : MonoBehaviour {
		
  	public void Attach(GameObject obj) 
	{
		transform.parent = obj.transform;
	}
		
	public void Detach() 
	{
		transform.parent = null;
	}
	
	public void PanUp() 
	{
		if (GetComponent<Camera>().fieldOfView > 60f) {
			GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 60f, 0.1f * Time.deltaTime);
		}		
		if(transform.position.y < 10000f) {
			transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y,10000f,0.1f * Time.deltaTime),transform.position.z);
		}
	}
	
	//rotate to look at a position, keeping the current up vector
	public void LookAt(Vector3 position)
	{
		LookAt(position, transform.up);
	}
	//rotate to look at a position
	public void LookAt(Vector3 position, Vector3 up) 
	{	
		transform.LookAt(transform.position + Vector3.Lerp(transform.forward, position - transform.position, 0.1f * Time.deltaTime), up);
	}
	
	 //update camera orientation and position (used for the front-end animation)
	public void Menu(GameObject obj, Vector3 up, Vector3 forward, float speed, float camDistance, float camHeight) 
	{
		//look straight up
		transform.LookAt(transform.position + Vector3.up, up);
		//update the camera to drift above and behind the player
		transform.position = obj.transform.position - forward.normalized * (camDistance - speed / 4500f) + up.normalized * (camHeight + speed/1000f);
	}
	
	//update camera orientation and position (for normal streetscapes)
	public void Follow(GameObject obj, Vector3 up, Vector3 forward, float speed, float camDistance, float camHeight) 
	{		
		//lerp the camera movement relative to the driver's orientation
		Vector3 newpos = Vector3.Lerp(transform.position, obj.transform.position - forward.normalized * (camDistance - speed / 4500f) + up.normalized * (camHeight + speed/1000f), 60f * Time.deltaTime);
		transform.position = newpos;
		
		RaycastHit raycastHit;
		// Cast from the driver toward the camera, skipping the "Ignore Raycast" and "Machine"
		// layers; the 1.3 factor looks past the camera, and the tiny epsilon keeps the length
		// positive when the camera sits on the driver.
		if(Physics.Raycast(obj.transform.position, transform.position - obj.transform.position, out raycastHit, 1.3f * (transform.position - obj.transform.position).magnitude + .00001f, ~LayerMask.GetMask("Ignore Raycast","Machine"))) 
		{
			RaycastHit raycast2Hit;
			// Something is in the way, so probe along the hit surface, starting 0.6 off it, for
			// whatever part of the extended length the first ray did not use.
			if(Physics.Raycast(raycastHit.point + raycastHit.normal * 0.6f, Vector3.Cross(raycastHit.normal,obj.transform.right), out raycast2Hit, 1.3f * (newpos - obj.transform.position).magnitude - raycastHit.distance + .00001f, ~LayerMask.GetMask("Ignore Raycast", "Machine"))) 
			{
				transform.position = raycast2Hit.point + raycast2Hit.normal * 0.6f;
			}
			else
			{
				// Nothing blocks the slide, so move along the surface by how far the first hit
				// fell short of camDistance.
				transform.position = raycastHit.point + raycastHit.normal * 0.6f + (Vector3.Cross(raycastHit.normal, obj.transform.right)).normalized * (camDistance - raycastHit.distance);
			}
		}
	}
	
	//update zoom
	public void Zoom(float zoom)
	{
		GetComponent<Camera>().fieldOfView = 60f + (zoom/100f);
	}
	
	private void camcontrol(GameObject obj, bool engineOn, float camDistance, float camHeight, float speed, Vector3 up) 
	{
		//jitter the camera slightly at high speeds
		if(speed > 5000)
		{
			// Jitter grows linearly above 5000; at speed 7000 each axis moves by up to ±0.2.
			transform.position += new Vector3(UnityEngine.Random.Range(-(speed-5000)/10000, (speed-5000)/10000),UnityEngine.Random.Range(-(speed-5000)/10000, (speed-5000)/10000),UnityEngine.Random.Range(-(speed-5000)/10000, (speed-5000)/10000));
		}
	}
}
