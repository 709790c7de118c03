/*
 * On click, unpauses through GameController first, then loads the title scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class BackToTitleButton : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        GameController.ins.UnPauseGame();
        SceneManager.LoadScene("Title");
    }
}
