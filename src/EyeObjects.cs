/*
 * Switches eye objects between open, blinking and dead states. Blink shows the disableOnDeath set
 * and hides blinkObjects, or the reverse. Die shows the death set and hides both others for good,
 * because the dead flag then makes Blink return early.
 */
using UnityEngine;

public class EyeObjects : MonoBehaviour {

	public GameObject[] enableOnDeath;
	public GameObject[] disableOnDeath;

	public GameObject[] blinkObjects;

	bool dead = false;

	public void Blink (bool open) {
		if (dead)
			return;
		for(int i = 0; i < disableOnDeath.Length; i++)
		{
			disableOnDeath[i].SetActive(open);
		}
		for(int i = 0; i < blinkObjects.Length; i++)
		{
			blinkObjects[i].SetActive(!open);
		}
	}

	public void Die()
	{
		dead = true;

		for(int i = 0; i < enableOnDeath.Length; i++)
		{
			enableOnDeath[i].SetActive(true);
		}
		for(int i = 0; i < disableOnDeath.Length; i++)
		{
			disableOnDeath[i].SetActive(false);
		}
		for(int i = 0; i < blinkObjects.Length; i++)
		{
			blinkObjects[i].SetActive(false);
		}
	}

}
