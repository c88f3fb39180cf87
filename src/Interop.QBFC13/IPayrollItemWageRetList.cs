/*
 * Indexed COM collection of returned wage payroll items, read through Count and GetAt(index).
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF331131-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface IPayrollItemWageRetList : IQBBase
{
	[DispId(4)]
	[return: MarshalAs(UnmanagedType.Interface)]
	IPayrollItemWageRet GetAt(int index);

	[DispId(5)]
	int Count { get; }
}
