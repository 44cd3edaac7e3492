/*
 * Loops the detail texture offset and the detail normal scale along curves, each over its own
 * period in seconds.
 */
using UnityEngine;

public class AnimateWater : MonoBehaviour
{
	Material mat;
	public float offsetTime = 5;
	public float scaleTime = 5;

	public AnimationCurve offsetCurve;
	public AnimationCurve scaleCurve;

	// Use this for initialization
	void Start()
	{
		mat = GetComponent<Renderer>().material;
	}

	// Update is called once per frame
	void Update()
	{
		// The y axis samples the curve at 1.2x speed with a 0.3 shift, so x and y stay out of
		// step.
		mat.SetTextureOffset("_DetailAlbedoMap", new Vector2(offsetCurve.Evaluate((Time.time / offsetTime) % 1), offsetCurve.Evaluate(((Time.time * 1.2f + 0.3f) / offsetTime) % 1)));
		mat.SetFloat("_DetailNormalMapScale", scaleCurve.Evaluate((Time.time / scaleTime) % 1));
	}
}
