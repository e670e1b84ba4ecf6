namespace RenreRia
{
	/// <summary>
	/// A UI widget that carries a string id.
	/// </summary>
	public interface ITallenorUIStringIdentifier
	{
		string StringIdentifier { get; set; }
	}
}
