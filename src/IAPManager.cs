using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager ins;

    public string[] productIDs; // 0: coin_first
    public int[] productRibbons; // 상품별 지급 리본

    private IStoreController controller;

    private void Awake()
    {
        ins = this;
    }

    private void Start()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < productIDs.Length; i++)
        {
            builder.AddProduct(productIDs[i], ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void BuyConsumable(int index)
    {
        if (controller != null)
        {
            controller.InitiatePurchase(controller.products.WithID(productIDs[index]));
        }
        else
        {
            PopupManager.ins.ShowPopup(POPUP.RibbonProductPurchaseNotice, true, "결제를 준비 중입니다.\n잠시 후 다시 시도해주세요.");
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string id = args.purchasedProduct.definition.id;
        int index = Array.IndexOf(productIDs, id);
        StartCoroutine(DataManager.ins.BuyCoinProduct(id, args.purchasedProduct.transactionID, productRibbons[index]));
        if (id == "coin_first")
        {
            PlayerPrefs.SetInt("FirstRibbonProductPurchased", 1);
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        PopupManager.ins.ShowPopup(POPUP.RibbonProductPurchaseNotice, true, "결제가 완료되지 않았습니다.");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        PopupManager.ins.ShowPopup(POPUP.RibbonProductPurchaseNotice, true, "결제 서비스를 불러오지 못했습니다.");
    }
}
