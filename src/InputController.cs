using UnityEngine;

/// <summary>
/// GUIInput is set when a GUI element takes a tap.
/// </summary>
public class InputController : MonoBehaviour {
	public static bool GUIInput = false;
}
