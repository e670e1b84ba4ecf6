namespace TORVILOR
{
	/// <summary>
	/// What a TorvilorUtilButton opens.
	/// </summary>
	public enum TorvilorUtilButtonType
	{
		/// <summary>
		/// Values are implicitly 0, 1 and 2, so reordering changes any stored or serialized number.
		/// </summary>
		ForParents,
		Privacry,
		MoreExciting,
	}
}
