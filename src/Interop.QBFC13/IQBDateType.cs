/*
 * Date wrapper in which SetValue and GetValue both carry a plain DateTime and take no extra flag.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("07854CBB-01EF-4DF1-A92E-78CEC69FEFE9")]
[ComImport]
public interface IQBDateType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue(DateTime val);

	[DispId(6)]
	DateTime GetValue();
}
