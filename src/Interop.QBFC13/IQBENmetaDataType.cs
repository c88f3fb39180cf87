/*
 * Metadata-option enum wrapper whose only declared member, SetValue, takes an ENmetaData value.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("DF330113-953C-4813-BAEC-F65DDBBFEB5B")]
[ComImport]
public interface IQBENmetaDataType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue(ENmetaData val);
}
