/*
 * Destroys this object when it collides with a collider whose tag exactly equals killTag.
 */
using UnityEngine;

public class KillMeIfICollideWithTag : MonoBehaviour {

    public string killTag = string.Empty;
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.transform.tag == killTag)
        {
            Destroy(gameObject);
        }
    }
}
