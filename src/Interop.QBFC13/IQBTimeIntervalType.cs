/*
 * Time-interval wrapper that splits a duration into short hours, minutes and seconds and keeps the
 * sign in a separate isNegative flag.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[ComImport]
[Guid("E2CF6ED7-E372-4C7D-AC22-71A88A93E39A")]
public interface IQBTimeIntervalType : IBasicPropertyType
{
	/// <summary>
	/// For example, 1 hour 30 minutes is passed as SetValue(1, 30, 0, false).
	/// </summary>
	[DispId(5)]
	void SetValue(short hours, short minutes, short seconds, bool isNegative);

	/// <summary>
	/// GetValue returns the same four parts through out parameters rather than as a single return
	/// value.
	/// </summary>
	[DispId(6)]
	void GetValue(out short hours, out short minutes, out short seconds, out bool isNegative);
}
