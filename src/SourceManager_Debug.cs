/*
 * Keeps a local clothing table for editing: at start it reads iteminfo.json from the res folder if
 * present, and each AddClothing inserts or replaces an item by ID and rewrites the whole file.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SourceManager_Debug : MonoBehaviour
{
    public static SourceManager_Debug ins;

    string path;

    Dictionary<int, Clothing> clothingInfoDic = new Dictionary<int, Clothing>();
    Dictionary<string, Sprite> spriteSourceDic = new Dictionary<string, Sprite>();

    Vector2 baseSpritePivot = Vector2.up * 0.5f + Vector2.right * 0.5f;

    private void Awake()
    {
        ins = this;

        path = Application.persistentDataPath + "/res/";
    }

    private void Start()
    {
        LoadData();
    }

    private void LoadData()
    {
        // With no file yet, the table stays empty and the first save creates the file.
        if (File.Exists(path + "iteminfo.json"))
        {
            string jsonDataString = File.ReadAllText(path + "iteminfo.json");
            clothingInfoDic = JsonConvert.DeserializeObject<Dictionary<int, Clothing>>(jsonDataString);
        }
    }

    private void SaveData()
    {
        // Vector3.normalized refers back to a Vector3, which would stop the save as a loop.
        string saveClothing = JsonConvert.SerializeObject(clothingInfoDic, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
        // WriteAllText replaces the file and needs the res folder to exist already.
        File.WriteAllText(path + "iteminfo.json", saveClothing);
    }

    public void AddClothing(Clothing targetClothing)
    {
        // An existing ID is overwritten, so adding the same item twice keeps one entry.
        if (clothingInfoDic.ContainsKey(targetClothing.GetClothingID()))
        {
            clothingInfoDic[targetClothing.GetClothingID()] = targetClothing;
        }
        else
        {
            clothingInfoDic.Add(targetClothing.GetClothingID(), targetClothing);
        }

        SaveData();
    }
}
