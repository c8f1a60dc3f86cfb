/*
 * Records whether any camera, the editor scene view included, is rendering this object; Unity
 * sends these messages only to objects with a Renderer.
 */
using UnityEngine;

public class InScreen : MonoBehaviour {

    public bool isOnVisible = false;


    void OnBecameVisible()
    {
        isOnVisible = true;
    }

    void OnBecameInvisible()
    {
        isOnVisible = false;
    }

}
