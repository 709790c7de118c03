/*
 * Loads a gacha entry's artwork when the button starts, and opens that gacha's purchase panel when
 * the button is clicked. Start runs SetGachaButton as a coroutine, which caches the entry taken
 * from SourceManager. OnPointerClick later passes that cached entry to GachaManager, so a click
 * depends on the load having run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class BuyGachaButton : MonoBehaviour, IPointerClickHandler
{
    public GachaManager GM;
    public int gachaIndex;
    public Image thisImage;
    public Sprite buyingGachaPopupSpr;
    Gacha thisGacha;

    void Start()
    {
        StartCoroutine(SetGachaButton());
    }

    public IEnumerator SetGachaButton()
    {
        thisGacha = SourceManager.ins.GetGacha(gachaIndex);

        // Entries with index 3 or below keep the sprites already assigned on the object. Higher
        // entries fetch both images by file name, and each load finishes before its sprite is
        // read.
        if(thisGacha.index > 3)
        {
            yield return SourceManager.ins.LoadSourceSprite(thisGacha.gachaImageFileName);
            thisImage.sprite = SourceManager.ins.GetSourceSprite(thisGacha.gachaImageFileName);
            yield return SourceManager.ins.LoadSourceSprite(thisGacha.buyingGachaPopupFileName);
            buyingGachaPopupSpr = SourceManager.ins.GetSourceSprite(thisGacha.buyingGachaPopupFileName);
        }

        // Both paths reach this line, so GachaManager gets one count per button whichever images
        // were loaded.
        GM.AddLoadCount();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GM.ShowPurchaseGachaPanel(thisGacha);
    }
}
