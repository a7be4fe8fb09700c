/*
 * Exposes the native current-app licensing and purchase calls to managed code. CurrentAppPlugin
 * and LicenseInformationPlugin are raw imports, and CurrentApp turns them into static properties
 * and async operations. Each async method builds an op object, passes the op's handle as userData
 * next to a static thunk, and hands the native bool start result to op.Validate. For the listing
 * request, the thunk shown here resolves that handle back to the op, completes it and frees the
 * handle. License-change notices come from one native registration, made by CurrentApp.Create and
 * removed by Destroy, and are raised as the static OnLicenseChanged event.
 */
namespace ConsoleUtils
{
	using System;
	using System.Runtime.InteropServices;
	using UnityPlugin;
	using UnityAOT;
	
	public class CurrentAppPlugin
	{
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr CurrentApp_LinkUri();
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr CurrentApp_LicenseInformation();
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern System.Guid CurrentApp_AppId();
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool CurrentApp_GetAppReceiptAsync(GenericStringCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool CurrentApp_GetProductReceiptAsync([MarshalAs(UnmanagedType.LPWStr)] string productId, GenericStringCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool CurrentApp_LoadListingInformationAsync(ObjectResultCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool CurrentApp_RequestAppPurchaseAsync([MarshalAs(UnmanagedType.I1)] bool includeReceipt, GenericStringCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool CurrentApp_RequestProductPurchaseAsync([MarshalAs(UnmanagedType.LPWStr)] string productId, [MarshalAs(UnmanagedType.I1)] bool includeReceipt, GenericStringCallback callback, IntPtr userData);
		
		/// <summary>
		/// Unregistering takes no arguments, so the native side cannot tell one registration from
		/// another. CurrentApp makes only one registration, through Create.
		/// </summary>
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern void CurrentApp_RegisterForLicenseChanged(GenericNoticeCallback callback, IntPtr userData);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern void CurrentApp_UnRegisterForLicenseChanged();
	}
	
	public class CurrentApp: IDisposable
	{
		public delegate void OnLicenseChangedDelegate();
		
		/// <summary>
		/// Native code calls this when the license changes. userData is ignored because the
		/// registration passes IntPtr.Zero. Exceptions thrown by subscribers are logged here
		/// instead of unwinding into the native caller.
		/// </summary>
		[MonoPInvokeCallback(typeof(GenericNoticeCallback))]
		public static void EventLicenseChangedThunk(IntPtr userData)
		{
			try
			{
				if (CurrentApp.OnLicenseChanged != null)
				{
					CurrentApp.OnLicenseChanged();
				}
			}
			catch (Exception e)
			{
				ConsoleUtilsLog.LogCallbackException(Utils.FormatException(e));
			}
		}
		
		/// <summary>
		/// Completes a LoadListingInformationAsync request. userData is the value from
		/// op.GetHandle(), which GetMyObject resolves back to the waiting op. If it resolves to
		/// null, nothing happens. Otherwise the op receives the status and result pointer, and only
		/// after that is its handle freed.
		/// </summary>
		[MonoPInvokeCallback(typeof(ObjectResultCallback))]
		public static void ObjectLoadListingInformationAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
		{
			try
			{
				GetObjectAsyncOp<ListingInformation> op = (GetObjectAsyncOp<ListingInformation>)AsyncOp<GetObjectAsyncOp<ListingInformation>>.GetMyObject(userData);
				if (op != null)
				{
					op.Complete(result, lresult);
					op.FreeHandle();
				}
			}
			catch (Exception e)
			{
				ConsoleUtilsLog.LogCallbackException(Utils.FormatException(e));
			}
		}
		
		/// <summary>
		/// The event is static, so subscribers stay attached across Destroy and Create. It is
		/// raised only from EventLicenseChangedThunk, which is the callback the constructor
		/// registers.
		/// </summary>
		public static event CurrentApp.OnLicenseChangedDelegate OnLicenseChanged;
		
		/// <summary>
		/// Singleton managed by Create and Destroy; it is null whenever no license-change
		/// registration is held.
		/// </summary>
		private static CurrentApp gInstance = null;
		/// <summary>
		/// Delegates handed to native code live in static fields so the garbage collector cannot
		/// reclaim them while native code may still call them.
		/// </summary>
		private static GenericNoticeCallback gEventLicenseChangedThunk = new GenericNoticeCallback(EventLicenseChangedThunk);
		
		private static ObjectResultCallback gObjectLoadListingInformationAsyncThunk = new ObjectResultCallback(ObjectLoadListingInformationAsyncThunk);
		
		/// <summary>
		/// Passes the import itself rather than its result, leaving Utils.MarshalUri to call it and
		/// convert the pointer.
		/// </summary>
		public static Uri LinkUri
		{
			get
			{
				return Utils.MarshalUri(CurrentAppPlugin.CurrentApp_LinkUri);
			}
		}
		
		public static LicenseInformation LicenseInformation
		{
			get
			{
				// A zero pointer means no license object and is returned as null. Any other
				// pointer is wrapped in a LicenseInformation.
				IntPtr result = CurrentAppPlugin.CurrentApp_LicenseInformation();
				if (result == IntPtr.Zero)
				{
					return null;
				}
				return new LicenseInformation(result);
			}
		}
		
		public static System.Guid AppId
		{
			get
			{
				return CurrentAppPlugin.CurrentApp_AppId();
			}
		}
		
		/// <summary>
		/// The op's handle goes out as userData beside GetStringAsyncThunk. The native bool start
		/// result goes to Validate, and whatever Validate returns is what the caller receives.
		/// </summary>
		public static GetStringAsyncOp GetAppReceiptAsync(GetStringAsyncOp.GetStringAsyncCallback callback)
		{
			GetStringAsyncOp op = new GetStringAsyncOp(callback);
			return op.Validate(CurrentAppPlugin.CurrentApp_GetAppReceiptAsync(GetStringAsyncOp.GetStringAsyncThunk, op.GetHandle()));
		}
		
		public static GetStringAsyncOp GetProductReceiptAsync(string productId, GetStringAsyncOp.GetStringAsyncCallback callback)
		{
			GetStringAsyncOp op = new GetStringAsyncOp(callback);
			return op.Validate(CurrentAppPlugin.CurrentApp_GetProductReceiptAsync(productId, GetStringAsyncOp.GetStringAsyncThunk, op.GetHandle()));
		}
		
		/// <summary>
		/// Uses its own thunk rather than the string thunk, because completion has to cast to
		/// GetObjectAsyncOp&lt;ListingInformation&gt;. The callback may be omitted.
		/// </summary>
		public static GetObjectAsyncOp<ListingInformation> LoadListingInformationAsync(GetObjectAsyncOp<ListingInformation>.GetObjectAsyncCallback callback = null)
		{
			GetObjectAsyncOp<ListingInformation> op = new GetObjectAsyncOp<ListingInformation>(callback);
			return op.Validate(CurrentAppPlugin.CurrentApp_LoadListingInformationAsync(CurrentApp.gObjectLoadListingInformationAsyncThunk, op.GetHandle()));
		}
		
		public static GetStringAsyncOp RequestAppPurchaseAsync(bool includeReceipt, GetStringAsyncOp.GetStringAsyncCallback callback)
		{
			GetStringAsyncOp op = new GetStringAsyncOp(callback);
			return op.Validate(CurrentAppPlugin.CurrentApp_RequestAppPurchaseAsync(includeReceipt, GetStringAsyncOp.GetStringAsyncThunk, op.GetHandle()));
		}
		
		public static GetStringAsyncOp RequestProductPurchaseAsync(string productId, bool includeReceipt, GetStringAsyncOp.GetStringAsyncCallback callback)
		{
			GetStringAsyncOp op = new GetStringAsyncOp(callback);
			return op.Validate(CurrentAppPlugin.CurrentApp_RequestProductPurchaseAsync(productId, includeReceipt, GetStringAsyncOp.GetStringAsyncThunk, op.GetHandle()));
		}
		
		/// <summary>
		/// Registers for license changes with IntPtr.Zero as userData. Create checks for an
		/// existing instance, so going through it avoids a second registration.
		/// </summary>
		public CurrentApp()
		{
			CurrentAppPlugin.CurrentApp_RegisterForLicenseChanged(CurrentApp.gEventLicenseChangedThunk, IntPtr.Zero);
		}
		
		public void Dispose()
		{
			CurrentAppPlugin.CurrentApp_UnRegisterForLicenseChanged();
		}
		
		/// <summary>
		/// Idempotent: while an instance exists, a further call does nothing, so no duplicate
		/// native registration is made.
		/// </summary>
		public static void Create()
		{
			if (CurrentApp.gInstance == null)
			{
				CurrentApp.gInstance = new CurrentApp();
			}
		}
		
		/// <summary>
		/// Unregisters before clearing the field, so a later Create registers again. When there is
		/// no instance it does nothing.
		/// </summary>
		public static void Destroy()
		{
			if (CurrentApp.gInstance != null)
			{
				CurrentApp.gInstance.Dispose();
				CurrentApp.gInstance = null;
			}
		}
	}
	
	/// <summary>
	/// Handle-based imports for a license object. ProductLicenses gives a map handle read with
	/// Length, Lookup and HasKey. First gives an iterator read with HasCurrent, Current and
	/// MoveNext. Key-value pair handles are read with KeyValuePair_Key and KeyValuePair_Value. Each
	/// kind of handle has its own Dispose.
	/// </summary>
	public class LicenseInformationPlugin
	{
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr LicenseInformation_CurrentLicenseUserXuid(IntPtr self);
		
		/// <summary>
		/// IsActive and IsTrial return int rather than a marshaled bool, so conversion is left to
		/// the caller.
		/// </summary>
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern int LicenseInformation_IsActive(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern int LicenseInformation_IsTrial(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr LicenseInformation_ProductLicenses(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern uint LicenseInformation_ProductLicenses_Length(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr LicenseInformation_ProductLicenses_Lookup(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string key);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool LicenseInformation_ProductLicenses_HasKey(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string key);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern void LicenseInformation_ProductLicenses_Dispose(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr LicenseInformation_ProductLicenses_First(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern void LicenseInformation_ProductLicenses_Iterator_Dispose(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr LicenseInformation_ProductLicenses_Iterator_Current(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool LicenseInformation_ProductLicenses_Iterator_HasCurrent(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		[return : MarshalAs(UnmanagedType.U1)]
		public static extern bool LicenseInformation_ProductLicenses_Iterator_MoveNext(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern void LicenseInformation_ProductLicenses_KeyValuePair_Dispose(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr LicenseInformation_ProductLicenses_KeyValuePair_Key(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr LicenseInformation_ProductLicenses_KeyValuePair_Value(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern void LicenseInformation_Dispose(IntPtr self);
		
		/// <summary>
		/// Returned as a raw unsigned 64-bit value with no conversion here.
		/// </summary>
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern ulong LicenseInformation_ExpirationDate(IntPtr self);
	}
}
