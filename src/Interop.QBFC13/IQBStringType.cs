/*
 * String wrapper in which SetValue and GetValue both pass text as a string, marshalled to and from
 * a COM BSTR on each call.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[ComImport]
[Guid("AB6669C8-5AE2-4EAF-A0E1-060E1422AE8E")]
public interface IQBStringType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue([MarshalAs(UnmanagedType.BStr)] string val);

	[DispId(6)]
	[return: MarshalAs(UnmanagedType.BStr)]
	string GetValue();
}
