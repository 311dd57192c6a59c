/// <summary>
/// Declares an empty class whose parameterless constructor does nothing.
/// </summary>
class i
{

	public i()
	{
	}
}
