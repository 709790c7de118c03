/*
 * Keeps the screen awake and opens the Play scene on a click on this object; QuitGame exits the
 * app.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class TitleManager : MonoBehaviour, IPointerClickHandler
{
    private void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        LoadPlayScene();
    }

    public void LoadPlayScene()
    {
        // The scene is found by name, so it must be in the build's scene list.
        SceneManager.LoadScene("Play");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
