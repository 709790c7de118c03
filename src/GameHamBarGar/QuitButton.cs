/*
 * Click handler that returns to the Home scene through PlayManager.LoadHomeScene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameHamBarGar
{
    public class QuitButton : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            PlayManager.ins.LoadHomeScene();
        }
    }
}
