/*
 * Shows one clothing tile in the character room or the shop: the owned count, whether the item is
 * in CharacterRoomManager's current outfit, a price in the shop, and a preview. Color items show a
 * tinted bottle at once. Other items wait until the tile scrolls near the view, then load every
 * ChangeParts sprite and rebuild the item from Image copies. Clicking a loaded tile toggles the
 * item in the outfit, and PurchaseThisClothing buys one copy in the shop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class PossessionClothing : MonoBehaviour, IPointerClickHandler
{
    public InventoryManager IM;
    public Sprite[] colorBottleSprs;
    public Image imagePrefab;
    public Image thisImage;
    public Image dummyImage;
    public Image liquidImage;
    public Image priceBoxImage;
    public Text numberText;
    public Text priceText;
    public GameObject buyButtonObj;
    /// <summary>
    /// Stays an empty Clothing until SetThisClothing supplies the real one, which has to happen
    /// before the tile is enabled.
    /// </summary>
    Clothing thisClothing = new Clothing();
    int possessionNumber; 
    bool hasLoaded;
    Color32 activeColor = new Color32(255, 116, 138, 255);

    public void SetThisClothing(Clothing value)
    {
        thisClothing = value;
    }
    /// <summary>
    /// Runs every time the tile becomes active, but only until loading finishes. A tile hidden
    /// before its preview appeared therefore tries again when it is shown.
    /// </summary>
    private void OnEnable()
    {
        if(!hasLoaded)
        {
            SetPossessionClothing();
        }
    }

    public void SetPossessionClothing()
    {
        possessionNumber = DataManager.ins.GetClothingItemNumber(thisClothing.GetClothingID());
        // When the item is worn in CharacterRoom, the count shows one copy in use: 3 owned gives
        // "2/3". In Shop the full count shows and the buy button appears. In other scenes only the
        // tint changes.
        if(CharacterRoomManager.ins.GetIsClothingOnList(thisClothing.GetClothingID()))
        {
            if(SceneManager.GetActiveScene().name == "CharacterRoom")
            {
                numberText.text = (possessionNumber - 1) + "/" + possessionNumber;
            }
            else if(SceneManager.GetActiveScene().name == "Shop")
            {
                numberText.text = possessionNumber + "/" + possessionNumber;
                buyButtonObj.SetActive(true);
            }
            thisImage.color = activeColor;
        }
        else
        {
            numberText.text = possessionNumber + "/" + possessionNumber;
            buyButtonObj.SetActive(false);
            thisImage.color = Color.white;
        }

        if(SceneManager.GetActiveScene().name == "Shop")
        {
            ShowPrice();
        }

        // Coroutines cannot start on an inactive object, so loading is attempted only when the
        // tile is in the active hierarchy; otherwise OnEnable tries again later.
        if(gameObject.activeInHierarchy)
        {
            if(thisClothing.GetSort() < CLOTHING.Body)
            {
                LoadColorInfo();
            }
            else if(!hasLoaded)
            {
                StartCoroutine(LoadSourceSprite());
            }
        }
    }

    /// <summary>
    /// The price box is only ever switched on, and only for purchasable items.
    /// </summary>
    void ShowPrice()
    {
        if(thisClothing.GetIsAbleToPurchase())
        {
            priceBoxImage.gameObject.SetActive(true);
            priceText.text = thisClothing.GetPrice().ToString();
        }
    }

    private void LoadColorInfo()
    {
        liquidImage.color = thisClothing.GetColor();
        // The bottle sprite is chosen by the sort's integer value, as in ColorItemImageMaker.
        dummyImage.sprite = colorBottleSprs[(int)thisClothing.GetSort()];
        hasLoaded = true;
    }

    /// <summary>
    /// Tiles are 250 units apart along x. For example, sibling 4 needs -XPos + 1000 &gt; 1500, so
    /// it loads once the content has scrolled left past x = -500. The sprites are then loaded one
    /// after another.
    /// </summary>
    IEnumerator LoadSourceSprite()
    {
        float XPos = 0;

        while(true)
        {
            yield return null;

            XPos = transform.parent.GetComponent<RectTransform>().anchoredPosition.x;
            int index = transform.GetSiblingIndex();
            
            if(-XPos + 1000 > 500 + (index * 250))
            {
                break;
            }
        }
        
        for (int i = 0; i < thisClothing.GetChangePartsList().Count; i++)
        {
            yield return SourceManager.ins.LoadSourceSprite(thisClothing.GetChangePartsList()[i].GetTargetFileName());
        }

        // The first ChangeParts becomes the main image, and its relative position is scaled into
        // UI units.
        ChangeParts targetChangeParts = thisClothing.GetChangePartsList()[0];

        Image targetPartsImage = Instantiate(imagePrefab, dummyImage.transform);
        targetPartsImage.sprite = SourceManager.ins.GetSourceSprite(targetChangeParts.GetTargetFileName());
        targetPartsImage.SetNativeSize();

        // Eye and Mouth use 33 units per position unit at 75% size; every other sort uses 100.
        if(thisClothing.GetSort() == CLOTHING.Eye || thisClothing.GetSort() == CLOTHING.Mouth)
        {
            targetPartsImage.GetComponent<RectTransform>().anchoredPosition = targetChangeParts.GetRelativePosi() * 33;
            targetPartsImage.GetComponent<RectTransform>().localScale = new Vector2(0.75f, 0.75f);
        }
        else
        {
            targetPartsImage.GetComponent<RectTransform>().anchoredPosition = targetChangeParts.GetRelativePosi() * 100;
        }

        // The remaining parts skip the one file named below and are placed under dummyImage's
        // first child, with positions scaled by 100.
        for (int i = 1; i < thisClothing.GetChangePartsList().Count; i++)
        {
            ChangeParts subPartsCP = thisClothing.GetChangePartsList()[i];
            if(subPartsCP.GetTargetFileName() == "31/commonarm.png")
            {
                continue;
            }

            Image subPartsImage = Instantiate(imagePrefab, dummyImage.transform.GetChild(0));
            subPartsImage.sprite = SourceManager.ins.GetSourceSprite(subPartsCP.GetTargetFileName());
            subPartsImage.GetComponent<RectTransform>().anchoredPosition = subPartsCP.GetRelativePosi() * 100;
            subPartsImage.SetNativeSize();
        }

        hasLoaded = true;
    }
    
    /// <summary>
    /// Ignored until the preview has loaded. Otherwise it removes the item if it is in the outfit
    /// or adds it if not. Every tile in IM is then refreshed, and the outfit label shows this
    /// item's name.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if(hasLoaded)
        {
            // 캐릭터 룸
            if(CharacterRoomManager.ins.GetIsClothingOnList(thisClothing.GetClothingID()))
            {
                CharacterRoomManager.ins.DeleteTargetClothing(thisClothing);
                IM.ChoosePossesionClothing();
            }
            else
            {
                CharacterRoomManager.ins.DoAddClothing(thisClothing);   
                IM.ChoosePossesionClothing();             
            }

            CharacterRoomManager.ins.clothingNameText.text = thisClothing.GetClothingName();
        }
    }

    /// <summary>
    /// Buys a single copy through PurchaseManager, only in Shop and only when the item is
    /// purchasable, then redraws this tile's count and price.
    /// </summary>
    public void PurchaseThisClothing()
    {
        if(SceneManager.GetActiveScene().name == "Shop" && thisClothing.GetIsAbleToPurchase())
        {
            PurchaseManager.ins.BuyClothingItem(thisClothing.GetClothingID(), 1);
            SetPossessionClothing();
        }
    }
}
