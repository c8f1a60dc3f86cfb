/*
 * Drives one image target. It tints a child Quad to show how much of the target is framed, loads
 * the target's model from an asset bundle once the whole target is in view, and detaches the model
 * to the camera when tracking is lost. OnTrackableStateChanged, called through the registered
 * TrackableBehaviour, raises someInScreen when the target is found. While the back or default
 * camera is active, Update checks four InScreen corner markers and starts the load when
 * someInScreen is set and all four corners are visible. LoadMainGameObject instantiates the
 * bundle's main asset under TruePos, arms every CameraImageAccess and CameraImageAccess_Child
 * below this object, and records the model in GameCollion.gc.nowModel.
 */
using UnityEngine;
using System.Collections;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that implements the ITrackableEventHandler interface.
    /// 
    /// Changes made to this file could be overwritten when upgrading the Vuforia version. 
    /// When implementing custom event handler behavior, consider inheriting from this class instead.
    /// </summary>
    public class DefaultTrackableEventHandler_Color : MonoBehaviour,
                                                ITrackableEventHandler
    {
        /// <summary>
        /// Set when tracking finds the target, unless GameCollion holds a locked model. It is
        /// cleared when tracking is lost, when a load starts, and after each capture attempt by the
        /// capture components.
        /// </summary>
        public bool someInScreen = false;

        #region PRIVATE_MEMBER_VARIABLES
        private TrackableBehaviour mTrackableBehaviour;
        /// <summary>
        /// Model currently placed on this target; null means there is none, which is the case in
        /// which Update runs the corner checks and can start a load.
        /// </summary>
        public GameObject thisModel;

        private WWW bundle;
        private bool keyixianshi = true;

        CameraDevice.CameraDirection cameraDirection;
        InScreen[] corners;

        /// <summary>
        /// Current tint state of the Quad, compared before each change so that colour and texture
        /// are reset only when the state actually changes.
        /// </summary>
        private PictureColor quadColor;
        #endregion;


        #region UNITY_MONOBEHAVIOUR_METHODS
        void Start()
        {
            
            quadColor = PictureColor.Blue;
            // Update indexes corners[0] to corners[3], so at least four InScreen children are required.
            corners = GetComponentsInChildren<InScreen>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
            
        }
        private void Update()
        {
            
            cameraDirection = CameraDevice.Instance.GetCameraDirection();
            if (cameraDirection == CameraDevice.CameraDirection.CAMERA_BACK || cameraDirection == CameraDevice.CameraDirection.CAMERA_DEFAULT)
            {

                if (thisModel == null)
                {
                    
                    // If some corners are visible but not all, a clear Quad turns semi-transparent
                    // pink. If all four are visible, a Quad that is not blue is cleared. If no
                    // corner is visible, the Quad is cleared.
                    if (corners[0].isOnVisible || corners[1].isOnVisible || corners[2].isOnVisible || corners[3].isOnVisible)
                    {
                        if (corners[0].isOnVisible && corners[1].isOnVisible && corners[2].isOnVisible && corners[3].isOnVisible)
                        {
                            if (quadColor != PictureColor.Blue)
                            {
                                transform.FindChild("Quad").gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color",new Color(1,1,1,0));
                                quadColor = PictureColor.NoColor;
                            }
                        }
                        else if (quadColor == PictureColor.NoColor)
                        {
                            transform.FindChild("Quad").gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(1, 1, 1, 0.5f));
                            transform.FindChild("Quad").gameObject.GetComponent<MeshRenderer>().material.SetTexture("_MainTex",Resources.Load("Pink") as Texture);
                            quadColor = PictureColor.Pink;
                        }
                    }
                    else
                    {

                        if (quadColor != PictureColor.NoColor)
                        {
                            transform.FindChild("Quad").gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(1, 1, 1, 0));
                            quadColor = PictureColor.NoColor;
                        }
                    }
                    // A load needs a detection flag and all four corners in view in the same
                    // frame.
                    if (someInScreen && corners[0].isOnVisible&& corners[1].isOnVisible && corners[2].isOnVisible && corners[3].isOnVisible)
                    {
                        
                        OnTrackingFound();
                        // Screens whose height/width ratio is above 0.6, such as 4:3 at 0.75, get
                        // the Quad shifted to -0.006 on X; a 16:9 screen at 0.5625 leaves it where
                        // it is.
                        if ((float)Screen.height / Screen.width >0.6f)
                        {
                           
                            transform.FindChild("Quad").gameObject.transform.localPosition = new Vector3(-0.006f, 0, 0);
                        }

                        if (quadColor != PictureColor.Blue)
                        {
                            transform.FindChild("Quad").gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(1, 1, 1, 0.5f));
                            transform.FindChild("Quad").gameObject.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("Blue") as Texture);
                            quadColor = PictureColor.Blue;
                        }
                    }
                    
                }
                else if(thisModel.transform.localScale==Vector3.one)
                {
                    
                        // Once the loaded model's local scale is one, the Quad is kept fully
                        // transparent.
                        transform.FindChild("Quad").gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(1, 1, 1, 0));
                        quadColor = PictureColor.NoColor;
                }
                

            }

        }
        #endregion // UNITY_MONOBEHAVIOUR_METHODS



        #region PUBLIC_METHODS

        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
           
            
            // Detected, tracked and extended-tracked all count as found; every other status counts
            // as lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                                    newStatus == TrackableBehaviour.Status.TRACKED ||
                                    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED
                )

            {

                //解锁了且有对象时，图片消失，解锁状态下点击已有枪械图片无效
                if (GameCollion.gc.islock && GameCollion.gc.nowModel != null)
                {
                    
                }
                else
                {
                    // Skipped while GameCollion reports a locked model is present, so a newly seen
                    // target does not trigger a load.
                    someInScreen = true;
                }

            }

            else
            {
                someInScreen = false;
                // An alpha of 0 makes the Quad invisible whatever its RGB values.
                transform.FindChild("Quad").gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(1, 0.2f,0.8f, 0));
                OnTrackingLost();
            }

                
                
        }
        #endregion // PUBLIC_METHODS



        #region PRIVATE_METHODS


        /// <summary>
        /// The bundle path uses Android's jar:file form into the APK's assets folder and takes its
        /// name from this GameObject, so a target object named X loads assets/X.assetbundle.
        /// </summary>
        private void OnTrackingFound()
        {
         
            //如果场景里有模型则删除
            if (GameCollion.gc.nowModel != null&&GameCollion.gc.islock==false)
            {
                // The previous model is destroyed only when it is not locked; a locked one stays
                // in the scene while the new model loads.
                Destroy(GameCollion.gc.nowModel);
            }

           //载入模型
            StartCoroutine(LoadMainGameObject("jar:file://" + Application.dataPath + "!/assets/" + this.gameObject.name + ".assetbundle"));

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        }


        private void OnTrackingLost()
        {
            //识别到枪械旋转摄像头去拍照
            GameObject.Find("ARCamera").transform.rotation = Quaternion.Euler(-90, 0, 0);
            
            // The direction is re-read here because the detached model is turned 180 degrees about
            // Z when the front camera is active.
            cameraDirection = CameraDevice.Instance.GetCameraDirection();
            //当前模型去跟随摄像头
            if (thisModel!=null)
            {
                // The model leaves the target: it is parented to ARCamera, placed 5 units along
                // its local Z, matched to the main camera's rotation, turned -145 degrees about Y
                // and scaled to 3.
                thisModel.transform.SetParent(GameObject.Find("ARCamera").transform);
                thisModel.transform.localPosition = new Vector3(0, 0, 5);
                thisModel.transform.rotation = Camera.main.transform.rotation;
                if (cameraDirection == CameraDevice.CameraDirection.CAMERA_FRONT)
                {
                    thisModel.transform.rotation = Camera.main.transform.rotation;
                    thisModel.transform.Rotate(new Vector3(0, 0, 180));
                }
                else
                {
                    thisModel.transform.rotation = Camera.main.transform.rotation;
                }
                thisModel.transform.Rotate(new Vector3(0, -145, 0));
                thisModel.transform.localScale = new Vector3(3, 3, 3);
            }
            
            //场景无模型
            thisModel = null;
            
           

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }
        IEnumerator LoadMainGameObject(string path)
        {
            
            // Cleared before the first yield, which StartCoroutine reaches synchronously, so
            // Update cannot start a second load while the download is running.
            someInScreen = false;
            
            bundle = new WWW(path);
           
            // Suspends until the WWW download finishes; the asset bundle is read only after this
            // point.
            yield return bundle;
            thisModel = (GameObject)Instantiate(bundle.assetBundle.mainAsset);
            thisModel.transform.parent = this.gameObject.transform.FindChild("TruePos");
            // Searched after the model is parented under TruePos, so capture components inside the
            // model are found as well. Each component gets the Quad as its projection plane before
            // Go arms it.
            CameraImageAccess[] imageComponents = GetComponentsInChildren<CameraImageAccess>();
            CameraImageAccess_Child[] childImageComponents = GetComponentsInChildren<CameraImageAccess_Child>();
            foreach (CameraImageAccess item in imageComponents)
            {

                item.mPlane = transform.FindChild("Quad").gameObject;
                item.Go();
            }
            foreach (CameraImageAccess_Child item in childImageComponents)
            {

                item.mPlane = transform.FindChild("Quad").gameObject;
                item.Go();
            }

            thisModel.transform.localPosition = Vector3.zero;
            thisModel.transform.localRotation = Quaternion.identity;
            thisModel.tag = "Model";
            thisModel.name = bundle.assetBundle.mainAsset.name;
            // Stored globally so that OnTrackingFound and OnTrackableStateChanged can check the
            // current model through GameCollion.gc.nowModel.
            GameCollion.gc.nowModel = thisModel;
            // Unload(false) frees the bundle's data but keeps the instantiated model in the scene.
            bundle.assetBundle.Unload(false);
            bundle.Dispose();
           
        }
        #endregion 

    }
}
