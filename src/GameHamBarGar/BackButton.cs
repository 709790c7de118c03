/*
 * Closes the pause popup it sits in, on a click or on Escape, by clearing UI_Popup's pause flag
 * and deactivating its parent object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameHamBarGar
{
    public class BackButton : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            UnPauseGame();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                UnPauseGame();
            }
        }

        public void UnPauseGame()
        {
            UI_Popup.ins.UnPauseGame();
            transform.parent.gameObject.SetActive(false);
        }
    }
}
