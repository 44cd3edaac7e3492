/*
 * Steps an index through valueTexts with left and right moves that wrap at both ends.
 * SetValueAndRecieveNewText only looks up a text and leaves value unchanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ArrowButtons : MonoBehaviour
{
	public string[] valueTexts;

	public int value = -1;

	private void Start() {
	}
	// Update is called once per frame
	void Update() {
	}

	public string SetValueAndRecieveNewText(int value) {
		var charValue = valueTexts[value];
		return charValue;
	}

	public void GoLeft() {
		value--;
		loopValue();
	}

	public void GoRight() {
		value++;
		loopValue();
	}

	/// <summary>
	/// From 0, GoLeft wraps to the last index; from the last index, GoRight wraps to 0.
	/// </summary>
	void loopValue() {
		if (value < 0) {
			value = valueTexts.Length - 1;
		}
		if (value >= valueTexts.Length) {
			value = 0;
		}

	}
}
