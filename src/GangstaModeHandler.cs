/*
 * Keeps one FMOD event instance per registered player, plays it while that player's held item is
 * in G mode, and moves each instance to its player's hip every frame. Starting an instance seeks
 * it to the position of one that is already playing, or to the last saved position, so all
 * players' tracks stay in step.
 */
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class GangstaModeHandler : GlobalInstance<GangstaModeHandler>
{
	private class PlayerSoundInfo
	{
		public Player m_player;
		public FMOD.Studio.EventInstance m_soundInstance;
	}
	private List<GangstaModeHandler.PlayerSoundInfo> m_soundInfos = new List<GangstaModeHandler.PlayerSoundInfo>();
	private int m_soundTime;

	public void RegisterNewPlayer(Player player)
	{
		if(player == null)
			return;

		var eventInstance = FMODUnity.RuntimeManager.CreateInstance(player.m_holding.soundEvent);

		GangstaModeHandler.PlayerSoundInfo playerSoundInfo = new GangstaModeHandler.PlayerSoundInfo()
		{
			m_player = player,
			m_soundInstance = eventInstance
		};
		this.m_soundInfos.Add(playerSoundInfo);

		// The instance is created and stored even when G mode is off, so UpdateSound can start it
		// later.
		if(!player.m_holding.isGMode)
			return;
		
		PlaySound(eventInstance, player.m_characterGearHandler.IsSetBonusActive(Gear.SetBonus.TRI_POLOSKI, 2));
	}

	/// <summary>
	/// Returns the timeline position of the first instance found playing, or the saved m_soundTime
	/// if none is playing.
	/// </summary>
	private int GetCurrentSoundTime()
	{
		int i;
		for(i = 0; i < this.m_soundInfos.Count; i++)
		{
			PLAYBACK_STATE playbackState;
			this.m_soundInfos[i].m_soundInstance.getPlaybackState(out playbackState);
			if(playbackState == PLAYBACK_STATE.PLAYING)
			{
				int timelinePosition;
				this.m_soundInfos[i].m_soundInstance.getTimelinePosition(out timelinePosition);
				return timelinePosition;
			}
		}
		return this.m_soundTime;
	}

	public void UnregisterPlayer(Player player)
	{
		for(int i = 0; i < this.m_soundInfos.Count; i++)
		{
			if(this.m_soundInfos[i].m_player == player)
			{
				// When the last instance is removed, its position is saved so that a later
				// registration resumes from the same point.
				if(this.m_soundInfos.Count == 1)
				{
					this.m_soundInfos[i].m_soundInstance.getTimelinePosition(out this.m_soundTime);
				}
				this.m_soundInfos[i].m_soundInstance.stop(STOP_MODE.IMMEDIATE);
				this.m_soundInfos[i].m_soundInstance.release();
				this.m_soundInfos.RemoveAt(i);
				break;
			}
		}
	}

	private void PlaySound(FMOD.Studio.EventInstance soundInstance, bool tripol = false)
	{
		this.m_soundTime = this.GetCurrentSoundTime();
		soundInstance.setTimelinePosition(this.m_soundTime);

		soundInstance.setParameterValue("TRI_POLOSKI", tripol ? 1 : 0);
		soundInstance.start();
	}

	public void UpdateSound(Player player)
	{
		int soundInfoIndex = -1;
		for(int i = 0; i < this.m_soundInfos.Count; i++)
		{
			if(this.m_soundInfos[i].m_player == player)
			{
				soundInfoIndex = i;
				break;
			}
		}
		if(soundInfoIndex == -1)
		{
			return;
		}
		if(player.m_holding.isGMode)
		{
			this.PlaySound(this.m_soundInfos[soundInfoIndex].m_soundInstance, player.m_characterGearHandler.IsSetBonusActive(Gear.SetBonus.TRI_POLOSKI, 2));
		}
		else
		{
			// Saving the position before stopping lets the next PlaySound resume from here if no
			// other instance is playing.
			this.m_soundInfos[soundInfoIndex].m_soundInstance.getTimelinePosition(out this.m_soundTime);
			this.m_soundInfos[soundInfoIndex].m_soundInstance.stop(STOP_MODE.IMMEDIATE);
		}
	}

	private void Update()
	{
		int count = this.m_soundInfos.Count;
		for(int i = 0; i < count; i++)
		{
			this.m_soundInfos[i].m_soundInstance.set3DAttributes(RuntimeUtils.To3DAttributes(this.m_soundInfos[i].m_player.m_hip.transform.position));
		}
	}
}
