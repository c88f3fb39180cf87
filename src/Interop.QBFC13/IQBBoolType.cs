/*
 * Boolean wrapper. SetValue writes the value and GetValue reads it, under the dispatch IDs 5 and 6
 * that the other wrappers also use.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("49F6520C-9BA9-48F0-8B0B-F28C451DAEEE")]
[ComImport]
public interface IQBBoolType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue(bool val);

	[DispId(6)]
	bool GetValue();
}
