/*
 * Keeps the ocean material in step with a WaterSetting and evaluates the same Gerstner waves on
 * the CPU. Update also runs in edit mode and each frame pushes the wave arrays, a global
 * _OceanTime and the surface height; time stays 0 outside play mode. GetGerstnerPositon sums eight
 * wave displacements, and GetWaterSurfaceHeight uses it to find the surface height at a point.
 * Wave time comes from a replaceable function that defaults to Time.time.
 */
using System;
using UnityEngine;

namespace ZenvaTro
{
    [ExecuteInEditMode]
    public class OceanManager : Singleton<OceanManager>
    {
        [SerializeField]
        WaterSetting _waterSetting;
        MeshRenderer _oceanRenderer;

        Func<float> _timeEvalFunction = () => Time.time;

        protected override void Awake()
        {
            base.Awake();
            _oceanRenderer = GetComponentInChildren<MeshRenderer>();
        }

        void Update()
        {
            if (_oceanRenderer == null || _waterSetting == null)
            {
                return;
            }
            // Passes height 0, which the SetFloat at the end of Update then overwrites with this
            // object's y, so that call must stay last.
            _waterSetting.ApplyShaderVariables(0, _oceanRenderer.sharedMaterial);

            if (Application.isPlaying)
            {
                Shader.SetGlobalFloat("_OceanTime", _timeEvalFunction());
            }
            else
            {
                Shader.SetGlobalFloat("_OceanTime", 0);
            }


            _oceanRenderer.sharedMaterial.SetFloat("_WaterSurfaceHeight", transform.position.y);
        }

        public void OverrideTimeEvaluationFunction(System.Func<float> timeEvalFunction)
        {
            _timeEvalFunction = timeEvalFunction;
        }

        public Vector3 GetGerstnerPositon(Vector3 worldPos)
        {
            Vector3 positionNew = worldPos;
            // Needs at least eight waves. Each displacement is computed from the undisplaced
            // worldPos, so waves don't feed into each other.
            for(int i = 0; i < 8; i++)
            {
                positionNew += GerstnerPosInternal(worldPos, _waterSetting.Waves[i]);
            }
            return positionNew;
        }

        public float GetWaterSurfaceHeight(Vector3 worldPos)
        {
            worldPos.y = transform.position.y;
            Vector3 a = worldPos;
            Vector3 b = Vector3.zero;
            // Waves shift points sideways, so the point displaced to lie above worldPos starts
            // elsewhere. Each pass samples at a and moves a back by half the horizontal miss; for
            // example, landing 0.4 off in x moves a by 0.2. The height of the last sample is
            // returned.
            for (int i = 0; i < 8; i++)
            {
                a.y = transform.position.y;
                b = GetGerstnerPositon(a);
                Vector3 horizontalOffset = b - worldPos;
                horizontalOffset.y = 0.0f;
                a = a - horizontalOffset * 0.5f;
            }
            return b.y;
        }

        private Vector3 GerstnerPosInternal(Vector3 worldPos, WaterSetting.GerstnerWaveSetting wave)
        {
            Vector3 result;
            // Wavelength multiplies the distance along the wave direction and Phase multiplies
            // time. x and z use cos scaled by steepness and amplitude, while y uses sin of the
            // same angle.
            result.x = wave.Steepness * wave.Amplitude * wave.DirectionAsVector3.x * Mathf.Cos(wave.Wavelength * Vector3.Dot(wave.DirectionAsVector3, worldPos) + wave.Phase * _timeEvalFunction());
            result.z = wave.Steepness * wave.Amplitude * wave.DirectionAsVector3.z * Mathf.Cos(wave.Wavelength * Vector3.Dot(wave.DirectionAsVector3, worldPos) + wave.Phase * _timeEvalFunction());
            result.y = wave.Amplitude * Mathf.Sin((wave.Wavelength * Vector3.Dot(wave.DirectionAsVector3, worldPos)) + (wave.Phase * _timeEvalFunction()));
            return result;
        }
    }
}
