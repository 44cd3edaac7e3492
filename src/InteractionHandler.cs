using UnityEngine;
using System.Collections;
using TABGInput;
using Landfall.Network;
using HighlightingSystem;
using System.Collections.Generic;
using FMODUnity;

public class InteractionHandler : MonoBehaviour
{
	public static List<Interactable> interactables = new List<Interactable>();

	public Pickup m_DebugSpawnWeapon;
	public Pickup setWeapon;
	public Pickup setWeapon2;

    [FMODUnity.EventRef]
    public string throwSound;

	public LayerMask groundLayerMask;

	[SerializeField] private float maxDistance = 3f;

    public float m_throwingForwardForce = 17;
    public float m_throwingUpForce = 3;

    [HideInInspector]
	public string m_promptText = string.Empty;

	public Player player;

	private WeaponHandler weaponHandler;
	private Holding holding;
	private Camera cam;

	[HideInInspector]
	public bool getKeyDown;
	
	[SerializeField] private Camera m_Camera;
	
	private bool isThrowing;
	private Landfall.Network.NetworkPlayer m_NetworkPlayer;

    public LayerMask m_throwingMask = new LayerMask();

    public bool hasTranscended = false;

    System.Action<int> m_WasPickedUpNetworkAction;

	private Rigidbody hand;
	private Transform camera;

	private PlayerActions m_PlayerActions;

	private void Awake()
	{
		Interactable[] spawnedInteractables =  GameObject.FindObjectsOfType<Interactable>();
		for (int i = 0; i < spawnedInteractables.Length; i++)
			interactables.Add(spawnedInteractables[i]);

		weaponHandler = GetComponent<WeaponHandler>();
        holding = GetComponent<Holding>();

		cam = m_Camera;
		player = GetComponent<Player>();
		if (cam == null)
		{
			cam = player.m_playerCamera.GetComponent<Camera>();
		}
        
		m_WasPickedUpNetworkAction += OnItemPickedUp;
	}

	private IEnumerator Start()
	{
		m_NetworkPlayer = GetComponent<Landfall.Network.NetworkPlayer>();
		hand = GetComponentInChildren<HandRight>().GetComponent<Rigidbody>();

		if (Player.localPlayer == player)
		{
			camera = player.m_playerCamera.transform;
			m_PlayerActions = PlayerActions.Instance;
		}
		
		yield return null;
		if (m_DebugSpawnWeapon)
		{
			PickUp(m_DebugSpawnWeapon);
		}
	}

    public void OnItemPickedUp(int itemIndex)
    {
        InventoryUI.instance.OnPickupCallback(itemIndex);
    }

	private void Update()
	{
		m_promptText = string.Empty;
		if (!player || !player.m_sitting)
           return;
		if (player.m_sitting.isSeated)
			return;

		if (player != Player.localPlayer)
			return;

		if (TABGChat.inChat)
			return;

		if (Player.localPlayer.m_playerDeath.isDown)
			return;

        if(m_PlayerActions.Interact.WasReleased)
		{
			getKeyDown = false;
		}

		Vector3 position = Vector3.zero;
        float radius = 0.70f;
		RaycastHit hit;
		if (Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, 2.6f, groundLayerMask, QueryTriggerInteraction.Collide))
		{
			position = hit.point;
		} else
		{
			position = cam.transform.position + cam.transform.forward * 2f;
			radius = 0.4f;
		}
        


		float highestDist = 10;
		Pickup highScoreObject = null;
		Interactable interactableObject = null;
        Player playerObject = null;
        
