/*
 * Copies the field of view from cam onto this camera on every physics step.
 */
using UnityEngine;

public class copycam : MonoBehaviour 
{
	public Camera cam;
	
	void Start () 
	{
		
	}
	
	void FixedUpdate () 
	{
		GetComponent<Camera>().fieldOfView = cam.fieldOfView;
	}
}
