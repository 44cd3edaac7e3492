/*
 * Handles Escape-key menu navigation. From the in-game or options state it opens the escape menu,
 * and from the escape menu it goes back to the main menu.
 */
using Landfall.Network;
using UnityEngine;

public class InGameMenuTransitions : MonoBehaviour {
   
  private MenuTransitions transitions;

	// Use this for initialization
	void Start () {

    // Update calls this without a null check, so a MenuTransitions must sit on the same
    // GameObject.
    transitions = GetComponent<MenuTransitions>();
	}
	
	// Update is called once per frame
	void Update () {

    // Escape does nothing while MapHandler.isMiniMap is set, or in any menu state other than the
    // three below.
    if (Input.GetKeyDown(KeyCode.Escape) && !MapHandler.isMiniMap) {

      if (MenuState.CurrentMenuState == MenuState.TABGMenuState.Main) {

        transitions.GoToEscape();

      } else if (MenuState.CurrentMenuState == MenuState.TABGMenuState.Options) {

        transitions.GoToEscape();

      } else if (MenuState.CurrentMenuState == MenuState.TABGMenuState.Escape) {
        Debug.Log("Escape!");
        transitions.GoToMain();
      }

    }
  }
}
