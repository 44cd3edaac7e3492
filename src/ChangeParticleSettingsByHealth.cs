/*
 * Scales a particle system's emission rate by the fraction of health the parent Damagable has
 * lost. The rate is the curve's value times the inspector emission rate.
 */
using UnityEngine;



public class ChangeParticleSettingsByHealth : MonoBehaviour
{
	public AnimationCurve emissionRate;
	private ParticleSystem.EmissionModule emission;

	private Damagable damagable;

	int defaultEmission;

	private float lastHealValue;
	// Use this for initialization
	void Start ()
	{
		damagable = GetComponentInParent<Damagable> ();
		emission = GetComponent<ParticleSystem> ().emission;
		defaultEmission = (int)emission.rateOverTime.constant;
		// Emission stays at zero until health first changes.
		emission.rateOverTime = 0;
		lastHealValue = 1 - damagable.CurrentHealth / damagable.health;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// For example, 25 of 100 health left gives a loss of 0.75.
		float healthLoss = 1 - damagable.CurrentHealth / damagable.health;



		if (healthLoss != lastHealValue) {

			emission.rateOverTime = emissionRate.Evaluate (healthLoss) * defaultEmission;


		}
		lastHealValue = healthLoss;
	}
}
