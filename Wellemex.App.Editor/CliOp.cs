namespace Wellemex.App.Editor
{
	/// <summary>
	/// Indexes of the appearance options in EditorArgs.Args.
	/// </summary>
	public enum CliOp
	{
		App = 0,
		Config = 1,
		Theme = 2,
		Accent = 3,
		Language = 4,
		ClearColor = 5,
	}
}
