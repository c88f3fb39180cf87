/*
 * Modify form for sales-or-purchase details, in which AccountRef uses dispatch ID 6, as it does in
 * ISalesOrPurchase.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330959-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface ISalesOrPurchaseMod : IQBBase
{
	[DispId(6)]
	IQBBaseRef AccountRef
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
