/*
 * Clicking this element asks GameController to load the scene named "Recycle".
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LoadRecycleSceneBrn : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        GameController.ins.LoadTargetScene("Recycle");
    }
}
