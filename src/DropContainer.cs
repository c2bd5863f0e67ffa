/*
 * Acts as a drop target: when a dropped object carries a DroppableItem whose item can be used, it
 * plays the drop sound and uses the item. Start reads Main.Instance, replaces dropSound with
 * Main's clip and caches the UI2DSprite, so Main must exist before Start runs. ResetLevel
 * re-enables the collider, resets index and shows the first sprite.
 */
using UnityEngine;

public enum OnDropAction
{
	PlayTween,
	EnableObject,
	All,
	Win
}

public enum Items
{
	None,
	Item1,
	Item2,
	Item3,
	Item4,
	Item5,
	Item6,
	Item7,
	Item8
}

public class DropContainer : MonoBehaviour
{
	
	public Sprite[] bpSprites;
	public Items[] dropItem;
	public AudioClip[] actionSounds;
	
	//ActionsValue
	public int index;
	public OnDropAction onDropAction;
	public UIPlayTween[] tweenScripts;
	public GameObject[] enableGameObjects;
	public AudioClip dropSound;
	public bool disableColliderAfterAction;
	public bool disableObjectAfterAction;
	private UI2DSprite sprite;
	private bool showMenu;
	private Main main;
	private float winTimer=2f;
	
	void Start () 
	{
		main = Main.Instance;
		dropSound = main.dropSound;
		sprite = GetComponent<UI2DSprite>();
	}

	void Update ()
	{
	}
	
	void OnDrop (GameObject go) 
	{
		DroppableItem di = go.GetComponent<DroppableItem>();
		if(di != null && di.item.CanUse())
		{
			SoundPlayer.Instance.PlaySound(dropSound);
			di.item.UseItem();
		}
	}
	
	
	public void ResetLevel()
	{
		collider.enabled=true;
		index = 0;
		// ResetLevel shows bpSprites[0], so that array needs at least one entry.
		sprite.sprite2D = bpSprites[0];
	}
	
	private void PlayTween()
	{
		if(tweenScripts.Length > 0)
		{
			foreach (UIPlayTween script in tweenScripts) 
			{
				script.Play(true);
			}
			
		}
	}
	
	private void EnableGameObjects()
	{
		if(enableGameObjects.Length > 0)
		{
			foreach (GameObject go in enableGameObjects) 
			{
				go.SetActive(true);
			}
		}
	}
}
