using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// One text label drawn on a page picture. Left/Top is the anchor point, TextAlign says how
    /// the text lies to it. TextId is translated, a Text ending in "()" names a device function.
    /// </summary>
    public class PictureLabelInfo
    {
        public enum LabelAlignment
        {
            left = 0,
            [XmlIgnore] Left = 0,
            center = 1,
            [XmlIgnore] Center = 1,
            [XmlIgnore] middle = 1,
            right = 2,
            [XmlIgnore] Right = 2
        }

        [XmlAttribute]
        public string ID = "";
        [XmlAttribute]
        public int Left;
        [XmlAttribute]
        public int Top;
        [XmlAttribute]
        public string Text = "";
        [XmlAttribute]
        public string TextId = "";
        [XmlAttribute]
        public LabelAlignment TextAlign = LabelAlignment.left;
    }

    public class PictureLabelInfoCollection : List<PictureLabelInfo>
    {
    }

    /// <summary>
    /// The labels of one picture; Name is the file name of the picture.
    /// </summary>
    public class PictureLabelInfos : INamedItem
    {
        [XmlAttribute]
        public string Name { get; set; } = "";

        [XmlArrayItem(typeof(PictureLabelInfo))]
        public PictureLabelInfoCollection Items = new PictureLabelInfoCollection();
    }

    /// <summary>
    /// The label infos of all pictures of a device (xml\PictureLabelInfos.xml).
    /// </summary>
    public class AllPictureLabelInfos
    {
        [XmlArrayItem(typeof(PictureLabelInfos))]
        public NamedItemList<PictureLabelInfos> Items = new NamedItemList<PictureLabelInfos>();
    }

    /// <summary>
    /// An overlay drawn over the empty page picture (file name in PagesV2).
    /// </summary>
    public class OverlayPicture
    {
        [XmlAttribute]
        public string Name;
    }

    public class OverlayPictureSelectionItem
    {
        [XmlAttribute]
        public string ID;
        [XmlAttribute]
        public string Name;
        [XmlArrayItem(typeof(PictureLabelInfo))]
        public PictureLabelInfoCollection PictureLabelItems = new PictureLabelInfoCollection();
    }

    /// <summary>
    /// An overlay chosen by the result of a device function: the item whose ID equals it is drawn.
    /// </summary>
    public class OverlayPictureSelection : OverlayPicture
    {
        [XmlAttribute]
        public string Function;
        [XmlArrayItem(typeof(OverlayPictureSelectionItem))]
        public List<OverlayPictureSelectionItem> Items = new List<OverlayPictureSelectionItem>();
    }

    /// <summary>
    /// A page picture built from overlays and labels, found by its ID.
    /// </summary>
    public class PictureInfo
    {
        [XmlAttribute]
        public string ID;
        [XmlArrayItem(typeof(OverlayPicture))]
        [XmlArrayItem(typeof(OverlayPictureSelection))]
        public List<OverlayPicture> PictureOverlayItems = new List<OverlayPicture>();
        [XmlArrayItem(typeof(PictureLabelInfo))]
        public PictureLabelInfoCollection PictureLabelItems = new PictureLabelInfoCollection();
    }

    public class PictureInfoCollection : List<PictureInfo>
    {
        public PictureInfo GetItemByID(string id)
        {
            return Find(p => p.ID == id);
        }
    }

    /// <summary>
    /// The overlay pictures of a device (xml\PictureInfos.xml).
    /// </summary>
    public class PictureInfos
    {
        [XmlArrayItem(typeof(PictureInfo))]
        public PictureInfoCollection Items = new PictureInfoCollection();
    }
}
