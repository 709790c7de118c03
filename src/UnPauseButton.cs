/*
 * Resumes the game and destroys this button's parent, which removes the button with it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UnPauseButton : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        GameController.ins.UnPauseGame();

        Destroy(transform.parent.gameObject);
    }
}
