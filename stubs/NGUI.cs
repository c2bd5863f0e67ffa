// Stand-in for NGUI: the widgets hold what the scripts set; nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
	public float alpha = 1;
}

public class UISprite : MonoBehaviour
{
	public string spriteName;
}

public class UI2DSprite : MonoBehaviour
{
	public Sprite sprite2D;
}

public class UIButton : MonoBehaviour
{
	public Color defaultColor, disabledColor;
	public bool isEnabled = true;
	public string normalSprite;
}

public class UIDragDropItem : MonoBehaviour
{
	// The dragged copy is let go on a surface: it is done with.
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		NGUITools.Destroy(gameObject);
	}
}

public class UIPlayTween : MonoBehaviour
{
	public void Play(bool forward)
	{
	}
}

public static class NGUITools
{
	public static void Destroy(Object obj) => Object.Destroy(obj);
}
