/*
 * Click handler that asks GameController to load the scene named "Home".
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameHamBarGar
{
    public class LoadHomeSceneButton : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            GameController.ins.LoadTargetScene("Home");
        }
    }
}
