/*
 * Store panel with two tabs that share six lot views. products_updated stores the latest product
 * array and switches to the metamaterials tab. Each tab initializes views 0 to 5 with a product
 * identifier and the matching Product looked up by id. That Product is null if no array has
 * arrived yet or no product has that id. The last view holds the same identifier in both tabs.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class RealShopView : PanelView
{
    [SerializeField]
    private ShopLotView[] views;

    [SerializeField]
    private UILabel matrixLabel;

    [SerializeField]
    private UILabel metamaterialsLabel;

    [SerializeField]
    private UISprite selection;

    [SerializeField]
    private UISprite metamaterialButton;

    [SerializeField]
    private UISprite matrixButton;

    /// <summary>
    /// Latest array from products_updated; null until the first message arrives.
    /// </summary>
    private Product[] myProductsArray;

    public override void Hide()
    {
        base.gameObject.SetActive(false);
    }

    public override void Show()
    {
        base.gameObject.SetActive(true);
    }

    private void Awake()
    {
        Messenger<Product[]>.AddListener("products_updated", ProductsUpdated);
        Hide();
    }

    private void OnDestroy()
    {
        Messenger<Product[]>.RemoveListener("products_updated", ProductsUpdated);
    }

    private void ProductsUpdated(Product[] productsArray)
    {
        myProductsArray = productsArray;
        ShowMetamaterials();
    }

    private void SetGray(UILabel label)
    {
        label.color = Color.gray;
        label.effectStyle = UILabel.Effect.None;
    }

    private void SetWhite(UILabel label)
    {
        label.color = Color.white;
        label.effectStyle = UILabel.Effect.Outline;
        // Each channel divided by 256 falls in the 0 to 1 range that Color expects; 172/256 gives
        // about 0.67.
        label.effectColor = new Color(12f / 256f, 94f / 256f, 172f / 256f);
        label.effectDistance = new Vector2(3f, 3f);
    }

    /// <summary>
    /// Linear search on definition.id that returns the first match.
    /// </summary>
    private Product GetProductByName(string name)
    {
        if (myProductsArray == null)
        {
            return null;
        }
        foreach (Product product in myProductsArray)
        {
            if (product.definition.id == name)
            {
                return product;
            }
        }
        return null;
    }

    public void ShowMatrices()
    {
        SetWhite(matrixLabel);
        SetGray(metamaterialsLabel);
        // The selection sprite's invert flag is true for this tab and false for the metamaterials
        // tab.
        selection.invert = true;
        metamaterialButton.color = Color.gray;
        matrixButton.color = Color.white;
        views[0].Init("com.dramerix.matr.1", GetProductByName("com.dramerix.matr.1"));
        views[1].Init("com.dramerix.matr.2", GetProductByName("com.dramerix.matr.2"));
        views[2].Init("com.dramerix.matr.3", GetProductByName("com.dramerix.matr.3"));
        views[3].Init("com.dramerix.matr.4", GetProductByName("com.dramerix.matr.4"));
        views[4].Init("com.dramerix.matr.5", GetProductByName("com.dramerix.matr.5"));
        views[5].Init("com.dramerix.matr.mak", GetProductByName("com.dramerix.matr.mak"));
    }

    public void ShowMetamaterials()
    {
        SetWhite(metamaterialsLabel);
        SetGray(matrixLabel);
        selection.invert = false;
        metamaterialButton.color = Color.white;
        matrixButton.color = Color.gray;
        views[0].Init("com.dramerix.gold.1000", GetProductByName("com.dramerix.gold.1000"));
        views[1].Init("com.dramerix.gold.2100", GetProductByName("com.dramerix.gold.2100"));
        views[2].Init("com.dramerix.gold.3200", GetProductByName("com.dramerix.gold.3200"));
        views[3].Init("com.dramerix.gold.4300", GetProductByName("com.dramerix.gold.4300"));
        views[4].Init("com.dramerix.gold.5400", GetProductByName("com.dramerix.gold.5400"));
        views[5].Init("com.dramerix.matr.mak", GetProductByName("com.dramerix.matr.mak"));
    }

    public void HideClickButton()
    {
        // Returns to the last active panel before hiding itself.
        Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.LAST_ACTIV_WINDOW, MessengerMode.DONT_REQUIRE_LISTENER);
        Hide();
    }
}
