/*
 * Account-type enum wrapper. SetValue takes an ENAccountType, and GetAsString, under dispatch ID
 * 8, returns the value as a BSTR-marshalled string.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330109-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface IQBENAccountTypeType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue(ENAccountType val);

	[DispId(8)]
	[return: MarshalAs(UnmanagedType.BStr)]
	string GetAsString();
}
