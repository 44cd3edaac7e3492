/*
 * Advances a 0-1 time of day in unscaled time and maps it through curves and gradients. It drives
 * post-processing exposure and saturation, sun intensity and colour, the ambient colours, the haze
 * core's time and the sun pivots. Offline matches start at a random time unless ignoreRandom is
 * set. Networked matches keep the serialized value until SyncTimeOfDay is called.
 */
using DeepSky.Haze;
using System;
using UnityEngine;
using UnityEngine.PostProcessing;

public class DayAndNightCycle : MonoBehaviour
{
    [Range(0f, 1f)]
    public float timeOfDay;

    public Light light;

    public AnimationCurve lightCurve;

    public PostProcessingProfile defaultUI;

    public AnimationCurve exposureCurve;

    public AnimationCurve saturationCurve;

    public AnimationCurve sunYCurve;

    public AnimationCurve sunXCurve;

    public Transform sunY;

    public Transform sunX;

    public DS_HazeCore core;

    /// <summary>
    /// Unscaled seconds per full cycle; 2500 means each second adds 0.0004.
    /// </summary>
    public float dayLenght = 2500f;

    public bool ignoreRandom;

    public Gradient sunColor;

    public Gradient ambienceColor;

    private void Start()
    {
        if (!Landfall.Network.PhotonServerConnector.IsNetworkMatch)
        {
            this.SetStartingTime();
        }
    }

    private void SetStartingTime()
    {
        if (!this.ignoreRandom)
        {
            this.timeOfDay = UnityEngine.Random.Range(0f, 1f);
        }
        this.SyncTimeOfDay(this.timeOfDay);
    }

    public void SyncTimeOfDay(float timeToSet)
    {
        this.timeOfDay = timeToSet;
    }

    private void Update()
    {
        this.timeOfDay += Time.unscaledDeltaTime * (1f / this.dayLenght);
        // Past 1 it resets to 0 rather than carrying the overshoot.
        if (this.timeOfDay > 1f)
        {
            this.timeOfDay = 0f;
        }
        // The settings are a struct copy, so they must be assigned back for the edits to take
        // effect.
        ColorGradingModel.Settings settings = this.defaultUI.colorGrading.settings;
        settings.basic.postExposure = this.exposureCurve.Evaluate(this.timeOfDay);
        settings.basic.saturation = this.saturationCurve.Evaluate(this.timeOfDay);
        this.defaultUI.colorGrading.settings = settings;
        this.light.intensity = this.lightCurve.Evaluate(this.timeOfDay);
        this.light.color = this.sunColor.Evaluate(this.timeOfDay);
        RenderSettings.ambientSkyColor = this.ambienceColor.Evaluate(this.timeOfDay);
        // The equator and ground ambient colours are the sky colour at 95% and 90%.
        RenderSettings.ambientEquatorColor = this.ambienceColor.Evaluate(this.timeOfDay) * 0.95f;
        RenderSettings.ambientGroundColor = this.ambienceColor.Evaluate(this.timeOfDay) * 0.9f;
        this.core.Time = this.timeOfDay;
        // The sun is rotated only when both pivots are set: the Y pivot yaws and the X pivot
        // pitches.
        if (this.sunX && this.sunY)
        {
            this.sunY.transform.localRotation = Quaternion.Euler(new Vector3(0f, this.sunYCurve.Evaluate(this.timeOfDay), 0f));
            this.sunX.transform.localRotation = Quaternion.Euler(new Vector3(this.sunXCurve.Evaluate(this.timeOfDay), 0f, 0f));
        }
    }
}
