/*
 * Loads scene 0 and resets menu state. A static flag set during the load makes the next Update of
 * any ReloadScene instance start LockMouse, which frees and shows the cursor after one second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadScene : MonoBehaviour
{
	private IEnumerator LockMouse(float delay)
	{
		// Counts unscaled time, so the delay still runs when timeScale is zero.
		float counter = 0f;
		while (counter < delay)
		{
			counter += Time.unscaledDeltaTime;
			yield return null;
		}
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		yield break;
	}

	public void Reload()
	{
		if (ReloadScene.OnReloadAction != null)
		{
			ReloadScene.OnReloadAction();
		}
		ReloadScene.LoadIt();
	}

	private static void LoadIt()
	{
		TABGChat.inChat = false;
		SceneManager.LoadScene(0);
		MenuState.CurrentMenuState = MenuState.TABGMenuState.Main;
		MenuClock.CurrentTime = 0f;
		ReloadScene.lockMouse = true;
	}

	public static void LoadMenuSceneNow()
	{
		Debug.Log("Loading menu");
		ReloadScene.LoadIt();
	}

	/// <summary>
	/// Replaces any earlier action rather than adding to it. Only Reload invokes it, so
	/// LoadMenuSceneNow skips the action.
	/// </summary>
	public static void AddOnReloadAction(Action a)
	{
		ReloadScene.OnReloadAction = a;
	}

	private void Update()
	{
		if (ReloadScene.lockMouse)
		{
			ReloadScene.lockMouse = false;
			base.StartCoroutine(this.LockMouse(this.lockMouseAfterSec));
		}
	}

	private static Action OnReloadAction = null;

	private static bool lockMouse;

	private float lockMouseAfterSec = 1f;
}
