namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// How a response body is matched against the expected string
	/// </summary>
	public enum ContentMatchingType
	{
		Equals,
		Contains
	}
}
