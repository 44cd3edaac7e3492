using UnityEngine;

public static class OptionsHolder
{
    public const string FOV_KEY = "FOV";
    public const string RENDER_DISTANCE_KEY = "RenderDistance";
    public const string SENSITIVITY_X_KEY = "SensitivityX";
    public const string SENSITIVITY_Y_KEY = "SensitivityY";

    public static int FOV = 80;
    public static int renderDistance = 1000;
    public static float SensitivityX = 1f;
    public static float SensitivityY = 1f;

    static OptionsHolder()
    {
        ReadOptions();
    }

    public static void ReadOptions()
    {
        FOV = PlayerPrefs.GetInt(FOV_KEY, 80);
        renderDistance = PlayerPrefs.GetInt(RENDER_DISTANCE_KEY, 1000);
        SensitivityX = PlayerPrefs.GetInt(SENSITIVITY_X_KEY, 10) * 0.1f;
        SensitivityY = PlayerPrefs.GetInt(SENSITIVITY_Y_KEY, 10) * 0.1f;
    }
}

public static class PDSOptions
{
    public static float sprayForce = 10f;
    public static float eraserSize = 20f;
    public static float eraserStrength = 50f;
    public static float minScale = 50f;
    public static float maxScale = 100f;
    public static float objectDrag = 1f;
    public static int dragWhen;
    public static int spawnType;

    static PDSOptions()
    {
        ReadOptions();
    }

    public static void ReadOptions()
    {
        sprayForce = PlayerPrefs.GetInt("SprayForce", 10);
        eraserSize = PlayerPrefs.GetInt("EraserSize", 20);
        eraserStrength = PlayerPrefs.GetInt("EraserStrength", 50);
        minScale = PlayerPrefs.GetInt("MinScale", 50);
        maxScale = PlayerPrefs.GetInt("MaxScale", 100);
        objectDrag = PlayerPrefs.GetInt("ObjectDrag", 1);
        dragWhen = PlayerPrefs.GetInt("DragWhen", 0);
        spawnType = PlayerPrefs.GetInt("SpawnType", 0);
    }
}

public class OptionsInputHolder : MonoBehaviour
{
    public GameObject arrows;
    public GameObject slider;
}
