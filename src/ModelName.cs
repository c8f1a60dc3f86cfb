using UnityEngine;

/// <summary>
/// A model's names: chname is shown in Chinese, engname in English.
/// </summary>
public class ModelName : MonoBehaviour {
	public string chname;
	public string engname;
}
