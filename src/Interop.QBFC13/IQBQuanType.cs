/*
 * Quantity wrapper whose only declared member, SetValue, takes the quantity as a double.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("7270D1C3-CEB2-4149-92FF-C8DFA8950907")]
[ComImport]
public interface IQBQuanType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue(double val);
}
