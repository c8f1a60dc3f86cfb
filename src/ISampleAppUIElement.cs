using UnityEngine;

/// <summary>
/// This is the base for all UI elements in this sample
/// application.  It implements methods both for drawing UI 
/// elements and adjusting for screen resolution changes.  It 
/// also attempts to check the screen's resolution and
/// pick the best font for the size of the screen being used.
/// </summary>
public abstract class ISampleAppUIElement
{
    #region PROTECTED_CONSTRUCTOR

    //This class is not instantiable
    protected ISampleAppUIElement() { }

    #endregion //PROTECTED_CONSTRUCTOR

    /// <summary>
    /// Checks the screen's resolution and dpi and 
    /// returns the best font to use in the UI.
    /// Falls back to the default font.
    /// </summary>
    public Font font
    {
        // The font is loaded from Resources on every read. "as Font" gives null if the asset is
        // missing.
        get
        {
            // Screen.dpi is 0 when it cannot be determined, so such devices reach the resolution
            // test.
            if (Screen.dpi > 260)
            {
                return Resources.Load("SourceSansPro-Regular_big_xhdpi") as Font;
            }     
            else if (Screen.height == 1848 && Screen.width == 1200)
            {
                return Resources.Load("SourceSansPro-Regular_big_xhdpi") as Font;
            }
            else
            {
                return Resources.Load("SourceSansPro-Regular") as Font;
            }
        }
    }

    /// <summary>
    /// Height of this element.
    /// </summary>
    public virtual float Height
    {
        // The base reports 0 and ignores sets. Subclasses override these to report their size.
        get
        {
            return 0;
        }
        set
        {
        }
    }

    /// <summary>
    /// Width of this element.
    /// </summary>
    public virtual float Width
    {
        get
        {
            return 0;
        }
        set
        {
        }
    }

    /// <summary>
    /// Methods for drawing.
    /// </summary>
    public virtual void Draw()
    {
    }
}
