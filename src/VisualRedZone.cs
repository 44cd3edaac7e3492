/*
 * A coroutine drops a series of explosions on whatever lies below points around the local player,
 * in a half circle ahead of the camera at random distances, spaced in real time over the set
 * duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VisualRedZone : MonoBehaviour
{
	private Camera m_camera;

	public float m_nrOfExplosions = 10f;

	public float m_duration = 1f;

	public float m_castHeight = 100f;

	public float m_minRndDist = 3f;

	public float m_maxRndDist = 30f;

	public float m_rndTime = 0.5f;

	private void Start()
	{
		m_camera = Camera.main;
		StartCoroutine(SpawnExplosion());
	}

	private IEnumerator SpawnExplosion()
	{
		Vector3 position = Player.localPlayer.GetComponentInChildren<Torso>().transform.position;
		Vector3 pos = position;
		pos += Vector3.up * m_castHeight;
		int spawnedExplos = 0;
		while ((float)spawnedExplos < m_nrOfExplosions)
		{
			// Maps a flat unit circle to x/z with z forced positive, so after the camera transform
			// the points fall in front of the view.
			Vector3 randDir = Random.insideUnitCircle.normalized;
			randDir.z = randDir.y;
			randDir.y = 0f;
			if (randDir.z < 0f)
			{
				randDir.z *= -1f;
			}
			randDir = m_camera.transform.TransformDirection(randDir);
			randDir.Normalize();
			Debug.Log("RandDir " + randDir);
			int mask = LayerMask.NameToLayer("Terrain");
			randDir *= Random.Range(m_minRndDist, m_maxRndDist);
			Ray r = new Ray(pos + randDir, Vector3.down);
			Debug.Log("randdir " + randDir);
			// Only a hit counts toward the total, so a miss is retried after the wait.
			if (Physics.Raycast(r, out var hitInfo, 1000f))
			{
				ParticlePlayer.PlayEffect(ParticlePlayer.particleType.Explosion, hitInfo.point, Vector3.up, null);
				spawnedExplos++;
			}
			// The gap is duration over count plus a random extra clamped to at least zero; with 10
			// explosions over 1 s, each wait is at least 0.1 s.
			yield return new WaitForSecondsRealtime(m_duration / m_nrOfExplosions + Mathf.Clamp(Random.Range(0f - m_rndTime, m_rndTime), 0f, 1f));
		}
	}
}
