/*
 * Mirrors the X, Y and Z position values of the Streamer on the object named
 * Terrain_LOD0_Streamer, which is found once in Start. The copy is taken in LateUpdate, after
 * every Update of the frame.
 */
using UnityEngine;

public class PlayerStreamData : MonoBehaviour {

    private Streamer m_terrainLOD0Streamer;

    public int PositionX;
    public int PositionY;
    public int PositionZ;


    private void Start()
    {
        m_terrainLOD0Streamer = GameObject.Find("Terrain_LOD0_Streamer").GetComponent<Streamer>();
    }

    void LateUpdate()
    {
        PositionX = m_terrainLOD0Streamer.PositionX;
        PositionY = m_terrainLOD0Streamer.PositionY;
        PositionZ = m_terrainLOD0Streamer.PositionZ;
    }
}
