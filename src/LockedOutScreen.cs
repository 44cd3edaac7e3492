/*
 * Runs the locked-door end sequence for the local player. Play switches the time mode, then a
 * counter in unscaled time drives two steps. After m_closeDoorsAfter, all children are activated.
 * After m_killAfter, the player dies locally, a static flag is set for the door type, and the menu
 * scene loads. The static flags carry the result into the menu scene, where MainMenuLockedOut
 * reads them. Start caches components from Player.localPlayer, so a local player must exist by
 * then.
 */
using UnityEngine;

public class LockedOutScreen : MonoBehaviour
{
	private void Start()
	{
		// Only the death flag is cleared here; the win flag keeps its value.
		LockedOutScreen.m_startMenuWithClosedDeathDoors = false;
		this.m_timeHandler = Player.localPlayer.GetComponent<TimeHandler>();
		this.m_death = Player.localPlayer.GetComponent<PlayerDeath>();
		this.m_netPlayer = Player.localPlayer.GetComponent<global::Landfall.Network.NetworkPlayer>();
		if (this.m_playOnStartUp)
		{
			this.Play();
		}
	}

	public void Play()
	{
		this.m_timeHandler.ChangeTimeMode(this.m_transition, this.m_duration);
		this.m_play = true;
	}

	private void Update()
	{
		// Death starts the sequence even when it was not played on startup.
		if (this.m_death.dead && !this.m_play)
		{
			this.Play();
		}
		if (!this.m_play)
		{
			return;
		}
		// Unscaled time keeps the timeline steady while the time mode slows or stops game time.
		this.m_counter += Time.unscaledDeltaTime;
		if (this.m_counter > this.m_closeDoorsAfter)
		{
			for (int i = 0; i < base.transform.childCount; i++)
			{
				base.transform.GetChild(i).gameObject.SetActive(true);
			}
		}
		// This branch runs on every frame past m_killAfter.
		if (this.m_counter > this.m_killAfter)
		{
			if (this.m_netPlayer)
			{
				this.m_netPlayer.DieLocal();
			}
			if (this.m_doorType == LockedOutScreen.LockedDoorMode.Death)
			{
				LockedOutScreen.m_startMenuWithClosedDeathDoors = true;
			}
			else if (this.m_doorType == LockedOutScreen.LockedDoorMode.Win)
			{
				LockedOutScreen.m_startMenuWithClosedWinDoors = true;
			}
			ReloadScene.LoadMenuSceneNow();
		}
	}

	public LockedOutScreen.LockedDoorMode m_doorType;

	public TimeHandler.TimeTransition m_transition;

	public float m_duration = 7f;

	private TimeHandler m_timeHandler;

	public float m_closeDoorsAfter = 2f;

	public float m_killAfter = 5f;

	public bool m_playOnStartUp;

	private float m_counter;

	public static bool m_startMenuWithClosedWinDoors;

	private bool m_play;

	private PlayerDeath m_death;

	private global::Landfall.Network.NetworkPlayer m_netPlayer;

	/// <summary>
	/// Static, so it outlives the scene load and is read when the menu scene starts.
	/// </summary>
	public static bool m_startMenuWithClosedDeathDoors = false;

	public enum LockedDoorMode
	{
		Win,
		Death
	}
}
