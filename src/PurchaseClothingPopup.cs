using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseClothingPopup : MonoBehaviour
{
    public Text questionText;

    private List<int> IDList = new List<int>(); // 구매할 의상 ID
    private List<int> numberList = new List<int>(); // 구매할 수량
    private ClothingItem targetCI; // 구매 후 갱신할 타일

    public void SetPCP(List<int> IDValue, List<int> numberValue, ClothingItem CIValue)
    {
        IDList = IDValue;
        numberList = numberValue;
        targetCI = CIValue;

        List<string> nameList = new List<string>();
        int price = 0;
        for (int i = 0; i < IDList.Count; i++)
        {
            Clothing tempClothing = SourceManager.ins.GetClothing(IDList[i]);
            nameList.Add("'" + tempClothing.GetClothingName() + "'");
            price += tempClothing.GetPrice() * numberList[i];
        }
        questionText.text = string.Join(", ", nameList) + "\n총 " + price + "리본에 구매하시겠습니까?";
    }

    // 확인 버튼
    public void DoPurchase()
    {
        PurchaseManager.ins.BuyClothingItem(IDList, numberList);
        targetCI.SetState();
        PopupManager.ins.DestroyLastTargetPopup(POPUP.PurchaseQuestion);
    }

    // 취소 버튼
    public void CancelPurchase()
    {
        PopupManager.ins.DestroyLastTargetPopup(POPUP.PurchaseQuestion);
    }
}
