/*
 * Central NGUI controller for the shop screens, reached through a static Instance. At Start it
 * marks owned fireplace slots from Main's fireplace level. It then prepares every LogItem in a
 * fixed order: capture base price and score, load saved quantities, then scale prices to that
 * level. Other scripts call back into it to unlock slots, show floating score labels, update cash
 * and load a fireplace's level.
 */
using UnityEngine;

public enum SpriteName
{
    lock_off,
    lock_on
}
public enum BuyType
{
    None,
    SlotBuy,
    SlotUpgrade
}
public class GameUIController : MonoBehaviour
{
    public static GameUIController Instance;
    public UILabel cashLabel;

    public GameObject buyDialogContainer;
    public UILabel buyPriceLabel;

    public GameObject buyMenuContainer;

    public Transform scoreLabelsContainer;
    public GameObject scorePrefab;

    public GameObject fireplacesContainer;
    public FireplaceItem[] fireplaces;
    public FireplaceItem selectedFireplace;

    public GameObject logsContainer;
    public LogItem[] logItems;


    private BuyType mode;
    private bool isRedrawn;
    private Main main;
    private void Awake()
    {
        // This is assigned in Awake so that other components' Start methods can already read it.
        Instance = this;
    }

    private void Start()
    {
        main = Main.Instance;
        OpenSlots();
        // SetMainLogs must run before RecalculateLogs, because the recalculation scales from the
        // base values it stores.
        SetMainLogs();
        LoadLogsQuantity();
        RecalculateLogs();
    }

    private void Update()
    {
    }

    public void UpdateCashLabel(float value)
    {
        // The cast truncates toward zero, so 12.9 displays as "12".
        cashLabel.text = ((int)value).ToString();
    }


    private void OpenSlots()
    {
        int upgradeLvl = main.fireplaceUpgradeLevel;
        if (upgradeLvl != 0)
        {
            // At level 2, slots 0, 1 and 2 become purchased and the unlock call then opens slot 3.
            // At level 0 nothing is marked here.
            for (int i = 0; i <= upgradeLvl; i++)
            {
                fireplaces[i].isAvailable = true;
                fireplaces[i].isPurchased = true;
            }
            UnlockNextFarmSlot();
        }
        //SetEnabled false in unity editor
        fireplacesContainer.SetActive(true);
        fireplacesContainer.SetActive(false);
    }

    public void ShowScore(int value)
    {
        GameObject go = Instantiate(scorePrefab, scorePrefab.transform.position, Quaternion.identity) as GameObject;
        go.transform.parent = scoreLabelsContainer;
        go.transform.localScale = Vector3.one;
        // Random.Range with ints excludes its maximum, so x lies in -250..249.
        go.transform.localPosition = new Vector3(Random.Range(-250, 250), 0, 0);
        go.GetComponent<UILabel>().text = "+"+value + " sec";
    }

    public void UnlockNextFarmSlot()
    {
        // Only the first locked slot in array order is opened; if every slot is open, nothing
        // changes.
        foreach (FireplaceItem item in fireplaces)
        {
            if (!item.isAvailable)
            {
                item.isAvailable = true;
                break;
            }
        }
    }
    public void SetFarmSlot(FireplaceItem fslot)
    {
        selectedFireplace = fslot;
        // The selection is stored even for an unbought slot, but only a purchased slot loads its
        // level.
        if (selectedFireplace.isPurchased)
        {
            main.LoadLevel(selectedFireplace.index);
        }

    }

    public void ToggleFireplaceShop()
    {
        fireplacesContainer.SetActive(!fireplacesContainer.activeSelf);
    }

    public void ToggleLogsShop()
    {
        logsContainer.SetActive(!logsContainer.activeSelf);
    }

    private void SetMainLogs()
    {
        foreach (LogItem item in logItems)
        {
            item.SetMainScript();
        }
    }

    private void LoadLogsQuantity()
    {
        foreach (LogItem item in logItems)
        {
            item.LoadQuantity();
        }
    }
    
    public void RecalculateLogs()
    {
        foreach (LogItem item in logItems)
        {
            item.CalculatePriceAndScore();
        }
    }
}
