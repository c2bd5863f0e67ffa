/*
 * Tracks the menu state of a scene and drives pause, win, lose and mute. Awake sets the state from
 * the loaded scene name, restores the saved mute flag into the global listener volume and keeps
 * the screen awake. On a GameMenu object, Update reopens the win or lose screen every frame while
 * in that state, and lowers the volume to 0.3 outside play unless sound is muted. GameOver and Win
 * only set the state that Update acts on.
 */
using UnityEngine;

public enum MenuType
{
    MainMenu,
    GameMenu
}

public enum MenuState
{
    None,
    Game,
    MainMenu,
    PauseGame,
    WinMenu,
    LooseMenu,
    LevelSelect
}

public class Menu : MonoBehaviour 
{
    public static Menu Instance; 
    public MenuType menuType;
    public MenuState state;
    public GameObject gameMenuButton;

    public GameObject gameMenu;
    public GameObject winMenu;
    public GameObject looseMenu;

    private bool audioMuted;
    private int audioVol=1;
    private void Awake()
    {
        Instance = this;
        // AudioMute stores the volume itself: 1 for sound on and 0 for muted, with 1 as the
        // default.
        audioVol= PlayerPrefs.GetInt("AudioMute", 1);
        AudioListener.volume = audioVol;
		if(audioVol == 0)
		{
			audioMuted = true;
		}
		else
		{
			audioMuted = false;
		}
        Time.timeScale = 1;
        // Any other scene name leaves state at its serialized value.
        if (Application.loadedLevelName == "sc_game")
        {
            state = MenuState.Game;
        }
        else if (Application.loadedLevelName == "sc_menu")
        {
            state = MenuState.MainMenu;
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
    private void Start ()
    {
	}

    
    private void Update()
    {
        if (menuType == MenuType.GameMenu)
        {
            switch (state)
            {
                case MenuState.WinMenu :ShowWinMenu();
                    break;

                case MenuState.LooseMenu : ShowLooseMenu();
                    break;

                case MenuState.PauseGame :
                    break;

                case MenuState.Game:
                    break;
            }

            if (!audioMuted)
            {
                if (state == MenuState.Game)
                {
                    AudioListener.volume = audioVol;
                }
                else
                {
                    // Example: pausing sets state to PauseGame, so the volume drops to 0.3 until
                    // CloseGameMenu restores Game and volume 1.
                    AudioListener.volume = 0.3f;
                }
            }
        }
    }

    public void MuteSound()
    {
        audioMuted = !audioMuted;
        // The toggle is saved at once, so Awake in the next scene restores it.
        audioVol = audioMuted ? 0 : 1;
        AudioListener.volume = audioVol;
        PlayerPrefs.SetInt("AudioMute", audioVol);
        PlayerPrefs.Save();
    }

    public void QuitGame()
    {
        Application.Quit();
    }
	
	public void ShowGameMenu()
	{
        state = MenuState.PauseGame;
		// A timeScale of 0 freezes scaled-time work such as the score drain and autosave timer in
		// Main.
		Time.timeScale = 0;
		gameMenu.SetActive(true);
        gameMenuButton.SetActive(false);
	}

    private void ShowWinMenu()
    {
        winMenu.SetActive(true);
        gameMenuButton.SetActive(false);
    }

    private void ShowLooseMenu()
    {
        Time.timeScale = 0;
        looseMenu.SetActive(true);
        SoundPlayer.Instance.MuteSounds(true);
        gameMenuButton.SetActive(false);
    }

    private void CloseAllMenu()
    {
        winMenu.SetActive(false);
        looseMenu.SetActive(false);
        gameMenu.SetActive(false);
        Time.timeScale = 1;
    }
    
	public void CloseGameMenu()
	{
        state = MenuState.Game;
		Time.timeScale = 1;
		gameMenu.SetActive(false);
        gameMenuButton.SetActive(true);
	}

    public void GameOver()
    {
        state = MenuState.LooseMenu;
    }

    public void Win()
    {
        state = MenuState.WinMenu;
    }
}
