/*
 * Lets the user cycle a camera between three stands, each holding a model, and inspect the current
 * model by keyboard or touch. Left, Right and the A and D keys all change standIndex, then
 * recompute nowPlane, nowModel, pivot and targetRotation. Update eases the camera toward
 * targetRotation every frame. Input is acted on only once the camera's rotation has roughly
 * reached that target. Vertical drags and the W and S keys tilt all three planes together,
 * horizontal drags and Q and E spin the current model around the pivot, and a tap that begins and
 * ends on a Model-tagged collider plays its clips.
 */
using UnityEngine;

/// <summary>
/// “朝场景中的模型都旋转”的脚本
/// Script on “the models in the scene rotate”
/// </summary>
public class CamAround : MonoBehaviour
{
    /// <summary>
    /// Point the current model spins around: the plane's x and z with the model's own y, so the
    /// spin axis runs vertically through the plane's centre at the model's height.
    /// </summary>
    private Vector3 pivot;
    private Vector2 oldPosition;
    public GameObject[] threePlane;             //三个平面 Three planes
    private GameObject nowPlane;                //当前平面 Current plane
    private GameObject nowModel;                //当前模型 Current Model
    /// <summary>
    /// Index of the current stand in threePlane, cycled through 0, 1 and 2, so threePlane needs at
    /// least three entries.
    /// </summary>
    private int standIndex;
    private Quaternion targetRotation;
    /// <summary>
    /// Set when a touch begins over a Model-tagged collider, so the animation plays only if that
    /// touch also ends over one.
    /// </summary>
    private bool beginTagIsModel;               //物体是模型 The object is model
    /// <summary>
    /// 按钮点击音效 Button sound
    /// </summary>
    private AudioSource audioSource;
    private AudioClip otherButton;              

	// Use this for initialization
    /// <summary>
    /// 编辑一开始模型的朝向和位置 Edit the model's orientation and position at the start
    /// </summary>
	void Start () {
        // Needs an object named "Directional Light" with an AudioSource in the scene, because
        // every button handler plays its sound through audioSource.
        audioSource = GameObject.Find("Directional Light").GetComponent<AudioSource>();
        otherButton = Resources.Load("OtherButton")as AudioClip;

        // standIndex starts at 0, so the first stand is threePlane[0].
        nowPlane = threePlane[0];
        // Each plane's first child is taken as its model, so every plane must have at least one
        // child.
        nowModel = nowPlane.transform.GetChild(0).gameObject;
        
        pivot = new Vector3(nowPlane.transform.position.x, nowModel.transform.position.y, nowPlane.transform.position.z);
        targetRotation = Quaternion.LookRotation(threePlane[standIndex].transform.position - this.transform.position, Vector3.up);


	}
    /// <summary>
    /// 向左按钮 Left button
    /// </summary>
    public void Left()
    {
        audioSource.PlayOneShot(otherButton);
        // Steps forward with wraparound, from 2 back to 0; the A key in Update repeats this same
        // update, and the two must stay identical.
        if (standIndex != 2)
        {
            standIndex++;
        }
        else
        {
            standIndex = 0;
        }
        nowPlane = threePlane[standIndex];
        nowModel = nowPlane.transform.GetChild(0).gameObject;
        pivot = new Vector3(nowPlane.transform.position.x, nowModel.transform.position.y, nowPlane.transform.position.z);
        targetRotation = Quaternion.LookRotation(threePlane[standIndex].transform.position - this.transform.position, Vector3.up);
    }
    /// <summary>
    /// 向右按钮 Right button
    /// </summary>
    public void Right()
    {
        audioSource.PlayOneShot(otherButton);
        // Steps backward with wraparound, from 0 to 2, matching the D key in Update.
        if (standIndex != 0)
        {
            standIndex--;
        }
        else
        {
            standIndex = 2;
        }
        nowPlane = threePlane[standIndex];
        nowModel = nowPlane.transform.GetChild(0).gameObject;
        pivot = new Vector3(nowPlane.transform.position.x, nowModel.transform.position.y, nowPlane.transform.position.z);
        targetRotation = Quaternion.LookRotation(threePlane[standIndex].transform.position - this.transform.position, Vector3.up);
        
    }
    /// <summary>
    /// 返回按钮 Back button
    /// </summary>
    public void Back()
    {
        audioSource.PlayOneShot(otherButton);
        Application.LoadLevel(GameV.start_Scene);
    }

