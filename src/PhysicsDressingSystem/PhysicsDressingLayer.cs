/*
 * Inspector-editable settings for one layer of props: its prefabs plus rooting, clustering,
 * terrain-kill and upright-force values.
 */
using UnityEngine;

namespace PhysicsDressingSystem
{
    [System.Serializable]
    public class PhysicsDressingLayer
    {
        public PhysicsDressingObject[] objects;
        public float rooting;
        public int clustering;
        public bool killOnTerrain = false;
        public float lookUpForce;
    }
}
