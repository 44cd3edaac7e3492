using UnityEngine;

public class ChunkSizeAdjuster : MonoBehaviour
{
    [SerializeField]
    private float m_chunkSize = 256; // should match the size stated in MapGeneratorSettings
}
