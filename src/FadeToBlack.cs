/*
 * Once Play is called, drives an image's alpha along an animation curve and hides the image after
 * the time of the curve's last key.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeToBlack : MonoBehaviour {

	public AnimationCurve curve;
	public Image img;
	float counter;
	bool isPlaying = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(!isPlaying)
			return;
		
		counter += Mathf.Clamp(Time.deltaTime, 0, 0.03f);//capped at about 30 fps deltatime
		img.color = new Color(img.color.r, img.color.g, img.color.b, curve.Evaluate(counter));

		// Example: with the last key at 1 and steps capped at 0.03 s, Stop runs after at least 34
		// frames.
		if(counter > curve.keys[curve.keys.Length-1].time)
			Stop();
	}

	public void Play()
	{
		isPlaying = true;
		counter = 0;
		img.enabled = true;
		img.color = new Color(img.color.r, img.color.g, img.color.b, curve.Evaluate(0));
	}

	public void Stop()
	{
		isPlaying = false;
		img.enabled = false;
	}
}
