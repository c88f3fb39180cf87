/*
 * Reference to another list entry, named either by a ListID wrapper or by a FullName string
 * wrapper. It declares Type again under the same dispatch ID 1 that IQBBase uses.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("80771AA1-3C1B-4288-A52B-123FC735A11A")]
[ComImport]
public interface IQBBaseRef : IQBBase
{
	[DispId(1)]
	IObjectType Type
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(4)]
	IQBIDType ListID
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(5)]
	IQBStringType FullName
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
