/*
 * Writes timestamped debug text to one UI Text: Print replaces the text, Append adds a line, and
 * Clear resets it to a bare prompt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DebugUIManager : MonoBehaviour {
	public Text debugText;
	
	public static DebugUIManager Instance;
	
	private void Awake() {
		Instance = this;
	}
	
	public void Print(string text) {
		debugText.text = GetTimeStamp() + text;
	}

	public void Append(string text) {
		debugText.text = debugText.text + "\n" + GetTimeStamp() + text;
	}
	
	public void Clear() {
		debugText.text = ">";
	}

	/// <summary>
	/// The parts are not zero-padded, so 9:05:07 prints as "9:5:7&gt; ".
	/// </summary>
	private string GetTimeStamp() {
		return DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + "> ";
	}
}
