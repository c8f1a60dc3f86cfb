using UnityEngine;
using Vuforia;

public class SampleAppUIBox : ISampleAppUIElement
{
    #region PRIVATE_MEMBERS

    private Rect mRect;
    private GUIStyle mStyle;

    #endregion  //PRIVATE_MEMBERS

    #region PUBLIC_CONSTRUCTOR

    /// <summary>
    /// constructor for a SampleAppUIBox.
    /// </summary>
    public SampleAppUIBox()
    {
        // The size is captured once at construction. Later resolution changes are not picked up.
        mRect = new Rect(0, 0, Screen.width, Screen.height);
        mStyle = new GUIStyle();
        mStyle.normal.background = Resources.Load("UIStyles/main_background") as Texture2D;
    }

    #endregion //PUBLIC_CONSTRUCTOR

    #region PUBLIC_METHODS

    /// <summary>
    /// Draws this UI element
    /// </summary>
    public override void Draw()
    {
        // Draws a Texture that will be the background for the app.
        GUI.Box(mRect, string.Empty, mStyle);

        // Accept taps outside comboboxes
        // http://forum.unity.com/threads/gui-combobox.76811/
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
        {
            // Set on any primary-button press or release while the box draws, including presses
            // outside other controls.
            InputController.GUIInput = true;
        }
    }

    #endregion //PUBLIC_METHODS
}
