/*
 * After a third of the average particle lifetime the particles begin to shrink; e.g. energies 1
 * and 2 give 0.5 seconds.
 */
using UnityEngine;

public class StarParticle : MonoBehaviour {

	void Start () {
		Invoke("SizeGrow", (gameObject.particleEmitter.minEnergy + gameObject.particleEmitter.maxEnergy) / 6f);
	}
	
	void SizeGrow () {
		ParticleAnimator		animator	= gameObject.GetComponent<ParticleAnimator>();
		if (null == animator)				return;
		animator.sizeGrow					= -0.2f;
	}
}
