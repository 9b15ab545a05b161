/*
 * Sets up one shop tile from a store product ID and a Unity IAP Product, and reports a click on
 * the tile as a purchase request. Init stores the ID, then switches on it to set the icon sprite,
 * size and position, the localized title, the amount label and the product's localized price. Gold
 * lots scale their amount with the gold earned on the last completed mission, crystal lots show
 * fixed amounts, and one bundle lot shows both. OnClick broadcasts the stored ID on
 * click_buy_product.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;

public class ShopLotView : MonoBehaviour {

    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UISprite goodSprite1;
	[SerializeField] private UISprite goodSprite2;
	[SerializeField] private UILabel quantity1;
	[SerializeField] private UILabel quantity2;
	[SerializeField] private UILabel price;
	
	/// <summary>
	/// Holds the product ID from the last Init call. OnClick sends this value, and it is stored
	/// even when the ID matches no case.
	/// </summary>
	private string myIAPString;
    private static Dictionary<string, int> bao;

	public void Init(string IAPString, Product prod)
	{
		myIAPString = IAPString;
	    // An ID that matches no case leaves every widget as it was, including any title and price
	    // from an earlier Init.
	    switch (IAPString)
	    {
            // Single-icon layout: the second sprite and second amount label are hidden, and the
            // first sprite is recentred at 155x155. This undoes the two-icon layout if the view
            // was set up for the bundle earlier. Every gold and crystal case repeats these steps
            // and differs only in sprite, title key, amount and label x offset.
            case "com.dramerix.gold.1000":
                goodSprite2.gameObject.SetActive(false);
                goodSprite1.transform.localPosition = Vector3.zero;
                goodSprite1.spriteName = "shop_small";
				goodSprite1.width = 155;
				goodSprite1.height = 155;
                titleLabel.text = ScriptLocalization.Get("some_trash");
                quantity2.gameObject.SetActive(false);
                // The gold amount is the last mission's gold times a per-lot multiplier, or a
                // fixed fallback when that gold is zero or less. With 150 gold from the last
                // mission this lot shows "+1500"; with none it shows "+1000". The other gold lots
                // use multipliers 21, 32, 43 and 54, with fallbacks 2100, 3200, 4300 and 5400.
                quantity1.text = MissionManager.Link.GetGoldOnLastMissionComlite() > 0 ? "+" + MissionManager.Link.GetGoldOnLastMissionComlite() * 10 : "+" + 1000; 
                // Gold amounts sit at x 37 under the icon, while crystal amounts use x 70.
                quantity1.transform.localPosition = new Vector3(37, -60, 0);
                // The price text comes straight from the localized price string in the product
                // metadata, so no currency formatting happens here.
                price.text = prod.metadata.localizedPriceString;
			    break;
            case "com.dramerix.gold.2100":
                goodSprite2.gameObject.SetActive(false);
                goodSprite1.transform.localPosition = Vector3.zero;
                goodSprite1.spriteName = "shop_medium";
	            goodSprite1.width = 155;
	            goodSprite1.height = 155;
                titleLabel.text = ScriptLocalization.Get("medium_trash");
                quantity2.gameObject.SetActive(false);
                quantity1.text = MissionManager.Link.GetGoldOnLastMissionComlite() > 0 ? "+" + MissionManager.Link.GetGoldOnLastMissionComlite() * 21 : "+" + 2100;
                quantity1.transform.localPosition = new Vector3(37, -60, 0);
                price.text = prod.metadata.localizedPriceString;
                break;
            case "com.dramerix.gold.3200":
                goodSprite2.gameObject.SetActive(false);
                goodSprite1.transform.localPosition = Vector3.zero;
                goodSprite1.spriteName = "shop_big";
	            goodSprite1.width = 155;
	            goodSprite1.height = 155;
                titleLabel.text = ScriptLocalization.Get("a-lot_of_trash");
                quantity2.gameObject.SetActive(false);
                quantity1.text = MissionManager.Link.GetGoldOnLastMissionComlite() > 0 ? "+" + MissionManager.Link.GetGoldOnLastMissionComlite() * 32 : "+" + 3200;
                quantity1.transform.localPosition = new Vector3(37, -60, 0);
                price.text = prod.metadata.localizedPriceString;
                break;
            case "com.dramerix.gold.4300":
                goodSprite2.gameObject.SetActive(false);
                goodSprite1.transform.localPosition = Vector3.zero;
                goodSprite1.spriteName = "shop_huge";
	            goodSprite1.width = 155;
	            goodSprite1.height = 155;
                titleLabel.text = ScriptLocalization.Get("huge_trash");
                quantity2.gameObject.SetActive(false);
                quantity1.text = MissionManager.Link.GetGoldOnLastMissionComlite() > 0 ? "+" + MissionManager.Link.GetGoldOnLastMissionComlite() * 43 : "+" + 4300;
                quantity1.transform.localPosition = new Vector3(37, -60, 0);
                price.text = prod.metadata.localizedPriceString;
                break;
            case "com.dramerix.gold.5400":
                goodSprite2.gameObject.SetActive(false);
                goodSprite1.transform.localPosition = Vector3.zero;
                goodSprite1.spriteName = "shop_giant";
	            goodSprite1.width = 155;
	            goodSprite1.height = 155;
                titleLabel.text = ScriptLocalization.Get("giant_trash");
                quantity2.gameObject.SetActive(false);
                quantity1.text = MissionManager.Link.GetGoldOnLastMissionComlite() > 0 ? "+" + MissionManager.Link.GetGoldOnLastMissionComlite() * 54 : "+" + 5400;
                quantity1.transform.localPosition = new Vector3(37, -60, 0);
                price.text = prod.metadata.localizedPriceString;
                break;
			case "com.dramerix.matr.1":
				goodSprite2.gameObject.SetActive(false);
				goodSprite1.transform.localPosition = Vector3.zero;
				goodSprite1.spriteName = "shop_vip_small";
				goodSprite1.width = 155;
				goodSprite1.height = 155;
				titleLabel.text = ScriptLocalization.Get("some_crystal");
				quantity2.gameObject.SetActive(false);
				// Crystal lots show fixed amounts that do not depend on mission progress: 30, 70,
				// 110, 150 and 190 for lots 1 to 5.
				quantity1.text = "+" + 30;
				quantity1.transform.localPosition = new Vector3(70, -60, 0);
				price.text = prod.metadata.localizedPriceString;
				break;
            case "com.dramerix.matr.2":
                goodSprite2.gameObject.SetActive(false);
                goodSprite1.transform.localPosition = Vector3.zero;
                goodSprite1.spriteName = "shop_vip_medium";
	            goodSprite1.width = 155;
	            goodSprite1.height = 155;
                titleLabel.text = ScriptLocalization.Get("medium_crystal");
                quantity2.gameObject.SetActive(false);
                quantity1.text = "+" + 70;
                quantity1.transform.localPosition = new Vector3(70, -60, 0);
                price.text = prod.metadata.localizedPriceString;
                break;
            case "com.dramerix.matr.3":
                goodSprite2.gameObject.SetActive(false);
                goodSprite1.transform.localPosition = Vector3.zero;
                goodSprite1.spriteName = "shop_vip_big";
	            goodSprite1.width = 155;
	            goodSprite1.height = 155;
                titleLabel.text = ScriptLocalization.Get("a-lot_of_crystal");
                quantity2.gameObject.SetActive(false);
                quantity1.text = "+" + 110;
                quantity1.transform.localPosition = new Vector3(70, -60, 0);
                price.text = prod.metadata.localizedPriceString;
                break;
            case "com.dramerix.matr.4":
                goodSprite2.gameObject.SetActive(false);
                goodSprite1.transform.localPosition = Vector3.zero;
                goodSprite1.spriteName = "shop_vip_huge";
	            goodSprite1.width = 155;
	            goodSprite1.height = 155;
                titleLabel.text = ScriptLocalization.Get("huge_crystal");
                quantity2.gameObject.SetActive(false);
                quantity1.text = "+" + 150;
                quantity1.transform.localPosition = new Vector3(70, -60, 0);
                price.text = prod.metadata.localizedPriceString;
                break;
            case "com.dramerix.matr.5":
                goodSprite2.gameObject.SetActive(false);
                goodSprite1.transform.localPosition = Vector3.zero;
                goodSprite1.spriteName = "shop_vip_giant";
	            goodSprite1.width = 155;
	            goodSprite1.height = 155;
                titleLabel.text = ScriptLocalization.Get("giant_crystal");
                quantity2.gameObject.SetActive(false);
                quantity1.text = "+" + 190;
                quantity1.transform.localPosition = new Vector3(70, -60, 0);
                price.text = prod.metadata.localizedPriceString;
                break;
            // Bundle layout: both sprites are shown at 100x100 side by side, with the crystal icon
            // on the left at x -70 and the gold icon on the right at x 80. quantity1 holds the
            // crystal amount under the left icon, and quantity2 holds the gold amount under the
            // right icon. The gold amount uses the same mission-scaled rule as the 3200 gold lot:
            // last mission gold times 32, or 3200.
            case "com.dramerix.matr.mak":
                goodSprite2.gameObject.SetActive(true);
                goodSprite2.spriteName = "shop_big";
				goodSprite2.width = 100;
				goodSprite2.height = 100;
                goodSprite2.transform.localPosition = new Vector3(80, 25, 0);
                goodSprite1.transform.localPosition = Vector3.zero;
                goodSprite1.spriteName = "shop_vip_big";
				goodSprite1.width = 100;
				goodSprite1.height = 100;
				goodSprite1.transform.localPosition = new Vector3(-70, 25, 0);
                titleLabel.text = ScriptLocalization.Get("trash_and_crystal");
                quantity2.gameObject.SetActive(true);
				quantity2.text = MissionManager.Link.GetGoldOnLastMissionComlite() > 0 ? "+" + MissionManager.Link.GetGoldOnLastMissionComlite() * 32 : "+" + 3200;
                quantity2.transform.localPosition = new Vector3(10, -60, 0);
                quantity1.text = "+" + 190;
                quantity1.transform.localPosition = new Vector3(-115, -60, 0);
                price.text = prod.metadata.localizedPriceString;
                break;
        }
    }

	private void OnClick()
    {
        // Sends the product ID stored by Init to whatever handles click_buy_product. The mode
        // allows the broadcast to go out even when nothing is subscribed.
        Messenger<string>.Broadcast("click_buy_product", myIAPString, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
