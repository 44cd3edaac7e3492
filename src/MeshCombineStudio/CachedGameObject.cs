/*
 * Serializable record of a game object with its transform, mesh renderer, mesh filter and mesh, so
 * later code can read them without fetching components again.
 */
namespace MeshCombineStudio
{
	[System.Serializable]
	public class CachedGameObject
	{
		public UnityEngine.GameObject   go;
		public UnityEngine.Transform    t;
		public UnityEngine.MeshRenderer mr;
		public UnityEngine.MeshFilter   mf;
		public UnityEngine.Mesh         mesh;

		public CachedGameObject(UnityEngine.GameObject go, UnityEngine.Transform t, UnityEngine.MeshRenderer mr, UnityEngine.MeshFilter mf, UnityEngine.Mesh mesh)
		{
			this.go   = go;
			this.t    = t;
			this.mr   = mr;
			this.mf   = mf;
			this.mesh = mesh;
		}
		public CachedGameObject(CachedComponents cachedComponent)
		{
			this.go   = cachedComponent.go;
			this.t    = cachedComponent.t;
			this.mr   = cachedComponent.mr;
			this.mf   = cachedComponent.mf;
			// The mesh comes from the filter's shared mesh, so cachedComponent.mf must not be
			// null.
			this.mesh = cachedComponent.mf.sharedMesh;
		}
	}
}
