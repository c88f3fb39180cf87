/*
 * Query request for terms, whose single property returns the list-query selector through dispatch
 * ID 5.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330134-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface ITermsQuery : IQBBase
{
	[DispId(5)]
	IORListQuery ORListQuery
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
