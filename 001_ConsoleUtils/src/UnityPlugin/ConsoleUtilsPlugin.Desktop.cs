/*
 * Binds the native ConsoleUtils export that the callback thunks use to log caught exceptions as
 * UTF-16 text.
 */
namespace UnityPlugin
{
  using System.Runtime.InteropServices;

	internal class ConsoleUtilsLog
	{
		[DllImport("ConsoleUtils", EntryPoint = "LogCallbackException")]
		static public extern void LogCallbackException([MarshalAs(UnmanagedType.LPWStr)] string message);
	}
}
