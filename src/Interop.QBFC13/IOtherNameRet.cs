/*
 * Read-only COM view of one returned other-name record. Each property returns a wrapper interface
 * rather than a raw value, and the primitive value is read through that wrapper's GetValue. The
 * Guid attribute fixes the interface identity the runtime uses when a COM object is cast to this
 * type.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330782-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface IOtherNameRet : IQBBase
{
	/// <summary>
	/// ListID comes back as an ID wrapper, whose GetValue returns the identifier as a
	/// BSTR-marshalled string.
	/// </summary>
	[DispId(4)]
	IQBIDType ListID
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(6)]
	IQBDateTimeType TimeModified
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(7)]
	IQBStringType EditSequence
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	/// <summary>
	/// Name is a single string wrapper, separate from the Salutation, FirstName, MiddleName and
	/// LastName wrappers that follow.
	/// </summary>
	[DispId(8)]
	IQBStringType Name
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(9)]
	IQBBoolType IsActive
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(11)]
	IQBStringType Salutation
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(12)]
	IQBStringType FirstName
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(13)]
	IQBStringType MiddleName
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(14)]
	IQBStringType LastName
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	/// <summary>
	/// OtherNameAddress returns a nested address interface instead of a primitive wrapper, so its
	/// fields are read one level further down.
	/// </summary>
	[DispId(16)]
	IAddress OtherNameAddress
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(18)]
	IQBStringType Phone
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(23)]
	IQBStringType Email
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[DispId(26)]
	IQBStringType AccountNumber
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}
}
