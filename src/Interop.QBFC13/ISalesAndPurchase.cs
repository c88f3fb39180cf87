/*
 * Sales-side item details: a description string, a sales price wrapper holding a double, and an
 * income account reference given by ListID or FullName.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[ComImport]
[Guid("DF330925-953C-4813-BAEC-F65DDBBFEB5B")]
public interface ISalesAndPurchase : IQBBase
{
	[DispId(4)]
	IQBStringType SalesDesc
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(5)]
	IQBPriceType SalesPrice
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(6)]
	IQBBaseRef IncomeAccountRef
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
