/// <summary>
/// Best score difficulty collection.
/// Хранится какая сложность
/// </summary>
public enum BestScoreDifficulity
{
	EASY,
	NORMAL,
	HARD
}
