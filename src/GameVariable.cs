/*
 * Static scene names and codes kept as ordinary mutable strings, unlike GameV's constants, so any
 * script can reassign them at runtime.
 */
using UnityEngine;

/// <summary>
/// Game variable.
/// </summary>
public class GameVariable : MonoBehaviour {

	public static string verification_Code = "yanzhengma";
	public static string true_Code = "05";

	public static string start_Level = "StartScene";
	public static string scanner_Level = "YanZhengScene";
	public static string ar_Level = "ARScene"; 
    public static string photo_Level = "xiangceScene";
}
