/*
 * On Start, sets up and starts the attached ParticleSystem, or destroys the GameObject if it has
 * none.
 */
using UnityEngine;
using InGame;

public class TouchEffect : MyParticleBehaviour {

	// Use this for initialization
	void Start () {
		var ps = this.gameObject.GetComponent<ParticleSystem> ();
		if (ps != null)
		{
			Setup(ps,true);
			StartParticle(false);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
}
