namespace ConsoleUtils
{
	using System;
	using System.Runtime.InteropServices;
	
	public class ProductLicensePlugin
	{
		/// <summary>
		/// Returns an int flag instead of a marshalled bool; nonzero means active.
		/// </summary>
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern int ProductLicense_IsActive(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern void ProductLicense_Dispose(IntPtr self);
	}
	
	/// <summary>
	/// The license of one in-app product.
	/// </summary>
	public class ProductLicense: IDisposable
	{
		IntPtr m_Self;
		
		public bool IsActive
		{
			get
			{
				return ProductLicensePlugin.ProductLicense_IsActive(m_Self) != 0;
			}
		}
		
		public ProductLicense(IntPtr self)
		{
			m_Self = self;
		}
		
		~ProductLicense()
		{
			Dispose();
		}
		
		public void Dispose()
		{
			if (m_Self != IntPtr.Zero)
			{
				ProductLicensePlugin.ProductLicense_Dispose(m_Self);
				m_Self = IntPtr.Zero;
			}
		}
	}
}
