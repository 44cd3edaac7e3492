/*
 * Shows a black overlay, briefly or for good. BlackScreenBlink restarts a timer that keeps it on
 * for 0.2 seconds. Go keeps it on permanently and makes later blinks do nothing.
 */
using UnityEngine;

public class BlackScreen : MonoBehaviour
{
	public GameObject blackScreen;

	/// <summary>
	/// Starting at 1 keeps the overlay hidden until the first blink.
	/// </summary>
	private float counter = 1f;

	private bool onForever;

	public void Go()
	{
		onForever = true;
		blackScreen.SetActive(true);
	}

	public void BlackScreenBlink()
	{
		if (!onForever)
		{
			counter = 0f;
		}
	}

	private void Update()
	{
		if (counter < 0.2f)
		{
			blackScreen.SetActive(true);
			counter += Time.deltaTime;
		}
		else if (blackScreen.activeSelf && !onForever)
		{
			blackScreen.SetActive(false);
		}
	}
}
