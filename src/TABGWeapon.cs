/*
 * Records and restores where a weapon sits when holstered on a player's hip or torso. It also
 * places attachment pickups onto configured parent transforms and reports which pickup attachment
 * slots the weapon accepts. SetHolsterPoint, an inspector button, stores the weapon's current pose
 * relative to the chosen body part in one of three indexed entries. Holster later reparents the
 * weapon to the recorded body part and applies that stored pose. Attatch matches attachments by
 * AttatchSlot, while GetAllAvailableSlots maps the configured slots through GetAttatchmentSlot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Landfall.Network;

public class TABGWeapon : MonoBehaviour {
	public enum GunHolsterParent{
		Torso,
		Hip
	}

	public enum GunHolsterPoint{
		Slot01,
		Slot02,
		Slot03
	}

	public enum AttatchSlot{
		RedDotScope,
		TwoXScope,
		FourXScope,
		EightXScope,
		BarrelAttatchment,
		LaserSight
	}

	protected bool isDualWeilding;
	[Header ("--HOLSTER POINTS--")]
	public GunHolsterPoint slot;
	[Space (20)]
	public GunHolsterParent parent;
	protected Pickup.EquipSlots weaponSlot;
	protected Player player;
	/// <summary>
	/// Each entry ties an AttatchSlot to parent transforms: the first parent receives the attached
	/// object itself, and every further parent gets a fresh copy.
	/// </summary>
	public WeaponAttatchmentData[] attatchments = new WeaponAttatchmentData[0];
	public GameObject[] m_removeIfHasScope = new GameObject[0];
	public GameObject[] m_activateIfHasScope = new GameObject[0];

	[Space (40)]
	public Vector3[] holsterLocalPos = new Vector3[3];
	public Quaternion[] holsterLocalRot = new Quaternion[3];
	public GunHolsterParent[] holsterSlot = new GunHolsterParent[3];

	[Button(ButtonSizes.Small)]
	public void SetHolsterPoint(){
		// If any array has the wrong length, all three are recreated at length three, discarding
		// stored poses, so the index writes below stay in range.
		if(holsterLocalPos.Length != 3 || holsterLocalRot.Length != 3 || holsterSlot.Length != 3){
			holsterLocalPos = new Vector3[3];
			holsterLocalRot = new Quaternion[3];
			holsterSlot = new GunHolsterParent[3];
		}

		Vector3 pos = new Vector3();
		Quaternion rot = new Quaternion();
		Transform parentPosition = null;
		// A Player must exist in the scene, because the first one found supplies the Hip and Torso
		// transforms.
		Player p = FindObjectOfType<Player>();


		switch(parent){
            case GunHolsterParent.Hip:
				parentPosition = p.Hip.transform;
            	break;
            case GunHolsterParent.Torso:
				parentPosition = p.Torso.transform;
            	break;
        }
        // Parenting briefly turns the weapon's current world pose into a pose local to the body
        // part, and unparenting leaves its world placement as it was.
        transform.parent = parentPosition;
		pos = transform.localPosition;
		rot = transform.localRotation;
		transform.parent = null;

		int idx = 0;
		switch(slot){
            case GunHolsterPoint.Slot01:
            	idx = 0;
            	break;
			case GunHolsterPoint.Slot02:
            	idx = 1;
            	break;
			case GunHolsterPoint.Slot03:
            	idx = 2;
            	break;
        }
        holsterLocalPos[idx] = pos;
        holsterLocalRot[idx] = rot;
        // Storing the body part with the pose lets Holster reparent to the right transform even if
        // the parent field is changed later.
        holsterSlot[idx] = parent;
	}

	[Button(ButtonSizes.Small)]
	public void LoadHolsterPoint(){
		Player p = FindObjectOfType<Player>();
		Holster(p, slot);
		// The weapon is unparented after previewing the stored pose, so it is not left attached to
		// the player.
		transform.parent = null;
	}
	
	public void Setup(Pickup.EquipSlots slot, bool dualWield, Player player){
		weaponSlot = slot;
		isDualWeilding = dualWield;
		this.player = player;
	}

	public void Holster(Player player, GunHolsterPoint slot01){
		// Destroy colliders when holstered on the local player
		if(player && Player.localPlayer && player == Player.localPlayer){
			Collider[] cols = transform.GetComponentsInChildren<Collider>();
			foreach(Collider c in cols){
				Destroy(c.gameObject);
			}
		}

		if(holsterLocalPos.Length != 3 || holsterLocalRot.Length != 3 || holsterSlot.Length != 3){
			holsterLocalPos = new Vector3[3];
			holsterLocalRot = new Quaternion[3];
			holsterSlot = new GunHolsterParent[3];
		}
		int idx = 0;
		switch(slot01){
            case GunHolsterPoint.Slot01:
            	idx = 0;
            	break;
			case GunHolsterPoint.Slot02:
            	idx = 1;
            	break;
			case GunHolsterPoint.Slot03:
            	idx = 2;
            	break;
        }

		// The body part's center of mass is read before reparenting and written back afterwards,
		// so it keeps its earlier value once the weapon becomes a child.
		Rigidbody rBody = null;
		Vector3 COM = Vector3.zero;
		// An entry never recorded holds the enum default, Torso.
		switch(holsterSlot[idx]){
            case GunHolsterParent.Hip:
				rBody = player.Hip.GetComponent<Rigidbody>();
				COM = rBody.centerOfMass;
				transform.parent = player.Hip.transform;
				rBody.centerOfMass = COM;
            	break;
            case GunHolsterParent.Torso:
				rBody = player.Torso.GetComponent<Rigidbody>();
				COM = rBody.centerOfMass;
				transform.parent = player.Torso.transform;
				rBody.centerOfMass = COM;
            	break;
        }

        transform.localPosition = holsterLocalPos[idx];
        transform.localRotation = holsterLocalRot[idx];
	}

	public void Attatch(WeaponAttatchment weaponAttatchment, bool active = false){
		for (int i = 0; i < attatchments.Length; i++){
			if(attatchments[i].slot == weaponAttatchment.m_attatchSlot){
				WeaponAttatchment a;
				Pickup p = weaponAttatchment.GetComponent<Pickup>();					
				// The passed-in object goes to the first parent, so attachParents must hold at
				// least one transform.
				weaponAttatchment.Attatch(attatchments[i].attachParents[0], active);
				if(attatchments[i].attachParents.Length > 1){
					for (int z = 1; z < attatchments[i].attachParents.Length; z++){
						// Extra parents get new instances of the pickup's loot prefab, looked up
						// by item index; for example, three parents give the original plus two
						// copies.
						a = Instantiate(LootDatabase.Instance.GetDataEntry(p.m_itemIndex).prefab).GetComponent<WeaponAttatchment>();
						a.Attatch(attatchments[i].attachParents[z], active);
					}
				}

				// Only the four scope kinds hide the m_removeIfHasScope objects and show the
				// m_activateIfHasScope ones; barrel and laser attachments leave them untouched.
				if(weaponAttatchment.m_attatchSlot != AttatchSlot.BarrelAttatchment && weaponAttatchment.m_attatchSlot != AttatchSlot.LaserSight){
					//remove scopes
					for (int r = 0; r < m_removeIfHasScope.Length; r++)
					{
						if(m_removeIfHasScope[r]){
							m_removeIfHasScope[r].SetActive(false);
						}
					}

					//activate if scope
					for (int r = 0; r < m_activateIfHasScope.Length; r++)
					{
						if(m_activateIfHasScope[r]){
							m_activateIfHasScope[r].SetActive(true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// All four scope kinds collapse to Scope, BarrelAttatchment maps to Barrel and LaserSight maps
	/// to SideBarrel.
	/// </summary>
	public static Pickup.AttatchSlot GetAttatchmentSlot(AttatchSlot attatchSlot){
		switch(attatchSlot){
			case AttatchSlot.RedDotScope:
				return Pickup.AttatchSlot.Scope;
			case AttatchSlot.TwoXScope:
				return Pickup.AttatchSlot.Scope;
			case AttatchSlot.FourXScope:
				return Pickup.AttatchSlot.Scope;
			case AttatchSlot.EightXScope:
				return Pickup.AttatchSlot.Scope;
			case AttatchSlot.BarrelAttatchment:
				return Pickup.AttatchSlot.Barrel;
			case AttatchSlot.LaserSight:
				return Pickup.AttatchSlot.SideBarrel;
			default: 
				return Pickup.AttatchSlot.None;
		}
	}

	/// <summary>
	/// Returns the distinct mapped slots in first-seen order; for example, RedDot, FourX and
	/// LaserSight give [Scope, SideBarrel], and no entries give an empty array.
	/// </summary>
	public Pickup.AttatchSlot[] GetAllAvailableSlots(){
		List<Pickup.AttatchSlot> slots = new List<Pickup.AttatchSlot>();
		for (int i = 0; i < attatchments.Length; i++)
		{
			Pickup.AttatchSlot s = GetAttatchmentSlot(attatchments[i].slot);
			if(!slots.Contains(s)){
				slots.Add(s);
			}
		}
		return slots.ToArray();
	}
}