		Collider[] targetsInRadius = Physics.OverlapSphere(position, radius);
		for (int i = 0; i < targetsInRadius.Length; i++)
		{
			Collider col = targetsInRadius[i];
			Pickup pickup = col.GetComponentInParent<Pickup>();
			if (pickup && pickup.canInteract)
			{
				float dist = Vector3.Distance(col.ClosestPoint(position), position);
				if (dist < highestDist)
				{
					highScoreObject = pickup;
					interactableObject = null;
					playerObject = null;
					highestDist = dist;
					
				}
			}

			
			
			Interactable interactable = col.transform.GetComponent<Interactable>();
			if (interactable && interactable.canInteract)
			{
				float dist = Vector3.Distance(col.ClosestPoint(position), position);
				if (dist < highestDist)
				{
					interactableObject = interactable;
					highScoreObject = null;
					playerObject = null;
					highestDist = dist;
				}
			}
            
            
			if (col.attachedRigidbody)
			{
				Torso torso = col.attachedRigidbody.GetComponent<Torso>();
				if (torso)
				{
					Player playerWithTorso = (torso.transform.root).GetComponent<Player>();
					if (playerWithTorso)
					{
						if (playerWithTorso.m_playerDeath.isDown)
						{
							if (playerWithTorso != Player.localPlayer)
							{
								if(!playerWithTorso.m_playerDeath.dead)
								{
									if(!Player.localPlayer.m_resurection.isRessing)
									{
										highScoreObject = null;
										interactableObject = null;
										playerObject = playerWithTorso;
									}
								}
							}
						}
					}
				}
			}
	
		}

		if (m_PlayerActions.Interact.WasPressed)
		{
			if (highScoreObject)
			{
                InventoryUI.PlayEquipArmorSound();
				PickUp(highScoreObject);
			}
			else if (interactableObject)
			{
				interactableObject.Interact();
			}
			else if(playerObject)
			{
				player.m_resurection.RequestRessurection(playerObject);
			}
		}
		else
		{
			if(highScoreObject)
			{
				Highlighter h = highScoreObject.transform.GetOrAddComponent<Highlighter>();
				h.On(Color.white);
			}
			else if(interactableObject)
			{
				m_promptText = string.Format("PRESS [ {0} ] TO ENTER VEHICLE", PlayerActions.GetCurrentBinds(PlayerActions.Instance.m_Interact));
			}
			
			
		}

