/*
 * Item details for a single side: a description, an ORPrice interface under dispatch ID 5, and an
 * account reference.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[ComImport]
[Guid("DF330894-953C-4813-BAEC-F65DDBBFEB5B")]
public interface ISalesOrPurchase : IQBBase
{
	[DispId(4)]
	IQBStringType Desc
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(5)]
	IORPrice ORPrice
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(6)]
	IQBBaseRef AccountRef
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
