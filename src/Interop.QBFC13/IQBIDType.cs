/*
 * ID wrapper in which SetValue and GetValue both pass the identifier as a string, marshalled to
 * and from a COM BSTR on each call.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("63F3DC98-5F0C-41F4-9AF4-5BB928729C89")]
[ComImport]
public interface IQBIDType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue([MarshalAs(UnmanagedType.BStr)] string val);

	[DispId(6)]
	[return: MarshalAs(UnmanagedType.BStr)]
	string GetValue();
}
