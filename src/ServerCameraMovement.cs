/*
 * Pans an orthographic camera across the XZ plane with WASD, zooms in and out with O and L in
 * steps of 10, and speeds up while LeftShift is held. The pan speed is scaled by the current zoom.
 */
using UnityEngine;

public class ServerCameraMovement : MonoBehaviour
{
    Camera m_camera;

    [SerializeField]
    private float m_movementSpeed = 10;

    [SerializeField]
    private float m_sprintSpeed = 20;

    float m_zoom = 1;
    public float Zoom { get { return m_zoom; } }

    void Start()
    {
        m_camera = this.GetComponent<Camera>();
        // m_zoom is the orthographic size divided by 10, so a size of 50 gives 5. It is recomputed
        // after every size change.
        m_zoom = m_camera.orthographicSize / 10;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 movementVector = new Vector3(0, 0, 0);
        if (Input.GetKey(KeyCode.W))
        {
            movementVector.z += 1 * m_zoom;
        }
        if (Input.GetKey(KeyCode.S))
        {
            movementVector.z -= 1 * m_zoom;
        }
        if (Input.GetKey(KeyCode.A))
        {
            movementVector.x -= 1 * m_zoom;
        }
        if (Input.GetKey(KeyCode.D))
        {
            movementVector.x += 1 * m_zoom;
        }

        // Zooming in stops at a size of 10 or less, so the size stays above zero.
        if (Input.GetKey(KeyCode.O) && m_camera.orthographicSize > 10)
        {
            m_camera.orthographicSize -= 10;
            m_zoom = m_camera.orthographicSize / 10;
        }
        if (Input.GetKey(KeyCode.L))
        {
            m_camera.orthographicSize += 10;
            m_zoom = m_camera.orthographicSize / 10;
        }

        bool sprinting = false;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            sprinting = true;
        }

        Vector3 pos = transform.position;
        // m_zoom enters twice, through movementVector and through m_zoom/100, so speed grows with
        // its square. At size 100 with W held, z moves 10*10*0.1 = 10 units per second; at size
        // 200 it moves 40.
        pos += movementVector * Time.deltaTime * (sprinting ? m_sprintSpeed : m_movementSpeed) * (m_zoom / 100.0f);

        transform.position = pos;
    }
}
