/*
 * Wraps an app license and its per-product licenses around native handles. LicenseInformation
 * reads its user string through the shared cached-string helper, asks native for IsActive and
 * IsTrial on every get, and builds its ProductLicenseMap once. The map calls native on each lookup
 * or enumeration and wraps every license it returns in a new ProductLicense with its own handle.
 * Each class frees its handle in Dispose, which its finalizer also calls.
 */
namespace ConsoleUtils
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using UnityPlugin;
	
	/// <summary>
	/// The app's license as CurrentApp.LicenseInformation reports it.
	/// </summary>
	public class LicenseInformation: IDisposable
	{
		IntPtr m_Self;
		
		private string m_CurrentLicenseUserXuid;
		private ProductLicenseMap m_ProductLicenses;
		
		public string CurrentLicenseUserXuid
		{
			get
			{
				return Utils.MarshalCachedString(ref m_CurrentLicenseUserXuid, () => LicenseInformationPlugin.LicenseInformation_CurrentLicenseUserXuid(m_Self));
			}
		}
		
		/// <summary>
		/// Read from native on every call; nonzero counts as true.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return LicenseInformationPlugin.LicenseInformation_IsActive(m_Self) != 0;
			}
		}
		
		public bool IsTrial
		{
			get
			{
				return LicenseInformationPlugin.LicenseInformation_IsTrial(m_Self) != 0;
			}
		}
		
		/// <summary>
		/// Product id -> license of each in-app product.
		/// </summary>
		public ProductLicenseMap ProductLicenses
		{
			get
			{
				// The map is built on first access and kept, so every later get returns the same
				// object and native is asked for the ProductLicenses handle only once.
				if (m_ProductLicenses == null)
				{
					m_ProductLicenses = new ProductLicenseMap(LicenseInformationPlugin.LicenseInformation_ProductLicenses(m_Self));
				}
				return m_ProductLicenses;
			}
		}
		
		public LicenseInformation(IntPtr self)
		{
			m_Self = self;
		}
		
		~LicenseInformation()
		{
			Dispose();
		}
		
		public void Dispose()
		{
			if (m_Self != IntPtr.Zero)
			{
				LicenseInformationPlugin.LicenseInformation_Dispose(m_Self);
				m_Self = IntPtr.Zero;
			}
		}
	}
	
	/// <summary>
	/// Read-only map over the native ProductLicenses handle. Each ProductLicense it hands out owns
	/// its own native handle.
	/// </summary>
	public class ProductLicenseMap: IEnumerable<KeyValuePair<string, ProductLicense>>, IDisposable
	{
		IntPtr m_Self;
		
		public ProductLicenseMap(IntPtr self)
		{
			m_Self = self;
		}
		
		/// <summary>
		/// Null when the map has no such product.
		/// </summary>
		public ProductLicense this[string productId]
		{
			get
			{
				// A zero pointer means no such product. Every hit wraps a fresh ProductLicense, so
				// two lookups of one id give two objects, and each owns a handle to dispose.
				IntPtr value = LicenseInformationPlugin.LicenseInformation_ProductLicenses_Lookup(m_Self, productId);
				return value == IntPtr.Zero ? null : new ProductLicense(value);
			}
		}
		
		public IEnumerator<KeyValuePair<string, ProductLicense>> GetEnumerator()
		{
			IntPtr it = LicenseInformationPlugin.LicenseInformation_ProductLicenses_First(m_Self);
			try
			{
				// HasCurrent is checked before the first element, so an empty map yields nothing.
				// MoveNext then reports whether another element exists.
				for (bool more = LicenseInformationPlugin.LicenseInformation_ProductLicenses_Iterator_HasCurrent(it); more; more = LicenseInformationPlugin.LicenseInformation_ProductLicenses_Iterator_MoveNext(it))
				{
					IntPtr pair = LicenseInformationPlugin.LicenseInformation_ProductLicenses_Iterator_Current(it);
					// The key and value are taken out of the pair before the pair is disposed
					// below, so nothing reads the pair after it is freed. The value's handle stays
					// with the new ProductLicense.
					string key = Marshal.PtrToStringUni(LicenseInformationPlugin.LicenseInformation_ProductLicenses_KeyValuePair_Key(pair));
					ProductLicense value = new ProductLicense(LicenseInformationPlugin.LicenseInformation_ProductLicenses_KeyValuePair_Value(pair));
					LicenseInformationPlugin.LicenseInformation_ProductLicenses_KeyValuePair_Dispose(pair);
					yield return new KeyValuePair<string, ProductLicense>(key, value);
				}
			}
			finally
			{
				// This runs when the loop ends, and also when a foreach stops early and disposes
				// the enumerator, so the native iterator is released either way.
				LicenseInformationPlugin.LicenseInformation_ProductLicenses_Iterator_Dispose(it);
			}
		}
		
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		
		~ProductLicenseMap()
		{
			Dispose();
		}
		
		public void Dispose()
		{
			if (m_Self != IntPtr.Zero)
			{
				LicenseInformationPlugin.LicenseInformation_ProductLicenses_Dispose(m_Self);
				m_Self = IntPtr.Zero;
			}
		}
	}
}
