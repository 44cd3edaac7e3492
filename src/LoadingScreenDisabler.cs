/*
 * Tells the first AssignAllStreamers found in the scene that loading is done. The search runs anew
 * on each call.
 */
using System;
using UnityEngine;

public class LoadingScreenDisabler : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void DisableLoadingScreen()
	{
		UnityEngine.Object.FindObjectOfType<AssignAllStreamers>().DoneLoading();
	}
}