	// Update is called once per frame
	void Update () {
        // Covers a tenth of the remaining angle each frame, so after 10 frames about 0.9^10,
        // roughly 35 percent, of a turn is still left; each step shrinks as the camera nears the
        // target.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 0.1f);

        #region 键盘操作版 Control keyboard

        // Treats the turn as finished when the absolute x components of the two quaternions match
        // to two decimals as strings, e.g. 0.123 and 0.118 both give "0.12"; until then all
        // keyboard input is ignored.
        if (Mathf.Abs(transform.rotation.x).ToString("f2") == Mathf.Abs(targetRotation.x).ToString("f2"))
        {
            //按a向右旋转90度按钮  PressKey【a】rotate 90 degrees
            if (Input.GetKeyDown(KeyCode.A))
            {
                if (standIndex != 2)
                {
                    standIndex++;
                }
                else
                {
                    standIndex = 0;
                }
                nowPlane = threePlane[standIndex];
                nowModel = nowPlane.transform.GetChild(0).gameObject;
                pivot = new Vector3(nowPlane.transform.position.x, nowModel.transform.position.y, nowPlane.transform.position.z);
                targetRotation = Quaternion.LookRotation(threePlane[standIndex].transform.position - this.transform.position, Vector3.up);
            }
            //按d向左旋转90度 PressKey【d】rotate -90 degrees   
            if (Input.GetKeyDown(KeyCode.D))
            {
                if (standIndex != 0)
                {
                    standIndex--;
                }
                else
                {
                    standIndex = 2;
                }
                nowPlane = threePlane[standIndex];
                nowModel = nowPlane.transform.GetChild(0).gameObject;
                pivot = new Vector3(nowPlane.transform.position.x, nowModel.transform.position.y, nowPlane.transform.position.z);
                print(pivot);
                targetRotation = Quaternion.LookRotation(threePlane[standIndex].transform.position - this.transform.position, Vector3.up);
            }

            //按w向上看 PressKey【w】 looking up
            if (threePlane[0].transform.rotation.z >= -0.47f)
            {
                if (Input.GetKey(KeyCode.W))
                {
                    foreach (GameObject go in threePlane)
                    {
                        go.transform.Rotate(Vector3.right * 2);
                    }
                }
            }

            //按s向下看 PressKey【s】 looking down
            if (threePlane[0].transform.rotation.z <= 0)
            {
                if (Input.GetKey(KeyCode.S))
                {
                    foreach (GameObject go in threePlane)
                    {
                        go.transform.Rotate(Vector3.left * 2);
                    }
                }
            }

            //按q模型逆时针旋转  PressKey【q】 Model turns anticlockwise
            if (Input.GetKey(KeyCode.Q))
            {
                // Turns 4 degrees per frame about the plane's up axis through pivot, so the speed
                // depends on the frame rate; E uses -4 for the other direction.
                nowModel.transform.RotateAround(pivot, nowPlane.transform.up, 4);
            }
            //按e模型顺时针旋转 PressKey【e】 Model  rotates clockwise
            if (Input.GetKey(KeyCode.E))
            {
                nowModel.transform.RotateAround(pivot, nowPlane.transform.up, -4);
            }
        }
        #endregion

        #region 触摸屏操作的代码 Control touch panel

        // Same settle check as the keyboard block, and only the first touch is read.
        if (Mathf.Abs(transform.rotation.x).ToString("f2") == Mathf.Abs(targetRotation.x).ToString("f2") && Input.touchCount != 0)
        {
            Touch touch = Input.GetTouch(0);
            RaycastHit hit;
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                oldPosition = touch.position;
                beginTagIsModel = false;
                // The ray is built from Input.mousePosition rather than touch.position and reaches
                // 20000 units.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 20000) && hit.collider.tag == "Model")
                {
                    beginTagIsModel = true;
                }

            }
            //如果手指滑动触发 Touch slide trigger
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                //判断位置是否有改变，如果为水平方向   Judge whether the position has changed,if is the horizontal
                if (Mathf.Abs((Input.GetTouch(0).position.x - oldPosition.x) / (Input.GetTouch(0).position.y - oldPosition.y)) > 1)
                {
                    // A 30-pixel horizontal move spins the model 5 degrees.
                    nowModel.transform.RotateAround(pivot, nowPlane.transform.up, touch.deltaPosition.x / 6);
                }
                else
                {
                    if (threePlane[0].transform.rotation.z >= -0.47f && Input.GetTouch(0).position.y > oldPosition.y)
                    {
                        foreach (GameObject go in threePlane)
                        {
                            go.transform.Rotate(Vector3.right * 2, Space.Self);
                        }
                    }
                    if (threePlane[0].transform.rotation.z <= 0 && Input.GetTouch(0).position.y < oldPosition.y)
                    {
                        foreach (GameObject go in threePlane)
                        {
                            go.transform.Rotate(Vector3.left * 2, Space.Self);
                        }
                    }
                }
                // Storing the position on every Moved frame makes the next ratio compare
                // consecutive frames rather than the touch start.
                oldPosition = Input.GetTouch(0).position;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended && beginTagIsModel)
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 20000) && hit.collider.tag == "Model")
                {
                    // ST is cross-faded in at once over 0.5 seconds, and DE is queued to start
                    // after the other clips complete; a hit object without an Animation component
                    // leaves beginTagIsModel set until the next touch begins.
                    if (hit.collider.GetComponent<Animation>() != null)
                    {
                        //注意:如果ST和DE中的骨骼有重复的部分，就会出现动画融合(动画相交处会更加缓慢)
                        //blend ST和ST融合   blend ST and ST
                        hit.collider.GetComponent<Animation>().CrossFadeQueued("ST", 0.5f, QueueMode.PlayNow);
                        //DE和ST融合         blend DE and ST
                        hit.collider.GetComponent<Animation>().CrossFadeQueued("DE", 0.5f, QueueMode.CompleteOthers);
                        // Cleared here once the clips start, and again when the next touch begins.
                        beginTagIsModel = false;
                    }

                }
            }
        }
        #endregion

    }
    

}
