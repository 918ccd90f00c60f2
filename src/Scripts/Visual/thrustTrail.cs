using UnityEngine;

public class thrustTrail : MonoBehaviour {
	
	public Light thruster;//reference to thruster light
	void FixedUpdate () {
		ParticleAnimator pa = (ParticleAnimator)gameObject.GetComponent("ParticleAnimator");
		Color[] colors = pa.colorAnimation;
		colors[0] = thruster.color;
		pa.colorAnimation = colors;//update thruster color
	}
}
