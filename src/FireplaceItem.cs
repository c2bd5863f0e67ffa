/*
 * Drives one fireplace shop button. Start fetches the Main and GameUIController singletons, and
 * Update restyles the button and price label every frame from isAvailable and isPurchased. A click
 * on an available, unbought slot calls Buy, which charges Main, raises its fireplace level and has
 * the UI unlock the next slot.
 */
using UnityEngine;

public class FireplaceItem : MonoBehaviour 
{
    public int index;
    public int level;
    public bool isAvailable;
    public bool isPurchased;

    public int buyPrice = 300;
    public UILabel priceLabel;

    private UIButton buttonScript;
    private Main main;
    private GameUIController ui;
	// Use this for initialization
	void Awake ()
	{
        buttonScript = GetComponent<UIButton>();
	}
	
	void Start ()
	{
        main = Main.Instance;
        ui = GameUIController.Instance;
	}
	
	// Update is called once per frame
	private void Update ()
	{
        ChangeIcon();
	    UpdatePriceLabel();
	}


    public void Upgrade()
    {
        level++;
    }

    public void Buy()
    {
        // All three checks must pass, or nothing is charged or changed.
        if(isAvailable && !isPurchased && main.CanBuySomething(buyPrice))
        {
            isPurchased = true;
            main.DecreaseScore(buyPrice);
            main.UpgradeFireplace();
            ui.UnlockNextFarmSlot();
        }
    }


    private void ChangeIcon()
    {
        // Only an available, unbought slot is clickable; the else-if below catches every other
        // state, so the button always ends up either enabled white or disabled.
        if(isAvailable && !isPurchased)
        {
            buttonScript.defaultColor = Color.white;
            buttonScript.isEnabled = true;
        }
        else if(!isAvailable && !isPurchased || isPurchased)
        {
            // Green marks the purchased slot that equals Main's current fireplace level; other
            // purchased or locked slots are gray.
            if(isPurchased && index == main.fireplaceUpgradeLevel)
                buttonScript.disabledColor = Color.green;
            else
                buttonScript.disabledColor = Color.gray;

            buttonScript.isEnabled = false;
        }
    }

    private void OnClick()
    {
        if(isAvailable && !isPurchased)
        {
            Buy();
        }
    }

    private void UpdatePriceLabel()
    {
        // A check mark takes priority over any price, and a zero price shows "FREE".
        if (isPurchased)
        {
            priceLabel.text = "✔";
        }
        else if(buyPrice != 0)
        {
            priceLabel.text = buyPrice.ToString();
        }
        else
        {
            priceLabel.text = "FREE";
        }
    }
}
