/*
 * Contract for a tank editing page: initialized with a curve definition, step, picture path and
 * text provider, it returns its data and pictures and raises change, action and validation events.
 */
using System.Drawing;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	public interface IEditPage
	{
		LinCurveDefinition GetData();
		void Initialize(LinCurveDefinition tank, AssiStep step, string picturePath, TextProvider dictionary);
		Bitmap GetBitmap();
		Bitmap GetBitmap(int width, int height);

		string Highlight
		{
			get;
		}
		string Label
		{
			get;
		}

		event TankEditBase.OnChangedEventHandler OnChanged;
		event TankEditBase.OnActionEventHandler OnAction;
		event TankEditBase.OnValidationEventHandler OnValidation;
	}
}
