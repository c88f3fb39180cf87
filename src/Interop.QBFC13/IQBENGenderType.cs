/*
 * Gender enum wrapper whose only declared member, GetValue, returns an ENGender.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330628-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface IQBENGenderType : IBasicPropertyType
{
	[DispId(6)]
	ENGender GetValue();
}
