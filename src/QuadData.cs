/*
 * Holds one quad's vertices, UVs and triangle indices, and can shift its vertices.
 */
using UnityEngine;

public struct QuadData
{
	public QuadData(Vector3[] v, Vector2[] uv, int[] t)
	{
		this.v = v;
		this.uv = uv;
		this.t = t;
	}

	public void OffsetQuad(Vector3 offset)
	{
		// Only the first four vertices move, so v must hold at least four.
		for (int i = 0; i < 4; i++)
		{
			// Arrays are references, so every copy of this struct sees the shift.
			this.v[i] += offset;
		}
	}

	public Vector3[] v;

	public Vector2[] uv;

	public int[] t;
}
