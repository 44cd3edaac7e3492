/*
 * Handles a return-to-menu request: it disconnects through a PhotonServerHandler if one is in the
 * scene, and otherwise loads the menu scene directly.
 */
using System;
using Landfall.Network;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuitButton : MonoBehaviour
{
	public void GoToMenuScene()
	{
		PhotonServerHandler photonServerHandler = UnityEngine.Object.FindObjectOfType<PhotonServerHandler>();
		if (photonServerHandler)
		{
			photonServerHandler.Disconnect(true);
			return;
		}
		ReloadScene.LoadMenuSceneNow();
	}
}
