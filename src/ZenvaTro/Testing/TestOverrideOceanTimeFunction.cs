/*
 * At start, replaces the ocean's time source with sin(Time.time), so wave time swings between -1
 * and 1 instead of growing. An OceanManager must already be registered.
 */
using UnityEngine;

namespace ZenvaTro.Testing {

    public class TestOverrideOceanTimeFunction : MonoBehaviour
    {
        private void Start()
        {
            Singleton<OceanManager>.Instance.OverrideTimeEvaluationFunction(() =>
            {
                return Mathf.Sin(Time.time);
            });
        }
    }
}
