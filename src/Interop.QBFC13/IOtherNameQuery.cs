/*
 * COM-imported query request for other-name records, whose single property returns the list-query
 * selector through dispatch ID 5.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330127-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface IOtherNameQuery : IQBBase
{
	[DispId(5)]
	IORListQuery ORListQuery
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
