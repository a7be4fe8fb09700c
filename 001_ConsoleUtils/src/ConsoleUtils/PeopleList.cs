/*
 * Exposes a native list of UTF-16 strings through WrappedCachedList by overriding its length and
 * element hooks. Each element is copied to a managed string by index, cast to uint for native.
 * DisposeChild frees the list once.
 */
namespace ConsoleUtils
{
	using System;
	using System.Runtime.InteropServices;
	using UnityAOT;
	
	/// <summary>
	/// The XUIDs the people picker returned.
	/// </summary>
	public class PeopleList: WrappedCachedList<string>
	{
		public PeopleList(): base()
		{
		}
		
		~PeopleList()
		{
			DisposeChild();
		}
		
		protected override string CreateIthElement(int i)
		{
			return Marshal.PtrToStringUni(ConsoleUtilsPlugin.PeopleList_GetAt(m_Self, (uint)i));
		}
		
		protected override void SetupLength()
		{
			Length = ConsoleUtilsPlugin.PeopleList_Length(m_Self);
		}
		
		protected override void DisposeChild()
		{
			if (m_Self != IntPtr.Zero)
			{
				ConsoleUtilsPlugin.PeopleList_Dispose(m_Self);
				m_Self = IntPtr.Zero;
			}
		}
	}
}
