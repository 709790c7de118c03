/*
 * Forwards each click on this object to PlayManager.DoSubmitCoin with the configured coin or note
 * sort.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameHellStore
{
    public class WonButton : MonoBehaviour, IPointerClickHandler
    {
        public PlayManager PM;
        public COINSORT sort;

        public void OnPointerClick(PointerEventData eventData)
        {
            PM.DoSubmitCoin(sort);
        }
    }
}
