/*
 * Runs a player's chat box and shows chat messages above that player's head. On the controlling
 * client, Start finds the shared input field under the inventory UI. Update then turns Return and
 * the fire action into opening, submitting or throwing a message. OnSubmit strips '<', censors the
 * text and routes it: to the server handler in a network match, to the local popup otherwise, or
 * into a rock request when fired. Network code calls NetworkShowChatMessage and
 * ThrowNetworkMessage back to display results. The static inChat flag is shared by every instance
 * and tracks whether the local chat box is open.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using Landfall.TABG;
using UnityEngine.EventSystems;
using Landfall.Network;

public class TABGChat : MonoBehaviour
{

    /// <summary>
    /// Each chat component holds its own filter, which rewrites the submitted text in place before
    /// it is sent or shown.
    /// </summary>
    DontBeRude m_DBR = new DontBeRude();

    public enum InputState { Hidden, Shown }

    /// <summary>
    /// m_input and m_rootInput are only assigned on the instance with control; on other players'
    /// instances they stay null, which is why HideInput returns early without control.
    /// </summary>
    TMP_InputField m_input;
    GameObject m_rootInput;

    PhysicsScaler m_scaler;
    EventSystem m_event { get { return EventSystem.current; } }
    TABGChatPopup m_chatPopup;
    public GameObject m_preChatPopup;

    public GameObject m_rock;
    public float m_throwingForwardForce = 17;
    public float m_throwingUpForce = 3;
    /// <summary>
    /// Set by OnSubmit so the Return check in Update skips reopening the chat, and cleared at the
    /// end of Update so it never outlives one Update call.
    /// </summary>
    bool m_submittedThisFrame;

    public InputState m_state;
    public LayerMask m_throwingMask;

    TABGInput.PlayerActions m_playerActions;


    /// <summary>
    /// Static, so other code can read it without a reference; Start and HideInput on the
    /// controlling instance set it false, and only SelectChat sets it true.
    /// </summary>
    public static bool inChat;

    private HasControl m_HasControl;

    PhotonServerHandler m_ServerHandler;

    /// <summary>
    /// Static and written in every Awake, so all instances share the last value read from the
    /// connector.
    /// </summary>
    private static bool m_IsNetworkMatch;

    void Awake()
    {
        m_playerActions = TABGInput.PlayerActions.Instance;
        m_IsNetworkMatch = PhotonServerConnector.IsNetworkMatch;
        // The server handler is looked up only in a network match; when it stays null, OnSubmit
        // shows messages locally and RequestThrowMessage plays the swing but sends no throw.
        if (m_IsNetworkMatch)
            m_ServerHandler = FindObjectOfType<PhotonServerHandler>();
    }

    void Start()
    {
        m_HasControl = GetComponent<HasControl>();
        // Only the controlling player wires up the input field, while the popup below is created
        // for every player so that received messages can show above any head.
        if (m_HasControl.hasControl)
        {
            inChat = false;
            InventoryUI inventory = InventoryUI.instance;
            TABGInputTag inputTag = null;

            // Without an inventory UI the tag is never found and m_input stays null.
            if (inventory)
                inputTag = inventory.transform.GetComponentInChildren<TABGInputTag>();

            if (inputTag)
            {
                m_rootInput = inputTag.gameObject;
                if (m_rootInput)
                {
                    m_input = m_rootInput.GetComponentInChildren<TMP_InputField>();
                    // Every change to the field's text calls OnValueChanged, which pushes the
                    // PhysicsScaler.
                    m_input.onValueChanged.AddListener(OnValueChanged);
                    m_scaler = m_rootInput.GetComponentInParent<PhysicsScaler>();
                }
            }
        }

        // The popup is a child of this player and follows the Head transform, 1 unit above it.
        m_chatPopup = Instantiate(m_preChatPopup, transform).GetComponent<TABGChatPopup>();

        m_chatPopup.GetComponent<FollowTransform>().target = GetComponentInChildren<Head>().transform;
        m_chatPopup.GetComponent<FollowTransform>().offset = new Vector3(0, 1.0f, 0);
    }

    void OnDeselect(string s)
    {
        HideInput();
    }

    /// <summary>
    /// talkingRock is true when submitted with the fire action. The command handler sees the raw
    /// text before '&lt;' removal and censoring. The length test comes after stripping, so text
    /// made only of '&lt;', such as "&lt;&lt;", sends nothing but still closes the chat.
    /// </summary>
    void OnSubmit(bool talkingRock)
    {
        submitCounter = 0;
        string submittedText = m_input.text;

        YaBoyMileyCyrus.HandleCommand(submittedText);

        submittedText = RemoveHaxxFromString(submittedText);

        if (submittedText.Length > 0)
        {
            m_DBR.CensorString(ref submittedText);
            if (talkingRock)
            {
                RequestThrowMessage(submittedText);
            }
            else if (m_ServerHandler)
            {
                m_ServerHandler.SendChatMessage(submittedText);
            }
            else
            {
                m_chatPopup.NewMessage(submittedText);
            }
        }
        // Clearing and hiding run even for empty input, so pressing Return on an empty box simply
        // closes it.
        m_input.text = string.Empty;
        HideInput();
        m_submittedThisFrame = true;
    }

    public void ThrowNetworkMessage(Vector3 pos, Vector2 rot, string text)
    {
        StartCoroutine(NetworkThrowMessage(pos, rot, text));
    }

    /// <summary>
    /// Starts the right-hand swing, waits 0.2 seconds, then spawns the rock 0.3 units above pos.
    /// Its rotation is rot.x pitch and rot.y yaw with no roll. The rock gets the text and a
    /// trajectory component configured from this component's throw fields.
    /// </summary>
    IEnumerator NetworkThrowMessage(Vector3 pos, Vector2 rot, string text)
    {
        Transform rightHand = this.GetComponentInChildren<HandRight>().transform;
        rightHand.GetComponent<MeleeWeapon>().Attack(null, false, true);

        yield return new WaitForSeconds(0.2f);

        GameObject rock = Instantiate(m_rock, pos + Vector3.up * 0.3f, Quaternion.Euler(new Vector3(rot.x, rot.y, 0)));
        rock.GetComponent<TalkingRock>().Init(text);
        TrejectoryCalculator calculator = rock.AddComponent<TrejectoryCalculator>();
        calculator.forwardForce = m_throwingForwardForce;
        calculator.upForce = m_throwingUpForce;
        calculator.mask = m_throwingMask;
    }

    /// <summary>
    /// The swing plays locally at once, and the request carries the hand position and the camera's
    /// forward direction. Without a server handler, no rock is ever spawned.
    /// </summary>
    public void RequestThrowMessage(string text)
    {
        Transform rightHand = this.GetComponentInChildren<HandRight>().transform;
        rightHand.GetComponent<MeleeWeapon>().Attack(null, false, true);

        Transform cameraTransform = this.GetComponentInChildren<PlayerCamera>().transform;

        if (m_ServerHandler)
            m_ServerHandler.ClientRequestTalkingRockThrow(rightHand.position, cameraTransform.forward, text);
    }


    void OnValueChanged(string s)
    {
        m_scaler.AddForce(1);
    }

    void HideInput()
    {
        // Instances without control have no input field, so they must return here before touching
        // m_input.
        if (!m_HasControl.hasControl) return;

        m_input.text = string.Empty;
        m_state = InputState.Hidden;
        // Clearing the selection takes focus off the field so key presses go back to the game.
        m_event.SetSelectedGameObject(null);
        inChat = false;
    }
    float submitCounter = 0;
    // Update is called once per frame
    void Update()
    {
        // Only the controlling instance reads keys, and nothing runs while the local player is in
        // a UI screen.
        if (m_HasControl && !m_HasControl.hasControl) return;
        if (Player.localPlayer.m_inUI) return;
        submitCounter += Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.Escape)) HideInput();

        if (Input.GetKeyDown(KeyCode.Return))
        {
            if (!m_submittedThisFrame)
            {
                // Return submits as speech when the box is open. When it is hidden, Return opens
                // it, unless the minimap is showing.
                if (m_state == InputState.Shown)
                {
                    OnSubmit(false);
                }
                else if (m_state == InputState.Hidden && MapHandler.isMiniMap == false)
                {
                    SelectChat();
                }
            }
        }

        // After a Return submit earlier in this call the state is already Hidden, so one frame
        // cannot send the same text twice.
        if (m_playerActions.Fire.WasPressed && m_state == InputState.Shown)
        {
            OnSubmit(true);
        }

        // Stop anything from carrying on to the next frame
        if (m_submittedThisFrame)
        {
            m_submittedThisFrame = false;
        }
    }


    void SelectChat()
    {
        if (!(m_event.alreadySelecting && m_event.currentSelectedGameObject.Equals(m_input)))
        {
            inChat = true;
            m_state = InputState.Shown;
            // Clearing the selection first makes the event system treat the input root as a fresh
            // selection.
            m_event.SetSelectedGameObject(null);
            m_event.SetSelectedGameObject(m_rootInput);
        }
    }

    /// <summary>
    /// Rebuilds the string without any '&lt;', so no rich-text tag can open in the TextMeshPro
    /// popup; for example "&lt;b&gt;hi" becomes "b&gt;hi".
    /// </summary>
    string RemoveHaxxFromString(string s)
    {
        string newString = string.Empty;
        char c;
        for (int i = 0; i < s.Length; i++)
        {
            c = s[i];
            if (c != '<')
            {
                newString += c;
            }
        }
        return newString;
    }

    /// <summary>
    /// Shows the received text as given, with no stripping or censoring at this point.
    /// </summary>
    public void NetworkShowChatMessage(string msg)
    {
        m_chatPopup.NewMessage(msg);
    }
}
//Marker class for chatbox, used to find the chat input field.
public class TABGInputTag : MonoBehaviour
{

}
