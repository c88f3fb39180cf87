/*
 * Billable-status enum wrapper whose only declared member, SetValue, takes an ENBillableStatus
 * value.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330532-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface IQBENBillableStatusType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue(ENBillableStatus val);
}
