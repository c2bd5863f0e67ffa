/*
 * Represents one kind of log in the shop. Buying spends Main's score for more stock, and using a
 * log spends stock to add score through Main. Quantity is saved per item in PlayerPrefs, and price
 * and score are rescaled from captured base values. GameUIController calls SetMainScript,
 * LoadQuantity and then CalculatePriceAndScore at startup.
 */
using UnityEngine;

public class LogItem : MonoBehaviour 
{
    public int index;
    public int quantity;
    public bool isAvailable;
    public bool isPurchased;

    public int buyPrice = 200;
    public int score = 2;
    public int maxQuantity = 99;
    public int buyAtOnce = 1;
    public string quantityKey = "Quantity";

    public UILabel priceLabel;
    public UILabel quantityLabel;

    private UISprite icon;

    private int fireplaceLevel;
    private int startBuyPrice;
    private int startScore;
    
    private Main main;


	private void OnEnable()
	{
        main = Main.Instance;
		UpdateQuantityLabel();
	}

	private void Awake ()
	{
        icon = GetComponentInChildren<UISprite>();
	}
	
	void Start () {
        main = Main.Instance;
	}
	

	void Update () {
	}

    public void Buy()
    {
        if (Main.Instance.CanBuySomething(buyPrice) && quantity < maxQuantity)
        {
            Main.Instance.score -= buyPrice;
            quantity+=buyAtOnce;
            // Stock is capped at maxQuantity: at 98 with buyAtOnce 5 the result is 99, and the
            // full buyPrice is still taken.
            quantity = Mathf.Clamp(quantity, 0, maxQuantity);
            SaveQuantity();
            UpdateQuantityLabel();
        }
    }

    private void ChangeIcon()
    {
        if (quantity > 0)
        {
            icon.spriteName = "drova_" + (index+1).ToString();
        }
        else
        {
            icon.spriteName = "drova_" + (index+1).ToString() + ".1";
        }
    }

    public void CalculatePriceAndScore()
    {
        fireplaceLevel = main.fireplaceUpgradeLevel;
        // Each fireplace level adds half the base value, rounded up. Base score 2 at level 3 gives
        // 2 + 1.5 × 2 = 5, and a base price of 200 gives 500.
        score = Mathf.CeilToInt(startScore + (fireplaceLevel / 2.0f * startScore));
        buyPrice = Mathf.CeilToInt(startBuyPrice + (fireplaceLevel / 2.0f * startBuyPrice));
        UpdatePriceLabel();
    }

    private void UpdatePriceLabel()
    {
        if (buyPrice != 0)
        {
            priceLabel.text = buyPrice.ToString();
        }
        else
        {
            priceLabel.text = "FREE";
        }
    }

    private void UpdateQuantityLabel()
    {
        quantityLabel.text = "x" + quantity.ToString();
    }

    private void OnClick()
    {
        if (isAvailable && !isPurchased)
        {
            Buy();
        }
    }

    public void UseItem()
    {
        if(quantity>0)
        {
            quantity--;
            SaveQuantity();
            UpdateQuantityLabel();
            main.IncreaseScore(score);
        }
    }


    public bool CanUse()
    {
        return quantity>0?true:false;
    }

    private void SaveQuantity()
    {
        // With the default key, index 0 is stored as "Quantity_0"; a missing key loads as 0.
        PlayerPrefs.SetInt(quantityKey + "_" + index, quantity);
        PlayerPrefs.Save();
    }

    public void LoadQuantity()
    {
        quantity = PlayerPrefs.GetInt(quantityKey + "_" + index, 0);
        UpdateQuantityLabel();
    }

    public void SetMainScript()
    {
        main = Main.Instance;
        // The base values must be captured before any recalculation; capturing them again
        // afterward would scale from numbers that were already scaled.
        startBuyPrice = buyPrice;
        startScore = score;
    }
}
