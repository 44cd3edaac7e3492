/*
 * Slides the chat input box between a shown and a hidden local position by setting a physics lerp
 * component's target each frame from the local player's chat state.
 */
using UnityEngine;

public class MoveChatInput : MonoBehaviour {

    public Vector3 m_shownPos;
    public Vector3 m_hiddenPos;

    TABGChat m_chat;

    PhysicsLerpToLocalPosition m_mover;

	void Start ()
    {
        m_chat = Player.localPlayer.GetComponentInParent<TABGChat>();
        m_mover = GetComponent<PhysicsLerpToLocalPosition>();
    }

	void Update ()
    {
        // Any other input state leaves the current target unchanged.
        if (m_chat.m_state == TABGChat.InputState.Shown)
        {
            m_mover.targetPosition = m_shownPos;
        }
        if (m_chat.m_state == TABGChat.InputState.Hidden)
        {
            m_mover.targetPosition = m_hiddenPos;
        }

    }
}
