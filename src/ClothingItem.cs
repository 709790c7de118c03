/*
 * Inventory tile for one clothing item, shared by the Shop, CharacterRoom and Recycle scenes. The
 * scene name from GameController decides the tile's highlight, its price and count labels, and
 * what a click does. A colour item gets a flat colour swatch at once. Any other item waits until
 * the scroll position brings it near view, then builds a CharacterImageMaker preview, and clicks
 * are ignored until one of these is built. In the Shop, an item paired with a hair-back piece from
 * SourceManager adds that piece's price and image and is worn, removed and bought with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClothingItem : MonoBehaviour, IPointerClickHandler
{

    public Sprite colorItemSpr;
    public Sprite colorItemNumSpr;
    public Sprite colorItemPriceSpr;

    public Sprite[] raritySprs;

    /// <summary>
    /// Provides the image-maker prefabs and refreshes the inventory after a click.
    /// </summary>
    public InventoryManager IM;

    public Image thisImage;
    public Image numberImg;
    public Image priceImg;
    public Image rarityImg;
    public Text numberText;
    public Text priceText;

    public Transform imageMaskTrans;
    public GameObject buyButtonObj;

    private Clothing thisClothing = new Clothing();
    /// <summary>
    /// Tint for a tile whose item is worn in the character room or queued for recycling.
    /// </summary>
    private Color32 activeColor = new Color32(255, 116, 138, 255);
    private Vector3 scaleVector = new Vector3(1, 1, 1);

    /// <summary>
    /// Set once the tile's image is built. It stops OnEnable and LoadItem from building a second
    /// image, and gates clicks.
    /// </summary>
    private bool hasLoaded = false;

    public void SetThisClothing(int idValue)
    {
        // Only replaces the data. SetClothingItem must run afterwards for the tile to reflect it,
        // and OnEnable skips that once hasLoaded is set.
        thisClothing = SourceManager.ins.GetClothing(idValue);
    }

    private void OnEnable()
    {
        // Builds on first enable only; re-enabling a tile later does not refresh it.
        if (!hasLoaded)
        {
            SetClothingItem();
        }
    }

    public void SetClothingItem()
    {
        SetState();
        // Sorts before BackgroundEffect are treated as colour items and get the flat colour layout
        // rather than a rendered character image.
        if (thisClothing.GetSort() < CLOTHING.BackgroundEffect)
        {
            LoadColorItem();
        }
        else
        {
            StartCoroutine(LoadItem());
        }
    }

    public void SetState()
    {

        // Outside Recycle, the highlight follows whether the item is worn in CharacterRoomManager,
        // and in the Shop the buy button is shown only for worn items. In Recycle, the highlight
        // shows whether at least one copy is queued.
        if (GameController.ins.GetActiveScene() != "Recycle")
        {
            if (CharacterRoomManager.ins.GetIsClothingOnList(thisClothing.GetClothingID()))
            {
                thisImage.color = activeColor;
                if (GameController.ins.GetActiveScene() == "Shop")
                {
                    buyButtonObj.SetActive(true);
                }
            }
            else
            {
                thisImage.color = Color.white;
                if (GameController.ins.GetActiveScene() == "Shop")
                {
                    buyButtonObj.SetActive(false);
                }
            }
        }
        else if (GameController.ins.GetActiveScene() == "Recycle")
        {
            if (RecycleManager.ins.GetTargetRecyclingClothingNumber(thisClothing.GetClothingID()) < 1)
            {
                thisImage.color = Color.white;
            }
            else
            {
                thisImage.color = activeColor;
            }
        }

        ShowPrice();
        ShowNumber();
    }

    private void ShowPrice()
    {
        if (GameController.ins.GetActiveScene() == "Shop")
        {
            int tempPrice = thisClothing.GetPrice();
            // The paired hair-back piece is sold together with this item, so its price is
            // included. For example, 300 plus a 100 hair back shows 400.
            if (SourceManager.ins.GetHairBack(thisClothing.GetClothingID()) != null)
            {
                tempPrice += SourceManager.ins.GetHairBack(thisClothing.GetClothingID()).GetPrice();
            }
            priceText.text = tempPrice.ToString();
            priceImg.gameObject.SetActive(true);
            rarityImg.gameObject.SetActive(false);
        }
    }

    private void ShowNumber()
    {
        if (GameController.ins.GetActiveScene() == "CharacterRoom")
        {
            // Shows free copies out of owned copies, with a worn copy counted as used. For
            // example, owning 3 and wearing one shows "2/3".
            int tempInt = DataManager.ins.GetClothingItemNumber(thisClothing.GetClothingID());
            if (CharacterRoomManager.ins.GetIsClothingOnList(thisClothing.GetClothingID()))
            {
                tempInt--;
            }
            else
            {

            }
            numberText.text = tempInt.ToString() + "/" + DataManager.ins.GetClothingItemNumber(thisClothing.GetClothingID()).ToString();
            numberImg.gameObject.SetActive(true);
            rarityImg.gameObject.SetActive(true);
            // The rarity sprite array is indexed by the rating value, so it needs one sprite per
            // rating.
            rarityImg.sprite = raritySprs[(int)thisClothing.GetRating()];
        }
        else if (GameController.ins.GetActiveScene() == "Recycle")
        {
            // Shows queued copies out of owned copies minus one, so one copy is always kept back.
            // For example, owning 3 with 1 queued shows "1/2".
            numberText.text = RecycleManager.ins.GetTargetRecyclingClothingNumber(thisClothing.GetClothingID()).ToString() + "/" + (DataManager.ins.GetClothingItemNumber(thisClothing.GetClothingID()) - 1).ToString();
            numberImg.gameObject.SetActive(true);
            rarityImg.gameObject.SetActive(true);
            rarityImg.sprite = raritySprs[(int)thisClothing.GetRating()];

        }
    }

    private void LoadColorItem()
    {
        thisImage.sprite = colorItemSpr;
        numberImg.sprite = colorItemNumSpr;
        numberImg.SetNativeSize();
        // Colour tiles use a different frame, so the number, price and rarity images are
        // repositioned for it.
        numberImg.GetComponent<RectTransform>().anchoredPosition = Vector2.up * -77;
        priceImg.sprite = colorItemPriceSpr;
        priceImg.SetNativeSize();
        priceImg.GetComponent<RectTransform>().anchoredPosition = Vector2.up * 75;
        rarityImg.GetComponent<RectTransform>().anchoredPosition = Vector2.up * 85 + Vector2.left * 74;
        ColorItemImageMaker tempCIIM = Instantiate(IM.CIIMPrefab, imageMaskTrans);
        tempCIIM.SetThisColorImage(thisClothing.GetClothingID());
        buyButtonObj.GetComponent<RectTransform>().localScale = (Vector2.up + Vector2.right) * 0.75f;

        // Colour tiles load at once and never wait on the scroll position.
        hasLoaded = true;
    }

    private IEnumerator LoadItem()
    {
        while (true)
        {
            // Checks once per physics step until the tile is near the visible area of its scrolled
            // parent.
            yield return new WaitForFixedUpdate();
            float contentTempPos = transform.parent.GetComponent<RectTransform>().anchoredPosition.x;
            int itemIndex = transform.GetSiblingIndex();
            // The item's slot starts at 500 + 250 × index and is loaded once it is under 1000 past
            // the scroll offset. At offset 0, index 0 (500) and index 1 (750) load, but index 2
            // (1000) waits until the content has scrolled left past 0.
            if (-contentTempPos + 1000 > 500 + itemIndex * 250)
            {
                break;
            }
        }
        // Checked again after the wait, so a second coroutine started by another SetClothingItem
        // call does not build a second image.
        if (!hasLoaded)
        {
            CharacterImageMaker tempCIM = Instantiate(IM.CIMPrefab, imageMaskTrans);
            tempCIM.GetComponent<RectTransform>().localScale = GetScaleVector(thisClothing.GetSort());
            tempCIM.GetComponent<RectTransform>().anchoredPosition = GetAnchoredPosition(thisClothing.GetSort());
            // The preview draws a base body first and then the item. The paired hair back is added
            // only in the Shop, matching the price shown there.
            List<int> tempList = new List<int>(new int[] { GetBackBody(thisClothing.GetSort()), thisClothing.GetClothingID() });
            if (GameController.ins.GetActiveScene() == "Shop" && SourceManager.ins.GetHairBack(thisClothing.GetClothingID()) != null)
            {
                tempList.Add(SourceManager.ins.GetHairBack(thisClothing.GetClothingID()).GetClothingID());
            }
            tempCIM.SetClothingIDList(tempList);
            tempCIM.ForceLoadingAllSprites();

            hasLoaded = true;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks on a tile whose image is not yet built do nothing.
        if (hasLoaded)
        {
            if (GameController.ins.GetActiveScene() != "Recycle")
            {
                // A click toggles the item: if it is worn it is taken off, otherwise it is put on.
                // In the Shop the paired hair back follows the same change.
                if (CharacterRoomManager.ins.GetIsClothingOnList(thisClothing.GetClothingID()))
                {
                    CharacterRoomManager.ins.DeleteTargetClothing(thisClothing);
                    if (GameController.ins.GetActiveScene() == "Shop" && SourceManager.ins.GetHairBack(thisClothing.GetClothingID()) != null)
                    {
                        CharacterRoomManager.ins.DeleteTargetClothing(SourceManager.ins.GetHairBack(thisClothing.GetClothingID()));
                    }
                    IM.ChoosePossesionClothing();
                }
                else
                {
                    CharacterRoomManager.ins.DoAddClothing(thisClothing);
                    if (GameController.ins.GetActiveScene() == "Shop" && SourceManager.ins.GetHairBack(thisClothing.GetClothingID()) != null)
                    {
                        CharacterRoomManager.ins.DoAddClothing(SourceManager.ins.GetHairBack(thisClothing.GetClothingID()));
                    }
                    IM.ChoosePossesionClothing();
                }
                // Shows this item's name even when the click took it off.
                CharacterRoomManager.ins.clothingNameText.text = thisClothing.GetClothingName();
            }
            else if (GameController.ins.GetActiveScene() == "Recycle")
            {
                SubmitThisClothingToRecycle();
                IM.ChoosePossesionClothing();
            }
        }
    }

    private void SubmitThisClothingToRecycle()
    {
        // Each click queues one more copy until owned minus one are queued; the next click clears
        // the queue. For example, owning 3: clicks queue 1, then 2, then reset to 0.
        if (RecycleManager.ins.GetTargetRecyclingClothingNumber(thisClothing.GetClothingID()) < (DataManager.ins.GetClothingItemNumber(thisClothing.GetClothingID()) - 1))
        {
            RecycleManager.ins.AddRecyclingClothingID(thisClothing.GetClothingID(), 1);
        }
        else
        {
            SubtractThisClothingToRecycle();
        }
    }

    private void SubtractThisClothingToRecycle()
    {
        RecycleManager.ins.RemoveAllTargetRecyclingClothingID(thisClothing.GetClothingID());
    }

    public void PurchaseThisClothing()
    {
        if (GameController.ins.GetActiveScene() == "Shop" && thisClothing.GetIsAbleToPurchase())
        {
            // Parallel lists of IDs and quantities, one copy each, with the paired hair back added
            // when it exists.
            List<int> tempIDList = new List<int>(new int[] { thisClothing.GetClothingID() });
            List<int> tempNumberList = new List<int>(new int[] { 1 });
            if (SourceManager.ins.GetHairBack(thisClothing.GetClothingID()) != null)
            {
                tempIDList.Add(SourceManager.ins.GetHairBack(thisClothing.GetClothingID()).GetClothingID());
                tempNumberList.Add(1);
            }

            // The purchase itself is left to the popup, which receives this tile as well.
            PopupManager.ins.ShowPopup(POPUP.PurchaseQuestion, true, tempIDList, tempNumberList, this);
        }
        else
        {

        }
    }

    private Vector3 GetScaleVector(CLOTHING value)
    {
        // The ranges follow the CLOTHING declaration order, so reordering that enum shifts every
        // tile's framing.
        if (value >= CLOTHING.HairBack && value <= CLOTHING.HairSuperFront)
        {
            return scaleVector * 0.4f;
        }
        else if (value >= CLOTHING.FaceLook && value <= CLOTHING.FaceDeco)
        {
            return scaleVector * 0.7f;
        }
        else if (value >= CLOTHING.TopInner && value <= CLOTHING.Outer)
        {
            return scaleVector * 0.6f;
        }
        else if (value >= CLOTHING.Socks && value <= CLOTHING.Skirt)
        {
            if (value == CLOTHING.PantsTight || value == CLOTHING.PantsWide || value == CLOTHING.Skirt)
            {
                return scaleVector * 0.6f;
            }
            else
            {
                return scaleVector;
            }
        }
        else
        {
            return scaleVector * 0.6f;
        }
    }

    /// <summary>
    /// Vertical offset of the preview inside the tile for each sort range. The Vector2 result is
    /// widened to a Vector3 with z = 0.
    /// </summary>
    private Vector3 GetAnchoredPosition(CLOTHING value)
    {
        if (value >= CLOTHING.HairBack && value <= CLOTHING.HairSuperFront)
        {
            return -70 * Vector2.up;
        }
        else if (value >= CLOTHING.FaceLook && value <= CLOTHING.FaceDeco)
        {
            if (value == CLOTHING.Mouth)
            {
                return -100 * Vector2.up;
            }
            else
            {
                return -125 * Vector2.up;
            }
        }
        else if (value >= CLOTHING.TopInner && value <= CLOTHING.Outer)
        {
            return 90 * Vector2.up;
        }
        else if (value >= CLOTHING.Socks && value <= CLOTHING.Skirt)
        {
            if (value == CLOTHING.PantsTight || value == CLOTHING.PantsWide || value == CLOTHING.Skirt)
            {
                return 90 * Vector2.up;
            }
            else
            {
                return 320 * Vector2.up;
            }
        }
        else
        {
            return Vector2.zero;
        }
    }

    private int GetBackBody(CLOTHING value)
    {
        // Mouth, EyeBrow and FaceEffect previews use a different base-body ID from all other
        // sorts.
        if (value == CLOTHING.Mouth || value == CLOTHING.EyeBrow || value == CLOTHING.FaceEffect)
        {
            return 150000;
        }
        else
        {
            return 150001;
        }
    }

}