        if(playerObject)
        {
			Highlighter h = playerObject.transform.GetOrAddComponent<Highlighter>();
            h.On(Color.white);
			m_promptText = string.Format("PRESS [ {0} ] TO RESSURECT TEAM MATE", PlayerActions.GetCurrentBinds(PlayerActions.Instance.m_Interact));

        }
	}

    public void NetworkPickUpWIthDelay(int frames, Pickup objectToPickup)
    {
        StartCoroutine(NetworkPickUp(frames, objectToPickup));
    }

    private IEnumerator NetworkPickUp(int frames, Pickup objectToPickup)
    {
        for(int i = 0; i < frames; i++)
        {
            yield return null;
        }

        PickUp(objectToPickup, true);
    }

    public void Equip2(Pickup objectToPickUp)
    {
        holding = GetComponent<Holding>();
        

        Pickup previousWeapon = null;
        if (holding.heldObjectOffHand)
            previousWeapon = (holding.heldObjectOffHand).GetComponent<Pickup>();
        if (previousWeapon)
            GameObject.Destroy(previousWeapon.gameObject);

        Weapon weaponScript = null;
        if (objectToPickUp)
        {
            Pickup pickup = objectToPickUp.GetComponent<Pickup>();
            pickup.canInteract = false;
            weaponScript = objectToPickUp.GetComponent<Weapon>();
            weaponHandler.SetWeapon(weaponScript, false);
            HoldableObject holdableObject = weaponScript.GetComponent<HoldableObject>();
            holdableObject.holder = transform;
            holding.StartHolding(holdableObject, true);
           
        }
    }

	public Pickup Equip(Pickup objectToPickUp, bool hasOffhand=false)
	{
        holding = GetComponent<Holding>();

		Pickup previousWeapon = null;
		if (holding.heldObject)
			previousWeapon = (holding.heldObject).GetComponent<Pickup>();
		holding.Drop();
		if (previousWeapon)
			GameObject.DestroyImmediate(previousWeapon.gameObject);

		Weapon weaponScript = null;
		if (objectToPickUp)
		{
			Pickup pickup = objectToPickUp.GetComponent<Pickup>();
			pickup.canInteract = false;
			weaponScript = objectToPickUp.GetComponent<Weapon>();
			weaponHandler.SetWeapon(weaponScript, true);
			HoldableObject holdableObject = weaponScript.GetComponent<HoldableObject>();
			holdableObject.holder = transform;
			holding.StartHolding(holdableObject, hasOffhand);
           
		}
		if (previousWeapon)
		{
			return previousWeapon;
		}
		return null;
	}




	public void OnHoldingThrowObjectUpdate()
	{
		if (player == Player.localPlayer)
		{
			if (m_PlayerActions.Fire.WasPressed && !isThrowing && !Player.localPlayer.m_inUI)
			{
				StartCoroutine(Throwing());
			}
		}
	}

	public void OnHoldingThrowObjectFixedUpdate()
	{
		if (!isThrowing)
		{
			HoldHandInPlace();
		}
	}

	private void HoldHandInPlace()
	{
		Vector3 targetPosition = camera.transform.position + camera.transform.forward * 0.4f + camera.transform.right*0.1f + camera.transform.up * 0.1f;
		Vector3 diff = targetPosition - hand.transform.GetChild(0).position;
		hand.AddForceAtPosition(diff * 150, hand.transform.GetChild(0).position, ForceMode.Acceleration);
		hand.velocity *= 0.8f;
	}

	public IEnumerator Throwing()
	{
		isThrowing = true;

		float t = 0;

        RuntimeManager.PlayOneShot(throwSound, transform.position);

		hand.GetComponent<MeleeWeapon>().Attack(null, false, false);
		while(t < 0.25f)
		{
			t += Time.deltaTime;
			yield return null;
		}


		isThrowing = false;

		int index = player.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.ThrowableSlot).m_itemIndex;

        int count = player.m_inventory.GetCountInThrowSlot(index);
        Pickup p = LootDatabase.Instance.GetDataEntry(index).pickup;
        if (p && p.GetComponent<CountEvent>() != null)
        {
            count = 1;
        }

		if (PhotonServerConnector.IsNetworkMatch)
        {
			Vector3 handPos = player.m_rightHand.transform.position; 
			Vector3 cameraForward = player.m_playerCamera.transform.forward;
			m_NetworkPlayer.RequestThrow(index, count, handPos, cameraForward);
			yield break;
        }

		GameObject objectToThrow = Drop(index, count, true, Pickup.EquipSlots.ThrowableSlot, false, true);
	
		objectToThrow.transform.rotation = Quaternion.LookRotation(player.m_playerCamera.transform.forward, Vector3.up);
		objectToThrow.transform.position = player.m_rightHand.transform.position;
        
		RecenterObject(objectToThrow);
		
		TrejectoryCalculator calculator = objectToThrow.GetComponent<TrejectoryCalculator>();
		if (!calculator)
		{
			calculator = objectToThrow.AddComponent<TrejectoryCalculator>(); 

		}
		calculator.enabled = true;

		CountEvent countEvent = objectToThrow.GetComponent<CountEvent>();
		
		calculator.forwardForce = m_throwingForwardForce;
		calculator.upForce = m_throwingUpForce;

        calculator.mask = m_throwingMask;

		Pickup objectPickup = objectToThrow.GetComponent<Pickup>();
		objectPickup.m_quanitity = count;

		if (countEvent)
		{
			countEvent.enabled = true;
			objectPickup.shouldNotBeCulled = true;
		}

		
		weaponHandler.CurrentWeapon = Pickup.EquipSlots.ThrowableSlot;

        Rigidbody rig = objectToThrow.GetComponent<Rigidbody>();
        if(rig)
        {
            rig.isKinematic = true;
        }

        
		if (player == Player.localPlayer)
		{
			InventoryUI.RepaintInventory();
		}
	}

    public GameObject Drop(int index, int count, bool remove = true, Pickup.EquipSlots equipSlot = Pickup.EquipSlots.None, bool localDrop=false, bool throwing=false)
	{
        if (remove)
        {
            player.m_inventory.RemoveItem(index, count, equipSlot);
        }
        
		if (PhotonServerConnector.IsNetworkMatch && !localDrop)
		{
			Vector3 position = player.GetComponent<StandingDataHandler>().distanceToGround * Vector3.down * 0.9f + player.m_torso.transform.position;
			m_NetworkPlayer.RequestDrop(index, count, position);
            Pickup dropPickup = Inventory.database.GetDataEntry(index).pickup;
            dropPickup.m_quanitity = count;
            TABGWeapon dropTabgWeapon = dropPickup.TABGWeapon;
            if (dropTabgWeapon && equipSlot != Pickup.EquipSlots.None && equipSlot != Pickup.EquipSlots.ThrowableSlot)
            {
                Pickup.AttatchSlot[] allAttatchmentSlots = player.m_inventory.GetAllAttatchedSlots(equipSlot);
                for (int i = 0; i < allAttatchmentSlots.Length; i++)
                {
                    player.m_inventory.Detatch(equipSlot, allAttatchmentSlots[i]);
                }
                Gun gunScript = null;
                try
                {
                    gunScript = (Gun)dropTabgWeapon;
                }
                catch
                {

                }

                if (gunScript)
                {
                    gunScript.ReturnBulletsInMag(equipSlot, player.m_inventory);
                }
                
                player.m_inventory.SetWeaponAmmo(equipSlot, 0);
                player.m_inventory.SetWeaponFireMode(equipSlot, -1);
                weaponHandler.CurrentWeapon = weaponHandler.CurrentWeapon;
            }

            if (player == Player.localPlayer)
            {
                InventoryUI.RepaintInventory();
            }
            return null;
		}
		
		
		Pickup objectToPickUp = (Instantiate(Inventory.database.GetDataEntry(index).pickup, player.m_torso.transform.position - Vector3.up * 0.35f, Quaternion.identity)).GetComponent<Pickup>();
        OneShotSFX sfxComp = objectToPickUp.gameObject.AddComponent<OneShotSFX>();
        sfxComp.effect = "event:/GrenadeBounces/Ground";
        if (!throwing)
        {
            TrejectoryCalculator calculator = objectToPickUp.gameObject.GetComponent<TrejectoryCalculator>();
            if (!calculator)
            {
                calculator = objectToPickUp.gameObject.AddComponent<TrejectoryCalculator>();
            }
            calculator.enabled = true;
            calculator.forwardForce = 0;
            calculator.upForce = 0;
            calculator.mask = m_throwingMask;

            objectToPickUp.m_quanitity = count;
           
        }
        
		objectToPickUp.GetComponent<Rigidbody>().isKinematic = true;
        TABGWeapon tabgWeapon = objectToPickUp.TABGWeapon;
        if (tabgWeapon && equipSlot != Pickup.EquipSlots.None && equipSlot != Pickup.EquipSlots.ThrowableSlot)
        {
			Pickup.AttatchSlot[] allAttatchmentSlots = player.m_inventory.GetAllAttatchedSlots(equipSlot);
			for (int i=0; i < allAttatchmentSlots.Length; i++)
			{
				player.m_inventory.Detatch(equipSlot, allAttatchmentSlots[i]);
			}
            
            Gun gunScript = null;
            try
            {
                gunScript = (Gun)tabgWeapon;
            }
            catch
            {

            }

            if (gunScript)
            {
                gunScript.ReturnBulletsInMag(equipSlot, player.m_inventory);
            }

            player.m_inventory.SetWeaponAmmo(equipSlot, 0);
			player.m_inventory.SetWeaponFireMode(equipSlot, - 1);
            weaponHandler.CurrentWeapon = weaponHandler.CurrentWeapon;
        }

        if (player == Player.localPlayer)
        {
            InventoryUI.RepaintInventory();
        }
		
		return objectToPickUp.gameObject;
	}

	public void Swap(Pickup.EquipSlots slot01, Pickup.EquipSlots slot02)
	{
        player.m_inventory.SwapWeapons(slot01, slot02);
	}

	public void PickUp(Pickup objectToPickUp, bool networkForce=false, Pickup.EquipSlots forceSlot=Pickup.EquipSlots.None, int amount=-1)
	{
		if (player.m_playerDeath.isDown)
			return;

		if (PhotonServerConnector.IsNetworkMatch && !networkForce)
		{
			m_NetworkPlayer.RequestPickUp(objectToPickUp, (byte)forceSlot);
			return;
		}


		player.m_inventory.AddItem(objectToPickUp.m_itemIndex, objectToPickUp.m_quanitity);
		
		
		if (!objectToPickUp.canExistInInventory)
		{
			var slot = Pickup.EquipSlots.None;
			
			if ((objectToPickUp.equipSlots != Pickup.EquipSlots.ArmorSlot || objectToPickUp.equipSlots != Pickup.EquipSlots.HeadSlot) && objectToPickUp.GetComponent<Pan>() == null)
			{
				slot = player.m_inventory.GetSlotToEquip(objectToPickUp, forceSlot);


			}
			else if (objectToPickUp.GetComponent<Pan>() && (forceSlot != Pickup.EquipSlots.ArmorSlot || forceSlot != Pickup.EquipSlots.HeadSlot))
			{
				slot = player.m_inventory.GetSlotToEquip(objectToPickUp, forceSlot);
			}
			else
			{
				if (forceSlot != Pickup.EquipSlots.None)
					slot = forceSlot;
				else
					slot = objectToPickUp.equipSlots;
			}


			if (slot == Pickup.EquipSlots.None)
			{
				player.m_inventory.RemoveItem(objectToPickUp.m_itemIndex, objectToPickUp.m_quanitity);
				return;
			}

			if (slot == Pickup.EquipSlots.ArmorSlot)
			{
				Pickup a = player.m_inventory.GetEquipmentInSlot(slot);
                if (a)
                {
					Debug.Log("Removing old armor!");
					player.m_characterGearHandler.RemoveGear(Gear.GearType.ARMOR);
					Drop(a.m_itemIndex, 1, true, Pickup.EquipSlots.ArmorSlot);
                }

				player.m_inventory.Equip(objectToPickUp.m_itemIndex, Pickup.EquipSlots.ArmorSlot);

				player.m_characterGearHandler.AttachGear(objectToPickUp.GetComponent<GearPickup>().gear);
				player.m_characterGearHandler.UpdateAttachedGear();
			}
			else if (slot == Pickup.EquipSlots.HeadSlot)
			{
				Pickup a = player.m_inventory.GetEquipmentInSlot(slot);
				if (a)
				{
					player.m_characterGearHandler.RemoveGear(Gear.GearType.HELMET);
					Drop(a.m_itemIndex, 1, true, Pickup.EquipSlots.HeadSlot);
				}

				player.m_inventory.Equip(objectToPickUp.m_itemIndex, Pickup.EquipSlots.HeadSlot);

				GearPickup gp = objectToPickUp.GetComponent<GearPickup>();  
                if(gp !=null){
                    player.m_characterGearHandler.AttachGear(objectToPickUp.GetComponent<GearPickup>().gear);
				} else {
                    player.m_characterGearHandler.AttachGear(objectToPickUp.GetComponent<Pan>().helmet);
				}
				player.m_characterGearHandler.UpdateAttachedGear();
			}
			else
			{
				Pickup a = player.m_inventory.GetEquipmentInSlot(slot);
				if (a)
				{

					Debug.Log("Removing old weapon!");
					Drop(a.m_itemIndex, 1, true, slot);
				}

				player.m_inventory.Equip(objectToPickUp.m_itemIndex, slot);
				player.m_weaponHandler.CurrentWeapon = slot;
    
				Gun gun = player.m_inventory.GetEquipmentPickup(player.m_weaponHandler.CurrentWeapon).GetComponent<Pickup>().Gun;
                if (gun)
                {
					gun.currentFireMode = -1;
					player.m_inventory.SetWeaponFireMode(player.m_weaponHandler.CurrentWeapon, gun.ChangeFireMode(true));

				}
					
            }



		}
		InventoryUI.RepaintInventory();

		if (amount != -1 && amount != objectToPickUp.m_quanitity)
		{
			Drop(objectToPickUp.m_itemIndex, objectToPickUp.m_quanitity - amount, true, Pickup.EquipSlots.None);
		}

		if (PhotonServerConnector.IsNetworkMatch && networkForce && player == Player.localPlayer)
		{
			if(m_WasPickedUpNetworkAction != null)
			{
				m_WasPickedUpNetworkAction(objectToPickUp.m_itemIndex);
			}
		}

		Destroy(objectToPickUp.gameObject);
	}


	public static void RegisterInteractable(Interactable pickup)
	{
		if(!interactables.Contains(pickup))
		{
			interactables.Add(pickup);
		}
	}

	public static void UnregisterInteractable(Interactable pickup)
	{
		interactables.Remove(pickup);
	}


    public void RecenterObject(GameObject objectToRecenter)
    {
        if (objectToRecenter.GetComponent<TABGWeapon>())
            return;
        if (objectToRecenter.GetComponent<Grenade>())
            return;

        Vector3 averagePosition = Vector3.zero;
        Renderer[] renderers = objectToRecenter.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in renderers)
        {
            averagePosition += rend.bounds.center / renderers.Length;
        }

        Vector3 offset = objectToRecenter.transform.position - averagePosition;

        for (int i = 0; i < objectToRecenter.transform.childCount; i++)
        {
            objectToRecenter.transform.GetChild(i).position += offset;
        }
    }


    public Pickup NetworkThrow(int identifier, int networkIndex, int count, Vector3 pos, Vector3 rot, byte owner, Transform ownerTransform)
    {
		
		GameObject objectToThrow = Drop(identifier, count, true, Pickup.EquipSlots.ThrowableSlot, true);
		objectToThrow.transform.rotation = Quaternion.LookRotation(rot, Vector3.up);
		objectToThrow.transform.position = pos;

		RecenterObject(objectToThrow);
		objectToThrow.FetchComponent<NetworkOwner>().Init(owner, ownerTransform);
		TrejectoryCalculator calculator = objectToThrow.GetComponent<TrejectoryCalculator>();
		if (!calculator)
		{
			calculator = objectToThrow.AddComponent<TrejectoryCalculator>(); 
		}
		calculator.enabled = true;

		calculator.forwardForce = m_throwingForwardForce;
		calculator.upForce = m_throwingUpForce;
		calculator.mask = m_throwingMask;

		Pickup pickup = objectToThrow.GetComponent<Pickup>();
        pickup.InitNetworkIndex(networkIndex);
        
        pickup.m_quanitity = count;
		weaponHandler.CurrentWeapon = Pickup.EquipSlots.ThrowableSlot;

        Rigidbody rig = objectToThrow.GetComponent<Rigidbody>();
		CountEvent countEvent = objectToThrow.GetComponent<CountEvent>();
		if (countEvent)
		{
			countEvent.enabled = true;
			pickup.shouldNotBeCulled = true;
		}
		
        if(rig)
        {
            rig.isKinematic = true;
        }
		
		if (player == Player.localPlayer)
        {
            InventoryUI.RepaintInventory();
        }

        RuntimeManager.PlayOneShot(throwSound, transform.position);
        return pickup;
    }

}
