/*
 * Percent wrapper whose only declared member, GetValue, returns the percentage as a double.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[ComImport]
[Guid("7AAA00C3-2DBB-479B-BFBA-71A7AE69A73D")]
public interface IQBPercentType : IBasicPropertyType
{
	[DispId(6)]
	double GetValue();
}
