/*
 * Manages one outfit preset slot. It holds a Preset from DataManager and draws a
 * CharacterImageMaker preview once the slot scrolls near the view. It also applies or overwrites
 * that preset through CharacterRoomManager. Clicking a loaded slot opens PresetManager's popup
 * with this slot's index, and the popup later calls back into ApplyPreset or SavePreset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class PresetItem : MonoBehaviour, IPointerClickHandler
{
    public PresetManager PM;
    public int index;
    public Image thisImg;
    public GameObject maneImgObj;
    Preset thisPreset;
    public CharacterImageMaker CIMPrefab;
    CharacterImageMaker CIMIns;
    public Transform imageMaskTrans;
    bool hasLoaded;

    public void SetThisPreset(Preset value)
    {
        thisPreset = value;
    }

    private void OnEnable()
    {
        if(!hasLoaded)
        {
            StartCoroutine(LoadItem());
        }
    }

    /// <summary>
    /// Slots are 250 units apart along x. For example, sibling 0 loads once -XPos + 1000 &gt; 500,
    /// which holds while XPos is below 500.
    /// </summary>
    IEnumerator LoadItem()
    {
        while(true)
        {
            yield return new WaitForFixedUpdate();
            float XPos = transform.parent.GetComponent<RectTransform>().anchoredPosition.x;
            int index = transform.GetSiblingIndex();
            
            if(-XPos + 1000 > 500 + (index * 250))
            {
                break;
            }
        }

        if(hasLoaded == false)
        {
            // Any earlier preview is destroyed and the placeholder restored, so a preset with no
            // clothing falls back to maneImgObj.
            if(CIMIns != null)
            {
                Destroy(CIMIns.gameObject);
                maneImgObj.SetActive(true);
            }

            if(thisPreset.clothingIDList.Count > 0)
            {    
                maneImgObj.SetActive(false);

                CIMIns = Instantiate(CIMPrefab, imageMaskTrans);
                CIMIns.SetClothingIDList(thisPreset.clothingIDList);
                CIMIns.ForceLoadingAllSprites();
            }
            hasLoaded = true;
        }
    }

    public void ApplyPreset()
    {
        CharacterRoomManager.ins.clothingNameText.text = thisPreset.presetName;
        // An empty preset only changes the name label and leaves the current outfit as it is.
        if(thisPreset.clothingIDList.Count > 0)
        {
            // Clears all clothing and adds each preset item without recording it, so one
            // SaveBackTask call records the whole change.
            CharacterRoomManager.ins.DeleteAllClothingSort();

            for (int i = 0; i < thisPreset.clothingIDList.Count; i++)
            {
                CharacterRoomManager.ins.DoAddClothingWithoutRecord(SourceManager.ins.GetClothing(thisPreset.clothingIDList[i]));
            }

            CharacterRoomManager.ins.SaveBackTask();
        }
    }

    public void SavePreset(string nameValue)
    {
        List<int> idListTemp = new List<int>();
        
        // Builds a fresh list of the current clothing IDs for the preset.
        for (int i = 0; i < CharacterRoomManager.ins.GetCurrentClothingIDList().Count; i++)
        {
            idListTemp.Add(CharacterRoomManager.ins.GetCurrentClothingIDList()[i]);
        }

        thisPreset.clothingIDList = idListTemp;
        thisPreset.presetName = nameValue;

        CharacterRoomManager.ins.clothingNameText.text = thisPreset.presetName;
        DataManager.ins.SetTargetPreset(index, thisPreset);

        // Resetting hasLoaded lets LoadItem rebuild the preview from the new IDs; StartCoroutine
        // needs the slot to be active.
        hasLoaded = false;
        StartCoroutine(LoadItem());
    }
    
    /// <summary>
    /// Clicks are ignored until the preview has loaded.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if(hasLoaded)
        {
            CharacterRoomManager.ins.clothingNameText.text = thisPreset.presetName;
            PM.ShowPresetPopup(index, thisPreset.presetName);
        }
    }
}
