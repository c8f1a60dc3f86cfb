using UnityEngine;

/// <summary>
/// The Jishiqi timer: the play time left in seconds, read from what is saved under GameV.timekey,
/// counted down each frame and saved back. It is kept across scene loads.
/// </summary>
public class TimeScript : MonoBehaviour {
	public static float timer;

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
		timer = PlayerPrefs.GetFloat (GameV.timekey);
	}

	void Update ()
	{
		timer = Mathf.Clamp (timer - Time.deltaTime, 0, timer);
		PlayerPrefs.SetFloat (GameV.timekey, timer);
	}
}
