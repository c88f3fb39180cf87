/*
 * Query request for sales reps, whose single property returns the list-query selector through
 * dispatch ID 5.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[ComImport]
[Guid("DF330136-953C-4813-BAEC-F65DDBBFEB5B")]
public interface ISalesRepQuery : IQBBase
{
	[DispId(5)]
	IORListQuery ORListQuery
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
