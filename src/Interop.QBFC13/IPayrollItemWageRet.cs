/*
 * Returned wage payroll item with the add request's Name, IsActive and ExpenseAccountRef, plus
 * ListID, TimeModified and EditSequence for the stored record. The dispatch IDs differ from those
 * of the add request: ExpenseAccountRef is 12 here and 8 there.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330632-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface IPayrollItemWageRet : IQBBase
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
	IQBStringType Name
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

	[DispId(12)]
	IQBBaseRef ExpenseAccountRef
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
