using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// PictureGeneratorGenericOverlay
    /// </summary>
    public class PictureGeneratorGenericOverlay : PictureGenerator
    {

        /// <summary>
        /// Holds the id.
        /// </summary>
        protected string id = null;

        /// <summary>
        /// Holds the overlay selection.
        /// </summary>
        private string overlaySelection = null;

        /// <summary>
        /// Constructor PictureGeneratorGenericOverlay
        /// </summary>
        /// <param name="id"></param>
        public PictureGeneratorGenericOverlay(string id)
        {
            this.id = id;
        }

        /// <summary>
        /// Constructor PictureGeneratorGenericOverlay
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isOverlaySelection"></param>
        public PictureGeneratorGenericOverlay(string id, bool isOverlaySelection)
        {
            this.overlaySelection = id;
        }

        /// <summary>
        /// getPicture
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        protected override Bitmap getPicture(string selectedItem)
        {
            Bitmap bmp = PictureGenerator.LoadPictureFile(System.IO.Path.Combine(pictPath, @"pages\leer.png"));
            Graphics picGraph = Graphics.FromImage(bmp);

            DtmMethodArgument args = new DtmMethodArgument(this.instData, this.context, this.dictionary, this.blockNo);
            args.AssistantMode = assistantMode;

            DtmMethodsBase method = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            if (this.pictureInfos == null)
                return null;
            
            if (this.overlaySelection != null)
            {
                this.id = PagePictureFiles.PictureOverlaySelector(overlaySelection, context, instData, blockNo);
            }

            // select the picture via name
            if (this.id == null)
                return null;

            PictureInfo info = this.pictureInfos.Items.GetItemByID(this.id);

            if (info == null)
                return null;

            System.Collections.ArrayList colls = new System.Collections.ArrayList();

            //first draw background picture
            foreach (OverlayPicture op in info.PictureOverlayItems)
            {
                #region OverlayPictureSelection

                if (op is OverlayPictureSelection)
                {
                    OverlayPictureSelection ops = op as OverlayPictureSelection;
                    foreach (OverlayPictureSelectionItem opsi in ops.Items)
                    {
                        string ret = method.InvokeFunction(ops.Function, args, "") as string;

                        if (ret == opsi.ID && opsi.Name != null)
                        {
#if DEBUG
                            try
                            {
#endif
                            using (Bitmap overlayBmp = new Bitmap(System.IO.Path.Combine(pictPath, @"PagesV2\" + opsi.Name)))
                            {
                                overlayBmp.SetResolution(72f, 72f);
                                picGraph.DrawImage(overlayBmp, 0, 0);
                            }
                            colls.Add(opsi.PictureLabelItems);
#if DEBUG
                            }
                            catch(Exception ex)
                            {
                                   System.Diagnostics.Debug.WriteLine("Error loading image PagesV2\\" + opsi.Name +  " -> " + ex.Message);
                                   return null;
                            }
#endif
                        }
                    }
                #endregion
                }
                else
                {
                    if (op.Name != null)
                    {
#if DEBUG
                        try
                        {
#endif
                            using (Bitmap overlayBmp = new Bitmap(System.IO.Path.Combine(pictPath, @"PagesV2\" + op.Name)))
                            {
                                overlayBmp.SetResolution(72f, 72f);
                                picGraph.DrawImage(overlayBmp, 0, 0);
                            }
#if DEBUG
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Debug.WriteLine("Error loading image PagesV2\\" + op.Name + " -> " + ex.Message);
                            return null;
                        }
#endif
                    }
                }
            }


            SolidBrush brush = new SolidBrush(Color.Black);
            int uiFontSize = (int)(9 * (long)100 / bmp.HorizontalResolution);

            //non-overwritable labels
            foreach (PictureLabelInfo label in info.PictureLabelItems)
            {
                DrawLabel(label, picGraph, brush, selectedItem, uiFontSize);
            }

            //labels from collections
            foreach (object o in colls)
            {
                PictureLabelInfoCollection plic = o as PictureLabelInfoCollection;

                if (plic != null)
                {
                    foreach (PictureLabelInfo label in plic)
                    {
                        DrawLabel(label, picGraph, brush, selectedItem, uiFontSize);
                    }
                }
            }

            return bmp;
        }
    }
}
