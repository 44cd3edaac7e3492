/*
 * Holds the project-relative folder path where split scene files are stored.
 */
using UnityEngine;
using TABGPhoton.Common;

public class SceneSplitterSettings: MonoBehaviour {
	public string scenesPath = "Assets/WorldStreamer/SplitScenes/";		// the path RELATIVE to the main THREEDEE project (Assets/ ... etc) that contains irregularly named scene files

}
