namespace ConsoleUtils
{
	using System;
	using UnityPlugin;
	using UnityAOT;
	
	/// <summary>
	/// Token and signature for one HTTP request; both strings are read once and cached, so they
	/// stay readable after Dispose frees the native result.
	/// </summary>
	public class GetTokenAndSignatureResult: IWrappedObject, IDisposable
	{
		IntPtr m_Self;
		
		private string m_Token;
		private string m_Signature;
		
		public string Token
		{
			get
			{
				return Utils.MarshalCachedString(ref m_Token, () => GetTokenAndSignatureResultPlugin.GetTokenAndSignatureResult_Token(m_Self));
			}
		}
		
		public string Signature
		{
			get
			{
				return Utils.MarshalCachedString(ref m_Signature, () => GetTokenAndSignatureResultPlugin.GetTokenAndSignatureResult_Signature(m_Self));
			}
		}
		
		public GetTokenAndSignatureResult()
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
		
		~GetTokenAndSignatureResult()
		{
			Dispose();
		}
		
		public void Dispose()
		{
			if (m_Self != IntPtr.Zero)
			{
				GetTokenAndSignatureResultPlugin.GetTokenAndSignatureResult_Dispose(m_Self);
				m_Self = IntPtr.Zero;
			}
		}
	}
}
