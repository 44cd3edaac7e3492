using UnityEngine;

/// <summary>
/// This class is used to identify network owner, and is used all around the game, from creation -> and other network calls..
/// </summary>
public class NetworkOwner : MonoBehaviour {


    public NetworkOwner()
    {

    }

    //id
    public byte OwnerID { get; private set; }
    //in case of players, we also send their root to telefrag our bodyparts
    public Transform OwnerRoot { get; private set; }

    private void Awake()
    {
        OwnerID = 255;
    }

    public void Init(NetworkOwner owner)
    {
        this.OwnerID = owner.OwnerID;
        this.OwnerRoot = owner.OwnerRoot;
    }

    public void Init(byte owner, Transform ownerRoot = null)
    {
        this.OwnerID = owner;
        this.OwnerRoot = ownerRoot;
    }
}
