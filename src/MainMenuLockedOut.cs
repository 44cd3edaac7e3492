/*
 * Shows closed win or death doors in the menu when LockedOutScreen's static flags call for them.
 * Start reads the flags, and Spawn creates the matching prefab and clears that flag. Spawn also
 * skips the intro and starts the UI. Update then waits m_openDoorsAfterTime in unscaled seconds,
 * or until Escape, and enables every PhysicsLerpToLocalScale under this object once. With neither
 * flag set, Start ends early and Update stays inactive, because m_playing remains false.
 */
using System;
using UnityEngine;

public class MainMenuLockedOut : MonoBehaviour
{
	private void Start()
	{
		this.m_ui = this.m_introEffect.GetComponentInChildren<EnableUIAfterTime>();
		this.m_inputEvent = this.m_ui.GetComponent<InputEvent>();
		// The UI and input references are cached before this check, so they are set even when no
		// doors spawn.
		if (!LockedOutScreen.m_startMenuWithClosedDeathDoors && !LockedOutScreen.m_startMenuWithClosedWinDoors)
		{
			return;
		}
		Singleton<CursorManager>.Instance.HideMainMenuMouseForSecounds(this.m_openDoorsAfterTime);
		this.Spawn();
	}

	private void Spawn()
	{
		this.m_counter = 0f;
		// Death takes precedence if both flags are set; only the flag used is cleared.
		if (LockedOutScreen.m_startMenuWithClosedDeathDoors)
		{
			this.m_ref = UnityEngine.Object.Instantiate<GameObject>(this.m_prefDeathDoors, base.transform);
			LockedOutScreen.m_startMenuWithClosedDeathDoors = false;
		}
		else if (LockedOutScreen.m_startMenuWithClosedWinDoors)
		{
			this.m_ref = UnityEngine.Object.Instantiate<GameObject>(this.m_prefWinDoors, base.transform);
			LockedOutScreen.m_startMenuWithClosedWinDoors = false;
		}
		// The copy is reset to this transform's origin, with no rotation and unit scale.
		this.m_ref.transform.localPosition = Vector3.zero;
		this.m_ref.transform.localRotation = Quaternion.identity;
		this.m_ref.transform.localScale = Vector3.one;
		// This search includes inactive children, so the lerps on the new doors are found while
		// they are still disabled.
		this.m_lerps = base.GetComponentsInChildren<PhysicsLerpToLocalScale>(true);
		this.m_introEffect.SkipIntro();
		this.m_ui.SkipUiIntro();
		this.m_inputEvent.Call();
		this.m_playing = true;
	}

	private void Toggle()
	{
		if (this.m_ref)
		{
			UnityEngine.Object.Destroy(this.m_ref);
			return;
		}
		this.Spawn();
	}

	private void Update()
	{
		if (this.m_once || !this.m_playing)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Singleton<CursorManager>.Instance.HideMainMenuMouseForSecounds(0f);
			// Setting the counter just past the limit makes the doors open this same frame. The
			// mouse hide is also reset to zero seconds.
			this.m_counter = this.m_openDoorsAfterTime + 1f;
		}
		this.m_counter += Time.unscaledDeltaTime;
		if (this.m_counter <= this.m_openDoorsAfterTime)
		{
			return;
		}
		// m_once is set only inside the loop. If no lerps were found it stays false and this check
		// repeats each frame.
		for (int i = 0; i < this.m_lerps.Length; i++)
		{
			this.m_lerps[i].enabled = true;
			this.m_once = true;
		}
	}

	public MenuCamSequence m_introEffect;

	public GameObject m_prefDeathDoors;

	public GameObject m_prefWinDoors;

	private GameObject m_ref;

	private PhysicsLerpToLocalScale[] m_lerps;

	private InputEvent m_inputEvent;

	private EnableUIAfterTime m_ui;

	public float m_openDoorsAfterTime = 2f;

	private float m_counter;

	private bool m_once;

	private bool m_playing;
}
