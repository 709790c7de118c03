/*
 * Builds one tile in the recycle list for a clothing item: rarity frame, name and a rendered
 * preview. Color items get a ColorItemImageMaker; every other sort gets a CharacterImageMaker,
 * whose sprites load only once the tile scrolls near the view. RecycleManager creates the tiles
 * and is called back to remove one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class RecycleItemBox : MonoBehaviour {
    int thisClothingID;

    public CharacterImageMaker CIMPrefab;
    public ColorItemImageMaker CIIMPrefab;
    CharacterImageMaker CIMins;
    ColorItemImageMaker CIIMins;

    public Transform maskTrans;
    public Text nameText;
    public Image thisImage;
    public Image rarityImage;
    public Sprite[] raritySprs;

    /// <summary>
    /// Base scale; GetScaleVector multiplies it per sort and SetRecycleItemBox scales it by 1.5
    /// again.
    /// </summary>
    Vector3 scaleVector = new Vector3(0.7f, 0.7f, 0.7f);
    /// <summary>
    /// Set once the preview has loaded, so forced sprite loading happens at most once.
    /// </summary>
    bool hasLoaded;

    /// <summary>
    /// The first element supplies the ID, rating, sort and name; every element's ID goes into the
    /// preview.
    /// </summary>
    public void SetRecycleItemBox(List<Clothing> value) {
        thisClothingID = value[0].GetClothingID();

        List<int> clothingIDList = new List<int>();
        for (int a = 0; a < value.Count; a++) {
            clothingIDList.Add(value[a].GetClothingID());
        }
        // One extra clothing ID, chosen by GetBackBody from the first item's sort, is rendered
        // with the item.
        clothingIDList.Add(GetBackBody(value[0].GetSort()));

        // The rating's enum value is used as an index into raritySprs, so the array needs one
        // sprite per rating in enum order.
        rarityImage.sprite = raritySprs[(int)value[0].GetRating()];
        CIMins = Instantiate(CIMPrefab, maskTrans);

        CIMins.GetComponent<RectTransform>().anchoredPosition = GetAnchoredPosition(value[0].GetSort());
        CIMins.GetComponent<RectTransform>().localScale = GetScaleVector(value[0].GetSort()) * 1.5f;

        CIMins.SetClothingIDList(clothingIDList);

        string name = value[0].GetClothingName();
        nameText.text = name;

        // Sorts ordered before Body in the enum are colors and use the color preview; the rest
        // load lazily.
        if (value[0].GetSort() < CLOTHING.Body) {
            ShowColorItem(value[0]);
        }
        else {
            StartCoroutine(LoadItem());
        }   
    }

    /// <summary>
    /// Checks each fixed update until the tile is near the visible area, then forces all sprites to
    /// load once.
    /// </summary>
    private IEnumerator LoadItem() {
        while (true) {
            yield return new WaitForFixedUpdate(); 
            float YPos = transform.parent.GetComponent<RectTransform>().anchoredPosition.y;
            // Sibling index divided by 3 groups tiles in threes; each group sits 630 units further
            // down.
            int index = transform.GetSiblingIndex() / 3;

            // Example: sibling 20 is group 6, threshold 3780, so loading starts once the parent's
            // Y position passes 1980.
            if (YPos + 1800 > index * 630) {
                break;
            }
        }

        if (!hasLoaded) {
            CIMins.ForceLoadingAllSprites();
            hasLoaded = true;
        }
    }

    /// <summary>
    /// Hides the character preview, shows a color swatch instead and prefixes the name for eye and
    /// hair colors.
    /// </summary>
    void ShowColorItem(Clothing value) {
        if (value.GetSort() < CLOTHING.Body) {
            CIMins.gameObject.SetActive(false);
            CIIMins = Instantiate(CIIMPrefab, maskTrans);
            CIIMins.SetThisColorImage(value.GetClothingID());

            if (value.GetSort() == CLOTHING.EyeColor) {
                nameText.text = "아이컬러 " + nameText.text;
            }
            else if (value.GetSort() == CLOTHING.HairColor) {
                nameText.text = "헤어컬러 " + nameText.text;
            }
        }

        // Marks the tile as loaded, since the color preview needs no lazy sprite loading.
        hasLoaded = true; 
    }
    /// <summary>
    /// RecycleManager removes one copy of this ID from the selection and destroys this tile.
    /// </summary>
    public void CancleThisClothingRecycle() {
        RecycleManager.ins.DestroyTargetRecyclingItem(this);
    }

    public int GetThisClothingID() {
        return thisClothingID;
    }

    /// <summary>
    /// Relies on the CLOTHING enum's order for its ranges. Example: HairBack gives 0.7 × 0.4 = 0.28
    /// here, and 0.42 after the 1.5 factor.
    /// </summary>
    Vector3 GetScaleVector(CLOTHING value) {
        if(value >= CLOTHING.HairBack && value <= CLOTHING.HairSuperFront) {
            return scaleVector * 0.4f;
        }
        else if(value >= CLOTHING.FaceLook && value <= CLOTHING.FaceDeco) {
            return scaleVector * 0.7f;
        }
        else if(value >= CLOTHING.TopInner && value <= CLOTHING.Outer) {
            return scaleVector * 0.6f;
        }
        else if(value >= CLOTHING.Socks && value <= CLOTHING.Skirt) {
            if(value == CLOTHING.PantsTight || value == CLOTHING.PantsWide || value == CLOTHING.Skirt) {  //PantsTight, PantsWide, Skirt
                return scaleVector * 0.6f;
            }
            else
                return scaleVector;
        }
        else
            return scaleVector * 0.6f;
    }

    /// <summary>
    /// Vertical offset per sort, using the same enum ranges as GetScaleVector; the Vector2 result
    /// becomes a Vector3 with z = 0.
    /// </summary>
    Vector3 GetAnchoredPosition(CLOTHING value) {
        if (value >= CLOTHING.HairBack && value <= CLOTHING.HairSuperFront) {
            return -70 * Vector2.up;
        }
        else if (value >= CLOTHING.FaceLook && value <= CLOTHING.FaceDeco) {
            if (value == CLOTHING.Mouth) {       //입
                return -100 * Vector2.up;
            }
            else {      //나머지
                return -125 * Vector2.up;
            }
        }
        else if (value >= CLOTHING.TopInner && value <= CLOTHING.Outer) {
            return 90 * Vector2.up;
        }
        else if (value >= CLOTHING.Socks && value <= CLOTHING.Skirt) {
            if (value == CLOTHING.PantsTight || value == CLOTHING.PantsWide || value == CLOTHING.Skirt) {    //Pants, Skirt
                return 170 * Vector2.up;
            }
            else {       //Coat 이후 옷들
                return 500 * Vector2.up;
            }
        }
        else {   //-이너, face, body는 여기서 처리 안됨
            return Vector2.zero; 
        }
    }

    /// <summary>
    /// Returns one of two fixed IDs: one for Mouth, EyeBrow and FaceEffect, the other for every
    /// other sort.
    /// </summary>
    int GetBackBody(CLOTHING value) {
        if (value == CLOTHING.Mouth || value == CLOTHING.EyeBrow || value == CLOTHING.FaceEffect) {
            return 150000;
        }
        else {
            return 150001;
        }
    }
}
