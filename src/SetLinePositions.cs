/*
 * Copies each transform's world position into the matching LineRenderer point after movement each
 * frame.
 */
using UnityEngine;

public class SetLinePositions : MonoBehaviour
{
    public Transform[] positions;

    LineRenderer line;

    void Start()
    {
        line = GetComponent<LineRenderer>();
    }

	private void LateUpdate()
	{
		for(int i = 0; i < positions.Length; ++i)
        {
            line.SetPosition(i, positions[i].position);
        }
	}
}
