/*
 * Fades a menu's child UI in after its intro. Start gathers all child line renderers, buttons,
 * TextMesh Pro texts and images and makes them transparent and non-interactive. LateUpdate then
 * raises their alpha while the shared MenuClock is between 11 and 20. Pressing Escape, or any
 * visit after the first, jumps MenuClock and the parent MenuCamSequence's intro counter to 2 and
 * starts the fade at once.
 */
using UnityEngine;



using TMPro;

public class EnableUIAfterTime : MonoBehaviour {

	LineRenderer[] line;
	UnityEngine.UI.Image[] img;
	TextMeshProUGUI[] text;
	UnityEngine.UI.Button[] buttonUI;

	float counter;

	/// <summary>
	/// Set once by SkipUiIntro; it stops the skip from repeating and lets fading run before the
	/// clock reaches 11.
	/// </summary>
	bool impatience;
	// Use this for initialization

	void Start(){
		line = GetComponentsInChildren<LineRenderer>();
		buttonUI = GetComponentsInChildren<UnityEngine.UI.Button>();
		text = GetComponentsInChildren<TextMeshProUGUI>();
		img = GetComponentsInChildren<UnityEngine.UI.Image>();
		Disable();
	}


	public void SkipUiIntro(){
		impatience = true;
		GetComponent<InputEvent>().Call();
		MenuClock.CurrentTime = 2f;
		GetComponentInParent<MenuCamSequence>().introCounter = 2f;

	}



	void LateUpdate () {
		if (Input.GetKey(KeyCode.Escape) || !MenuCamSequence.firsTime)
			if(!impatience)
				SkipUiIntro();//Disable faster with esc. Its really not a problem in the build, but for efficiency purposes in the editor I made it like this

		if (MenuClock.CurrentTime > 11 || impatience){
			if (MenuClock.CurrentTime < 20)
				{
				LerpColors(1);
				}
		}
	}

	void Disable () {

		foreach (UnityEngine.UI.Button but in buttonUI){
			but.interactable = false;
		}

		foreach (UnityEngine.UI.Image im in img){
			// Images tagged with DontFadeColorTAG keep their alpha, both here and in LerpColors.
			if (im.GetComponent<DontFadeColorTAG>() != null)
				continue;
			im.color = new Color(im.color.r, im.color.g, im.color.b, 0);
		}
		foreach (TextMeshProUGUI txt in text){
			txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 0);
		}
		foreach (LineRenderer lr in line){
			lr.material.color = new Color(lr.material.color.r, lr.material.color.g, lr.material.color.b, 0);
			lr.material.color = new Color(lr.material.color.r, lr.material.color.g, lr.material.color.b, 0);
		}


	}

	void LerpColors (float time) {

		// Clearing the shared first-time flag makes later instances skip the intro from their
		// first LateUpdate.
		MenuCamSequence.firsTime = false;

		// Example: at 0.2 alpha per unscaled second, an element starting at 0 reaches 1 after five
		// seconds of fading.
		float pace = 0.2f;

		foreach (UnityEngine.UI.Button but in buttonUI){
			but.interactable = true;
		}

		foreach (UnityEngine.UI.Image im in img){

			
				if (im.GetComponent<DontFadeColorTAG>() != null)
					continue;
				im.color = new Color(im.color.r, im.color.g, im.color.b, im.color.a +Time.unscaledDeltaTime*pace);
		}
		foreach (TextMeshProUGUI txt in text){
			txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, txt.color.a +Time.unscaledDeltaTime*pace);
		}
		foreach (LineRenderer lr in line){

			// Lines stop gaining alpha at 0.8, unlike images and texts.
			if (lr.material.color.a < 0.8f)
				{
				lr.material.color = new Color(lr.material.color.r, lr.material.color.g, lr.material.color.b, lr.material.color.a +Time.unscaledDeltaTime*pace);
			}
		}

	}

}
