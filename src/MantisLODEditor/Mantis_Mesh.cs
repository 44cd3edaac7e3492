/*
 * Holds one mesh's data for the LOD tool. A new one has index -1, no uuid and out_count 0; its
 * mesh and triangle arrays start null.
 */
using UnityEngine;

namespace MantisLODEditor
{
	public class Mantis_Mesh
	{
		public Mantis_Mesh()
		{
			this.index = -1;
			this.uuid = null;
			this.out_count = 0;
		}

		public Mesh mesh;

		public int index;

		public string uuid;

		public int[][] origin_triangles;

		public int[] out_triangles;

		public int out_count;
	}
}
