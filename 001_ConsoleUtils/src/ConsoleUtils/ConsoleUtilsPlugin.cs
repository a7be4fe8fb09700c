/*
 * Declares the managed entry points into the native ConsoleUtils library and holds no logic of its
 * own: every member is either an extern import or a delegate type that native code calls back
 * through. The imports cover the plugin lifecycle, online-state and bandwidth queries, system UI
 * launchers, token requests and handle-based access to people lists. Most asynchronous calls pair
 * a callback with a userData pointer supplied by the caller and return only a one-byte bool.
 * Pointers returned here are raw native values, and nothing in this class converts them.
 */
namespace ConsoleUtils
{
	using System;
	using System.Runtime.InteropServices;
	using UnityPlugin;
	using UnityAOT;
	
	public class ConsoleUtilsPlugin
	{
		/// <summary>
		/// These first imports give no CallingConvention, so they use the DllImport default
		/// (Winapi). The later imports state StdCall explicitly.
		/// </summary>
		[DllImport("ConsoleUtils")]
		public static extern int InitializePlugin(int creationFlags);
		
		[DllImport("ConsoleUtils")]
		public static extern int UpdatePlugin();
		
		[DllImport("ConsoleUtils")]
		public static extern int GetConsoleOnlineState();
		
		/// <summary>
		/// The delegate crosses as a raw function pointer, so the caller must keep that delegate
		/// object reachable for as long as it stays registered. The same object is what
		/// RemoveOnlineStateChangedCallback should receive.
		/// </summary>
		[DllImport("ConsoleUtils")]
		public static extern void RegisterOnlineStateChangedCallback([MarshalAs(UnmanagedType.FunctionPtr)] OnOnlineStateChangedDelegate callback);
		
		[DllImport("ConsoleUtils")]
		public static extern void RemoveOnlineStateChangedCallback([MarshalAs(UnmanagedType.FunctionPtr)] OnOnlineStateChangedDelegate callback);
		
		/// <summary>
		/// U1 marshals the return as a single byte rather than the default four-byte Win32 BOOL.
		/// Every bool-returning import below uses the same setting.
		/// </summary>
		[DllImport("ConsoleUtils")]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool RequestBandwidthMeasurement([MarshalAs(UnmanagedType.FunctionPtr)] OnBandwidthMeasurementRequestDelegate callback);
		
		/// <summary>
		/// All four strings go out as UTF-16 (LPWStr). The return is only a bool, so any token data
		/// has to come through the callback, which also takes a userData pointer.
		/// </summary>
		[DllImport("ConsoleUtils")]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool GetTokenAndSignatureAsync(int userId, [MarshalAs(UnmanagedType.LPWStr)] string httpMethod, [MarshalAs(UnmanagedType.LPWStr)] string url, [MarshalAs(UnmanagedType.LPWStr)] string headers, [MarshalAs(UnmanagedType.LPWStr)] string body, ObjectResultCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool ShowMiniGuide(int userid, GenericActionCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool ShowEpg(int userid, GenericActionCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr PrimaryServiceConfigId();
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr SandboxId();
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr TitleId();
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr Version();
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool ShowHelp(int userId, GenericActionCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool ShowForError([MarshalAs(UnmanagedType.LPWStr)] string appContext, uint hResult, GenericActionCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool LaunchKinectSetupUIAsync(uint userId, GenericActionCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool LaunchPartyUIAsync(uint userId, GenericActionCallback callback, IntPtr userData);
		
		/// <summary>
		/// LPArray hands native code a bare pointer to an array of UTF-16 string pointers, copied
		/// in only. That means numRecipientUserIdList is the only length the native side sees.
		/// </summary>
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool ShowComposeMessageUIAsync(uint userId, [MarshalAs(UnmanagedType.LPWStr)] string defaultMessageText, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr), In] string[] recipientUserIdList, int numRecipientUserIdList, GenericActionCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool ShowMiniGuideWithCommandUIAsync(int userId, MiniguideCommand command, GenericActionCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool ShowProfileCardUIAsync(int userId, [MarshalAs(UnmanagedType.LPWStr)] string targetXuid, GenericActionCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool ShowSendInvitesUIAsync(int userId, GenericActionCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool SnapDefaultBroadcastApp(int userId, GenericActionCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool LaunchAchievementsUIAsync(uint userId, uint titleId, GenericActionCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool LaunchRecentPlayersUIAsync(uint userId, GenericActionCallback callback, IntPtr userData);
		
		/// <summary>
		/// Uses the same array scheme twice, so each list travels with its own count.
		/// minimumSelectionCount and maximumSelectionCount bound the selection, and the outcome
		/// arrives as an object pointer through ObjectResultCallback.
		/// </summary>
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool ShowPeoplePickerUIAsync(uint userId, [MarshalAs(UnmanagedType.LPWStr)] string promptText, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr), In] string[] selectFromUserIdList, int numSelectFrom, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr), In] string[] preselectedUserIdList, int numPreselected, uint minimumSelectionCount, uint maximumSelectionCount, ObjectResultCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool TrySnapOther(uint userId, [MarshalAs(UnmanagedType.LPWStr)] string uri, SnapThunk callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool TrySnapSelf(SnapThunk callback, IntPtr userData);
		
		/// <summary>
		/// A people list is an opaque native handle: read its size with PeopleList_Length, fetch
		/// entries by an index below that size with GetAt, and release it with PeopleList_Dispose.
		/// </summary>
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr PeopleList_GetAt(IntPtr self, uint idx);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern uint PeopleList_Length(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern void PeopleList_Dispose(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern void RegisterForProtocolActivation();
		
		/// <summary>
		/// Callback shape for TrySnapOther and TrySnapSelf: a uint status, a one-byte bool (I1) and
		/// the userData pointer given with the request. It uses StdCall to match those imports.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void SnapThunk(uint result, [MarshalAs(UnmanagedType.I1)] bool lresult, IntPtr userData);
	}
}
