/*
 * Each frame, derives edge-triggered state for every player action from its raw counterpart. The
 * m_-prefixed action holds the current held state. The unprefixed action gets IsPressed copied
 * over, plus WasPressed or WasReleased set for exactly the frame on which the held state changed.
 * Every action goes through the same three steps in the same order. Start must run before Update,
 * because it caches the shared TABGInput.PlayerActions instance and publishes this component as
 * Instance.
 */
using Landfall.Network;
using TABGPhoton.Common;
using UnityEngine;

public class HaxInput : MonoBehaviour
{
	/// <summary>
	/// Static handle set in Start; the last HaxInput to start overwrites any earlier one.
	/// </summary>
	public static HaxInput Instance;
	
	/// <summary>
	/// Both the raw m_ actions and the derived actions are read and written through this cached
	/// reference.
	/// </summary>
	TABGInput.PlayerActions m_PlayerActions;
	
	void Start()
	{
		m_PlayerActions = TABGInput.PlayerActions.Instance;
		Instance = this;
	}

	void Update()
	{
		// Clearing both edge flags first makes each one last a single frame; without this, a press
		// would keep reporting WasPressed until release.
		m_PlayerActions.Fire.WasPressed = false;
		m_PlayerActions.Fire.WasReleased = false;
		// This is compared before Fire.IsPressed is overwritten below, so Fire.IsPressed still
		// holds last frame's state here.
		if(m_PlayerActions.m_Fire.IsPressed && !m_PlayerActions.Fire.IsPressed)
		{
			// Trace: if the raw button is held on frames 1–3, WasPressed is true only on frame 1,
			// IsPressed is true on frames 1–3, and WasReleased is true on frame 4.
			m_PlayerActions.Fire.WasPressed = true;
		}
		else if(!m_PlayerActions.m_Fire.IsPressed && m_PlayerActions.Fire.IsPressed)
		{
			// The else-if keeps WasPressed and WasReleased from both being true on one frame; if
			// the state is unchanged, neither is set.
			m_PlayerActions.Fire.WasReleased = true;
		}
		// This copy comes last; moving it above the checks would make both edge flags always
		// false.
		m_PlayerActions.Fire.IsPressed = m_PlayerActions.m_Fire.IsPressed;
		// Aim-down-sight follows the same clear, detect and copy steps; releasing and re-pressing
		// on consecutive frames gives a release frame and then a new press frame.
		m_PlayerActions.AimDownSight.WasPressed = false;
		m_PlayerActions.AimDownSight.WasReleased = false;
		if(m_PlayerActions.m_AimDownSight.IsPressed && !m_PlayerActions.AimDownSight.IsPressed)
		{
			m_PlayerActions.AimDownSight.WasPressed = true;
		}
		else if(!m_PlayerActions.m_AimDownSight.IsPressed && m_PlayerActions.AimDownSight.IsPressed)
		{
			m_PlayerActions.AimDownSight.WasReleased = true;
		}
		m_PlayerActions.AimDownSight.IsPressed = m_PlayerActions.m_AimDownSight.IsPressed;
		// For NextFiringMode, a hold of any length gives a single WasPressed frame and a single
		// WasReleased frame.
		m_PlayerActions.NextFiringMode.WasPressed = false;
		m_PlayerActions.NextFiringMode.WasReleased = false;
		if(m_PlayerActions.m_NextFiringMode.IsPressed && !m_PlayerActions.NextFiringMode.IsPressed)
		{
			m_PlayerActions.NextFiringMode.WasPressed = true;
		}
		else if(!m_PlayerActions.m_NextFiringMode.IsPressed && m_PlayerActions.NextFiringMode.IsPressed)
		{
			m_PlayerActions.NextFiringMode.WasReleased = true;
		}
		m_PlayerActions.NextFiringMode.IsPressed = m_PlayerActions.m_NextFiringMode.IsPressed;
		// Sprint's IsPressed mirrors the raw state with no delay; only the edge flags depend on
		// the previous frame.
		m_PlayerActions.Sprint.WasPressed = false;
		m_PlayerActions.Sprint.WasReleased = false;
		if(m_PlayerActions.m_Sprint.IsPressed && !m_PlayerActions.Sprint.IsPressed)
		{
			m_PlayerActions.Sprint.WasPressed = true;
		}
		else if(!m_PlayerActions.m_Sprint.IsPressed && m_PlayerActions.Sprint.IsPressed)
		{
			m_PlayerActions.Sprint.WasReleased = true;
		}
		m_PlayerActions.Sprint.IsPressed = m_PlayerActions.m_Sprint.IsPressed;
		// If Jump.IsPressed is already true when m_Jump is first seen held, no WasPressed is
		// raised for that hold.
		m_PlayerActions.Jump.WasPressed = false;
		m_PlayerActions.Jump.WasReleased = false;
		if(m_PlayerActions.m_Jump.IsPressed && !m_PlayerActions.Jump.IsPressed)
		{
			m_PlayerActions.Jump.WasPressed = true;
		}
		else if(!m_PlayerActions.m_Jump.IsPressed && m_PlayerActions.Jump.IsPressed)
		{
			m_PlayerActions.Jump.WasReleased = true;
		}
		m_PlayerActions.Jump.IsPressed = m_PlayerActions.m_Jump.IsPressed;
		// Crouch released on frame n and held again on frame n+1 gives WasReleased on n and
		// WasPressed on n+1, and each is cleared the following frame.
		m_PlayerActions.Crouch.WasPressed = false;
		m_PlayerActions.Crouch.WasReleased = false;
		if(m_PlayerActions.m_Crouch.IsPressed && !m_PlayerActions.Crouch.IsPressed)
		{
			m_PlayerActions.Crouch.WasPressed = true;
		}
		else if(!m_PlayerActions.m_Crouch.IsPressed && m_PlayerActions.Crouch.IsPressed)
		{
			m_PlayerActions.Crouch.WasReleased = true;
		}
		m_PlayerActions.Crouch.IsPressed = m_PlayerActions.m_Crouch.IsPressed;
		// Prone uses its own raw and derived pair; no action's state affects another's.
		m_PlayerActions.Prone.WasPressed = false;
		m_PlayerActions.Prone.WasReleased = false;
		if(m_PlayerActions.m_Prone.IsPressed && !m_PlayerActions.Prone.IsPressed)
		{
			m_PlayerActions.Prone.WasPressed = true;
		}
		else if(!m_PlayerActions.m_Prone.IsPressed && m_PlayerActions.Prone.IsPressed)
		{
			m_PlayerActions.Prone.WasReleased = true;
		}
		m_PlayerActions.Prone.IsPressed = m_PlayerActions.m_Prone.IsPressed;
		m_PlayerActions.Gangsta.WasPressed = false;
		m_PlayerActions.Gangsta.WasReleased = false;
		if(m_PlayerActions.m_Gangsta.IsPressed && !m_PlayerActions.Gangsta.IsPressed)
		{
			m_PlayerActions.Gangsta.WasPressed = true;
		}
		else if(!m_PlayerActions.m_Gangsta.IsPressed && m_PlayerActions.Gangsta.IsPressed)
		{
			m_PlayerActions.Gangsta.WasReleased = true;
		}
		m_PlayerActions.Gangsta.IsPressed = m_PlayerActions.m_Gangsta.IsPressed;
		// Interact and the blocks after it repeat the same steps; a new action needs a raw m_
		// action plus one more block of this shape.
		m_PlayerActions.Interact.WasPressed = false;
		m_PlayerActions.Interact.WasReleased = false;
		if(m_PlayerActions.m_Interact.IsPressed && !m_PlayerActions.Interact.IsPressed)
		{
			m_PlayerActions.Interact.WasPressed = true;
		}
		else if(!m_PlayerActions.m_Interact.IsPressed && m_PlayerActions.Interact.IsPressed)
		{
			m_PlayerActions.Interact.WasReleased = true;
		}
		m_PlayerActions.Interact.IsPressed = m_PlayerActions.m_Interact.IsPressed;
		m_PlayerActions.Reload.WasPressed = false;
		m_PlayerActions.Reload.WasReleased = false;
		if(m_PlayerActions.m_Reload.IsPressed && !m_PlayerActions.Reload.IsPressed)
		{
			m_PlayerActions.Reload.WasPressed = true;
		}
		else if(!m_PlayerActions.m_Reload.IsPressed && m_PlayerActions.Reload.IsPressed)
		{
			m_PlayerActions.Reload.WasReleased = true;
		}
		m_PlayerActions.Reload.IsPressed = m_PlayerActions.m_Reload.IsPressed;
		m_PlayerActions.Holster.WasPressed = false;
		m_PlayerActions.Holster.WasReleased = false;
		if(m_PlayerActions.m_Holster.IsPressed && !m_PlayerActions.Holster.IsPressed)
		{
			m_PlayerActions.Holster.WasPressed = true;
		}
		else if(!m_PlayerActions.m_Holster.IsPressed && m_PlayerActions.Holster.IsPressed)
		{
			m_PlayerActions.Holster.WasReleased = true;
		}
		m_PlayerActions.Holster.IsPressed = m_PlayerActions.m_Holster.IsPressed;
		m_PlayerActions.OpenMap.WasPressed = false;
		m_PlayerActions.OpenMap.WasReleased = false;
		if(m_PlayerActions.m_OpenMap.IsPressed && !m_PlayerActions.OpenMap.IsPressed)
		{
			m_PlayerActions.OpenMap.WasPressed = true;
		}
		else if(!m_PlayerActions.m_OpenMap.IsPressed && m_PlayerActions.OpenMap.IsPressed)
		{
			m_PlayerActions.OpenMap.WasReleased = true;
		}
		m_PlayerActions.OpenMap.IsPressed = m_PlayerActions.m_OpenMap.IsPressed;
		m_PlayerActions.PlaceMarker.WasPressed = false;
		m_PlayerActions.PlaceMarker.WasReleased = false;
		if(m_PlayerActions.m_PlaceMarker.IsPressed && !m_PlayerActions.PlaceMarker.IsPressed)
		{
			m_PlayerActions.PlaceMarker.WasPressed = true;
		}
		else if(!m_PlayerActions.m_PlaceMarker.IsPressed && m_PlayerActions.PlaceMarker.IsPressed)
		{
			m_PlayerActions.PlaceMarker.WasReleased = true;
		}
		m_PlayerActions.PlaceMarker.IsPressed = m_PlayerActions.m_PlaceMarker.IsPressed;
		// The slot actions from PrimarySlot through GrenadeSlot are each derived on their own, so
		// pressing two slot keys on one frame raises WasPressed on both.
		m_PlayerActions.PrimarySlot.WasPressed = false;
		m_PlayerActions.PrimarySlot.WasReleased = false;
		if(m_PlayerActions.m_PrimarySlot.IsPressed && !m_PlayerActions.PrimarySlot.IsPressed)
		{
			m_PlayerActions.PrimarySlot.WasPressed = true;
		}
		else if(!m_PlayerActions.m_PrimarySlot.IsPressed && m_PlayerActions.PrimarySlot.IsPressed)
		{
			m_PlayerActions.PrimarySlot.WasReleased = true;
		}
		m_PlayerActions.PrimarySlot.IsPressed = m_PlayerActions.m_PrimarySlot.IsPressed;
		m_PlayerActions.SecondarySlot.WasPressed = false;
		m_PlayerActions.SecondarySlot.WasReleased = false;
		if(m_PlayerActions.m_SecondarySlot.IsPressed && !m_PlayerActions.SecondarySlot.IsPressed)
		{
			m_PlayerActions.SecondarySlot.WasPressed = true;
		}
		else if(!m_PlayerActions.m_SecondarySlot.IsPressed && m_PlayerActions.SecondarySlot.IsPressed)
		{
			m_PlayerActions.SecondarySlot.WasReleased = true;
		}
		m_PlayerActions.SecondarySlot.IsPressed = m_PlayerActions.m_SecondarySlot.IsPressed;
		m_PlayerActions.ThirdSlot.WasPressed = false;
		m_PlayerActions.ThirdSlot.WasReleased = false;
		if(m_PlayerActions.m_ThirdSlot.IsPressed && !m_PlayerActions.ThirdSlot.IsPressed)
		{
			m_PlayerActions.ThirdSlot.WasPressed = true;
		}
		else if(!m_PlayerActions.m_ThirdSlot.IsPressed && m_PlayerActions.ThirdSlot.IsPressed)
		{
			m_PlayerActions.ThirdSlot.WasReleased = true;
		}
		m_PlayerActions.ThirdSlot.IsPressed = m_PlayerActions.m_ThirdSlot.IsPressed;
		m_PlayerActions.GrenadeSlot.WasPressed = false;
		m_PlayerActions.GrenadeSlot.WasReleased = false;
		if(m_PlayerActions.m_GrenadeSlot.IsPressed && !m_PlayerActions.GrenadeSlot.IsPressed)
		{
			m_PlayerActions.GrenadeSlot.WasPressed = true;
		}
		else if(!m_PlayerActions.m_GrenadeSlot.IsPressed && m_PlayerActions.GrenadeSlot.IsPressed)
		{
			m_PlayerActions.GrenadeSlot.WasReleased = true;
		}
		m_PlayerActions.GrenadeSlot.IsPressed = m_PlayerActions.m_GrenadeSlot.IsPressed;
		m_PlayerActions.ToggleDualWield.WasPressed = false;
		m_PlayerActions.ToggleDualWield.WasReleased = false;
		if(m_PlayerActions.m_ToggleDualWield.IsPressed && !m_PlayerActions.ToggleDualWield.IsPressed)
		{
			m_PlayerActions.ToggleDualWield.WasPressed = true;
		}
		else if(!m_PlayerActions.m_ToggleDualWield.IsPressed && m_PlayerActions.ToggleDualWield.IsPressed)
		{
			m_PlayerActions.ToggleDualWield.WasReleased = true;
		}
		m_PlayerActions.ToggleDualWield.IsPressed = m_PlayerActions.m_ToggleDualWield.IsPressed;
		// Inventory is the last action updated; code that reads these flags before this Update
		// runs in a frame sees last frame's values.
		m_PlayerActions.Inventory.WasPressed = false;
		m_PlayerActions.Inventory.WasReleased = false;
		if(m_PlayerActions.m_Inventory.IsPressed && !m_PlayerActions.Inventory.IsPressed)
		{
			m_PlayerActions.Inventory.WasPressed = true;
		}
		else if(!m_PlayerActions.m_Inventory.IsPressed && m_PlayerActions.Inventory.IsPressed)
		{
			m_PlayerActions.Inventory.WasReleased = true;
		}
		m_PlayerActions.Inventory.IsPressed = m_PlayerActions.m_Inventory.IsPressed;
	}


	/// <summary>
	/// Nested pair of held and pressed flags, separate from the action objects updated above.
	/// </summary>
	public class Button
	{
		public bool isHolding;
		public bool wasPressed;
	}
}
