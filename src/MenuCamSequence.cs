/*
 * Plays the menu intro, with introCounter counting unscaled seconds. Until introCounter reaches 2,
 * Time.timeScale is forced to 0; after that it follows slowDownCurve. The logo animation is
 * switched on once after 1 s. Curves drive the background cutoff from 3.7 s and the glow and
 * rumble throughout. Escape jumps the intro to 2 s, after which the object spins and can be
 * dragged with the mouse.
 */
using UnityEngine;

public class MenuCamSequence : MonoBehaviour
{
    public static bool firsTime = true;
    public AnimationCurve perlinCurve;
    public AnimationCurve rumbleCurve,glowCurve,slowDownCurve;
    public Transform distanceTarget;
    public Renderer logo;
    public Renderer background;

    private float counter;

    public float introCounter;

    public Rumble rumble;
    ColorMenu colorMenu;

    float rotationSpeed;
    CodeAnimationTABG logoAnim;

    void Start()
    {
        colorMenu = GetComponentInChildren<ColorMenu>();
        logoAnim = GetComponentInChildren<CodeAnimationTABG>(true);
    }

    public void SkipIntro()
    {
        // Raises the counter to at least 2 and never lowers it.
        introCounter = Mathf.Clamp(introCounter, 2f, float.PositiveInfinity);
    }

    void Update()
    {
        if (Time.unscaledDeltaTime > 0.2f)
        {
            return;
        }

        Time.timeScale = 0;

        if (introCounter > 1 && logoAnim)
        {
            logoAnim.gameObject.SetActive(true);
            // Clearing the reference ensures the animation is activated only once.
            logoAnim = null;
        }

        introCounter += Time.unscaledDeltaTime;

        float b = Mathf.Clamp(introCounter - 3.5f, 0, 1);

        // Stays 0 until 3.7 s and reaches 1 at 4.7 s.
        float a = Mathf.Clamp(introCounter - 3.7f, 0, 1);
        background.material.SetFloat("_Cutoff", perlinCurve.Evaluate(a));

        logo.material.SetColor("_EmissionColor", Color.white * glowCurve.Evaluate(introCounter));

        rumble.amount = rumbleCurve.Evaluate(introCounter);

        if(Input.GetKey(KeyCode.Escape))
        {
            SkipIntro();
        }

        if (introCounter < 2)
            return;

        Time.timeScale = Mathf.Clamp(slowDownCurve.Evaluate(counter),0,100);

        // The slow-down curve advances 0.05 per second, or 0.75 per second while distanceTarget is
        // beyond z 11.3.
        counter += Time.unscaledDeltaTime * 0.05f;

        if (distanceTarget.position.z > 11.3f)
            counter += Time.unscaledDeltaTime * 0.7f;

        // Scaled time, so this spin follows the slow-down curve and stops when the time scale is
        // 0.
        transform.Rotate(Vector3.up * 70 * Time.deltaTime, Space.World);

        // Mouse-drag spin is allowed only after 10 s, with the left button held, on the main menu.
        if (introCounter > 10 && Input.GetKey(KeyCode.Mouse0) && MenuState.CurrentMenuState == MenuState.TABGMenuState.Main)
        {
            rotationSpeed += Input.GetAxis("Mouse X") * 0.2f;
        }

        rotationSpeed = Mathf.Lerp(rotationSpeed,0,Time.unscaledDeltaTime*1);

        transform.Rotate(Vector3.up * 5 * rotationSpeed * Time.unscaledDeltaTime, Space.World);
    }
}
