/*
 * Routes effect ids to player effects: id 1 stuns with the given strength, and id 3 fades to black
 * if that component is present. Other ids do nothing.
 */
using UnityEngine;

public class VisualEffects : MonoBehaviour
{
	private StunEffect stunEffect;

	private LockedOutScreen lockedOutScreen;

	private FadeToBlack fadeToBlack;

	private void Start()
	{
		stunEffect = GetComponent<StunEffect>();
		fadeToBlack = GetComponent<FadeToBlack>();
	}

	public void AddVisualEffect(int id, float strength)
	{
		if (id == 1)
		{
			stunEffect.Stun(strength);
		}
		if (id == 3 && fadeToBlack)
		{
			fadeToBlack.Play();
		}
	}
}
