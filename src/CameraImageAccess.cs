/*
 * Captures one camera frame from Vuforia on request and paints it onto this object's VidTexPatch
 * material. Start subscribes OnTrackablesUpdated to Vuforia's per-update callback and hides the
 * object by scaling it to zero. Go only arms a flag, and the next callback that gets a frame does
 * the work. Each callback registers the RGB888 frame format if needed. A successful capture
 * disarms the flag, unregisters the format, shows the object, plays an effect and a sound, and
 * clears someInScreen on the root's DefaultTrackableEventHandler_Color.
 */
using UnityEngine;
using Vuforia;

public class CameraImageAccess : MonoBehaviour {

	Vuforia.Image.PIXEL_FORMAT m_PixelFormat = Vuforia.Image.PIXEL_FORMAT.RGB888;
    
	/// <summary>
	/// Tracks whether RGB888 frames are requested from CameraDevice; it is cleared after each
	/// successful capture, so the format is unregistered and then set again on the next update.
	/// </summary>
	bool m_RegisteredFormat = false;	
	/// <summary>
	/// Set by Go and cleared only when a frame was obtained, so a null image leaves the request
	/// pending for the next update.
	/// </summary>
	bool m_CanCapture = false;
	// Plane object used to display current camera image
	public GameObject mPlane = null;
	// Texture used to display the current camera image
	private Texture2D mCameraTexture = null;

    Vuforia.Image image;

    AudioSource audioSource;
  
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
        // Zero scale hides the object until a successful capture sets it back to one.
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
		if (!m_RegisteredFormat)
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
                
                    // Frees the previous frame's texture before allocating a new one sized to the
                    // camera image.
                    Destroy(mCameraTexture);
                    mCameraTexture = new Texture2D(image.Width, image.Height, TextureFormat.RGB24, false);
                    
                    // Fill the texture with data from the image
                    image.CopyToTexture(mCameraTexture);
                    // Apply
                    mCameraTexture.Apply();
                    
                    // Calculate the model view projection matrix
                    Matrix4x4 projectionMatrix = GL.GetGPUProjectionMatrix(
                        Camera.main.projectionMatrix, false);
		
                    Matrix4x4 invView = Camera.main.worldToCameraMatrix;

                    Matrix4x4 localToWorldMatrix = mPlane.GetComponent<Renderer>().localToWorldMatrix;
                    // Model-view-projection matrix of the plane, handed to the shader below as
                    // _MATRIX_MVP.
                    Matrix4x4 MVP = projectionMatrix * invView * localToWorldMatrix;

                    
                    
                    #region 变换方向为正
                    // On a landscape screen the texture is rebuilt with width and height swapped,
                    // and target pixel (x, y) reads source (width-1-y, x). For a 4x2 source,
                    // target (0,0) takes source (3,0) and target (0,3) takes source (0,0), which
                    // is a quarter-turn rotation.
                    if (Screen.width > Screen.height)
                    {
                        Texture2D tex = new Texture2D(mCameraTexture.height, mCameraTexture.width, TextureFormat.RGB24, false);


                        for (int x = 0; x < tex.width; x++)
                        {
                            for (int y = 0; y < tex.height; y++)
                            {
                                tex.SetPixel(x, y, mCameraTexture.GetPixel(mCameraTexture.width - 1 - y, x));
                            }
                        }
                        tex.Apply();
                        Destroy(mCameraTexture);
                        mCameraTexture = tex;
                    }
                    #endregion
                    #region 屏幕投影
              
                  
                    float widthRatio = image.Height * 1f / image.Width;
                    // heightRatio ends up as the short screen side over the long side in either
                    // orientation; widthRatio is camera height over camera width.
                    float heightRatio = Screen.height*1f /Screen.width;
                    if (Screen.height > Screen.width)
                    {
                        heightRatio = Screen.width * 1f / Screen.height;
                    }
                    // Example: a 640x480 frame gives widthRatio 0.75 and a 1920x1080 screen gives
                    // 0.5625, so this branch sets _xScale to 0.75 and _yScale to 1. When
                    // widthRatio is the smaller value, _yScale gets widthRatio/heightRatio
                    // instead.
                    if (widthRatio > heightRatio)
                    {
                        if (GetComponent<Renderer>().material.name == "VidTexPatch (Instance)")
                        {
                            GetComponent<Renderer>().material.SetFloat("_xScale", heightRatio / widthRatio);
                            GetComponent<Renderer>().material.SetFloat("_yScale", 1f);
                        }
                    }
                    else
                    {
                        if (GetComponent<Renderer>().material.name == "VidTexPatch (Instance)")
                        {
                            GetComponent<Renderer>().material.SetFloat("_xScale", 1f);
                            GetComponent<Renderer>().material.SetFloat("_yScale", widthRatio / heightRatio);
                        }
                    }
 
           
                   


                    #endregion
                      // Now set the shader matrix
                    if (GetComponent<Renderer>().material.name == "VidTexPatch (Instance)")
                    {
                        GetComponent<Renderer>().material.SetMatrix("_MATRIX_MVP", MVP);
                        // Also set the texture data for the shader to use
                        GetComponent<Renderer>().material.mainTexture = mCameraTexture;
                    }
                }
                // Runs after every capture attempt, including one that got no frame, so the
                // handler starts no further model load until tracking reports the target again.
                transform.root.GetComponent<DefaultTrackableEventHandler_Color>().someInScreen = false;
                
                if (gotImage)
                {
                    m_CanCapture = false;
                    transform.localScale = Vector3.one;
                    // Unregisters the frame format once a frame has been painted; the next update
                    // registers it again.
                    CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
                    m_RegisteredFormat = false;
                    //新起粒子
                    GameObject obj = (GameObject)Instantiate(Resources.Load("NewEffect"), transform.root.position, Quaternion.identity);
                    // Stop cuts any clip already playing on the ARCamera source before the
                    // one-shot clip starts.
                    audioSource.Stop();
                    audioSource.PlayOneShot((AudioClip)Resources.Load("texiaoyin"));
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
