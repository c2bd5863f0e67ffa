/*
 * Shows a LogItem as a draggable NGUI icon, refreshes its sprite and "x" quantity label from the
 * item every frame, and removes itself once it is dropped onto a surface.
 */
using UnityEngine;

public class DroppableItem : UIDragDropItem 
{
    public LogItem item;
    private UISprite icon;
    public UILabel quantityLabel;

	// Use this for initialization
	private void Awake ()
	{
        icon = GetComponentInChildren<UISprite>();
	}
	
	// Update is called once per frame
	private void Update () {
        ChangeIcon();
        UpdateQuantityLabel();
	}

    /// <summary>
    /// Index 0 gives "drova_1" while the item is stocked and "drova_1.1" once its quantity reaches
    /// zero.
    /// </summary>
    private void ChangeIcon()
    {
        if(item.quantity >0)
        {
            icon.spriteName = "drova_" + (item.index+1).ToString();
        }
        else
        {
            icon.spriteName = "drova_" + (item.index+1).ToString() + ".1";
        }
    }

    private void UpdateQuantityLabel()
    {
        quantityLabel.text = "x"+item.quantity.ToString();
    }


    /// <summary>
    /// A null surface means the drop landed nowhere, so the icon is kept.
    /// </summary>
    protected override void OnDragDropRelease(GameObject surface)
    {
        if (surface != null)
        {
            NGUITools.Destroy(gameObject);
        }
        base.OnDragDropRelease(surface);
    }
}
