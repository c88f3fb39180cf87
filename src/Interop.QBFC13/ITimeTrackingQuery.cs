/*
 * Query request for time entries. metaData takes an ENmetaData option through its enum wrapper,
 * and ORTimeTrackingTxnQuery, under dispatch ID 7, returns a nested interface through which the
 * query is set up further.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[ComImport]
[Guid("DF330279-953C-4813-BAEC-F65DDBBFEB5B")]
public interface ITimeTrackingQuery : IQBBase
{
	[DispId(4)]
	IQBENmetaDataType metaData
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(7)]
	IORTimeTrackingTxnQuery ORTimeTrackingTxnQuery
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
