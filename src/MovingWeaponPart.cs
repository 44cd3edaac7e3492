using UnityEngine;

public class MovingWeaponPart : MonoBehaviour
{
    public Vector3 recoilMovement = new Vector3(0f, 0f, -0.05f);
    public float returnSpeed = 15f;

    private Vector3 m_restPosition;

    private void Awake()
    {
        m_restPosition = transform.localPosition;
    }

    public void PlayRecoilAnimation()
    {
        transform.localPosition = m_restPosition + recoilMovement;
    }

    private void Update()
    {
        transform.localPosition = Vector3.Lerp(transform.localPosition, m_restPosition, Mathf.Clamp01(Time.deltaTime * returnSpeed));
    }
}
