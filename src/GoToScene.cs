/*
 * Loads the scene named in the inspector, disconnecting from the Photon server first if goOffline
 * is set.
 */
using Landfall.Network;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToScene : MonoBehaviour {
	public bool goOffline;
    public string sceneName = string.Empty;

    public void GoToSceneByName()
    {
	    if(goOffline)
		    PhotonServerConnector.GoOffline();
	    
	    SceneManager.LoadScene(sceneName);
    }
}
