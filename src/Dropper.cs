using System;
using FMODUnity;
using TABGInput;
using UnityEngine;

public class Dropper : MonoBehaviour
{
    public static Dropper Instance;

    public Transform PlayerSeat;
    public bool hasNotDropped;
    public float speed = 60f;
    [EventRef]
    public string teamMateDroppedSound;
    [EventRef]
    public string otherDroppedSound;

    private Vector3 m_start;
    private Vector3 m_end;
    private float m_progress;
    private bool m_moving;
    private float m_nextRequestTime;
    private Action<Vector3> m_requestDrop;

    private void Awake()
    {
        Instance = this;
        if (!PlayerSeat)
        {
            Seat seat = GetComponentInChildren<Seat>();
            PlayerSeat = seat ? seat.transform : transform;
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void ClientInit(Vector3 start, Vector3 end, Action<Vector3> requestDrop)
    {
        m_start = start;
        m_end = end;
        m_requestDrop = requestDrop;
        m_progress = 0f;
        m_moving = true;
        m_nextRequestTime = 0f;
        hasNotDropped = true;
        Vector3 direction = end - start;
        if (direction.sqrMagnitude > 0f)
        {
            transform.rotation = Quaternion.LookRotation(direction.normalized);
        }
        transform.position = start;
    }

    public void SyncProgress(float progress)
    {
        m_progress = Mathf.Clamp01(progress);
        transform.position = Vector3.Lerp(m_start, m_end, m_progress);
    }

    // The local player leaves the seat: the body goes to the plane and skydives off along its heading.
    public void ClientDropped()
    {
        hasNotDropped = false;
        Player local = Player.localPlayer;
        local.transform.position += PlayerSeat.position - local.GetComponentInChildren<Hip>().transform.position;
        local.GetComponent<Skydiving>().Launch(transform.forward);
    }

    public void RemoteClientDropped(bool ownTeam)
    {
        string sound = ownTeam ? teamMateDroppedSound : otherDroppedSound;
        if (!string.IsNullOrEmpty(sound))
        {
            RuntimeManager.PlayOneShot(sound, transform.position);
        }
    }

    private void Update()
    {
        if (!m_moving)
        {
            return;
        }
        float length = Vector3.Distance(m_start, m_end);
        if (length > 0f && m_progress < 1f)
        {
            SyncProgress(m_progress + speed * Time.deltaTime / length);
        }
        if (hasNotDropped && Time.time >= m_nextRequestTime && !TABGChat.inChat && PlayerActions.Instance.Jump.WasPressed)
        {
            RequestDrop();
        }
    }

    private void RequestDrop()
    {
        m_nextRequestTime = Time.time + 1f;
        Camera cam = Camera.main;
        Vector3 forward = cam ? cam.transform.forward : transform.forward;
        if (m_requestDrop != null)
        {
            m_requestDrop(forward);
        }
    }
}
