using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The in-app store: initialises Unity IAP with the product ids the shop lots show, hands the
/// products to the shop ("products_updated") and buys the lot the player taps ("click_buy_product").
/// A paid purchase grants what its lot shows (ShopLotView); a failed one grants nothing.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Gold packs pay this many times the gold of the last completed mission, or a hundred times
    /// it when none is completed: 1000 for the first pack.
    /// </summary>
    private static readonly Dictionary<string, int> goldFactors = new Dictionary<string, int>
    {
        { "com.dramerix.gold.1000", 10 },
        { "com.dramerix.gold.2100", 21 },
        { "com.dramerix.gold.3200", 32 },
        { "com.dramerix.gold.4300", 43 },
        { "com.dramerix.gold.5400", 54 },
        { "com.dramerix.matr.mak", 32 }
    };

    private static readonly Dictionary<string, int> crystals = new Dictionary<string, int>
    {
        { "com.dramerix.matr.1", 30 },
        { "com.dramerix.matr.2", 70 },
        { "com.dramerix.matr.3", 110 },
        { "com.dramerix.matr.4", 150 },
        { "com.dramerix.matr.5", 190 },
        { "com.dramerix.matr.mak", 190 }
    };

    private IStoreController controller;

    /// <summary>
    /// Start, not Awake: the shop views listen from their Awake.
    /// </summary>
    private void Start()
    {
        Messenger<string>.AddListener("click_buy_product", Buy);
        var ids = new HashSet<string>(goldFactors.Keys);
        ids.UnionWith(crystals.Keys);
        UnityPurchasing.Initialize(this, ids);
    }

    private void OnDestroy()
    {
        Messenger<string>.RemoveListener("click_buy_product", Buy);
    }

    public void OnInitialized(IStoreController controller)
    {
        this.controller = controller;
        Messenger<Product[]>.Broadcast("products_updated", controller.products, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void Buy(string productId)
    {
        if (controller != null)
        {
            controller.InitiatePurchase(productId);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string id = e.purchasedProduct.definition.id;
        int amount;
        if (goldFactors.TryGetValue(id, out amount))
        {
            int lastGold = MissionManager.Link.GetGoldOnLastMissionComlite();
            Messenger<int, ResourceOrigin>.Broadcast("add_gold_event", (lastGold > 0 ? lastGold : 100) * amount, ResourceOrigin.Bought, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        if (crystals.TryGetValue(id, out amount))
        {
            Messenger<int, ResourceOrigin>.Broadcast("add_crystal_event", amount, ResourceOrigin.Bought, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase of " + (product == null ? "an unknown product" : product.definition.id) + " failed: " + reason);
    }
}
