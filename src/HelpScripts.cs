/*
 * Pages through the help images with left and right buttons, keeping exactly one indicator object
 * active for the current page, and plays a click sound on each press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Cycles through the help pages with wrap-around. dianSprites must be the same length as
/// helpSprites, because page indexes both.
/// </summary>
public class HelpScripts : MonoBehaviour {

    public Sprite[] helpSprites;
    public GameObject[] dianSprites;
    public Image image;
    private AudioSource audioSource;
    private AudioClip otherButton;
    /// <summary>
    /// Starts at 0; the component never sets the first image or indicator itself, so the scene must
    /// already show page 0.
    /// </summary>
    int page = 0;
    void Start()
    {
        // GameObject.Find is case-sensitive, so "Directional Light" must match the help scene's
        // object name exactly.
        audioSource = GameObject.Find("Directional Light").GetComponent<AudioSource>();
        otherButton = (AudioClip)Resources.Load("OtherButton");
    }

    public void leftButton()
    {
        audioSource.PlayOneShot(otherButton);
        // Going left from page 0 wraps to the last page; with 4 pages, page becomes 3.
        if (page == 0)
        {
            image.sprite = helpSprites[helpSprites.Length - 1];
            foreach (GameObject item in dianSprites)
            {
                item.SetActive(false);
            }
            dianSprites[dianSprites.Length - 1].SetActive(true);
            page = helpSprites.Length - 1;
            return;
        }
        page -= 1;
        image.sprite = helpSprites[page];
        foreach (GameObject item in dianSprites)
        {
            item.SetActive(false);
        }
        dianSprites[page].SetActive(true);
    }

    public void RightButton()
    {
        audioSource.PlayOneShot(otherButton);
        // Going right from the last page wraps back to page 0.
        if (page == (helpSprites.Length - 1))
        {
            image.sprite = helpSprites[0];
            foreach (GameObject item in dianSprites)
            {
                item.SetActive(false);
            }
            dianSprites[0].SetActive(true);
            page = 0;
            return;
        }
        page += 1;
        image.sprite = helpSprites[page];
        foreach (GameObject item in dianSprites)
        {
            item.SetActive(false);
        }
        dianSprites[page].SetActive(true);

    }


    public void Back()
    {
        audioSource.PlayOneShot(otherButton);
        Application.LoadLevel(GameV.start_Scene);
    }
}
