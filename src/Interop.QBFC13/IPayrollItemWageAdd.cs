/*
 * Add request for a wage payroll item. The caller fills it by getting each property wrapper and
 * calling its SetValue, and gives the expense account as a reference set through its ListID or
 * FullName.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330971-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface IPayrollItemWageAdd : IQBBase
{
	[DispId(4)]
	IQBStringType Name
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(5)]
	IQBBoolType IsActive
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(8)]
	IQBBaseRef ExpenseAccountRef
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
