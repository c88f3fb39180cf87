/*
 * Amount wrapper whose only declared member, SetValue, takes the amount as a double.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("A32EDA93-C2C7-4457-B01D-D1001F7849E1")]
[ComImport]
public interface IQBAmountType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue(double val);
}
