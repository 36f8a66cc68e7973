using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace MultiView
{
	/// <summary>
	/// A file viewer window the MultiViewer opens as MDI child (echo curves, trends, event lists).
	/// </summary>
	public interface IViewerClientWindow
	{
		void SetEnv(TextProvider dictionary, DtmContext context);
		void AddInit();
		string OpenFile();
		string OpenFile(string sFileName);
		void Renew();
	}
}
