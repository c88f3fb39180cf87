/*
 * Filter on the entity in a time-tracking query, whose single property returns an
 * ORTimeTrackingEntityFilter interface under dispatch ID 4.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330730-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface ITimeTrackingEntityFilter : IQBBase
{
	[DispId(4)]
	IORTimeTrackingEntityFilter ORTimeTrackingEntityFilter
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
