/*
 * Shows a progress bar while the local player revives a teammate or heals. FixedUpdate picks the
 * active activity, with revive ahead of healing, and sets a clamped target through DoProgress;
 * revive uses the target's health divided by 100. It then steps a damped spring velocity, which
 * Update applies to the fill while fading the text and bar in or out. The done flag makes the
 * ScaleJiggle kicks fire once when progress starts and once when it ends.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
	private void Start()
	{
		if (!Player.localPlayer)
		{
			return;
		}
		this.ress = Player.localPlayer.GetComponentInParent<Resurection>();
		this.healing = Player.localPlayer.GetComponentInParent<Healing>();
		this.jiggles = Player.localPlayer.GetComponentsInChildren<ScaleJiggle>();
	}

	private void Update()
	{
		// Applies the spring velocity every frame; the factor 5 sets how quickly the fill chases
		// the target.
		this.bar.fillAmount += this.barVelocity * 5f * Time.deltaTime;
		float backgroundShade = 0.05f;
		if (this.isProgressing)
		{
			this.text.color = new Color(1f, 1f, 1f, Mathf.Lerp(this.text.color.a, 1f, Time.deltaTime * 15f));
			this.bar.color = new Color(1f, 1f, 1f, Mathf.Lerp(this.bar.color.a, 1f, Time.deltaTime * 15f));
			this.barBackground.color = new Color(backgroundShade, backgroundShade, backgroundShade, Mathf.Lerp(this.barBackground.color.a, 0.3f, Time.deltaTime * 5f));
			return;
		}
		this.text.color = new Color(1f, 1f, 1f, Mathf.Lerp(this.text.color.a, 0f, Time.deltaTime * 15f));
		this.bar.color = new Color(1f, 1f, 1f, Mathf.Lerp(this.bar.color.a, 0f, Time.deltaTime * 15f));
		this.barBackground.color = new Color(backgroundShade, backgroundShade, backgroundShade, Mathf.Lerp(this.barBackground.color.a, 0f, Time.deltaTime * 5f));
		// done is false only after DoProgress started a run, so the kick fires on the first idle
		// frame alone; later idle frames just hold fill and velocity at zero.
		if (!this.done)
		{
			this.done = true;
			ScaleJiggle[] array = this.jiggles;
			for (int i = 0; i < array.Length; i++)
			{
				array[i].AddForce(20f);
			}
		}
		this.bar.fillAmount = 0f;
		this.barVelocity = 0f;
	}

	private void FixedUpdate()
	{
		// Cleared every physics step, so progress shows only while DoProgress keeps being called.
		// This needs Start to have found a local player, because ress and healing are assigned
		// only then.
		this.isProgressing = false;
		if (this.ress.isRessing)
		{
			this.text.text = "HELPING FRIEND UP";
			this.DoProgress(this.ress.ressTarget.health / 100f);
		}
		else if (this.healing.isHealing)
		{
			this.text.text = "HEALING";
			this.DoProgress(this.healing.progress);
		}
		// Spring step: the velocity gains the gap to the target and keeps 85% each step. For
		// example, target 0.5 with fill 0.2 adds 0.3 before damping, giving 0.255.
		this.barVelocity += this.targetPosition - this.bar.fillAmount;
		this.barVelocity *= 0.85f;
	}

	private void DoProgress(float target)
	{
		this.targetPosition = Mathf.Clamp(target, 0f, 1f);
		this.isProgressing = true;
		if (this.done)
		{
			ScaleJiggle[] array = this.jiggles;
			for (int i = 0; i < array.Length; i++)
			{
				array[i].AddForce(20f);
			}
			this.done = false;
		}
	}

	public void StopAllProgress(string strng = "")
	{
		this.text.text = strng;
		this.healing.isHealing = false;
		if (this.ress.isRessing)
		{
			this.ress.StopRessing();
		}
	}

	public Image bar;

	public Image barBackground;

	private Resurection ress;

	private Healing healing;

	private float barVelocity;

	public bool isProgressing;

	private bool done = true;

	private ScaleJiggle[] jiggles;

	private float targetPosition;

	public TextMeshProUGUI text;
}
