/*
 * Date-time wrapper whose SetValue takes a DateTime together with an asDateOnly flag, and whose
 * GetValue returns a DateTime.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("249D6278-7966-488E-A5ED-B02BD9004D58")]
[ComImport]
public interface IQBDateTimeType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue(DateTime val, bool asDateOnly);

	[DispId(6)]
	DateTime GetValue();
}
