/*
 * Runs the fireplace game. The score drains each frame at a rate set by its size, the fire effect
 * and loop sound follow whether any score is left, and the score is saved to PlayerPrefs on a
 * timer, on each change, on pause and on quit. Awake publishes the instance and reads the upgrade
 * level; Start then loads the level for that upgrade and the saved score, so
 * GameUIController.Instance must already be set. Levels and fireEffects are parallel arrays
 * indexed by the upgrade level.
 */
using UnityEngine;

public class Main : MonoBehaviour 
{
    public static Main Instance;
    public string scoreKey = "Score";
    public string fireplaceUpgradeKey = "FireplaceUpgradeLevel";

    public GameObject[] levels;
    public GameObject activeLevel;
    public int levelIndex;

    public AudioClip[] levelSound;
    public AudioClip dropSound;
    public AudioClip loopSound;
    

    public float score;
    public float scoreDecreaseMultiplier=1.0f;
    public int fireplaceUpgradeLevel;

    public float[] scoreMultiplierLevels = new float[] {1.0f,2.0f,3.0f,4.0f,5.0f};
    public int currentScoreMuliplierLevel;


    public int autoSaveTime = 5;
    public bool clearPrefs;

    private float autoSaveTimer;

    public GameObject[] fireEffects;
    public GameObject fireEffect;

    private GameUIController ui;

    private void Awake()
    {
        Instance = this;
        if (clearPrefs)
        {
            PlayerPrefs.DeleteAll();
        }
        fireplaceUpgradeLevel = PlayerPrefs.GetInt(fireplaceUpgradeKey, 0);
    }    

    private void Start()
    {
        ui = GameUIController.Instance;
        LoadLevel(fireplaceUpgradeLevel);
        LoadScore();
    }

    private void Update()
    {
        CheckMultiplier();
        FireTimer();
        AutoSave();
    }

    private void FireTimer()
    {
        if (score > 0)
        {
            if (!fireEffect.activeSelf)
            {
                StartFireEffect();
            }
            // Example: a score of 500 gives level 1 and rate 2.0, so 2 points drain per second of
            // scaled time.
            score -= scoreDecreaseMultiplier * Time.deltaTime;
            if(score<1)
            {
                StopFireEffect();
            }
            if (score < 0)
            {
                score = 0;
            }
            ui.UpdateCashLabel(score);
        }
    }

    private void StartFireEffect()
    {
        fireEffect.SetActive(true);
        SoundPlayer.Instance.PlayLoopSound(loopSound);
    }

    private void StopFireEffect()
    {
        fireEffect.SetActive(false);
        SoundPlayer.Instance.StopLoopSound();
    }

    private void CheckMultiplier()
    {
        // The thresholds 300, 1000, 3000 and 5000 map to indexes 0 to 4 of scoreMultiplierLevels.
        // A score of 10000 or more matches no branch and keeps the previous index.
        if (score < 300)
        {
            currentScoreMuliplierLevel = 0;
        }
        else if (score >= 300 && score < 1000)
        {
            currentScoreMuliplierLevel = 1;
        }
        else if (score >= 1000 && score < 3000)
        {
            currentScoreMuliplierLevel = 2;
        }
        else if (score >= 3000 && score < 5000)
        {
            currentScoreMuliplierLevel = 3;
        }
        else if (score >= 5000 && score < 10000)
        {
            currentScoreMuliplierLevel = 4;
        }
        scoreDecreaseMultiplier = scoreMultiplierLevels[currentScoreMuliplierLevel];
    }

    public void LoadLevel(int levelIndex)
    {
        // An index equal to levels.Length is ignored, so upgrading past the last level leaves the
        // current one active.
        if (levelIndex != levels.Length)
        {
            if (activeLevel && activeLevel.activeSelf)
            {
                activeLevel.SetActive(false);
            }
            this.levelIndex = levelIndex;
            // Unpauses the game in case a menu left timeScale at 0.
            Time.timeScale = 1;

            activeLevel = levels[levelIndex];
            activeLevel.SetActive(true);

            fireEffect = fireEffects[levelIndex];
        }
    }

    public void CloseLevel()
    {
        activeLevel.SetActive(false);
        SaveScore();
        Application.LoadLevel("menu");
        
    }

    private void AutoSave()
    {
        autoSaveTimer += Time.deltaTime;

        // autoSaveTime is counted in seconds of scaled time, and the timer restarts from 0,
        // dropping any overshoot.
        if (autoSaveTimer >= autoSaveTime)
        {
            autoSaveTimer = 0;
            SaveScore();
        }
    }

    private void SaveScore()
    {
        PlayerPrefs.SetFloat(scoreKey, score);
        PlayerPrefs.Save();
    }

    private void LoadScore()
    {
        score = PlayerPrefs.GetFloat(scoreKey, 0);
        ui.UpdateCashLabel(score);
    }

    public void IncreaseScore(int value)
    {
        score+=value;
        ui.UpdateCashLabel(score);
        SaveScore();
        ui.ShowScore(value);
    }
    public void DecreaseScore(int value)
    {
        score -= value;
        ui.UpdateCashLabel(score);
        SaveScore();
    }
    public void UpgradeFireplace()
    {
        // The counter is raised and stored even when LoadLevel ignores it at levels.Length.
        fireplaceUpgradeLevel++;
        ui.RecalculateLogs();
        LoadLevel(fireplaceUpgradeLevel);
        PlayerPrefs.SetInt(fireplaceUpgradeKey, fireplaceUpgradeLevel);
        PlayerPrefs.Save();
    }

    public bool CanBuySomething(int value)
    {
        if (score >= value)
        {
            return true;
        }
        return false;
    }

	void OnApplicationPause(bool pauseStatus)
	{
        // Saves only when the app is paused, not when it resumes.
        if (pauseStatus)
        {
		    SaveScore ();
        }
	}

	void OnApplicationQuit()
	{
		SaveScore ();
	}
}
