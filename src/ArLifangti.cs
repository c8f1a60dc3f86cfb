using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Vuforia;

public class ArLifangti : MonoBehaviour {
    DatabaseLoadBehaviour dlb;
    GameObject canvas;
	// Use this for initialization
	void Start () {
        canvas = GameObject.Find("Canvas");
        dlb = GameObject.Find("ARCamera").GetComponent<DatabaseLoadBehaviour>();
	}
    public void SaveScreen()
    {
        // The canvas is hidden before the capture starts so the UI is left out of the saved
        // screenshot.
        canvas.SetActive(false);
        StartCoroutine(ScreenshotManager.Save("MyScreenshot", "zsdjytdyjtd", true));
        // Runs beside the save coroutine and turns the canvas back on after the end of the frame.
        StartCoroutine(WaitCanvas());
    }
    public IEnumerator WaitCanvas()
    {
		// Wait until the end of the frame (after every UI changes have been applied)
		yield return new WaitForEndOfFrame();
        canvas.SetActive(true);
	}
}
