/*
 * Imports the accessors for a native token-and-signature result handle: the token and signature
 * each come back as a raw pointer, and Dispose releases the handle after use.
 */
namespace ConsoleUtils
{
	using System;
	using System.Runtime.InteropServices;
	using UnityPlugin;
	using UnityAOT;
	
	public class GetTokenAndSignatureResultPlugin
	{
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr GetTokenAndSignatureResult_Token(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr GetTokenAndSignatureResult_Signature(IntPtr self);
		
		[DllImport("ConsoleUtils", CallingConvention = CallingConvention.StdCall)]
		public static extern void GetTokenAndSignatureResult_Dispose(IntPtr self);
	}
}
