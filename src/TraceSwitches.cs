namespace BelneVel.VarStatKey
{
	/// <summary>
	/// Trace switches of the control; their levels are set in the host application's
	/// configuration file.
	/// </summary>
	internal sealed class TraceSwitches
	{
		internal static readonly System.Diagnostics.TraceSwitch General =
			new System.Diagnostics.TraceSwitch("General", "Warnings and errors of the control");

		TraceSwitches()
		{
		}
	}
}
