namespace ConsoleUtils
{
	/// <summary>
	/// What the mini guide opens on when ShowMiniGuideWithCommandUIAsync shows it.
	/// </summary>
	public enum MiniguideCommand
	{
		None,
		Party,
		Invite,
	}
}
