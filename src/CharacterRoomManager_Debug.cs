/*
 * A debug preview and editor for clothing definitions. On Start it takes the full clothing list
 * from SourceManager, and DoPreviewClothing looks up an entry by the name typed into the input
 * field. It waits for that entry's sprites to load, then builds its parts under the matching group
 * transform. clothingList holds the clothing shown in the preview and partsList holds one
 * top-level Parts object per shown entry; the two are kept in step, since removal finds a part
 * through its clothing's first change part. AddMakingClothingList passes every entry in
 * makingClothingList to SourceManager_Debug.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CharacterRoomManager_Debug : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so the instance that woke most recently is the one other code reaches.
    /// </summary>
    public static CharacterRoomManager_Debug ins;

    /// <summary>
    /// Indexed by the PARTS value of a change part's target, so the order must match that enum.
    /// </summary>
    public List<Parts> partsPrefabList = new List<Parts>();
    /// <summary>
    /// Indexed by PARTSGROUP, so the order must match that enum.
    /// </summary>
    public List<Transform> partsGroupTransList = new List<Transform>();

    /// <summary>
    /// Clothing shown in the preview. Colour sorts have entries here but build no parts.
    /// </summary>
    private List<Clothing> clothingList = new List<Clothing>();
    /// <summary>
    /// Top-level parts only: each holds the first change part of one entry in clothingList, and
    /// extra change parts sit as its children.
    /// </summary>
    private List<Parts> partsList = new List<Parts>();

    /// <summary>
    /// Filled from SourceManager in Start, which replaces whatever the inspector held.
    /// </summary>
    public List<Clothing> makingClothingList = new List<Clothing>();

    public InputField debugInput;

    private void Awake()
    {
        ins = this;
    }

    void Start()
    {

        LoadClothingList();
    }

    public void AddMakingClothingList()
    {
        // Sends each entry in order; an empty list sends nothing but still prints the message.
        for(int a=0;a< makingClothingList.Count; a++)
        {
            SourceManager_Debug.ins.AddClothing(makingClothingList[a]);
        }

        print("저장 완료");
    }

    private void LoadClothingList()
    {
        makingClothingList = SourceManager.ins.GetTotalClothingList();
    }

    public void DoPreviewClothing()
    {
        // Takes the first entry whose name matches the input text exactly, including case and
        // spaces.
        Clothing tempValue = makingClothingList.Find(delegate (Clothing a) { return a.GetClothingName() == debugInput.text; });
        // A missing match or an entry with an empty name builds nothing.
        if (tempValue != null && !string.IsNullOrEmpty(tempValue.GetClothingName()))
        {
            StartCoroutine(DoingPreviewClothing(tempValue));
        }
    }

    private IEnumerator DoingPreviewClothing(Clothing value)
    {
        // Waits for each load in turn, so parts are only created after all of this entry's sprites
        // have been requested and yielded on.
        for (int b = 0; b < value.GetChangePartsList().Count; b++)
        {
            yield return SourceManager.ins.LoadSourceSprite(value.GetChangePartsList()[b].GetTargetFileName());
        }
        // Nothing is saved here; the preview only changes clothingList and partsList in memory.
        DoAddClothingWithoutRecord(value);
    }

    private void DoAddClothingWithoutRecord(Clothing value)
    {
        // Most sorts first remove what is worn in the same slot, so each slot holds one item. Some
        // pairs clear each other: HairFront and HairSuperFront, ShoesLow and ShoesHigh, PantsTight
        // and PantsWide. Accessory sorts skip the removal and stack up to the limit in
        // GetIsAbleToAddAccessory. A sort with no case, such as FaceLook, leaves the preview
        // unchanged.
        switch (value.GetSort())
        {
            case CLOTHING.BodyColor:
                AddColorClothing(value);
                // Repaints the parts that are already built. Later Body or hair parts pick up the
                // colour when their own case calls SetPartsColor.
                SetPartsColor(CLOTHING.BodyColor);
                break;
            case CLOTHING.HairColor:
                AddColorClothing(value);
                SetPartsColor(CLOTHING.HairColor);
                break;
            case CLOTHING.EyeColor:
                AddColorClothing(value);
                SetPartsColor(CLOTHING.EyeColor);
                break;
            case CLOTHING.BackgroundEffect:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.BackgorundEffect, value);
                    clothingList.Add(value);
                }
                break;
            case CLOTHING.Wing:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.Wing, value);
                    clothingList.Add(value);
                }
                break;
            case CLOTHING.Body:
                DeleteTargetClothingSort(CLOTHING.Body);
                CreateParts(PARTSGROUP.Base, value);
                clothingList.Add(value);
                // A new body part starts uncoloured, so the current BodyColor entry, or white if
                // there is none, is applied after it is built.
                SetPartsColor(CLOTHING.BodyColor);
                break;
            case CLOTHING.HairBack:
                DeleteTargetClothingSort(CLOTHING.HairBack);
                CreateParts(PARTSGROUP.Hair, value);
                clothingList.Add(value);
                SetPartsColor(CLOTHING.HairColor);
                break;
            case CLOTHING.HairFront:
                DeleteTargetClothingSort(CLOTHING.HairFront);
                DeleteTargetClothingSort(CLOTHING.HairSuperFront);
                CreateParts(PARTSGROUP.Hair, value);
                clothingList.Add(value);
                SetPartsColor(CLOTHING.HairColor);
                break;
            case CLOTHING.HairDeco:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.HairDeco, value);
                    clothingList.Add(value);
                }
                break;
            case CLOTHING.Hat:
                DeleteTargetClothingSort(CLOTHING.Hat);
                // Hats share the Hair group transform but are not recoloured.
                CreateParts(PARTSGROUP.Hair, value);
                clothingList.Add(value);
                break;
            case CLOTHING.HairSuperFront:
                DeleteTargetClothingSort(CLOTHING.HairFront);
                DeleteTargetClothingSort(CLOTHING.HairSuperFront);
                CreateParts(PARTSGROUP.Hair, value);
                clothingList.Add(value);
                SetPartsColor(CLOTHING.HairColor);
                break;
            case CLOTHING.FaceEffect:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.FaceEffect, value);
                    clothingList.Add(value);
                }
                break;
            case CLOTHING.Eye:
                DeleteTargetClothingSort(CLOTHING.Eye);
                CreateParts(PARTSGROUP.Face, value);
                clothingList.Add(value);
                SetPartsColor(CLOTHING.EyeColor);
                break;
            case CLOTHING.EyeBrow:
                DeleteTargetClothingSort(CLOTHING.EyeBrow);
                CreateParts(PARTSGROUP.Face, value);
                clothingList.Add(value);
                break;
            case CLOTHING.EyeDeco:
                DeleteTargetClothingSort(CLOTHING.EyeDeco);
                CreateParts(PARTSGROUP.Face, value);
                clothingList.Add(value);
                break;
            case CLOTHING.Mouth:
                DeleteTargetClothingSort(CLOTHING.Mouth);
                CreateParts(PARTSGROUP.Face, value);
                clothingList.Add(value);
                break;
            case CLOTHING.FaceDeco:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.FaceDeco, value);
                    clothingList.Add(value);
                }
                break;
            case CLOTHING.NeckDeco:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.NeckDeco, value);
                    clothingList.Add(value);
                }
                break;
            case CLOTHING.Scarf:
                DeleteTargetClothingSort(CLOTHING.Scarf);
                CreateParts(PARTSGROUP.Neck, value);
                clothingList.Add(value);
                break;
            case CLOTHING.TopInner:
                DeleteTargetClothingSort(CLOTHING.TopInner);
                CreateParts(PARTSGROUP.Top, value);
                clothingList.Add(value);
                break;
            case CLOTHING.Top:
                DeleteTargetClothingSort(CLOTHING.Top);
                CreateParts(PARTSGROUP.Top, value);
                clothingList.Add(value);
                break;
            case CLOTHING.Vest:
                DeleteTargetClothingSort(CLOTHING.Vest);
                CreateParts(PARTSGROUP.Top, value);
                clothingList.Add(value);
                break;
            case CLOTHING.Outer:
                DeleteTargetClothingSort(CLOTHING.Outer);
                CreateParts(PARTSGROUP.Top, value);
                clothingList.Add(value);
                break;
            case CLOTHING.Socks:
                DeleteTargetClothingSort(CLOTHING.Socks);
                CreateParts(PARTSGROUP.Bottom, value);
                clothingList.Add(value);
                break;
            case CLOTHING.ShoesLow:
                DeleteTargetClothingSort(CLOTHING.ShoesLow);
                DeleteTargetClothingSort(CLOTHING.ShoesHigh);
                CreateParts(PARTSGROUP.Bottom, value);
                clothingList.Add(value);
                break;
            case CLOTHING.PantsTight:
                DeleteTargetClothingSort(CLOTHING.PantsTight);
                DeleteTargetClothingSort(CLOTHING.PantsWide);
                CreateParts(PARTSGROUP.Bottom, value);
                clothingList.Add(value);
                break;
            case CLOTHING.ShoesHigh:
                DeleteTargetClothingSort(CLOTHING.ShoesLow);
                DeleteTargetClothingSort(CLOTHING.ShoesHigh);
                CreateParts(PARTSGROUP.Bottom, value);
                clothingList.Add(value);
                break;
            case CLOTHING.PantsWide:
                DeleteTargetClothingSort(CLOTHING.PantsTight);
                DeleteTargetClothingSort(CLOTHING.PantsWide);
                CreateParts(PARTSGROUP.Bottom, value);
                clothingList.Add(value);
                break;
            case CLOTHING.Skirt:
                DeleteTargetClothingSort(CLOTHING.Skirt);
                CreateParts(PARTSGROUP.Bottom, value);
                clothingList.Add(value);
                break;
        }
    }

    private bool GetIsAbleToAddAccessory(CLOTHING sort)
    {
        // FaceEffect has its own cap of 3. Every other accessory sort shares one cap: fewer than 6
        // entries with GetIsEtcAcce true. For example, with 6 such entries worn, a new Wing is
        // refused even if no Wing is worn.
        if (sort == CLOTHING.FaceEffect)
        {
            if (clothingList.Count(a => a.GetSort() == CLOTHING.FaceEffect) < 3)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (clothingList.Count(a => a.GetIsEtcAcce()) < 6)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    private void SetPartsColor(CLOTHING value)
    {
        // The colour entry for this sort decides the tint. When none is worn, the matching parts
        // fall back to white.
        Clothing tempClothing = GetTargetClothing(value);
        if (tempClothing != null)
        {
            List<Parts> tempList = new List<Parts>();
            if (tempClothing.GetSort() == CLOTHING.BodyColor)
            {
                tempList = partsList.FindAll(a => a.GetSort() == PARTS.Body);
            }
            else if (tempClothing.GetSort() == CLOTHING.EyeColor)
            {
                tempList = partsList.FindAll(a => a.GetSort() == PARTS.Eye);
            }
            else if (tempClothing.GetSort() == CLOTHING.HairColor)
            {
                // Hair colour covers all three hair layers, so each is collected.
                tempList = partsList.FindAll(a => a.GetSort() == PARTS.HairBack);
                tempList.AddRange(partsList.FindAll(a => a.GetSort() == PARTS.HairFront));
                tempList.AddRange(partsList.FindAll(a => a.GetSort() == PARTS.HairSuperFront));
            }
            for (int a = 0; a < tempList.Count; a++)
            {
                tempList[a].SetColor(tempClothing.GetColor());
            }
        }
        else
        {
            List<Parts> tempList = new List<Parts>();
            if (value == CLOTHING.BodyColor)
            {
                tempList = partsList.FindAll(a => a.GetSort() == PARTS.Body);
            }
            else if (value == CLOTHING.EyeColor)
            {
                tempList = partsList.FindAll(a => a.GetSort() == PARTS.Eye);
            }
            else if (value == CLOTHING.HairColor)
            {
                tempList = partsList.FindAll(a => a.GetSort() == PARTS.HairBack);
                tempList.AddRange(partsList.FindAll(a => a.GetSort() == PARTS.HairFront));
                tempList.AddRange(partsList.FindAll(a => a.GetSort() == PARTS.HairSuperFront));
            }
            for (int a = 0; a < tempList.Count; a++)
            {
                tempList[a].SetColor(Color.white);
            }
        }
    }

    private Clothing GetTargetClothing(CLOTHING value)
    {
        // Returns the first entry of that sort, or null when there is none.
        if (clothingList.Count(a => a.GetSort() == value) > 0)
        {
            return clothingList.Find(a => a.GetSort() == value);
        }
        else
        {
            return null;
        }
    }

    private Parts GetTargetParts(Clothing value)
    {
        if(value != null)
        {
            // Parts are matched by the file name of the clothing's first change part, the same one
            // CreateParts puts on the top-level part. A clothing entry with an empty change-parts
            // list throws here.
            if (partsList.Count(a => a.GetFileName() == value.GetChangePartsList()[0].GetTargetFileName()) > 0)
            {
                return partsList.Find(a => a.GetFileName() == value.GetChangePartsList()[0].GetTargetFileName());
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    private void DeleteTargetClothingSort(CLOTHING value)
    {
        Clothing tempClothing = GetTargetClothing(value);
        if (tempClothing != null)
        {
            Parts tempParts = GetTargetParts(tempClothing);
            // If no part matches the file name, the clothing entry is left in clothingList.
            if (tempParts != null)
            {
                partsList.Remove(tempParts);
                // Destroying the top-level part also removes the child parts CreateParts put under
                // it.
                Destroy(tempParts.gameObject);
                clothingList.Remove(tempClothing);
            }
        }
    }

    private void AddColorClothing(Clothing value)
    {
        // Removes one existing entry of the same colour sort and calls itself again until none are
        // left, then adds the new one. This keeps at most one entry per colour sort.
        if (GetTargetClothing(value.GetSort()) != null)
        {
            clothingList.Remove(GetTargetClothing(value.GetSort()));
            AddColorClothing(value);
        }
        else
        {
            clothingList.Add(value);
        }
    }

    private void CreateParts(PARTSGROUP targetGroup, Clothing value)
    {
        // The prefab comes from the first change part's target PARTS value and is parented to the
        // group transform for the given PARTSGROUP.
        Parts mainParts = Instantiate(partsPrefabList[(int)value.GetChangePartsList()[0].GetTargetParts()], partsGroupTransList[(int)targetGroup]);
        mainParts.SetThisChangeParts(value.GetChangePartsList()[0]);
        // This search runs before mainParts is added to partsList, so the new part is not counted.
        List<Parts> tempList = partsList.FindAll(a => a.GetSort() == mainParts.GetSort());

        if (tempList.Count > 0)
        {
            // Stacks the new part above the newest part of the same sort. For example, if that
            // part's last sorting order is 12, the new part starts at 13.
            mainParts.ModifySortingOrder(tempList[tempList.Count - 1].GetLastSoringOrder() + 1);
        }

        // Starts at index 1 because index 0 is the top-level part. These children are not added to
        // partsList.
        for (int a = 1; a < value.GetChangePartsList().Count; a++)
        {
            Parts tempParts = Instantiate(partsPrefabList[(int)value.GetChangePartsList()[a].GetTargetParts()], mainParts.transform);
            tempParts.SetThisChangeParts(value.GetChangePartsList()[a]);
        }

        partsList.Add(mainParts);
    }

    public void LoadHomeScene()
    {
        SceneManager.LoadScene("Home");
    }
}
