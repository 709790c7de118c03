/*
 * Manages the character's worn outfit: a list of clothing IDs plus the instantiated sprite parts
 * that draw them, kept in step by one switch that routes each clothing sort to a part group. In
 * the CharacterRoom scene it loads the saved outfit, records an undo snapshot after every recorded
 * edit, and offers back and forward steps that rebuild the outfit from those snapshots. In the
 * Shop scene it starts from a fixed base item and the three default colours, and keeps no history.
 * Colour sorts are never truly removed, only swapped back to their default. Every removal goes
 * through DeleteTargetClothingSort or DeleteTargetClothing so that the ID list and the part
 * objects stay paired.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;

public class CharacterRoomManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other objects can reach this manager from their own Start or later.
    /// </summary>
    public static CharacterRoomManager ins;

    public InventoryManager IM;

    /// <summary>
    /// Indexed by the integer value of a change part's target parts enum, so this list's order must
    /// match that enum.
    /// </summary>
    public List<Parts> partsPrefabList = new List<Parts>();
	/// <summary>
	/// Indexed by the integer value of PARTSGROUP; each new root part is parented under the
	/// transform at that index.
	/// </summary>
	public List<Transform> partsGroupTransList = new List<Transform>();

    /// <summary>
    /// IDs of everything currently worn, including one entry for each colour sort; the undo
    /// snapshots, saving and the "is it worn" checks all read this list.
    /// </summary>
    private List<int> clothingIDList = new List<int>();

    /// <summary>
    /// Holds only the root part created for each clothing item; child parts live under their root
    /// and are destroyed with its GameObject.
    /// </summary>
    private List<Parts> partsList = new List<Parts>();

    // BackButton인지 ForwardButton인지 
    public GameObject backTaskButtonObj;
    public GameObject forwardTaskButtonObj;

    /// <summary>
    /// Undo history: each entry is a copy of clothingIDList, and the last entry is always the
    /// outfit on screen, so undo needs at least two entries.
    /// </summary>
    private List<List<int>> clothingIDBackTaskList = new List<List<int>>();
    /// <summary>
    /// Redo stack filled by DoBackTask and emptied by any new recorded edit.
    /// </summary>
    private List<List<int>> clothingIDForwardTaskList = new List<List<int>>();

    public Text clothingNameText;

    private void Awake()
    {
        ins = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Runs in Start rather than Awake so that the other managers' singletons, set in their own
        // Awake, already exist.
        InitializeCharacterRoom();
    }

    /// <summary>
    /// Chooses setup by scene name; any scene other than CharacterRoom or Shop gets no outfit at
    /// all.
    /// </summary>
    private void InitializeCharacterRoom()
    {
        if (SceneManager.GetActiveScene().name == "CharacterRoom")
        {
            StartCoroutine(LoadCurrentClothingList());
        }
        else if (SceneManager.GetActiveScene().name == "Shop")
        {
            InitializeShop();
            IM.LoadIsAbleToPurchaseClothingList();
        }
    }

    /// <summary>
    /// Builds the shop mannequin from item 150000 plus the three default colours, all unrecorded
    /// because the shop keeps no history.
    /// </summary>
    private void InitializeShop()
    {
        DoAddClothingWithoutRecord(SourceManager.ins.GetClothing(150000));
        DoAddClothingWithoutRecord(GetDefaultColorClothing(CLOTHING.BodyColor));
        DoAddClothingWithoutRecord(GetDefaultColorClothing(CLOTHING.HairColor));
        DoAddClothingWithoutRecord(GetDefaultColorClothing(CLOTHING.EyeColor));
    }

    /// <summary>
    /// Persists the current IDs, colour entries included, and shows the save confirmation popup.
    /// </summary>
    public void SaveCurrentClothingList()
    {
        DataManager.ins.SetCurrentClothingIDList(clothingIDList);
        PopupManager.ins.ShowPopup(POPUP.SaveCharacter, true);
    }

    /// <summary>
    /// Returns the live list rather than a copy, so a caller that changes it changes the worn
    /// outfit without updating any parts.
    /// </summary>
    public List<int> GetCurrentClothingIDList()
    {
        return clothingIDList;
    }

	/// <summary>
	/// Clears the character first, then waits for the whole saved outfit to load before asking the
	/// inventory to show owned clothing.
	/// </summary>
	IEnumerator LoadCurrentClothingList()
    {
        DeleteAllClothingSort();
        yield return LoadingCurrentClothingList();
        IM.LoadPossessionClothingList();
    }

	/// <summary>
	/// Rebuilds the saved outfit, then records it as the first undo snapshot, the base that
	/// DoBackTask can never step past.
	/// </summary>
	IEnumerator LoadingCurrentClothingList()
	{
		List<int> currentClothingIDList = DataManager.ins.GetCurrentClothingIDList();

		for (int i = 0; i < currentClothingIDList.Count; i++)
		{
			Clothing targetClothing = SourceManager.ins.GetClothing(currentClothingIDList[i]);

			for (int j = 0; j < targetClothing.GetChangePartsList().Count; j++)
			{
				// Each part's sprite is loaded and awaited before the item is added, so
				// CreateParts can use it at once.
				yield return SourceManager.ins.LoadSourceSprite(targetClothing.GetChangePartsList()[j].GetTargetFileName());
			}

			DoAddClothingWithoutRecord(targetClothing);
		}
		// This snapshot is taken after the whole outfit is in place, so undo returns to the full
		// saved look, not to a partly built one.
		SaveBackTask();
		InventoryManager.ins.ChoosePossesionClothing();
	}

    /// <summary>
    /// Applies one item as a user edit: shows a popup when an accessory limit blocks it, then
    /// records a snapshot and clears redo. The switch has three kinds of case. Colour sorts swap
    /// the colour entry and retint parts. Accessory sorts stack up to a limit. All other sorts
    /// first delete whatever is worn in the same slot. An unknown sort changes nothing but is still
    /// recorded.
    /// </summary>
    public void DoAddClothing(Clothing value)
    {
        switch (value.GetSort())
        {
            case CLOTHING.BodyColor:
                AddColorClothing(value);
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

            // Accessory sorts do not replace one another; they stack until GetIsAbleToAddAccessory
            // refuses, and then only the popup appears.
            case CLOTHING.BackgroundEffect:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.BackgorundEffect, value);

                    clothingIDList.Add(value.GetClothingID());
                }
                else
                {
                    PopupManager.ins.ShowPopup(POPUP.AcceNotice, true);
                }
                break;
            case CLOTHING.Wing:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.Wing, value);

                    clothingIDList.Add(value.GetClothingID());
                }
                else
                {
                    PopupManager.ins.ShowPopup(POPUP.AcceNotice, true);
                }
                break;

            case CLOTHING.Body:
                // Single-slot sorts delete the worn item of the same sort first, so at most one of
                // each is ever on the character.
                DeleteTargetClothingSort(CLOTHING.Body);

                CreateParts(PARTSGROUP.Base, value);

                clothingIDList.Add(value.GetClothingID());

                // A new body part is created untinted, so the current body colour is applied to it
                // again here.
                SetPartsColor(CLOTHING.BodyColor);
                break;
            case CLOTHING.HairBack:
                DeleteTargetClothingSort(CLOTHING.HairBack);

                CreateParts(PARTSGROUP.Hair, value);

                clothingIDList.Add(value.GetClothingID());

                SetPartsColor(CLOTHING.HairColor);
                break;
            // HairFront and HairSuperFront share one slot, so wearing either removes both before
            // the new part is created.
            case CLOTHING.HairFront:
                DeleteTargetClothingSort(CLOTHING.HairFront);
                DeleteTargetClothingSort(CLOTHING.HairSuperFront);

                CreateParts(PARTSGROUP.Hair, value);

                clothingIDList.Add(value.GetClothingID());

                SetPartsColor(CLOTHING.HairColor);
                break;
            case CLOTHING.HairDeco:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.HairDeco, value);

                    clothingIDList.Add(value.GetClothingID());
                }
                else
                {
                    PopupManager.ins.ShowPopup(POPUP.AcceNotice, true);
                }
                break;
            case CLOTHING.Hat:
                // A hat replaces only a previous hat and leaves the hair parts in the same group
                // untouched.
                DeleteTargetClothingSort(CLOTHING.Hat);

                CreateParts(PARTSGROUP.Hair, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.HairSuperFront:
                DeleteTargetClothingSort(CLOTHING.HairFront);
                DeleteTargetClothingSort(CLOTHING.HairSuperFront);

                CreateParts(PARTSGROUP.Hair, value);

                clothingIDList.Add(value.GetClothingID());

                SetPartsColor(CLOTHING.HairColor);
                break;
            case CLOTHING.FaceEffect:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.FaceEffect, value);

                    clothingIDList.Add(value.GetClothingID());
                }
                else
                {
                    PopupManager.ins.ShowPopup(POPUP.AcceNotice, true, "얼굴 장식은 3개까지만 착용 가능합니다.");
                }
                break;
            case CLOTHING.Eye:
                DeleteTargetClothingSort(CLOTHING.Eye);

                CreateParts(PARTSGROUP.Face, value);

                clothingIDList.Add(value.GetClothingID());

                SetPartsColor(CLOTHING.EyeColor);
                break;
            case CLOTHING.EyeBrow:
                DeleteTargetClothingSort(CLOTHING.EyeBrow);

                CreateParts(PARTSGROUP.Face, value);

                clothingIDList.Add(value.GetClothingID());

                SetPartsColor(CLOTHING.HairColor);
                break;
            case CLOTHING.EyeDeco:
                DeleteTargetClothingSort(CLOTHING.EyeDeco);

                CreateParts(PARTSGROUP.Face, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.Mouth:
                DeleteTargetClothingSort(CLOTHING.Mouth);

                CreateParts(PARTSGROUP.Face, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.FaceDeco:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.FaceDeco, value);

                    clothingIDList.Add(value.GetClothingID());
                }
                else
                {
                    PopupManager.ins.ShowPopup(POPUP.AcceNotice, true);
                }
                break;
            case CLOTHING.NeckDeco:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.NeckDeco, value);

                    clothingIDList.Add(value.GetClothingID());
                }
                else
                {
                    PopupManager.ins.ShowPopup(POPUP.AcceNotice, true);
                }
                break;
            case CLOTHING.Scarf:
                DeleteTargetClothingSort(CLOTHING.Scarf);

                CreateParts(PARTSGROUP.Neck, value);

                clothingIDList.Add(value.GetClothingID());
                break;

            case CLOTHING.TopInner:
                DeleteTargetClothingSort(CLOTHING.TopInner);

                CreateParts(PARTSGROUP.Top, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.Top:
                DeleteTargetClothingSort(CLOTHING.Top);

                CreateParts(PARTSGROUP.Top, value);

                clothingIDList.Add(value.GetClothingID());
                SetPartsColor(CLOTHING.BodyColor);
                break;
            case CLOTHING.Vest:
                DeleteTargetClothingSort(CLOTHING.Vest);

                CreateParts(PARTSGROUP.Top, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.Outer:
                DeleteTargetClothingSort(CLOTHING.Outer);

                CreateParts(PARTSGROUP.Top, value);

                clothingIDList.Add(value.GetClothingID());
                break;

            case CLOTHING.Socks:
                DeleteTargetClothingSort(CLOTHING.Socks);

                CreateParts(PARTSGROUP.Bottom, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            // Low and high shoes, like tight and wide pants, are mutually exclusive, so both sorts
            // are cleared first.
            case CLOTHING.ShoesLow:
                DeleteTargetClothingSort(CLOTHING.ShoesLow);
                DeleteTargetClothingSort(CLOTHING.ShoesHigh);

                CreateParts(PARTSGROUP.Bottom, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.PantsTight:
                DeleteTargetClothingSort(CLOTHING.PantsTight);
                DeleteTargetClothingSort(CLOTHING.PantsWide);

                CreateParts(PARTSGROUP.Bottom, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.ShoesHigh:
                DeleteTargetClothingSort(CLOTHING.ShoesLow);
                DeleteTargetClothingSort(CLOTHING.ShoesHigh);

                CreateParts(PARTSGROUP.Bottom, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.PantsWide:
                DeleteTargetClothingSort(CLOTHING.PantsTight);
                DeleteTargetClothingSort(CLOTHING.PantsWide);

                CreateParts(PARTSGROUP.Bottom, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.Skirt:
                DeleteTargetClothingSort(CLOTHING.Skirt);

                CreateParts(PARTSGROUP.Bottom, value);

                clothingIDList.Add(value.GetClothingID());
                break;

            default:
                break;
        }

        // Every recorded edit, even a refused accessory, adds a snapshot and drops the redo stack,
        // so redo cannot restore a branch that was left.
        SaveBackTask();
        InitializeForwardTask();
    }

    /// <summary>
    /// Copies clothingIDList element by element so that later edits to the live list cannot change
    /// a stored snapshot; outside CharacterRoom it does nothing.
    /// </summary>
    public void SaveBackTask()
    {
        if (SceneManager.GetActiveScene().name == "CharacterRoom")
        {
            // Old Cloth List Save
            List<int> targetList = new List<int>();
            for (int i = 0; i < clothingIDList.Count; i++)
            {
                targetList.Add(clothingIDList[i]);
            }

            clothingIDBackTaskList.Add(targetList);

            // Check Button Active
            CheckTaskButtonActive();
        }
    }

    /// <summary>
    /// Any new edit makes the redo entries obsolete; like SaveBackTask this applies only in
    /// CharacterRoom.
    /// </summary>
    private void InitializeForwardTask()
    {
        if (SceneManager.GetActiveScene().name == "CharacterRoom")
        {
            clothingIDForwardTaskList.Clear();
            CheckTaskButtonActive();
        }
    }

    /// <summary>
    /// Undo: moves the current snapshot to the redo stack, then rebuilds the outfit from the new
    /// last snapshot through the unrecorded path, so undoing adds no history of its own.
    /// </summary>
    public void DoBackTask()
    {
        // With one snapshot or none there is no earlier state; the buttons and inventory are still
        // refreshed. Example: history [S0, S1] becomes [S0], redo becomes [S1], and S0 is rebuilt.
        if (clothingIDBackTaskList.Count > 1)
        {
            // Delete All Cloth
            DeleteAllClothingSort();

            // 이전 정보를 Forward 리스트에 저장
            clothingIDForwardTaskList.Add(clothingIDBackTaskList[clothingIDBackTaskList.Count - 1]);
            // Backlist에서 삭제
            clothingIDBackTaskList.RemoveAt(clothingIDBackTaskList.Count - 1);

            // 이전 정보를 paste 한다.
            List<int> targetList = clothingIDBackTaskList[clothingIDBackTaskList.Count - 1];
            // The rebuild starts from DeleteAllClothingSort's base item, and each ID then goes
            // through the same slot rules as a normal add.
            for (int i = 0; i < targetList.Count; i++)
            {
                DoAddClothingWithoutRecord(SourceManager.ins.GetClothing(targetList[i]));
            }
        }

        CheckTaskButtonActive();
        InventoryManager.ins.ChoosePossesionClothing();
    }

    /// <summary>
    /// Redo: pushes the newest redo snapshot back onto the history, rebuilds it, then pops it.
    /// Example: history [S0] and redo [S1] become history [S0, S1] and redo [], showing S1.
    /// </summary>
    public void DoForwardTask()
    {
        if (clothingIDForwardTaskList.Count > 0)
        {
            // Delete All Cloth
            DeleteAllClothingSort();

            // 이전 정보를 Backtask 리스트에 저장
            clothingIDBackTaskList.Add(clothingIDForwardTaskList[clothingIDForwardTaskList.Count - 1]);

            // 다음 정보를 paste 한다.
            List<int> targetList = clothingIDForwardTaskList[clothingIDForwardTaskList.Count - 1];
            for (int i = 0; i < targetList.Count; i++)
            {
                DoAddClothingWithoutRecord(SourceManager.ins.GetClothing(targetList[i]));
            }

            // Popped only after the rebuild loop, because targetList is read from this entry.
            clothingIDForwardTaskList.RemoveAt(clothingIDForwardTaskList.Count - 1);
        }

        CheckTaskButtonActive();
        InventoryManager.ins.ChoosePossesionClothing();
    }

    /// <summary>
    /// Buttons exist only in CharacterRoom; back needs more than one snapshot because the last one
    /// is the outfit on screen.
    /// </summary>
    private void CheckTaskButtonActive()
    {
        if (SceneManager.GetActiveScene().name == "CharacterRoom")
        {
            if (clothingIDBackTaskList.Count > 1)
            {
                backTaskButtonObj.SetActive(true);
            }
            else
            {
                backTaskButtonObj.SetActive(false);
            }

            if (clothingIDForwardTaskList.Count > 0)
            {
                forwardTaskButtonObj.SetActive(true);
            }
            else
            {
                forwardTaskButtonObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The same slot rules as DoAddClothing, but with no popups, snapshot or redo clearing; it is
    /// used for loading, shop setup and undo or redo replays. A change to one switch needs the same
    /// change in the other, or replayed snapshots will differ from the edits that made them.
    /// </summary>
    public void DoAddClothingWithoutRecord(Clothing value)
    {
        switch (value.GetSort())
        {
            case CLOTHING.BodyColor:
                AddColorClothing(value);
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

                    clothingIDList.Add(value.GetClothingID());
                }
                break;
            case CLOTHING.Wing:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.Wing, value);

                    clothingIDList.Add(value.GetClothingID());
                }
                break;

            case CLOTHING.Body:
                DeleteTargetClothingSort(CLOTHING.Body);

                CreateParts(PARTSGROUP.Base, value);

                clothingIDList.Add(value.GetClothingID());

                SetPartsColor(CLOTHING.BodyColor);
                break;
            case CLOTHING.HairBack:
                DeleteTargetClothingSort(CLOTHING.HairBack);

                CreateParts(PARTSGROUP.Hair, value);

                clothingIDList.Add(value.GetClothingID());

                SetPartsColor(CLOTHING.HairColor);
                break;
            case CLOTHING.HairFront:
                DeleteTargetClothingSort(CLOTHING.HairFront);
                DeleteTargetClothingSort(CLOTHING.HairSuperFront);

                CreateParts(PARTSGROUP.Hair, value);

                clothingIDList.Add(value.GetClothingID());

                SetPartsColor(CLOTHING.HairColor);
                break;
            case CLOTHING.HairDeco:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.HairDeco, value);

                    clothingIDList.Add(value.GetClothingID());
                }
                break;
            case CLOTHING.Hat:
                DeleteTargetClothingSort(CLOTHING.Hat);

                CreateParts(PARTSGROUP.Hair, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.HairSuperFront:
                DeleteTargetClothingSort(CLOTHING.HairFront);
                DeleteTargetClothingSort(CLOTHING.HairSuperFront);

                CreateParts(PARTSGROUP.Hair, value);

                clothingIDList.Add(value.GetClothingID());

                SetPartsColor(CLOTHING.HairColor);
                break;
            case CLOTHING.FaceEffect:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.FaceEffect, value);

                    clothingIDList.Add(value.GetClothingID());
                }
                break;
            case CLOTHING.Eye:
                DeleteTargetClothingSort(CLOTHING.Eye);

                CreateParts(PARTSGROUP.Face, value);

                clothingIDList.Add(value.GetClothingID());

                SetPartsColor(CLOTHING.EyeColor);
                break;
            case CLOTHING.EyeBrow:
                DeleteTargetClothingSort(CLOTHING.EyeBrow);

                CreateParts(PARTSGROUP.Face, value);

                clothingIDList.Add(value.GetClothingID());

                SetPartsColor(CLOTHING.HairColor);
                break;
            case CLOTHING.EyeDeco:
                DeleteTargetClothingSort(CLOTHING.EyeDeco);

                CreateParts(PARTSGROUP.Face, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.Mouth:
                DeleteTargetClothingSort(CLOTHING.Mouth);

                CreateParts(PARTSGROUP.Face, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.FaceDeco:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.FaceDeco, value);

                    clothingIDList.Add(value.GetClothingID());
                }
                break;
            case CLOTHING.NeckDeco:
                if (GetIsAbleToAddAccessory(value.GetSort()))
                {
                    CreateParts(PARTSGROUP.NeckDeco, value);

                    clothingIDList.Add(value.GetClothingID());
                }
                break;
            case CLOTHING.Scarf:
                DeleteTargetClothingSort(CLOTHING.Scarf);

                CreateParts(PARTSGROUP.Neck, value);

                clothingIDList.Add(value.GetClothingID());
                break;

            case CLOTHING.TopInner:
                DeleteTargetClothingSort(CLOTHING.TopInner);

                CreateParts(PARTSGROUP.Top, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.Top:
                DeleteTargetClothingSort(CLOTHING.Top);

                CreateParts(PARTSGROUP.Top, value);

                clothingIDList.Add(value.GetClothingID());
                SetPartsColor(CLOTHING.BodyColor);
                break;
            case CLOTHING.Vest:
                DeleteTargetClothingSort(CLOTHING.Vest);

                CreateParts(PARTSGROUP.Top, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.Outer:
                DeleteTargetClothingSort(CLOTHING.Outer);

                CreateParts(PARTSGROUP.Top, value);

                clothingIDList.Add(value.GetClothingID());
                break;

            case CLOTHING.Socks:
                DeleteTargetClothingSort(CLOTHING.Socks);

                CreateParts(PARTSGROUP.Bottom, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.ShoesLow:
                DeleteTargetClothingSort(CLOTHING.ShoesLow);
                DeleteTargetClothingSort(CLOTHING.ShoesHigh);

                CreateParts(PARTSGROUP.Bottom, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.PantsTight:
                DeleteTargetClothingSort(CLOTHING.PantsTight);
                DeleteTargetClothingSort(CLOTHING.PantsWide);

                CreateParts(PARTSGROUP.Bottom, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.ShoesHigh:
                DeleteTargetClothingSort(CLOTHING.ShoesLow);
                DeleteTargetClothingSort(CLOTHING.ShoesHigh);

                CreateParts(PARTSGROUP.Bottom, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.PantsWide:
                DeleteTargetClothingSort(CLOTHING.PantsTight);
                DeleteTargetClothingSort(CLOTHING.PantsWide);

                CreateParts(PARTSGROUP.Bottom, value);

                clothingIDList.Add(value.GetClothingID());
                break;
            case CLOTHING.Skirt:
                DeleteTargetClothingSort(CLOTHING.Skirt);

                CreateParts(PARTSGROUP.Bottom, value);

                clothingIDList.Add(value.GetClothingID());
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Evaluated before the new item is added, so the limits count only items already worn.
    /// </summary>
    private bool GetIsAbleToAddAccessory(CLOTHING sort)
    {
        List<Clothing> currentClothingObjList = SourceManager.ins.GetClothingListFromID(clothingIDList);

        // Face effects have their own cap: with two worn the third is allowed, and with three a
        // fourth is refused.
        if (sort == CLOTHING.FaceEffect)
        {
            if (currentClothingObjList.Count(a => a.GetSort() == CLOTHING.FaceEffect) < 3)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // Every other accessory is counted together through GetIsEtcAcce: five worn allows a
        // sixth, and six blocks any more.
        if (currentClothingObjList.Count(a => a.GetIsEtcAcce()) < 6)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Tints every part that takes the given colour sort with the colour item currently worn for
    /// that sort.
    /// </summary>
    private void SetPartsColor(CLOTHING value)
    {
        Clothing colorValue = SourceManager.ins.GetClothing(GetTargetClothingID(value));

        // When no colour item comes back for the sort, the default colour is added and the method
        // runs again, so the second pass finds it.
        if (colorValue != null)
        {
            List<Parts> changingPartsList = new List<Parts>();

            // Body, Top Check
            if (colorValue.GetSort() == CLOTHING.BodyColor)
            {
                // Body colour reaches both body and top parts, so the Top case in the add switch
                // also calls this.
                changingPartsList = partsList.FindAll(a => a.GetSort() == PARTS.Body);
                changingPartsList.AddRange(partsList.FindAll(a => a.GetSort() == PARTS.Top));
            }
            else if (colorValue.GetSort() == CLOTHING.EyeColor)
            {
                changingPartsList = partsList.FindAll(a => a.GetSort() == PARTS.Eye);
            }
            else if (colorValue.GetSort() == CLOTHING.HairColor)
            {
                changingPartsList = partsList.FindAll(a => a.GetSort() == PARTS.HairBack);
                changingPartsList.AddRange(partsList.FindAll(a => a.GetSort() == PARTS.HairFront));
                changingPartsList.AddRange(partsList.FindAll(a => a.GetSort() == PARTS.HairSuperFront));
                changingPartsList.AddRange(partsList.FindAll(a => a.GetSort() == PARTS.EyeBrow));
            }

            for (int i = 0; i < changingPartsList.Count; i++)
            {
                changingPartsList[i].SetColor(colorValue.GetColor());
            }
        }
        else
        {
            // This path expects a colour sort, because GetDefaultColorClothing gives no item for
            // other sorts.
            AddColorClothing(GetDefaultColorClothing(value));
            SetPartsColor(value);
        }
    }

    /// <summary>
    /// Returns the ID of the first worn item of the given sort as found in the looked-up list;
    /// callers treat 0 as "none worn".
    /// </summary>
    private int GetTargetClothingID(CLOTHING value)
    {
        List<Clothing> currentClothingObjList = SourceManager.ins.GetClothingListFromID(clothingIDList);

        if (currentClothingObjList.Count(a => a.GetSort() == value) > 0)
        {
            return currentClothingObjList.Find(a => a.GetSort() == value).GetClothingID();
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Matches a clothing item to its root part by the file name of the item's first change part,
    /// the same change part that CreateParts uses for the root; returns null when none matches or
    /// the item is null.
    /// </summary>
    private Parts GetTargetParts(Clothing value)
    {
        if (value != null)
        {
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

    /// <summary>
    /// Removes one specific item as a user edit. Colour items are reset to their default instead of
    /// being removed, and a snapshot is recorded even when the item was not worn.
    /// </summary>
    public void DeleteTargetClothing(Clothing value)
    {
        if (value != null && clothingIDList.Contains(value.GetClothingID()))
        {
            // Sorts that come before BackgroundEffect in the enum are handled as colour entries
            // here.
            if (value.GetSort() < CLOTHING.BackgroundEffect)
            {
                AddColorClothing(GetDefaultColorClothing(value.GetSort()));
                SetPartsColor(value.GetSort());
            }
            else
            {
                Parts targetParts = GetTargetParts(value);
                if (targetParts != null)
                {
                    partsList.Remove(targetParts);
                    Destroy(targetParts.gameObject);
                }
                clothingIDList.Remove(value.GetClothingID());
            }
        }

        // Recording here means the removal can be undone like any add.
        SaveBackTask();
        InitializeForwardTask();
    }

    /// <summary>
    /// Removes the worn item of a given sort, or resets a colour sort to its default, without
    /// recording history; the add switches call this to free a slot.
    /// </summary>
    private void DeleteTargetClothingSort(CLOTHING value)
    {
        Clothing deleteClothing = SourceManager.ins.GetClothing(GetTargetClothingID(value));
        if (deleteClothing != null)
        {
            // The colour check is made on the found item's sort, while the default and retint use
            // the requested sort; the two are equal because GetTargetClothingID searched by that
            // sort.
            if (deleteClothing.GetSort() < CLOTHING.BackgroundEffect)
            {
                AddColorClothing(GetDefaultColorClothing(value));
                SetPartsColor(value);
            }
            else
            {
                Parts targetParts = GetTargetParts(deleteClothing);
                if (targetParts != null)
                {
                    partsList.Remove(targetParts);
                    Destroy(targetParts.gameObject);
                }
                clothingIDList.Remove(deleteClothing.GetClothingID());
            }
        }
    }

    /// <summary>
    /// Clears the outfit and then puts item 150000 back, so every rebuild starts from that item.
    /// </summary>
    public void DeleteAllClothingSort()
    {
        int count = clothingIDList.Count;
        for (int i = 0; i < count; i++)
        {
            // Always reads index 0 and runs once per entry present at the start: each pass removes
            // an entry or, for a colour sort, swaps its colour entry for the default appended at
            // the end.
            Clothing target = SourceManager.ins.GetClothing(clothingIDList[0]);
            DeleteTargetClothingSort(target.GetSort());
        }

        DoAddClothingWithoutRecord(SourceManager.ins.GetClothing(150000));
    }

    /// <summary>
    /// Discards unsaved changes: CharacterRoom reloads the saved outfit, which also appends a new
    /// undo snapshot, while Shop returns to the cleared state.
    /// </summary>
    public void ResetAllClothing()
    {
        if (SceneManager.GetActiveScene().name == "CharacterRoom")
        {
            DeleteAllClothingSort();

            // Started without a sprite-wait wrapper, so the inventory refresh happens at the end
            // of LoadingCurrentClothingList itself.
            StartCoroutine(LoadingCurrentClothingList());
        }
        else if (SceneManager.GetActiveScene().name == "Shop")
        {
            DeleteAllClothingSort();

            InventoryManager.ins.ChoosePossesionClothing();
        }
    }

    /// <summary>
    /// Keeps at most one entry per colour sort: while any ID of this sort is worn it is removed and
    /// the method runs again, then the new ID is appended. Example: with 100003 worn, adding
    /// another body colour removes 100003, finds none on the next pass, and appends the new ID at
    /// the end.
    /// </summary>
    private void AddColorClothing(Clothing value)
    {
        if (GetTargetClothingID(value.GetSort()) != 0)
        {
            // Removing by value takes out the first matching ID, and the next pass catches any
            // further copy.
            clothingIDList.Remove(GetTargetClothingID(value.GetSort()));
            AddColorClothing(value);
        }
        else
        {
            clothingIDList.Add(value.GetClothingID());
        }
    }

    /// <summary>
    /// Builds one clothing item's visuals: the first change part becomes the root under its group
    /// transform, and any further change parts become its children.
    /// </summary>
    private void CreateParts(PARTSGROUP targetGroup, Clothing value)
    {
        // The prefab comes from the change part's own target-part value, while the parent comes
        // from the group the caller passes, so one group can hold several part types.
        Parts mainParts = Instantiate(partsPrefabList[(int)value.GetChangePartsList()[0].GetTargetParts()], partsGroupTransList[(int)targetGroup]);
        mainParts.SetThisChangeParts(value.GetChangePartsList()[0]);

        // Existing root parts of the same part type are searched before the new one is added to
        // partsList, so the new root cannot match itself.
        List<Parts> samePartsList = partsList.FindAll(a => a.GetSort() == mainParts.GetSort());
        // Puts the new root above the newest part of its type. Example: if that part's last
        // sorting order is 12, the new one starts at 13.
        if(samePartsList.Count > 0)
        {
            // 정렬 순서를 위한 코드
            mainParts.ModifySortingOrder(samePartsList[samePartsList.Count - 1].GetLastSoringOrder() + 1);
        }

        // Starts at 1 because index 0 is the root created above; the children are not tracked in
        // partsList.
        for (int i = 1; i < value.GetChangePartsList().Count; i++)
        {
            Parts child = Instantiate(partsPrefabList[(int)value.GetChangePartsList()[i].GetTargetParts()], mainParts.transform);
            child.SetThisChangeParts(value.GetChangePartsList()[i]);
        }

        // Only the root is registered; deletion through GetTargetParts destroys its GameObject and
        // with it the children.
        partsList.Add(mainParts);
    }

	/// <summary>
	/// True when the ID appears at least once in the worn list.
	/// </summary>
	public bool GetIsClothingOnList(int IDValue)
	{
		if (clothingIDList.Count(a => a == IDValue) > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

    /// <summary>
    /// Maps each colour sort to its fixed default item ID; any other sort gets null.
    /// </summary>
    public Clothing GetDefaultColorClothing(CLOTHING value)
    {
        if (value == CLOTHING.BodyColor)
        {
            return SourceManager.ins.GetClothing(100003);
        }
        else if (value == CLOTHING.HairColor)
        {
            return SourceManager.ins.GetClothing(110000);
        }
        else if (value == CLOTHING.EyeColor)
        {
            return SourceManager.ins.GetClothing(120000);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Loads the Home scene by name; this manager's history and parts belong to the current scene
    /// and are not carried over.
    /// </summary>
    public void LoadHomeScene()
    {
        SceneManager.LoadScene("Home");
    }
}
