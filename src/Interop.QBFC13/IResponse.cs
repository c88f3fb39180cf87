/*
 * One response to a processed request. StatusCode, StatusSeverity and StatusMessage describe the
 * outcome, and Type tells the kind of response. Detail is typed only as IQBBase, so reading
 * returned records needs a cast to a derived list interface such as IOtherNameRetList.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("E6B8B892-9537-4FEB-A75E-1B0C9095A7BE")]
[ComImport]
public interface IResponse
{
	[DispId(1)]
	int StatusCode
	{
		get;
	}

	[DispId(2)]
	string StatusSeverity
	{
		[return: MarshalAs(UnmanagedType.BStr)]
		get;
	}

	[DispId(3)]
	string StatusMessage
	{
		[return: MarshalAs(UnmanagedType.BStr)]
		get;
	}

	[DispId(4)]
	IQBBase Detail
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(5)]
	IResponseType Type
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
