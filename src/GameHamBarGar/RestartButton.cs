/*
 * Click handler that starts a new stage through PlayManager.StartStage, then deactivates its
 * parent object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameHamBarGar
{
    public class RestartButton : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            PlayManager.ins.StartStage();
            transform.parent.gameObject.SetActive(false);
        }
    }
}
