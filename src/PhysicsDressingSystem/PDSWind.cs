/*
 * While V is held, pushes every prop sideways with a Perlin-noise wind field sampled at its x and
 * z position. Two noise layers are added together, and their offsets drift over time so gusts
 * wander across the scene.
 */
using UnityEngine;
namespace PhysicsDressingSystem
{
    public class PDSWind : MonoBehaviour
    {
        private PhysicsDressingSystem PDSSystem;
        public float scale = 10;
        public float strength = 1;
        public float scrollSpeed = 1;
        private float offset1, offset2, offset3;
        // Use this for initialization
        void Start()
        {
            PDSSystem = GetComponent<PhysicsDressingSystem>();
        }

        // Update is called once per frame
        void Update()
        {
            if (!Input.GetKey(KeyCode.V))
            {
                return;
            }
            // Both values lie between -0.5 and 0.5, so each offset's drift direction slowly
            // reverses.
            float n1 = Mathf.PerlinNoise(Time.time * .1f, Time.time * .1f) - .5f;
            float n2 = Mathf.PerlinNoise(Time.time * .13f, Time.time * .13f) - .5f;
            offset1 += scrollSpeed * Time.deltaTime * n1;
            offset3 += scrollSpeed * Time.deltaTime * n2;
            Vector3 force = Vector3.zero;
            for (int i = 0; i < PDSSystem.allObjects.Count; i++)
            {
                Rigidbody rig = PDSSystem.allObjects[i].rig;
                if (rig == null)
                {
                    continue;
                }
                // Each noise call passes the same value twice, so x and z are each sampled along
                // one diagonal of the noise.
                force = new Vector3(
                    Mathf.PerlinNoise((rig.position.x + offset1) * scale, (rig.position.x + offset1) * scale) - 0.5f,
                    0,
                    Mathf.PerlinNoise((rig.position.z + offset3) * scale, (rig.position.z + offset3) * scale) - 0.5f);
                force += new Vector3(
                   Mathf.PerlinNoise((rig.position.x + offset1 * 0.5f) * scale * 0.2f, (rig.position.x + offset1 * 0.5f) * scale) - 0.5f,
                   0,
                   Mathf.PerlinNoise((rig.position.z + offset3 * 0.5f) * scale * 0.2f, (rig.position.z + offset3 * 0.5f) * scale) - 0.5f);
                // Each component sums two samples shifted into -0.5 to 0.5. For example, samples
                // of 0.7 and 0.6 give 0.3, which becomes a force of 30 times strength.
                rig.AddForce(force * 100 * strength);
            }
        }
    }
}
