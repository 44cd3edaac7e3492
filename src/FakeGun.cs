/*
 * Waits 1.3 s, then spawns bullet copies at its own pose and plays the child particle system. Each
 * gap is fireRate plus a random delay read from shootRandomCurve.
 */
using UnityEngine;

public class FakeGun : MonoBehaviour {

	public float fireRate = 0.1f;

	public AnimationCurve shootRandomCurve;

	float counter;

	ParticleSystem part;

	public GameObject bullet;

	bool go;
	int shotsFired = 1;
	void Start () {
		part = GetComponentInChildren<ParticleSystem>();
	}

	void Update () {

		counter += Time.deltaTime;

		if (!go)
		{
			if (counter > 1.3f)
				go = true;
			return;
		}

		if (counter > fireRate)
		{
			counter = - shootRandomCurve.Evaluate(Random.value);

			// The gaps after the first and second shots grow by an extra 0.1 s and 0.05 s, since
			// shotsFired is 1 and then 2.
			if(shotsFired < 3)
				counter -= 0.1f/(float)shotsFired;

			Instantiate(bullet, transform.position, transform.rotation);
			part.Play();
			shotsFired ++;
		}
	}
}
