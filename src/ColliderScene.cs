/*
 * On Start, registers itself with the tagged ColliderStreamerManager and, if a WorldMover exists,
 * hands it this transform to move.
 */
using UnityEngine;

public class ColliderScene : MonoBehaviour {

	public string sceneName;

	void Start()
	{
		GameObject.FindGameObjectWithTag (ColliderStreamerManager.COLLIDERSTREAMERMANAGERTAG).GetComponent<ColliderStreamerManager>().AddColliderScene (this);

		GameObject worldMover = GameObject.FindGameObjectWithTag (WorldMover.WORLDMOVERTAG);
		if (worldMover) {
			worldMover.GetComponent<WorldMover>().AddObjectToMove(transform);
		}
	}
}
