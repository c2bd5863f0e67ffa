/*
 * Opens the iOS link on iPhone players and the Android link on every other platform.
 */
using UnityEngine;

public class OpenUrl : MonoBehaviour 
{
    public string andoidURL;
    public string iosURL;

    private void OnClick()
    {
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? iosURL : andoidURL);
    }
}
