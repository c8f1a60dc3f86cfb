/*
 * Runs the AR scene's screen: it drives the Vuforia camera, plays narration clips for the model
 * held in nowModel, and handles the UI buttons for recording, screenshots, language, lock and
 * scene changes. Start looks up UI and audio objects by name, so the scene needs objects such as
 * Canvas, ARCamera and NameText before it runs. Each frame, Update advances several timers: a
 * four-second guard on stopping a recording, a short double-press window for Escape, and the
 * countdown read from TimeScript.timer. It also keeps retrying the back camera until it starts.
 * Other scripts reach the instance through the static gc field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vuforia;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using cn.sharerec;

public class GameCollion : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently awakened instance, so other scripts can call into this
	/// component without holding a reference.
	/// </summary>
	public static GameCollion gc;
	/// <summary>
	/// This class only reads it: its name prefixes the Resources clips loaded by the audio methods
	/// (name + "_CH" and so on), and its ModelName component supplies the label text.
	/// </summary>
	public GameObject nowModel;

	private AudioSource audioSource;//音源
    private Transform canvas;
    private Transform mainPanel;
    private Animation button_Animation;
	private Image button_REC;
	private Image button_Language;
	private Image button_Lock;
	private Transform timeOver;
    private Text timeText;

    /// <summary>
    /// Start instantiates this prefab only when no object named "Jishiqi(Clone)" is found in the
    /// scene.
    /// </summary>
    public GameObject jishi;
	private Transform arCamera;
    private CameraDevice.CameraDirection cameraDirection;
	private AudioSource[] audioSources;
    private AudioSource audioSourcesForButton;
    private AudioClip otherButton;
    private DefaultTrackableEventHandler_Color[] colors;
	private Text nameText;
	private Transform Logo;
	private float recTimer = 0f;
	/// <summary>
	/// Stays false until CameraDevice.Start reports success; while false, Update re-initialises and
	/// restarts the back camera every frame.
	/// </summary>
	private bool isCameraInitAndStart = false;
	private bool OnceClick = false;
	/// <summary>
	/// Two blocks in Update use timer: the recording stop guard counts it up past 4 seconds, and
	/// the OnceClick block counts it down and leaves it at 0.5.
	/// </summary>
	private float timer = 0f;
	private int miao;
	private float time4s;
	/// <summary>
	/// The first Escape press sets this, opening a window of about 0.7 seconds that QuitTimer
	/// measures; a second press inside it quits.
	/// </summary>
	private bool canQuit = false;
	private float QuitTimer = 0f;
	/// <summary>
	/// False for about four seconds after recording starts; during that time the record button
	/// cannot stop the recording.
	/// </summary>
	private bool isRecCanStop = true;
	/// <summary>
	/// Handle to the 20-second RECmaxTime coroutine, kept so that a manual stop can cancel it.
	/// </summary>
	private Coroutine recMaxTime;
	/// <summary>
	/// Index 0 is the start image and index 1 the recording image; BeginShareREC_or_Stop tells the
	/// state apart by comparing sprite names.
	/// </summary>
	public Sprite[] beginorstopImages;
	/// <summary>
	/// ShowAudio plays the "_CH" clip while the language button shows index 0, and the "_ENG" clip
	/// otherwise.
	/// </summary>
	public Sprite[] language;
	/// <summary>
	/// Chooses chname or engname for the label in Update; ShowCH and ShowENG set it, ChangeLung
	/// does not.
	/// </summary>
	private bool isCH = true;
	/// <summary>
	/// Makes sure the time-over panel and the delayed quit are triggered once, not on every frame
	/// after the countdown ends.
	/// </summary>
	private bool firstTime = true;
	public bool isIn = true;
    public bool islock = false;	
	public Sprite[] lock_unlock;//0--解锁        1--锁定
	/// <summary>
	/// Starts the back camera without checking the result, then two seconds later destroys every
	/// object tagged "Model".
	/// </summary>
	void StartBackCamera()
	{
		CameraDevice.Instance.Init (CameraDevice.CameraDirection.CAMERA_BACK);
		CameraDevice.Instance.Start ();
		StartCoroutine (DestroyModelsLater());
	}

	IEnumerator DestroyModelsLater()
	{
		yield return new WaitForSeconds (2f);
		GameObject[] models = GameObject.FindGameObjectsWithTag ("Model");
		foreach (GameObject item in models) {
			Destroy (item);
		}
	}

    /// <summary>
    /// Stopping and deinitialising here means Start's Init works on a stopped device, whatever a
    /// previous scene left running.
    /// </summary>
    void Awake ()
    {
        Application.targetFrameRate = 45;

		gc = this;
		CameraDevice.Instance.Stop();
		CameraDevice.Instance.Deinit();
    }
    
    void Start ()
    {
        // The result is kept so that Update can retry if the camera failed to start.
        CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
        isCameraInitAndStart = CameraDevice.Instance.Start();

		if (GameObject.Find ("Jishiqi(Clone)") == null) {
			Instantiate (jishi);
		}
        nameText = GameObject.Find("NameText").GetComponent<Text>();
        audioSource = GameObject.Find("Directional light").GetComponent<AudioSource>();
        audioSourcesForButton = GameObject.Find("ARCamera").GetComponent<AudioSource>();
        otherButton = (AudioClip)Resources.Load("OtherButton");
        canvas = GameObject.Find("Canvas").transform;
        timeOver = canvas.Find("TimeOver");
        mainPanel = canvas.Find("MainPanel");
		print (mainPanel.gameObject.name);
		button_Animation =canvas.Find("MainPanel/Right").GetComponent<Animation>();
		button_REC = mainPanel.Find("Right/btn_REC").GetComponent<Image>();
		button_Language = mainPanel.Find("Right/btn_Language").GetComponent<Image>();
		button_Lock = mainPanel.Find("Right/btn_Lock").GetComponent<Image>();
		timeText = mainPanel.Find("Buttom/Text").GetComponent<Text> ();
		Logo = canvas.Find ("Logo");
		arCamera = GameObject.Find("ARCamera").transform;
		// Every AudioSource that exists at this point gets the volume saved under GameV.soundKey;
		// PlayerPrefs.GetFloat returns 0 if nothing was saved, which leaves them silent.
		audioSources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
		foreach (AudioSource item in audioSources) {
			item.volume = PlayerPrefs.GetFloat (GameV.soundKey);
		}	
    }

	/// <summary>
	/// Replaces any playing clip with the model's "_ENG" clip and switches the label to the English
	/// name; nowModel must be set.
	/// </summary>
	public void ShowENG()
	{
		audioSource.Stop ();
		audioSource.clip = Resources.Load (nowModel.name+"_ENG") as AudioClip;
		audioSource.Play ();
		isCH = false;
	}

	public void ShowCH()
	{
		audioSource.Stop ();
		audioSource.clip = Resources.Load (nowModel.name+"_CH") as AudioClip;
		audioSource.Play ();
		isCH = true;
	}

	void Update()
	{

		// Counts timer up while the stop guard is on; once it passes 4 seconds, stopping is
		// allowed again and timer goes back to 0.
		if (!isRecCanStop) 
		{
			if (timer <= 4f) {
				timer += Time.deltaTime;
			} else {
				isRecCanStop = true;
				timer = 0;
			}
		}

		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			if (canQuit) {
				Application.Quit ();
			} else {
				canQuit = true;
			}


		}

		if (canQuit) 
		{
			// The window closes after about 0.7 seconds, so two presses further apart are each
			// handled as a first press.
			if (QuitTimer <= 0.7)
			{
				QuitTimer += Time.deltaTime;
			}
			else
			{
				canQuit = false;
				QuitTimer = 0;
			}
		}

		if (nowModel != null) {
			if (isCH) {
				nameText.text = nowModel.GetComponent<ModelName> ().chname;
			}
			else {
				nameText.text = nowModel.GetComponent<ModelName> ().engname;
			}
		}
		else
			nameText.text = null;

		// Retry for a camera that failed to start in Start, repeated every frame until Start
		// returns true.
		if (!isCameraInitAndStart)
		{
			CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
			isCameraInitAndStart = CameraDevice.Instance.Start();
		}
		time4s += Time.deltaTime;

		// 计时器控制
		miao = (int)TimeScript.timer % 60;
		if (miao == 60) 
		{
			miao = 0;
		}
			
		// F0 rounds rather than truncates, so when the seconds part is over 30 one is subtracted
		// from the minutes to undo the round-up. For example, timer = 95 gives 35 seconds and
		// 95/60 − 1 = 0.58, shown as "1:35". Clamp keeps values such as 30.5/60 − 1 from going
		// negative, so that case shows "0:30".
		if (TimeScript.timer % 60 > 30) {
			timeText.text = Mathf.Clamp (TimeScript.timer / 60 - 1,0,10000).ToString("F0") + ":" +miao.ToString("F0");
		} else {
			timeText.text = Mathf.Clamp(TimeScript.timer/60, 0, 10000).ToString ("F0") + ":" + miao.ToString("F0");
		}

		// Once the countdown reaches zero or below, the time-over panel is shown and QuitLater
		// quits one second later.
		if (TimeScript.timer <= 0 && firstTime) 
		{
			timeOver.gameObject.SetActive (true);
			StartCoroutine (QuitLater ());
			firstTime = false;
		}

		if (Screen.orientation != ScreenOrientation.Landscape) {
			Screen.orientation = ScreenOrientation.Landscape;
		}

		// A tap while no object tagged "Model" exists triggers one autofocus and then returns to
		// continuous focus.
		if (Input.GetMouseButtonDown (0)  && GameObject.FindGameObjectsWithTag ("Model").Length == 0) 
		{
			StartCoroutine (TriggerAutoFocusAndEnableContinuousFocusIfSet ());
		}
	
		// While OnceClick is false, timer counts down; when it reaches zero, OnceClick becomes
		// true and timer is set to 0.5.
		if (!OnceClick) 
		{
			timer -= Time.deltaTime;
			if (timer <= 0) 
			{
				OnceClick = true;
				timer = 0.5f;
			}
		}
		
	}

	IEnumerator QuitLater()
	{
		yield return new WaitForSeconds (1f);
		Application.Quit ();
	}
	/// <summary>
	/// Triggers one autofocus, waits one second, then switches to continuous autofocus.
	/// </summary>
	IEnumerator TriggerAutoFocusAndEnableContinuousFocusIfSet()
	{
		CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
		yield return new WaitForSeconds (1f);
		CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
	}

	public void SaveScreen()
	{
		// The logo is shown and the panel hidden so the screenshot taken at end of frame has
		// branding and no buttons. WaitCanvas puts both back after that frame.
		Logo.gameObject.SetActive(true);
        audioSourcesForButton.PlayOneShot(otherButton);
		mainPanel.gameObject.SetActive (false);
		StartCoroutine(ScreenshotManager.Save("MyScreenshot", "神笔涂鸦", true));
		StartCoroutine (WaitCanvas());
    }

	public IEnumerator WaitCanvas()
	{
		yield return new WaitForEndOfFrame ();

		Logo.gameObject.SetActive(false);
		mainPanel.gameObject.SetActive (true);
	}

	public void ToPhotoMaker()
	{
		audioSourcesForButton.PlayOneShot(otherButton);
		Application.LoadLevel(GameV.xiangce_Scene);
	}

    /// <summary>
    /// The record button's current sprite is the recording state. On the start image, a tap starts
    /// ShareREC, switches to the stop image, turns on the four-second stop guard and starts the
    /// 20-second limit.
    /// </summary>
    public void BeginShareREC_or_Stop()
	{
		if (button_REC.sprite.name == beginorstopImages[0].name) 
		{
			isRecCanStop = false;
			button_REC.sprite = beginorstopImages [1];
			ShareREC.StartRecorder ();
			recMaxTime = StartCoroutine (RECmaxTime ());
		} 
		else 
		{
			// While the 4-second lock is active, a tap does nothing.
			if (isRecCanStop) {
				button_REC.sprite = beginorstopImages [0];
				StopCoroutine (recMaxTime);
				Stop ();
			}
		}
    }

    /// <summary>
    /// Ends a recording at 20 seconds by resetting the button image and stopping; a manual stop
    /// cancels this through recMaxTime.
    /// </summary>
    IEnumerator RECmaxTime()
    {
		yield return new WaitForSeconds (20f);
		button_REC.sprite = beginorstopImages [0];
        Stop ();
    }

    /// <summary>
    /// The callback is assigned before StopRecorder so that ShowShare is already in place when the
    /// recorder reports that it stopped.
    /// </summary>
    public void Stop()
    {
        ShareREC.OnRecorderStoppedHandler = ShowShare;//停止录制，分享
        ShareREC.StopRecorder ();
    }

    void ShowShare()
    {
        Debug.Log("Comming");
        ShareREC.SetText("神笔涂鸦");
        ShareREC.ShowShare();
    }

    /// <summary>
    /// isIn tracks whether the right-hand panel is in; each press flips it and plays the matching
    /// "Out" or "In" animation.
    /// </summary>
    public void PickOrPop()
    {
        audioSourcesForButton.PlayOneShot(otherButton);
        if (isIn) 
		{
			button_Animation.Play ("Out");
            isIn = false;
        } else {
			isIn = true;
			button_Animation.Play ("In");   
        }
    }

    /// <summary>
    /// CAMERA_DEFAULT counts as the back lens, so it switches to the front. Each switch runs the
    /// full Stop, Deinit, Init, Start sequence on the other lens.
    /// </summary>
    public void ChangeCamera()//转换摄像头
    {
        cameraDirection = CameraDevice.Instance.GetCameraDirection();
        if (cameraDirection == CameraDevice.CameraDirection.CAMERA_BACK || cameraDirection == CameraDevice.CameraDirection.CAMERA_DEFAULT)
        {
            CameraDevice.Instance.Stop();
            CameraDevice.Instance.Deinit();
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_FRONT);
            CameraDevice.Instance.Start();
            Debug.Log("houdaoqian" + Camera.main.transform.rotation);
        }
        else
        {
            CameraDevice.Instance.Stop();
            CameraDevice.Instance.Deinit();
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
            CameraDevice.Instance.Start();
            Debug.Log("qiandaohou" + Camera.main.transform.rotation);
        }
    }

	/// <summary>
	/// Only swaps the button image. ShowAudio reads this image to pick the clip, while the label
	/// keeps following isCH.
	/// </summary>
	public void ChangeLung()
	{
		audioSourcesForButton.PlayOneShot(otherButton);
		if (button_Language.sprite.name == language [0].name) {
			button_Language.sprite = language [1];
		} 
		else {
			button_Language.sprite = language [0];
		}
	} 

    /// <summary>
    /// Does nothing while narration is playing; otherwise it picks "_CH" or "_ENG" from the
    /// language button image. Needs nowModel set.
    /// </summary>
    public void ShowAudio() 
    {
        audioSourcesForButton.PlayOneShot(otherButton);
        if (!audioSource.isPlaying)
        {
			if (button_Language.sprite.name == language [0].name) {
				audioSource.Stop ();
				audioSource.clip = Resources.Load (nowModel.name + "_CH") as AudioClip;
				audioSource.Play ();
			} else {
				audioSource.Stop ();
				audioSource.clip = Resources.Load (nowModel.name + "_ENG") as AudioClip;
				audioSource.Play ();
			}

        }
    }

    /// <summary>
    /// Same pattern as ShowAudio with the "_SKL" suffix: a press is ignored while any clip is
    /// playing on the narration source.
    /// </summary>
    public void PlayShunKouLiu()
    {
        if (!audioSource.isPlaying)
        {
            audioSource.Stop();
            audioSource.clip = Resources.Load(nowModel.name + "_SKL") as AudioClip;
            audioSource.Play();
        }

    }

    /// <summary>
    /// Same as PlayShunKouLiu but with the "_BK" suffix.
    /// </summary>
    public void PlayBaiKe()
    {
        if (!audioSource.isPlaying)
        {
            audioSource.Stop();
            audioSource.clip = Resources.Load(nowModel.name + "_BK") as AudioClip;
            audioSource.Play();
        }

    }

    public void Quit()
    {
        Application.Quit();
    }

    public void BackStartScene()
    {
        audioSourcesForButton.PlayOneShot(otherButton);
        Application.LoadLevel(GameV.start_Scene);
    }

	public void Lock()
	{
		if (!islock) {
			islock = true;
			button_Lock.sprite = lock_unlock [1];
		} else //解锁了
		{
			islock = false;
			button_Lock.sprite = lock_unlock [0];
		}
	}
}
