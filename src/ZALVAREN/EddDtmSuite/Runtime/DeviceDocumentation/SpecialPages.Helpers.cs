/*
 * Helpers for special documentation pages. AddImage renders a picture through the PictureGenerator
 * delegate into the shared Images list, n builds indexed variable names, and
 * SetColourSelectionOutputs fills one colour-range page. That page's values and sync state are
 * read through VariablesAccess at the block in BlockContext, and the page is then attached to that
 * context's parent element.
 */
using System.Collections.Generic;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        /// <summary>
        /// Nothing happens when no generator is set or it returns null or empty data. Otherwise the
        /// picture is stored under imageName with text imageName plus ".png", so a second call with
        /// the same name leaves one entry: the newer picture.
        /// </summary>
        static void AddImage(string imageName, PictureType pictureType, object arg, double scalingFactor = 1.0)
        {
            var picBase64Data = PictureGenerator?.Invoke(pictureType, arg);
            if (!string.IsNullOrEmpty(picBase64Data))
            {
                var newPicture = new Picture { PictureAsBytes = picBase64Data, ScalingFactor = scalingFactor };
                if (newPicture != null)
                {
                    newPicture.Name = imageName;
                    newPicture.Text = imageName + ".png";

                    // vorhandenes Bild löschen
                    var existingImage = Images.Find(image => image.Name == imageName);
                    if (existingImage != null)
                    {
                        Images.Remove(existingImage);
                    }

                    // Bild hinzufügen
                    Images.Add(newPicture);
                }
            }
        }


		LocalTimeEvents.UtcToLocalTimeEvent SetUtcToLocalTime = null;

		public SpecialPages()
		{
		}
		

		static EventListLabels labelsList = new EventListLabels();
		static SelectionLists enumList = new SelectionLists();

		static int Id = 0;

        static int iErrorOverviewCounter = 0;

        /// <summary>
        /// Joins the parts with no separator, e.g. n("LedRangeBlinkRange", 2, "_Blink") gives
        /// "LedRangeBlinkRange2_Blink".
        /// </summary>
        internal static string n(string prefix, int idx, string postfix)
        {
            return string.Format("{0}{1}{2}", prefix, idx, postfix);
        }

		/// <summary>
		/// Adds the upper value, colour selection and blink parameters for range idx, plus the
		/// custom RGB triple when the function set reports that range visible. The page is appended
		/// to context.parentElement only after its parameters are added.
		/// </summary>
		void SetColourSelectionOutputs(int idx, string value, SXmlElement sxeSelPage, P3PulsFaFunctions func, DtmMethodArgument arg, ref BlockContext context)
		{
            AddParameter(n("LedRangeColourRange1", idx, "_UpperValue"), dictionary.Text("FentaTia_sId_200707_090234"), value, VariablesAccess.IsSyncronized(n("LedRangeColourRange1", idx, "_UpperValue"), context.blockNo), true, sxeSelPage);
            AddParameter(n("ColourSelectionCurrentOutputRange", idx, "_ColourSelection"), dictionary.Text("FentaTia_sId_180515_084638"), VariablesAccess.GetValue(n("LedRangeColourRange", idx, "_ColourSelection"), context.blockNo), VariablesAccess.IsSyncronized(n("LedRangeColourRange", idx, "_ColourSelection"), context.blockNo), true, sxeSelPage);
            if (func.ColourSelectionRangeXVisible(arg, idx))
            {
                // Builds "red:green:blue" from the three customer colour variables, e.g. 255, 0
                // and 128 give "255:0:128".
                string str;
                str = arg.Variables.GetVariable(n("LedRangeCustomerColourRange", idx, "_Red")).ValueStr;
                str = str + ":" + arg.Variables.GetVariable(n("LedRangeCustomerColourRange", idx, "_Green")).ValueStr;
                str = str + ":" + arg.Variables.GetVariable(n("LedRangeCustomerColourRange", idx, "_Blue")).ValueStr;
                AddParameter(string.Format("ColourRgbValueCurrentOutputRange{0}_RGB", idx), arg.Dictionary.Text("FentaTia_sId_180515_084638"), str, sxeSelPage);
            }

			AddParameter(n("LedRangeBlinkRange", idx, "_Blink"), sxeSelPage, context.blockNo, Indent.Standard);
            context.parentElement.AddElement(sxeSelPage);
		}


		enum Indent { Left, Standard, Right };

		/// <summary>
		/// Carries the block number for variable lookups and the element that finished pages are
		/// appended to.
		/// </summary>
		struct BlockContext
		{
			public SpecialPages pages;
			public int blockNo;
			public SXmlElement parentElement;
		}
    }
}
