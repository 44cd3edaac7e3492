/*
 * Spawns a copy of particleObject as a child and remembers each particle system's original start
 * size range. Play then resizes and plays them all according to damage.
 */
using UnityEngine;

public class ParticleParent : MonoBehaviour
{
	public GameObject particleObject;
	ParticleSystem[] parts;

	Vector2[] particleSizes;

	// Use this for initialization
	void Start()
	{
		particleObject = GameObject.Instantiate(particleObject, transform.position, transform.rotation);
		particleObject.transform.parent = transform;
		parts = particleObject.GetComponentsInChildren<ParticleSystem>();

		// Keeping the original sizes means each Play scales from them, not from the last resized
		// value.
		particleSizes = new Vector2[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			particleSizes[i].x = parts[i].main.startSize.constantMin;
			particleSizes[i].y = parts[i].main.startSize.constantMax;
		}

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void Play(float damage, float multi)
	{
		for (int i = 0; i < parts.Length; i++)
		{
			ParticleSystem.MainModule main;
			main = new ParticleSystem.MainModule();

			main = parts[i].main;

			// Damage 50 with multi 1 gives 1.5 + 0.5 = 2, doubling the start sizes; damage 0 still
			// gives 1.5 times.
			float mult = 1.5f + (damage * 0.01f);
			mult = mult * multi;

			main.startSize = new ParticleSystem.MinMaxCurve(particleSizes[i].x * mult, particleSizes[i].y * mult);
			parts[i].Play();
		}
	}
}
