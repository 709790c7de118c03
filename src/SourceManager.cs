/*
 * Loads and serves game data: at start it reads ban words, downloads the clothing and gacha tables
 * as JSON into dictionaries keyed by ID, and then calls GameController.GainLoadCount. Sprites are
 * fetched by file name, cached on disk under the res folder and in memory, and must be loaded
 * through the LoadSourceSprite coroutine before GetSourceSprite returns them. Clothing and gacha
 * lookups read the dictionaries filled at load, so they see empty data until the downloads finish.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class SourceManager : MonoBehaviour
{
    public static SourceManager ins;

    string path;

    /// <summary>
    /// Base address for remote files; the wanted file name is appended to its end.
    /// </summary>
    string sourceURL = "http://assets.example/game/makingcharacters/getsource.php?uid=135&service=makingcharacters&filename=res/";

    public TextAsset banWordsTextAsset;

    Dictionary<int, Clothing> clothingInfoDic = new Dictionary<int, Clothing>();
    Dictionary<int, Gacha> gachaInfoDic = new Dictionary<int, Gacha>();
    Dictionary<string, Sprite> spriteSourceDic = new Dictionary<string, Sprite>();

    Vector2 baseSpritePivot = Vector2.up * 0.5f + Vector2.right * 0.5f;

    private void Awake()
    {
        ins = this;

        path = Application.persistentDataPath + "/res/";

        CreateDirectory();
    }

    private void CreateDirectory()
    {
        DirectoryInfo resDI = new DirectoryInfo(Application.persistentDataPath + "/res");
        if (!resDI.Exists)
        {
            resDI.Create();
        }

        // Makes subfolders named 10 through 39 under res, plus gacha, so writes into those paths
        // find their folder.
        for (int i = 10; i < 40; i++)
        {
            DirectoryInfo iDI = new DirectoryInfo(path + i);
            if (!iDI.Exists)
            {
                iDI.Create();
            }
        }

        DirectoryInfo gachaDI = new DirectoryInfo(Application.persistentDataPath + "/res/gacha");
        if (!gachaDI.Exists)
        {
            gachaDI.Create();
        }
    }

    private void Start()
    {
        LoadData();
    }

    private void LoadData()
    {
        LoadBanWords();
        StartCoroutine(LoadingData());
    }

    void LoadBanWords()
    {
        Enums.LoadBanWords(banWordsTextAsset.text);
    }

    IEnumerator LoadingData()
    {
        UnityWebRequest www = UnityWebRequest.Get(sourceURL + "iteminfo097.json");
        yield return www.SendWebRequest();

        // On failure a network popup is shown and the dictionary keeps its earlier contents, empty
        // at first; loading still goes on to gacha data and the load count.
        if (www.isHttpError || www.isNetworkError)
        {
            PopupManager.ins.ShowPopup(POPUP.Network, true);
            print(www.error);
        }
        else
        {
            string jsonDataString = www.downloadHandler.text;
            clothingInfoDic = JsonConvert.DeserializeObject<Dictionary<int, Clothing>>(jsonDataString);
        }
        www.Dispose();

        // Gacha data is fetched only after item data, and GainLoadCount runs once both requests
        // end, whether they worked or not.
        yield return LoadingGachaData();

        GameController.ins.GainLoadCount();
    }

    IEnumerator LoadingGachaData()
    {
        UnityWebRequest www = UnityWebRequest.Get(sourceURL + "gachainfo097.json");
        yield return www.SendWebRequest();

        if (www.isHttpError || www.isNetworkError)
        {
            PopupManager.ins.ShowPopup(POPUP.Network, true);
            print(www.error);
        }
        else
        {
            string jsonDataString = www.downloadHandler.text;
            gachaInfoDic = JsonConvert.DeserializeObject<Dictionary<int, Gacha>>(jsonDataString);
        }
        www.Dispose();
    }

    /// <summary>
    /// Resolves both paths to full form and accepts the name only if the result still starts with
    /// the res folder; e.g. "../x.png" resolves above res and is refused, and a name that makes the
    /// path invalid is refused through the catch.
    /// </summary>
    private bool IsInsideResFolder(string fileName)
    {
        try
        {
            string basePath = Path.GetFullPath(path);
            string fullPath = Path.GetFullPath(path + fileName);
            return fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    public IEnumerator LoadSourceSprite(string fileName)
    {
        if (string.IsNullOrEmpty(fileName) || !IsInsideResFolder(fileName))
        {
            yield break;
        }

        // A name already cached returns at once, with no disk or network access.
        if (!spriteSourceDic.ContainsKey(fileName))
        {
            if (!File.Exists(path + fileName))
            {
                UnityWebRequest webwww = UnityWebRequest.Get(sourceURL + fileName);
                yield return webwww.SendWebRequest();

                if (webwww.isHttpError || webwww.isNetworkError)
                {
                    PopupManager.ins.ShowPopup(POPUP.Network, true);
                    print(webwww.error);
                }
                else
                {
                    byte[] fileData = webwww.downloadHandler.data;
                    // Checked again after the await, since another run of this coroutine for the
                    // same name may have written the file meanwhile.
                    if (!File.Exists(path + fileName))
                    {
                        File.WriteAllBytes(path + fileName, fileData);
                    }
                }
                webwww.Dispose();
            }

            WWW www = new WWW("file://" + path + fileName);
            yield return www;

            // LoadImageIntoTexture resizes the texture to the loaded image, so the sprite rect
            // below uses the image's own width and height.
            Texture2D tex = new Texture2D(4, 4, TextureFormat.Alpha8, false, false);
            www.LoadImageIntoTexture(tex);
            www.Dispose();

            Sprite targetSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), baseSpritePivot, 100f);

            // Two coroutines loading the same name can both get here, so the second result is not
            // added.
            if (!spriteSourceDic.ContainsKey(fileName))
            {
                spriteSourceDic.Add(fileName, targetSprite);
            }
        }
    }

    public Sprite GetSourceSprite(string fileName)
    {
        // Throws KeyNotFoundException for a name not loaded yet, so callers yield on
        // LoadSourceSprite first.
        return spriteSourceDic[fileName];
    }

    public void DestroySourceSprite()
    {
        // Nothing is freed until the cache holds over 100 sprites; then every texture and sprite
        // is destroyed and the cache emptied, so any sprite got earlier must be loaded again
        // before use.
        if (spriteSourceDic.Count > 100)
        {
            List<Sprite> spriteList = spriteSourceDic.Values.ToList();

            for (int i = 0; i < spriteList.Count; i++)
            {
                Destroy(spriteList[i].texture);
                Destroy(spriteList[i]);
            }

            spriteSourceDic.Clear();
        }
    }

    /// <summary>
    /// Unknown IDs give null rather than throwing.
    /// </summary>
    public Clothing GetClothing(int IDValue)
    {
        if (clothingInfoDic.ContainsKey(IDValue))
        {
            return clothingInfoDic[IDValue];
        }
        else
        {
            return null;
        }
    }

    public Clothing GetHairBack(int IDValue)
    {
        Clothing targetClothing = GetClothing(IDValue);
        if (targetClothing.GetSort() == CLOTHING.HairFront || targetClothing.GetSort() == CLOTHING.HairSuperFront)
        {
            // The back-hair ID keeps the last four digits after 16; e.g. 123456 gives 160000 +
            // 3456 = 163456, and GetClothing returns null if no such item exists.
            return GetClothing(160000 + (targetClothing.GetClothingID() % 10000));
        }
        else
        {
            return null;
        }
    }

    public List<Clothing> GetTotalClothingList()
    {
        return clothingInfoDic.Values.ToList();
    }

    public List<int> GetIsAbleToPurchaseClothingIDList()
    {
        List<int> isAbleToPurchaseClothingIDList = new List<int>();

        List<Clothing> totalClothingList = GetTotalClothingList();

        for (int i = 0; i < totalClothingList.Count; i++)
        {
            if (totalClothingList[i].GetIsAbleToPurchase())
            {
                isAbleToPurchaseClothingIDList.Add(totalClothingList[i].GetClothingID());
            }
        }

        return isAbleToPurchaseClothingIDList;
    }

    /// <summary>
    /// Output has the same length and order as the input, with null for unknown IDs, which lets
    /// callers pair results with other lists by index.
    /// </summary>
    public List<Clothing> GetClothingListFromID(List<int> value)
    {
        List<Clothing> targetClothingList = new List<Clothing>();

        for (int i = 0; i < value.Count; i++)
        {
            Clothing targetClothing = GetClothing(value[i]);
            targetClothingList.Add(targetClothing);
        }

        return targetClothingList;
    }

    public Gacha GetGacha(int value)
    {
        // Unlike GetClothing, an unknown index throws.
        return gachaInfoDic[value];
    }

    public List<Gacha> GetGachaList()
    {
        return gachaInfoDic.Values.ToList();
    }


    /// <summary>
    /// Any rating other than the three named ones gets the normal label.
    /// </summary>
    public string GetClothingRatingName(CLOTHINGRATING value)
    {
        if (value == CLOTHINGRATING.Rare)
        {
            return "레어";
        }
        else if (value == CLOTHINGRATING.SuperRare)
        {
            return "슈퍼레어";
        }
        else if (value == CLOTHINGRATING.SuperSuperRare)
        {
            return "유니크레어";
        }
        else
        {
            return "노말";
        }
    }
}
