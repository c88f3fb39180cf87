/*
 * Root COM interface of the request, record and list interfaces here; its Type property returns an
 * object-type descriptor under dispatch ID 1.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("AF07D1A9-9337-4931-A8E1-A6E81DA172B9")]
[ComImport]
public interface IQBBase
{
	[DispId(1)]
	IObjectType Type
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
