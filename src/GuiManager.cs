/*
 * Each ToggleBuyMode call flips the bottom bar and the black screen, undoing the previous call.
 */
using UnityEngine;

public class GuiManager : MonoBehaviour {

    public GameObject bottomBar;
    public GameObject blackScreen;

    public void ToggleBuyMode()
    {
        bottomBar.SetActive(!bottomBar.activeSelf);
        blackScreen.SetActive(!blackScreen.activeSelf);
    }
}
