/*
 * Indexed COM collection of returned other-name records: Count gives its size and GetAt(index)
 * returns one record.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF331117-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface IOtherNameRetList : IQBBase
{
	[DispId(4)]
	[return: MarshalAs(UnmanagedType.Interface)]
	IOtherNameRet GetAt(int index);

	[DispId(5)]
	int Count { get; }
}
