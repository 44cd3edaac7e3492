/*
 * Drives a compass strip from the local player's camera yaw. Each frame the yaw becomes a fraction
 * that slides the strip, sets the degree readout and enlarges the child scaler nearest that
 * readout. Markers passed in through SetMarkers are placed on the strip by their bearing from the
 * camera. If Start finds no local player, Update stays idle.
 */
using UnityEngine;
using UnityEngine.UI;

using Landfall.Network;
using TMPro;

public class AngleBarHandler : MonoBehaviour
{
	Transform angleTarget;
	public float angle;
	public Transform angleObject;
	public TextMeshProUGUI angleText;
	public PhysicsScaler[] scalers;

	public Transform[] markerObjects;
	public Marker[] markers;

	static AngleBarHandler instance;
	public static AngleBarHandler Instance
	{
		get
		{
			if (instance == null)
			{
				//we cache, finding is slow!
				instance = FindObjectOfType<AngleBarHandler>();
			}
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
	}
	// Use this for initialization
	void Start()
	{
		scalers = GetComponentsInChildren<PhysicsScaler>();
		if (Player.localPlayer)
		{
			angleTarget = Player.localPlayer.m_playerCamera.transform;
		}
		else
		{
			return;
		}

	}

	// Update is called once per frame
	void Update()
	{
		if (angleTarget == null)
			return;
		if (Player.localPlayer)
		{
			angleTarget = Player.localPlayer.m_playerCamera.transform;
		}

		// A yaw of 90 gives 0.25, inverted to 0.75, so the strip sits at x 600 and the text reads
		// 90.
		angle = angleTarget.transform.eulerAngles.y / 360;
		angle = 1 - angle;

		angleObject.transform.localPosition = new Vector3(angle * 800, 0, 0);
		angleText.text = ((1 - angle) * 360).ToString("F0");

		float closest = 99999;
		PhysicsScaler closestScaler = null;
		foreach (PhysicsScaler scaler in scalers)
		{
			var newVal = Vector3.SqrMagnitude(scaler.transform.position - angleText.transform.position);
			if (newVal < closest)
			{
				closestScaler = scaler;
				closest = newVal;
			}
			// Every scaler is set to 0.7, and only the closest is then raised to 1.2.
			scaler.targetScale = 0.7f;
		}
		closestScaler.targetScale = 1.2f;

		SyncMarkers();
	}

	public void SetMarkers(Marker[] sentMarkers)
	{
		markers = sentMarkers;
	}

	Vector3 getRelativePlayerAngle(Marker marker)
	{
		var rotation = Quaternion.LookRotation(marker.position - angleTarget.position);
		var rot = rotation.eulerAngles.y / 360;
		// A bearing of 90 degrees maps to 0.25 * 800 + 300 = 500 on the strip, at height 48.
		return new Vector3(rot * 800 + 300, 48, 0);
	}

	void SyncMarkers()
	{
		// markerObjects is indexed in step with markers, so it needs at least as many entries.
		for (int i = 0; i < markers.Length; i++)
		{
			if (markers[i].active)
			{
				markerObjects[i].gameObject.SetActive(true);
				markerObjects[i].transform.localPosition = getRelativePlayerAngle(markers[i]);
			}
			else
			{
				markerObjects[i].gameObject.SetActive(false);
			}
		}
	}
}
