/*
 * Calls UpdateMe on each FollowScale, in array order, once per frame from this object's Update.
 */
using UnityEngine;

public class CallOtherUpdate : MonoBehaviour
{
    public FollowScale[] follow;

    private void Update()
    {
        for (int i = 0; i < this.follow.Length; i++)
        {
            this.follow[i].UpdateMe();
        }
    }
}
