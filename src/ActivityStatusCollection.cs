/// <summary>
/// Activity status collection.
/// Хранится какую операцию выполняет кран
/// </summary>
public enum ActivityStatusCollection
{
	Idle,
	Move,
	Push
}
