/*
 * When its prop settles, spawns a few smaller props of the same layer just above it, each scaled
 * to 0.4 to 0.7 of this prop and given a PDSORoot with rootHeight 0.4 so it sinks in.
 */
using UnityEngine;

namespace PhysicsDressingSystem
{
    public class PDSOCluster : PDSO
    {

        public int spawns = 1;
        PDSOBJ pdsobj;
        // Use this for initialization
        void Start()
        {
            pdsobj = GetComponent<PDSOBJ>();
        }

        // Update is called once per frame
        void Update()
        {

        }
        public override void Stop()
        {
            // The int overload excludes the maximum, so spawns = 4 yields 1 to 3 extra props, and
            // spawns = 1 yields 1.
            float iterations = Random.Range(1, spawns);
            for (int i = 0; i < iterations; i++)
            {
                GameObject go = PhysicsDressingSystem.Instance.SpawnObjects(
                    this.transform.position + Vector3.up * transform.localScale.x * 2 + Random.insideUnitSphere * transform.localScale.x, Random.rotation, Vector3.zero, pdsobj.layer, true);
                go.AddComponent<PDSORoot>().rootHeight = 0.4f;
                go.transform.localScale = Vector3.one * Random.Range(0.4f, 0.7f) * transform.localScale.x;
            }
        }
    }
}
