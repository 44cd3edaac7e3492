using UnityEngine;

public class DebugVisualScaler : MonoBehaviour
{
    Camera m_camera;
    ServerCameraMovement m_cameraMovement;
    float m_currentCameraSize = -1;

    private void Awake()
    {
        Destroy(this);
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
