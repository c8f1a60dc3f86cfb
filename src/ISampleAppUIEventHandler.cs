using System;
using UnityEngine;
using Vuforia;

/// <summary>
/// This ISampleAppUIEventHandler
/// interface exposes MonoBehaviour methods:
/// Bind()
/// UnBind()
/// UpdateView()
/// 
/// as well as the following events to which objects can
/// subscribe.
/// </summary>
public abstract class ISampleAppUIEventHandler : MonoBehaviour
{
    #region PUBLIC_MEMBER_VARIABLES

    /// <summary>
    /// Event triggered from a UI button and
    /// signals that the screen is to be closed
    /// </summary>
    public abstract event Action CloseView;

    /// <summary>
    /// Event triggered from a UI button and signals
    /// that the application is switching to an
    /// About page that describes what the application does.
    /// </summary>
    public abstract event Action GoToAboutPage;

    #endregion //PUBLIC_MEMBER_VARIABLES

    #region PUBLIC_METHODS

    /// <summary>
    /// Binds this object to the Mono Framework, called
    /// every time the object is instantiated.
    /// </summary>
    public abstract void Bind();

    /// <summary>
    /// Detach this object from the Mono Framework, called
    /// every time the object is destroyed.
    /// </summary>
    public abstract void UnBind();

    /// <summary>
    /// Update Handler called when updating the view
    /// </summary>
    /// <param name="tf">True if the camera mode is EXTENDED_TRACKING</param>
    public abstract void UpdateView(bool tf);

    /// <summary>
    /// Triggers an autofocus event.
    /// </summary>
    public abstract void TriggerAutoFocus();

    #endregion //PUBLIC_METHODS
}
