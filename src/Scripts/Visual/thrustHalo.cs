using UnityEngine;

public class thrustHalo : MonoBehaviour {
	
	public Light thruster;//reference to machine's thruster lights
	void FixedUpdate () {

		transform.GetComponent<Light>().color = thruster.color;//update halo color
		transform.GetComponent<Light>().range = (thruster.range - .6f) * (Random.Range(1.5f,2f));//update halo range
		
		//clamp range to about 10
		if(transform.GetComponent<Light>().range > 10)
		{
			// Above 10 the range is redrawn around 10 by up to a tenth of itself, so 12 gives 8.8
			// to 11.2.
			transform.GetComponent<Light>().range = 10 + Random.Range(-transform.GetComponent<Light>().range/10,transform.GetComponent<Light>().range/10);
		}
		
		transform.GetComponent<Light>().intensity = thruster.range/4 - Random.Range(0,thruster.range/10);//update halo intensity
		
		//update lensflare effect with same color
		GetComponent<LensFlare>().color = thruster.color;
		GetComponent<LensFlare>().brightness = transform.GetComponent<Light>().range / 2f;
		// The square root softens the falloff: a camera 16 units away divides brightness by 4.
		float dist = Mathf.Sqrt(Vector3.Distance(transform.position, Camera.main.transform.position));
		GetComponent<LensFlare>().brightness = GetComponent<LensFlare>().brightness / dist;
	}
}
