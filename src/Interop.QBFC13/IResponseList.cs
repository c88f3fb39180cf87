/*
 * Indexed collection of responses. Unlike the record lists, it puts dispatch ID 2 on the Count
 * getter and uses 3 for GetAt.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("E324CBA9-DB3A-47A0-8AA5-CA6B898E28F8")]
[ComImport]
public interface IResponseList
{
	int Count
	{
		[DispId(2)]
		get;
	}

	[DispId(3)]
	[return: MarshalAs(UnmanagedType.Interface)]
	IResponse GetAt(int index);
}
