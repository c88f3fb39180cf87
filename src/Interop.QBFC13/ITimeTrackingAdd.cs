/*
 * Add request for one time entry. It takes a date, references to the entity, customer, service
 * item, class and wage payroll item, a duration, notes and a billable status. Each property
 * returns a wrapper that the caller fills with SetValue; for references, the caller fills the
 * ListID or FullName wrapper.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330643-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface ITimeTrackingAdd : IQBBase
{
	[DispId(4)]
	IQBDateType TxnDate
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(5)]
	IQBBaseRef EntityRef
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(6)]
	IQBBaseRef CustomerRef
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(7)]
	IQBBaseRef ItemServiceRef
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	/// <summary>
	/// Duration takes hours, minutes and seconds separately with a sign flag, so 7.5 hours is
	/// SetValue(7, 30, 0, false).
	/// </summary>
	[DispId(9)]
	IQBTimeIntervalType Duration
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(10)]
	IQBBaseRef ClassRef
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	/// <summary>
	/// This references the kind of wage payroll item that IPayrollItemWageAdd creates, by its
	/// ListID or FullName.
	/// </summary>
	[DispId(11)]
	IQBBaseRef PayrollItemWageRef
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(12)]
	IQBStringType Notes
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(13)]
	IQBENBillableStatusType BillableStatus
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
