/*
 * Shows the local player's interaction prompt each frame. While seated it shows a get-out hint
 * that names the current interact binding; otherwise it shows the interaction handler's prompt
 * text, or nothing.
 */
using UnityEngine;
using TMPro;
using TABGInput;
public class KeyPrompts : MonoBehaviour {

  public TextMeshProUGUI text;


  private Sitting sitting;


  private PlayerActions m_playerActions;
  // Use this for initialization
  void Start () {
    // Start dereferences Player.localPlayer, so a local player must exist when this component
    // starts.
    sitting = Player.localPlayer.GetComponent<Sitting>();
    m_playerActions = PlayerActions.Instance;
  }
	
	// Update is called once per frame
	void Update () {
    // The text is cleared first, so it stays empty whenever no branch below sets it.
    text.text = string.Empty;

    if (Player.localPlayer) {
      if (sitting.isSeated) {
        text.text = string.Format("PRESS [ {0} ] TO GET OUT", PlayerActions.GetCurrentBinds(m_playerActions.m_Interact));
      } else if(!string.IsNullOrEmpty(Player.localPlayer.m_interactionHandler.m_promptText))
      {
        text.text = Player.localPlayer.m_interactionHandler.m_promptText;
      }
    }
	}
}
