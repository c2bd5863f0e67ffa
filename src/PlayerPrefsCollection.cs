/// <summary>
/// Player prefs collection.
/// Используется для хранения названии параметров в PlayerPrefs
/// </summary>
public enum PlayerPrefsCollection
{
	LevelList,
	LastCompletedLevel,	
	SoundVolume,
	RateUs,
    FarmState,
    Score
}
