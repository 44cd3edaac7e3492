/*
 * SceneSplit holds the serialized grid coordinates, scene reference and load limits for one split
 * scene. SceneSplitManager hands its GameObject on Start to the Streamer whose collection lists
 * its scene name, and draws its bounds as a gizmo.
 */
using UnityEngine;
using TABGPhoton.Common;

[System.Serializable]
public class SceneSplit
{
	public int posX, posY, posZ;
	public string sceneName;
	public GameObject sceneGo;
	public bool loaded;
	public float posXLimitMove;
	public int xDeloadLimit;
	public float posYLimitMove;
	public int yDeloadLimit;
	public float posZLimitMove;
	public int zDeloadLimit;
}

public class SceneSplitManager : MonoBehaviour {
	public string sceneName;
    public Color color;
    [HideInInspector]
    public Vector3 position;
    [HideInInspector]
    public Vector3 size = new Vector3(10,10,10);

    void Start () {
		AddToStreamer ();
	}

	void AddToStreamer () {
		GameObject[] gos = GameObject.FindGameObjectsWithTag (Streamer.STREAMERTAG) as GameObject[];
		foreach (GameObject go in gos) {
			Streamer s = go.GetComponent<Streamer>();
			if(s != null) {
				foreach(string sceneName in s.sceneCollection.names) {
					// Names are compared without the extension, so "a.unity" matches "a".
					if(sceneName.Replace(".unity", string.Empty) == this.sceneName) {
						s.AddSceneGO(this.sceneName, this.gameObject);
						// Returns after the first match, so the scene object is registered only
						// once.
						return;
					}
				}
			}
		}
	}
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = color;
        // position is the box's minimum corner, so its center is position + size/2, e.g. 5,5,5
        // from the corner for the default size.
        Gizmos.DrawWireCube(position + size * 0.5f, size);
    }
}
