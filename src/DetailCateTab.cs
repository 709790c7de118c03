/*
 * Category tab that, when clicked, asks InventoryManager to show its target box and switches its
 * sprite to show whether it is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DetailCateTab : MonoBehaviour, IPointerClickHandler
{
    public InventoryManager IM;
    public Transform targetBoxTrans;
    public Image thisImg;
    public Sprite activeSpr, unactiveSpr;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Passes itself so InventoryManager can update the tab's active look.
        IM.ChooseBox(targetBoxTrans, this);
    }

    public void SetActiveDetailCateTab(bool value)
    {
        if (value)
        {
            thisImg.sprite = activeSpr;
        }
        else
        {
            thisImg.sprite = unactiveSpr;
        }
    }
}
