/*
 * Price wrapper in which SetValue and GetValue both carry the price as a double.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.QBFC13;

[Guid("40D68DF9-8F78-4D8A-ACFD-FFA98690A3F7")]
[ComImport]
public interface IQBPriceType : IBasicPropertyType
{
	[DispId(5)]
	void SetValue(double val);

	[DispId(6)]
	double GetValue();
}
