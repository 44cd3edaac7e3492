/*
 * At match end, switches the local player's TimeHandler to the set time transition over
 * m_slowDownDuration. It also hooks the shoot events of both held guns, so each shot adds
 * m_shootForce through the PhysicsScaler on this object.
 */
using UnityEngine;

public class EndGameScreen : MonoBehaviour {
	TimeHandler m_timeHandler;

	public TimeHandler.TimeTransition m_timeTransition;

	public float m_slowDownDuration = 3;
	public float m_shootForce = 1;

	PhysicsScaler m_scaler;

	WeaponHandler m_wHandler;
	// Use this for initialization
	void Start () {
		m_scaler = GetComponent<PhysicsScaler>();

		m_timeHandler = Player.localPlayer.GetComponent<TimeHandler>();

		m_timeHandler.ChangeTimeMode(m_timeTransition, m_slowDownDuration);

		m_wHandler = Player.localPlayer.GetComponent<WeaponHandler>();

		Gun gun;

		// Either hand may be empty or hold a weapon without a Gun; both cases are skipped.
		if(m_wHandler.rightWeapon)
		{
			gun = m_wHandler.rightWeapon.GetComponent<Gun>();
			if(gun)
			{
				gun.shootEvent.AddListener(WinShooting);
			}
		}

		if(m_wHandler.leftWeapon)
		{
			gun = m_wHandler.leftWeapon.GetComponent<Gun>();
			if(gun)
			{
				gun.shootEvent.AddListener(WinShooting);
			}
		}
	}


	public void WinShooting()
	{
		m_scaler.AddForce(m_shootForce);
	}
}
