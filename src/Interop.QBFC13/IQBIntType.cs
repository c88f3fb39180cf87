/*
 * Integer wrapper in which SetValue and GetValue both carry a 32-bit int.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("FD8E099F-28DE-4AE6-AB07-E93FB323BAC9")]
[ComImport]
public interface IQBIntType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue(int val);

	[DispId(6)]
	int GetValue();
}
