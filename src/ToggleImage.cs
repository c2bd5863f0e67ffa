/*
 * Swaps a UIButton's normal sprite between two names as a boolean state flips on each click. The
 * state starts from startingState but starts off when the audio listener volume is zero.
 */
using UnityEngine;

public class ToggleImage : MonoBehaviour 
{

    public string trueSpriteName;
    public string falseSpriteName;
    public UIButton button;
    public bool startingState = true;

    public bool State {get;private set;}

	// Use this for initialization
	void Start () 
    {
        State = startingState;

		if(AudioListener.volume == 0)
		{
			State = false;
		}

        if(State)
        {
            button.normalSprite = trueSpriteName;
        }
        else
        {
            button.normalSprite = falseSpriteName;
        }
	}


    public void OnClick()
    {
        // Only the flag and the sprite change here; the volume itself is not touched.
        State = !State;
        if (State)
        {
            button.normalSprite = trueSpriteName;
        }
        else
        {
            button.normalSprite = falseSpriteName;
        }
    }
}
