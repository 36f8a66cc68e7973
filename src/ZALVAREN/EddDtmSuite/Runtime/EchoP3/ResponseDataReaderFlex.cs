/*
 * Walks a response buffer made of tagged elements. Each element is a 2-byte type tag followed by a
 * body. The tag selects which Flex item is created, and that item reads its body and advances the
 * shared index. Parsing stops at the end of the buffer, at a tag this reader does not handle,
 * after one element when that is requested, or at the first item that fails to read.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
	public class ResponseDataReaderFlex
	{
		byte[] responseData;

		public CurveDataFlex RawEchoCurve;
		public CurveDataFlex BaselineCurve;
		public CurveDataFlex DifferenceBaselineCurve;
		public EchoDataFlex EchoList;
		public AdditionalInformationEchoCurveFlex AddCurveData;
		public DetectionCurveFlex DetectionCurve;

		public bool Read(byte[] responseData)
		{
			int tmp = 0;
			// Parses from offset 0 through the whole buffer.
			return Read(responseData, false, ref tmp);
		}

		/// <summary>
		/// idx is passed by reference, so a caller reading one element at a time can resume where
		/// the last element ended.
		/// </summary>
		public bool Read(byte[] responseData, bool readOneElement, ref int idx)
		{
			bool result = true;
			this.responseData = responseData;
			do
			{
				// The tag is two bytes, and the index moves past it before the item reads its
				// body.
				var next = EchoDataItem.ReadNextType(responseData, idx);
				idx += 2;
				switch (next)
				{
					case EchoDataItem.CurveTypes.EchoList:
						EchoList = new EchoDataFlex(next);
						// A failing item returns false at once. Items read before it stay
						// assigned, and a repeated tag replaces the earlier item.
						if (!EchoList.Read(responseData, ref idx))
							return false;
						break;
					case EchoDataItem.CurveTypes.RawEchoCurve:
						RawEchoCurve = new CurveDataFlex(next);
						if (!RawEchoCurve.Read(responseData, ref idx))
							return false;
						break;
					case EchoDataItem.CurveTypes.Baseline:
						BaselineCurve = new CurveDataFlex(next);
						if (!BaselineCurve.Read(responseData, ref idx))
							return false;
						break;
					case EchoDataItem.CurveTypes.DifferenceBaseline:
						DifferenceBaselineCurve = new CurveDataFlex(next);
						if (!DifferenceBaselineCurve.Read(responseData, ref idx))
							return false;
						break;
					case EchoDataItem.CurveTypes.AddCurveData:
						AddCurveData = new AdditionalInformationEchoCurveFlex(next);
						if (!AddCurveData.Read(responseData, ref idx))
							return false;
						break;
                    case EchoDataItem.CurveTypes.DetectionCurveInfo:
                        DetectionCurve = new DetectionCurveFlex(next);
                        if (!DetectionCurve.Read(responseData, ref idx))
                            return false;
                        break;
					// Any tag not listed here moves idx to the end, which ends the loop. This
					// includes tags that the enum defines but this reader does not handle.
					default:
						idx = responseData.Length;
						break;
				}
			} while (idx < responseData.Length && !readOneElement);

			return result;
		}
	}
}
