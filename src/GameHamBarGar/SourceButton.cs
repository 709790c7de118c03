/*
 * Click handler that adds its configured SOURCESORT piece to the player's burger through the
 * PlayManager in PM, not the static instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameHamBarGar
{
    public class SourceButton : MonoBehaviour, IPointerClickHandler
    {
        public PlayManager PM;
        public SOURCESORT sort;

        public void OnPointerClick(PointerEventData eventData)
        {
            PM.DoAddBurgerSource(sort);
        }
    }
}
