/*
 * Performs the same single-frame capture as CameraImageAccess, but paints the frame onto every
 * child renderer whose material is a VidTexPatch instance. After a successful capture it also
 * calls PlayShunKouLiu on the GameCollion of the "Directional light" object. It fits the frame
 * differently: rather than rotating pixels, it puts a -90 degree Z rotation in front of the MVP
 * matrix. It also registers the RGB888 format only while a capture is armed. Go arms the capture,
 * and OnTrackablesUpdated, subscribed in Start, performs it on the next update that yields a
 * frame.
 */
using UnityEngine;
using Vuforia;

public class CameraImageAccess_Child : MonoBehaviour {

	Vuforia.Image.PIXEL_FORMAT m_PixelFormat = Vuforia.Image.PIXEL_FORMAT.RGB888;
    
	bool m_RegisteredFormat = false;	
	bool m_CanCapture = false;
	// Plane object used to display current camera image
	public GameObject mPlane = null;
	// Texture used to display the current camera image
	private Texture2D mCameraTexture = null;

    Vuforia.Image image;

    AudioSource audioSource;
    Renderer[] rens;
    void Awake()
    {
        audioSource = GameObject.Find("ARCamera").GetComponent<AudioSource>();
    }
	void Start () 
    {
        VuforiaBehaviour vb = (VuforiaBehaviour)FindObjectOfType(typeof(VuforiaBehaviour));
        if (vb)
        {
            vb.RegisterTrackablesUpdatedCallback(OnTrackablesUpdated);
        }
        // Renderers are collected once here, so children added later are not painted. Reading
        // ren.material gives each renderer its own material instance, whose name gains the "
        // (Instance)" suffix checked below.
        rens = GetComponentsInChildren<Renderer>();
        foreach (Renderer ren in rens)
        {
            Debug.Log(ren.material.name);
        }
        transform.localScale = Vector3.zero;
	}
    void OnDestroy()
    {
        VuforiaBehaviour vb = (VuforiaBehaviour)FindObjectOfType(typeof(VuforiaBehaviour));
        if (vb)
        {
            vb.UnregisterTrackablesUpdatedCallback(OnTrackablesUpdated);
        }
    }
    

	public void OnTrackablesUpdated()
	{
        bool gotImage = true;
		// The format is requested only while a capture is pending, whereas CameraImageAccess keeps
		// it registered between captures.
		if (!m_RegisteredFormat && m_CanCapture)
		{
		    CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);
		    m_RegisteredFormat = true;
		}
        if (m_CanCapture)
		{	
			


			image = CameraDevice.Instance.GetCameraImage(m_PixelFormat);
                if (image == null)
                {
                    print("摄像头找不到画面");
                    gotImage = false;
                }
                else
                {
                
                    Destroy(mCameraTexture);
                    // Starts at 1x1 and is then filled from the image by CopyToTexture; no pixel
                    // rotation follows in this class.
                    mCameraTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
                    
                    // Fill the texture with data from the image
                    image.CopyToTexture(mCameraTexture);
                    // Apply
                    mCameraTexture.Apply();
                    
                    // Calculate the model view projection matrix
                    Matrix4x4 projectionMatrix = GL.GetGPUProjectionMatrix(
                        Camera.main.projectionMatrix, false);
		
                    Matrix4x4 invView = Camera.main.worldToCameraMatrix;
                    Matrix4x4 rotZMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, -90), Vector3.one);
                    Matrix4x4 localToWorldMatrix =mPlane.GetComponent<Renderer>().localToWorldMatrix;
                    // rotZMatrix is multiplied in last, after projection, so the result is turned
                    // a quarter turn about Z in clip space on every screen shape.
                    Matrix4x4 MVP = rotZMatrix*projectionMatrix * invView * localToWorldMatrix;

                    

                    #region 屏幕投影

                    float widthRatio = image.Height * 1f / image.Width;
                    float heightRatio = Screen.height * 1f / Screen.width;
                    if (Screen.height > Screen.width)
                    {
                        heightRatio = Screen.width * 1f / Screen.height;
                    }
                    // The branch depends only on the screen shape. A 1920x1080 screen gives
                    // 0.5625, which is under 0.6, so _xScale becomes 0.5625/widthRatio. A
                    // 2048x1536 screen gives 0.75, so with a 640x480 frame _yScale becomes
                    // 0.75/0.75+0.014 = 1.014.
                    if (heightRatio < 0.6f)
                    {
                        foreach(Renderer ren in rens)
                        {
                           if (ren.material.name == "VidTexPatch (Instance)")
                            {
                                ren.material.SetFloat("_xScale", heightRatio / widthRatio);
                                ren.material.SetFloat("_yScale", 1f);
                            }
                        }
                        
                    }
                    else
                    {
                        foreach (Renderer ren in rens)
                        {
                            if (ren.material.name == "VidTexPatch (Instance)")
                            {
                                ren.material.SetFloat("_xScale", 1f);
                                ren.material.SetFloat("_yScale", widthRatio / heightRatio+0.014f);
                            }
                        }
                    }
 
           
                   


                    #endregion


                    // Now set the shader matrix

                    foreach (Renderer ren in rens)
                    {
                        if (ren.material.name == "VidTexPatch (Instance)")
                        {
                            ren.material.SetMatrix("_MATRIX_MVP", MVP);
                            // Also set the texture data for the shader to use
                            ren.material.mainTexture = mCameraTexture;
                        }
                    }
                }
                // Cleared after every attempt, even when no frame came back, so the handler loads
                // no further model until tracking sets the flag again.
                transform.root.GetComponent<DefaultTrackableEventHandler_Color>().someInScreen = false;
                if (gotImage)
                {
                    m_CanCapture = false;
                    transform.localScale = Vector3.one;
                    CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
                    m_RegisteredFormat = false;
                    //新起粒子
                    GameObject obj = (GameObject)Instantiate(Resources.Load("NewEffect"), transform.root.position, Quaternion.identity);
                    audioSource.Stop();
                    audioSource.PlayOneShot((AudioClip)Resources.Load("texiaoyin"));
                    // Requires an object named "Directional light" that carries a GameCollion
                    // component.
                    GameObject.Find("Directional light").GetComponent<GameCollion>().PlayShunKouLiu();
                    Destroy(obj, 4);
                }

		}
		
	}
    /// <summary>
    /// 点击拍照
    /// </summary>
    public void Go()
    {
        m_CanCapture = true;
    }

}
