/*
 * Employee-type enum wrapper in which SetValue and GetValue both carry an ENEmployeeType value.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330577-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface IQBENEmployeeTypeType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue(ENEmployeeType val);

	[DispId(6)]
	ENEmployeeType GetValue();
}
