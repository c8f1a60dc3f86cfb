/*
 * Loads, in the background, the AR scene chosen by the code saved in PlayerPrefs, and holds
 * activation back until a progress slider has filled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Loading.
/// </summary>
public class Loading2 : MonoBehaviour {

	private AsyncOperation async;
	public  Slider slider;
	// Use this for initialization
	void Start ()
	{
		
		StartCoroutine (loadScene());	
	}

	// Update is called once per frame
	void Update () 
	{
		// Up to 0.9 the slider rises by deltaTime only while it is at or below async.progress.
		// Unity stops reporting progress at 0.9 while activation is blocked, so the last stretch
		// to 1 runs on time alone, and then activation is allowed.
		if (async!=null && !async.isDone)
		{
			if (slider.value <= 0.9f) 
			{
				if (slider.value <= async.progress) {
					slider.value += Time.deltaTime;
				}
			}
			else if (slider.value < 1f) 
			{
				slider.value += Time.deltaTime;
			}
			else
			{
				async.allowSceneActivation = true;
			}

		}
	}

	IEnumerator loadScene()
	{
		// A code that matches none of the constants loads GameV.ar_test.
		string code = PlayerPrefs.GetString ("thisAPPCode");
		if (code == GameV.fiveTrueCode) {
			async = Application.LoadLevelAsync (GameV.five_Scene);
		} 
		else if (code == GameV.shengxiaoTrueCode) {
			async = Application.LoadLevelAsync (GameV.ar_shengxiao);
		}
		else if (code == GameV.zhiyeTrueCode) {
			async = Application.LoadLevelAsync (GameV.ar_zhiye);
		}
		else if (code == GameV.duomiantiTrueCode) {
			async = Application.LoadLevelAsync(GameV.ar_lifangti);
		}
		else if (code == GameV.jieriTrueCode) {
			async = Application.LoadLevelAsync (GameV.ar_jieri);
		}
		else if(code == GameV.jiaotongTrueCode){
			async = Application.LoadLevelAsync (GameV.ar_jiaotong);
		}
            else
            {
                async = Application.LoadLevelAsync(GameV.ar_test);
            }
		

		// Activation is blocked right after the load starts, so the scene switches only when
		// Update sets allowSceneActivation.
		async.allowSceneActivation = false;
		yield return async;

	}
}
