/*
 * Holds the log prefix for the anti-cheat code.
 */
namespace CodeStage.AntiCheat.Common
{
	internal class Constants
	{
		internal const string LOG_PREFIX = "[ACTk] ";
	}
}
