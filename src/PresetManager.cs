/*
 * Gives each PresetItem the stored Preset at its array position, and routes the popup's save and
 * apply buttons to one slot. ShowPresetPopup records which slot opened the popup, and SavePreset
 * and ApplyPreset then act on presetItems at that index. Each item's index must therefore equal
 * its array position, and the index stays 0 until a popup opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class PresetManager : MonoBehaviour
{
    public PresetItem[] presetItems;
    public Text presetNameText;
    public InputField presetNameInput;
    public GameObject presetPopupObj;
    public GameObject presetSavePopupObj;
    int currentPresetIndex;

    private void Start()
    {
        SetPresetItems();        
    }

    public void SetPresetItems()
    {
        for (int i = 0; i < presetItems.Length; i++)
        {
            presetItems[i].SetThisPreset(DataManager.ins.GetPreset(i));
        }
    }

    public void ShowPresetPopup(int indexValue, string nameValue)
    {
        currentPresetIndex = indexValue;
        presetNameText.text = nameValue;
        presetNameInput.text = nameValue;
        presetPopupObj.SetActive(true);
    }

    /// <summary>
    /// Saves under the name typed into the input field, then closes both popups.
    /// </summary>
    public void SavePreset()
    {
        presetItems[currentPresetIndex].SavePreset(presetNameInput.text);
        presetSavePopupObj.SetActive(false);
        presetPopupObj.SetActive(false);
    }

    public void ApplyPreset()
    {
        presetItems[currentPresetIndex].ApplyPreset();
        presetPopupObj.SetActive(false);
    }
}
