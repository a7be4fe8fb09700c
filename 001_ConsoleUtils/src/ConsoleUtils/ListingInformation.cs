/*
 * Declares the native imports for a store listing and wraps them in ListingInformation. The
 * wrapper starts with no handle, and whoever produces the listing installs one through
 * SetNativePtr. After that, Name and FormattedPrice read through the cached-string helper, and
 * Dispose releases the handle once.
 */
namespace ConsoleUtils
{
	using System;
	using System.Runtime.InteropServices;
	using UnityPlugin;
	using UnityAOT;
	
	public class ListingInformationPlugin
	{
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr ListingInformation_Name(IntPtr self);
		
		/// <summary>
		/// The price as the store displays it, currency included.
		/// </summary>
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr ListingInformation_FormattedPrice(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern void ListingInformation_Dispose(IntPtr self);
	}
	
	/// <summary>
	/// The app's store listing, as LoadListingInformationAsync delivers it.
	/// </summary>
	public class ListingInformation: IWrappedObject, IDisposable
	{
		IntPtr m_Self;
		
		private string m_Name;
		private string m_FormattedPrice;
		
		public string Name
		{
			get
			{
				return Utils.MarshalCachedString(ref m_Name, () => ListingInformationPlugin.ListingInformation_Name(m_Self));
			}
		}
		
		public string FormattedPrice
		{
			get
			{
				return Utils.MarshalCachedString(ref m_FormattedPrice, () => ListingInformationPlugin.ListingInformation_FormattedPrice(m_Self));
			}
		}
		
		/// <summary>
		/// The handle stays zero until SetNativePtr runs, so a Dispose before then does nothing.
		/// </summary>
		public ListingInformation()
		{
			m_Self = IntPtr.Zero;
		}
		
		public void SetNativePtr(IntPtr self)
		{
			m_Self = self;
		}
		
		public IntPtr GetNativePtr()
		{
			return m_Self;
		}
		
		~ListingInformation()
		{
			Dispose();
		}
		
		public void Dispose()
		{
			// The zero check makes a second Dispose do nothing, such as the finalizer's call after
			// an explicit one.
			if (m_Self != IntPtr.Zero)
			{
				ListingInformationPlugin.ListingInformation_Dispose(m_Self);
				m_Self = IntPtr.Zero;
			}
		}
	}
}
