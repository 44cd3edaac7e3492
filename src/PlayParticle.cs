/*
 * Plays particle effect ID at this object's position and facing. When range is nonzero and a local
 * player exists, it skips the effect if that player's torso is farther away than range.
 */
using UnityEngine;

public class PlayParticle : MonoBehaviour
{
    public int ID = 0;
    public float range;

    public void Play()
    {
        if(range != 0 && Player.localPlayer)
			if (Vector3.Distance(Player.localPlayer.m_torso.transform.position, transform.position) > range)
                return;

        ParticlePlayer.PlayEffect(ID, transform.position, transform.forward);
    }
}
