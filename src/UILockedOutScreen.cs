/*
 * Plays the end-of-round screen. Play picks a random left/right text pair for the mode and asks
 * the Photon server handler whether to return to the menu, stay in the scene, or keep spectating.
 * It then starts LockSequence, which slows time along a curve, closes the door panels and shows
 * the children. Next it reloads the scene, drops control for spectating or loads the menu, and
 * finally reopens the doors and destroys itself. m_BackToMenu and m_SpectatorMode, set in Play,
 * are read only late in the sequence, and UpdateBools can change m_BackToMenu in between.
 */
using Landfall.Network;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILockedOutScreen : MonoBehaviour
{
    /// <summary>
    /// One left/right text pair. Each mode's array holds the candidates, and Play picks one at
    /// random.
    /// </summary>
    [System.Serializable]
    public struct TextInfo
    {
        public string m_textLeft;
        public string m_textRight;
    }

    [SerializeField]
    private TextInfo[] m_textsWin;
    [SerializeField]
    private TextInfo[] m_textsDeath;
    [SerializeField]
    private TextInfo[] m_textsLockedOut;
    [SerializeField]
    private TextInfo[] m_textsBrawlDefeat;

    /// <summary>
    /// Chooses which text array and colour Play uses; LockedOut falls to the default branch.
    /// </summary>
    public enum LockedDoorMode
    {
        Win = 0,
        Death = 1,
        LockedOut = 2,
        BrawlDefeat = 3
    }

    [SerializeField]
    private TextMeshProUGUI m_textLeft;
    [SerializeField]
    private TextMeshProUGUI m_textRight;

    [SerializeField]
    private float m_closeDoorsAfter = 2f;

    [SerializeField]
    private float m_killAfter = 5;

    [SerializeField]
    private Color m_winTextColor;

    private Color m_originalTextColor;

    private bool m_BackToMenu;
    private bool m_SpectatorMode;
    private Landfall.Network.NetworkPlayer m_netPlayer;


    /// <summary>
    /// Cleared at the very end of LockSequence, after the object is destroyed.
    /// </summary>
    public static bool IS_ACTIVE = false;
    

    private void Awake()
    {
        // Captures the starting text colour so non-win modes can restore it after a win has
        // recoloured the texts.
        m_originalTextColor = m_textLeft.color;
    }

    private void Start()
    {
        if (Player.localPlayer)
        {
            m_netPlayer = Player.localPlayer.GetComponent<Landfall.Network.NetworkPlayer>();
        }
        // Keeps this object alive across the scene load so LockSequence can finish after the menu
        // or reloaded scene is up.
        DontDestroyOnLoad(gameObject);
    }

    private void SetTextColor(Color c)
    {
        m_textLeft.color = c;
        m_textRight.color = c;
    }

    /// <summary>
    /// Go to main menu with custom textbox
    /// </summary>
    public void Play(LockedDoorMode mode = LockedDoorMode.Win, float delay = 0f, bool reloadScene = false)
    {
        // In the scene named "SandboxTest", the sequence reloads the scene instead of going to the
        // menu.
        if(SceneManager.GetActiveScene().name == "SandboxTest")
        {
            reloadScene = true;
        }

        m_SpectatorMode = false;
        m_BackToMenu = true;


        PhotonServerHandler photonServerHandler = FindObjectOfType<PhotonServerHandler>();
        if (photonServerHandler != null)
        {
            // Spectating counts only while the game has not ended.
            m_SpectatorMode = photonServerHandler.IsSpectating && !photonServerHandler.GameEnded;
            // Win never spectates, and a Brawl win stays in the scene. Death stays only in an
            // unfinished Brawl. BrawlDefeat always stays, and spectating overrides everything to
            // stay. Example: Death in a finished Brawl sets spectator to false because GameEnded
            // is true, so the screen goes back to the menu.
            if (mode == LockedDoorMode.Win)
            {
                m_SpectatorMode = false;
                if (photonServerHandler.CurrentGameMode == GameMode.Brawl)
                {
                    m_BackToMenu = false;
                }
            } 
            else if(mode == LockedDoorMode.Death)
            {
                if(!photonServerHandler.GameEnded && photonServerHandler.CurrentGameMode == GameMode.Brawl)
                {
                    m_BackToMenu = false;
                    Debug.Log("Back to menu FALSE cause GAME HAS NOT ENDED and IS BRAWL GAME MODE");
                }
            }
            else if(mode == LockedDoorMode.BrawlDefeat)
            {
                m_BackToMenu = false;
            }

            if (m_SpectatorMode)
            {
                m_BackToMenu = false;
                Debug.Log("Back to menu FALSE cause SPECTATOR MODE is On");
            }
        }

        TextInfo[] textInfos;

        switch (mode)
        {
            case LockedDoorMode.Win: 
                textInfos = m_textsWin; 
                SetTextColor(m_winTextColor);
                break;
            case LockedDoorMode.Death:
                textInfos = m_textsDeath;
                SetTextColor(m_originalTextColor);
                break;
            case LockedDoorMode.BrawlDefeat:
                textInfos = m_textsBrawlDefeat;
                SetTextColor(m_originalTextColor);
                break;
            default:
                textInfos = m_textsLockedOut;
                SetTextColor(m_originalTextColor);
                break;
        }


        // The int overload of Random.Range excludes the upper bound, so the index is 0 to Length −
        // 1. Each array needs at least one entry, otherwise indexing [0] throws.
        var ti = textInfos[Random.Range(0, textInfos.Length)];

        m_textLeft.text = ti.m_textLeft;
        m_textRight.text = ti.m_textRight;

        
        StartCoroutine(LockSequence(mode, delay, reloadScene));
    }

    /// <summary>
    /// Time scale over unscaled seconds; the slowdown runs until the time of the curve's last key.
    /// </summary>
    public AnimationCurve curve;

    /// <summary>
    /// Sizes each door panel, including inactive ones, against half the reference width scaled to
    /// the screen's aspect. Example: reference height 1080 on a 1920×1080 screen gives 1080 × 1.777
    /// × 0.5 = 960. Closing starts each door at width 0 with target 960; opening starts it at 960
    /// with target 0 and reinitialises it.
    /// </summary>
    private void SetDoorTarget(bool open)
    {
        PhysicsLerpToLocalScale[] doors = GetComponentsInChildren<PhysicsLerpToLocalScale>(true);

        for (int i = 0; i < doors.Length; i++)
        {
            RectTransform rt = doors[i].transform as RectTransform;

            // Looked up on every pass; a CanvasScaler must exist in the parents or this throws.
            var scaler = GetComponentInParent<CanvasScaler>();
            float aspectRatio = ((float)Screen.width / (float)Screen.height);
            float targetWidth = (scaler.referenceResolution.y) * aspectRatio * 0.5f;

            if (open)
            {
                rt.sizeDelta = new Vector2(targetWidth, rt.sizeDelta.y);
                doors[i].hitFriction = 0;
                doors[i].targetScale.x = 0;

                doors[i].Initialize();
            }
            else
            {
                rt.sizeDelta = new Vector2(0, rt.sizeDelta.y);
                doors[i].targetScale.x = targetWidth;
            }

            doors[i].enabled = true;
        }
    }

    /// <summary>
    /// Runs one frame after the menu scene load. It finds the MenuCamSequence there, skips its
    /// camera and UI intros, then fires the InputEvent on the same object as EnableUIAfterTime.
    /// </summary>
    private void PrepareMenu()
    {
        MenuCamSequence mcs = FindObjectOfType<MenuCamSequence>();
        EnableUIAfterTime eit = mcs.GetComponentInChildren<EnableUIAfterTime>();
        InputEvent ie = eit.GetComponent<InputEvent>();

        mcs.SkipIntro();
        eit.SkipUiIntro();

        ie.Call();
    }

    private IEnumerator LockSequence(LockedDoorMode mode, float delay, bool reloadScene)
    {
        // Slowdown time
        float time = 0;
        // Advanced with unscaled time because timeScale itself is being changed; a curve ending at
        // 1.5 s takes about 1.5 real seconds.
        while (time < curve.keys[curve.keys.Length - 1].time)
        {
            Time.timeScale = curve.Evaluate(time);
            time += Time.unscaledDeltaTime;
            yield return null;
        }

        // Every wait uses realtime, since timeScale may be near 0 after the slowdown.
        yield return new WaitForSecondsRealtime(delay);

        // Close the door
        SetDoorTarget(false);
        yield return new WaitForSecondsRealtime(m_closeDoorsAfter);

        // Show window contents
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(true);

        // Wait for a bit
        m_killAfter -= m_closeDoorsAfter;

        // Waits the remainder of m_killAfter after the contents were shown.
        yield return new WaitForSecondsRealtime(m_killAfter);

        yield return null;

        // Restores normal speed before any scene load so the next scene does not start slowed.
        Time.timeScale = 1;
        if (reloadScene)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        else
        {
            if (m_SpectatorMode)
            {
                Debug.Log("Spectatingggg");
                if (m_netPlayer)
                {
                    m_netPlayer.LoseControl();
                }

            }

            // When neither reloading nor going to the menu (Brawl or spectating), the scene stays
            // and only the doors reopen.
            if (m_BackToMenu)
            {
                ReloadScene.LoadMenuSceneNow();
            }
        }

        // A scene load finishes on the next frame, so this wait lets PrepareMenu find the new menu
        // objects.
        yield return null;

        if(!reloadScene)
        {
            if(m_BackToMenu)
            {
                PrepareMenu();
            }
        }

        // Open Door
        SetDoorTarget(true);

        // Leaves the opened doors animating for the same remaining time before the object is
        // destroyed.
        yield return new WaitForSecondsRealtime(m_killAfter);

        Destroy(gameObject);

        IS_ACTIVE = false;
    }

    /// <summary>
    /// Sets m_BackToMenu to whether the game has ended. This affects the running sequence only if
    /// it is called before the flag is read after the final wait.
    /// </summary>
    public void UpdateBools()
    {
        PhotonServerHandler photonServerHandler = FindObjectOfType<PhotonServerHandler>();
        if (photonServerHandler != null)
        {
            m_BackToMenu = photonServerHandler.GameEnded;
        }
    }
}
