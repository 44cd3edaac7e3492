/*
 * Stores Gerstner wave parameters as an asset, eight slots by default, and copies them into shader
 * inputs. Both ApplyShaderVariables overloads unpack the waves into parallel arrays, one entry per
 * wave in array order, and set them by name along with a surface height. The compute overload also
 * sends each wave packed into one Vector4 and the current Time.time. Each wave stores its
 * direction as an angle in degrees and converts it to a horizontal unit vector on demand.
 */
using System;
using UnityEngine;

namespace ZenvaTro
{
    [CreateAssetMenu()]
    public class WaterSetting : ScriptableObject
    {
        [SerializeField]
        GerstnerWaveSetting[] _waves = new GerstnerWaveSetting[8];

        public GerstnerWaveSetting[] Waves
        {
            get
            {
                return _waves;
            }
        }

        public void ApplyShaderVariables(float surfaceHeight, Material oceanMaterialT1)
        {
            // Every array is sized from Waves.Length, so a longer or shorter wave list changes the
            // array lengths sent to the shader.
            float[] amplitudes = new float[Waves.Length];
            float[] phases = new float[Waves.Length];
            float[] wavelenghts = new float[Waves.Length];
            float[] steepnesses = new float[Waves.Length];
            Vector4[] directions = new Vector4[Waves.Length];

            for (int a = 0; a < Waves.Length; a++)
            {
                amplitudes[a] = Waves[a].Amplitude;
                phases[a] = Waves[a].Phase;
                wavelenghts[a] = Waves[a].Wavelength;
                // Vector3 converts implicitly to Vector4 with w = 0.
                directions[a] = Waves[a].DirectionAsVector3;
                steepnesses[a] = Waves[a].Steepness;
            }

            oceanMaterialT1.SetFloatArray("_GerstnerAmplitudes", amplitudes);
            oceanMaterialT1.SetFloatArray("_GerstnerPhases", phases);
            oceanMaterialT1.SetFloatArray("_GerstnerWavelengths", wavelenghts);

            oceanMaterialT1.SetFloatArray("_GerstnerSteepness", steepnesses);
            oceanMaterialT1.SetVectorArray("_GerstnerDirections", directions);

            oceanMaterialT1.SetFloat("_WaterSurfaceHeight", surfaceHeight);
        }

        public void ApplyShaderVariables(float surfaceHeight, ComputeShader compute)
        {
            float[] amplitudes = new float[Waves.Length];
            float[] phases = new float[Waves.Length];
            float[] wavelengths = new float[Waves.Length];
            float[] steepnesses = new float[Waves.Length];
            Vector4[] directions = new Vector4[Waves.Length];
            Vector4[] settings = new Vector4[Waves.Length];

            for (int a = 0; a < Waves.Length; a++)
            {
                amplitudes[a] = Waves[a].Amplitude;
                phases[a] = Waves[a].Phase;
                wavelengths[a] = Waves[a].Wavelength;
                directions[a] = Waves[a].DirectionAsVector3;
                steepnesses[a] = Waves[a].Steepness;

                // Packs one wave as x = steepness, y = amplitude, z = wavelength and w = phase,
                // alongside the separate arrays.
                settings[a] = new Vector4(Waves[a].Steepness, Waves[a].Amplitude, Waves[a].Wavelength, Waves[a].Phase);
            }

            compute.SetFloats("_GerstnerAmplitudes", amplitudes);
            compute.SetFloats("_GerstnerPhases", phases);
            compute.SetFloats("_GerstnerWavelengths", wavelengths);
            compute.SetFloats("_GerstnerSteepness", steepnesses);
            compute.SetVectorArray("_GerstnerDirections", directions);
            compute.SetVectorArray("_GerstnerSettings", settings);
            // This overload gives the compute shader the clock itself, while the material relies
            // on the global _OceanTime that OceanManager sets.
            compute.SetFloat("_IngameTime", Time.time);

            compute.SetFloat("_WaterSurfaceHeight", surfaceHeight);
        }

        [Serializable]
        public class GerstnerWaveSetting
        {

            #region editor_fields
            [SerializeField]
            [Range(0, 360)]
            public float _direction;

            [SerializeField]
            float _amplitude;

            [SerializeField]
            public float _phase;

            [SerializeField]
            float _steepness;

            [SerializeField]
            public float _wavelength = 1.0f;
            #endregion


            #region getters
            public float Amplitude
            {
                get
                {
                    return _amplitude;
                }
            }

            public float Direction
            {
                get
                {
                    return _direction;
                }
            }

            public Vector3 DirectionAsVector3
            {
                get
                {
                    // Converts degrees to a unit XZ vector: 0 gives (0, 0, 1), 90 gives (1, 0, 0)
                    // and 180 gives (0, 0, -1), turning clockwise from +z when seen from above.
                    return new Vector3(Mathf.Sin(_direction * Mathf.Deg2Rad), 0, Mathf.Cos(_direction * Mathf.Deg2Rad));
                }
            }

            public float Phase
            {
                get
                {
                    return _phase;
                }
            }

            public float Steepness
            {
                get
                {
                    return _steepness;
                }
            }

            public float Wavelength
            {
                get
                {
                    return _wavelength;
                }
            }
            #endregion
        }
    }
}
