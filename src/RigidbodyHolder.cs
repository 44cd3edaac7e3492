/*
 * Keeps a character's rigidbodies and their DragHandlers in two parallel lists. Awake records the
 * child rigidbodies that have no Pickup, along with their drag handlers. FetchAllRigs rebuilds the
 * public lists from that record plus the rigidbodies of the left and right weapons. Update
 * refetches every frame while a weapon has a rigidbody, and once more on the first frame after
 * none does, which drops the weapon entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RigidbodyHolder : MonoBehaviour
{
	private WeaponHandler weapons;

	private List<Rigidbody> m_initialRigList;

	private bool m_lastFrameWeaponState;

	private List<Rigidbody> m_allRigs = new List<Rigidbody>();

	private List<DragHandler> m_allDragHandlers = new List<DragHandler>();

	/// <summary>
	/// Matches m_initialRigList index for index. An entry is null when that rigidbody has no
	/// DragHandler.
	/// </summary>
	private List<DragHandler> m_initialDragHandlerList = new List<DragHandler>();

	public List<Rigidbody> AllRigs
	{
		get
		{
			return m_allRigs;
		}
	}

	public List<DragHandler> DragHandlers
	{
		get
		{
			return m_allDragHandlers;
		}
	}

	private void Awake()
	{
		List<Rigidbody> childRigs = new List<Rigidbody>();
		GetComponentsInChildren(childRigs);
		Predicate<Rigidbody> isNotPickup = (Rigidbody p) => p.GetComponent<Pickup>() == null;
		m_initialRigList = new List<Rigidbody>(childRigs.FindAll(isNotPickup));
		for (int i = 0; i < m_initialRigList.Count; i++)
		{
			m_initialDragHandlerList.Add(m_initialRigList[i].GetComponent<DragHandler>());
		}
		weapons = GetComponent<WeaponHandler>();
		FetchAllRigs();
	}

	private void Start()
	{
	}

	public void Update()
	{
		if (!weapons)
		{
			return;
		}
		if ((!weapons.leftWeapon || !weapons.leftWeapon.rig) && (!weapons.rightWeapon || !weapons.rightWeapon.rig))
		{
			// The flag makes the refetch happen only once, on the change from armed to unarmed.
			if (m_lastFrameWeaponState)
			{
				FetchAllRigs();
				m_lastFrameWeaponState = false;
			}
			return;
		}
		FetchAllRigs();
	}

	public void FetchAllRigs()
	{
		// Cleared and refilled rather than replaced, so lists already handed out through AllRigs
		// and DragHandlers stay current.
		m_allRigs.Clear();
		m_allDragHandlers.Clear();
		if (m_initialRigList != null)
		{
			for (int i = 0; i < m_initialRigList.Count; i++)
			{
				m_allRigs.Add(m_initialRigList[i]);
				m_allDragHandlers.Add(m_initialDragHandlerList[i]);
			}
		}
		if (weapons)
		{
			if (weapons.leftWeapon && weapons.leftWeapon.rig)
			{
				m_allRigs.Add(weapons.leftWeapon.rig);
				// Added together with the rigidbody to keep the two lists at the same length.
				m_allDragHandlers.Add(weapons.leftWeapon.rig.GetComponent<DragHandler>());
				if (!m_lastFrameWeaponState)
				{
					m_lastFrameWeaponState = true;
				}
			}
			if (weapons.rightWeapon && weapons.rightWeapon.rig)
			{
				m_allRigs.Add(weapons.rightWeapon.rig);
				m_allDragHandlers.Add(weapons.rightWeapon.rig.GetComponent<DragHandler>());
				if (!m_lastFrameWeaponState)
				{
					m_lastFrameWeaponState = true;
				}
			}
		}
	}
}
