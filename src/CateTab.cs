/*
 * Marks one category tab as chosen or not by swapping its sprite and showing or hiding its detail
 * group; a click on an unchosen tab reports its index to InventoryManager.ChooseCateTab.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CateTab : MonoBehaviour, IPointerClickHandler
{
    public InventoryManager IM;

    public int index;

    public Sprite chosenSpr;
    public Sprite unchosenSpr;

    public Image thisImage;

    public GameObject detailCateGroupObj;

    private bool isChosen;

    public DetailCateTab firstDetailCateTab;

    public void SetIsChosen(bool value)
    {
        if (value)
        {
            isChosen = true;
            thisImage.sprite = chosenSpr;
            detailCateGroupObj.SetActive(true);
        }
        else
        {
            isChosen = false;
            thisImage.sprite = unchosenSpr;
            detailCateGroupObj.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click on the tab already chosen does nothing, so the choice is not run again.
        if (!isChosen)
        {
            IM.ChooseCateTab(index);
        }
    }
}
