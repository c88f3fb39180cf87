/*
 * Match-criterion enum wrapper whose only declared member, SetValue, takes an ENMatchCriterion
 * value.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[ComImport]
[Guid("DF330821-953C-4813-BAEC-F65DDBBFEB5B")]
public interface IQBENMatchCriterionType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue(ENMatchCriterion val);
}
