/*
 * Wires two buttons to load either the network server scene or a client test scene by name. The
 * listeners are added in Awake, so they exist before any click.
 */
using UnityEngine;
using UnityEngine.UI;



public class NetworkUIDebugHandler : MonoBehaviour
{
    [SerializeField]
    private Button m_ClientButton;
    [SerializeField]
    private Button m_ServerButton;

    private void Awake()
    {
        m_ClientButton.onClick.AddListener(ClientClick);
        m_ServerButton.onClick.AddListener(ServerClick);
    }

    private void ServerClick()
    {
        Application.LoadLevel("NetworkServer");
    }

    private void ClientClick()
    {
        Application.LoadLevel("DevNetworkTest");
    }
}
