/*
 * Returned sales rep record. ListID, TimeModified and EditSequence identify the stored record.
 * Initial and IsActive are wrappers, and SalesRepEntityRef links the rep to an entity by ListID or
 * FullName.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330824-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface ISalesRepRet : IQBBase
{
	[DispId(4)]
	IQBIDType ListID
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(6)]
	IQBDateTimeType TimeModified
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(7)]
	IQBStringType EditSequence
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(8)]
	IQBStringType Initial
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(9)]
	IQBBoolType IsActive
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(10)]
	IQBBaseRef SalesRepEntityRef
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
