/*
 * Holds display flags and colours for the user interface and persists them as XML through
 * XmlSerializer. The Color properties are hidden from the serializer and are exposed instead
 * through string properties that call SerializeColor and DeserializeColor. As a result each stored
 * colour is text such as NamedColor:White or ARGBColor:255:255:255:102. LoadFromFile falls back to
 * a new instance with the field defaults on any error, and SaveSettings swallows its errors. The
 * echo curve and trend flags are not persisted, so they are false again after a load.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime
{
  [Serializable]
  public class ViewSettings
  {
    /// <summary>
    /// The member names are written literally as the prefix of each stored colour and are parsed
    /// back ignoring case, so renaming a member stops existing files from loading.
    /// </summary>
    public enum ColorFormat
    {
      NamedColor,
      ARGBColor
    }

    /// <summary>
    /// The field initialisers act as defaults for anything missing from the file, because the
    /// serializer only overwrites the members it finds.
    /// </summary>
    private bool showAddInfo = true;
    [XmlAttribute]
    public bool ShowAddInfo
    {
      get {return this.showAddInfo;}
      set {this.showAddInfo = value;}
    }

    private bool showIconsInTree = true;
    [XmlAttribute]
    public bool ShowIconsInTree
    {
      get {return this.showIconsInTree;}
      set {this.showIconsInTree = value;}
    }

    /// <summary>
    /// XmlIgnore keeps this flag out of the file, so it always starts as false on a loaded
    /// instance.
    /// </summary>
    private bool showEchoCurve = false;
    [XmlIgnore]
    public bool ShowEchoCurve
    {
      get { return this.showEchoCurve; }
      set { this.showEchoCurve = value; }
    }

    private bool showTrend = false;
    [XmlIgnore]
    public bool ShowDtmTrend
    {
      get { return this.showTrend; }
      set { this.showTrend = value; }
    }

    Color treeColor = Color.White;
    [XmlIgnore]
    public Color TreeColor
    {
      get {return this.treeColor;}
      set {this.treeColor = value;}
    }

    /// <summary>
    /// SystemColors.Control is a named system colour, so it is stored by name and resolves to the
    /// current system value when loaded.
    /// </summary>
    Color editAreaColor = SystemColors.Control;
    [XmlIgnore]
    public Color EditAreaColor
    {
      get {return this.editAreaColor;}
      set {this.editAreaColor = value;}
    }

    /// <summary>
    /// With no initialiser this stays Color.Empty until it is set. Empty is not a named colour, so
    /// it is saved as ARGBColor:0:0:0:0 and loads back as transparent black rather than Empty.
    /// </summary>
    Color pictureAreaColor;
    [XmlIgnore]
    public Color PictureAreaColor
    {
      get {return this.pictureAreaColor;}
      set {this.pictureAreaColor = value;}
    }

    Color addInfoAreaColor = Color.White;
    [XmlIgnore]
    public Color AddInfoAreaColor
    {
      get {return this.addInfoAreaColor;}
      set {this.addInfoAreaColor = value;}
    }

    /// <summary>
    /// A colour built with FromArgb is not named, so it is always stored in the ARGB form.
    /// </summary>
    Color measValueBoxBorderColor = Color.FromArgb(236, 233, 216);
    [XmlIgnore]
    public Color MeasValueBoxBorderColor
    {
      get {return this.measValueBoxBorderColor;}
      set {this.measValueBoxBorderColor = value;}
    }

    Color measValueBoxColor = Color.FromArgb(255, 255, 102);
    [XmlIgnore]
    public Color MeasValueBoxColor
    {
      get {return this.measValueBoxColor;}
      set {this.measValueBoxColor = value;}
    }

    Color measValueBarGraphColor = Color.Green;
    [XmlIgnore]
    public Color MeasValueBarGraphColor
    {
      get {return this.measValueBarGraphColor;}
      set {this.measValueBarGraphColor = value;}
    }

    Color linBackColorNeutral = Color.FromArgb(241, 241, 241);
    [XmlIgnore]
    public Color LinearisationBackgroundColorNeutral
    {
      get {return this.linBackColorNeutral;}
      set {this.linBackColorNeutral = value;}
    }

    Color linBackColorStandard = Color.FromArgb(255, 250, 210);
    [XmlIgnore]
    public Color LinearisationBackgroundColorStandard
    {
      get { return this.linBackColorStandard; }
      set { this.linBackColorStandard = value; }
    }


    Color tableSelectionBackColor = Color.FromArgb(255, 255, 192);
    [XmlIgnore]
    public Color TableSelectionBackColor
    {
      get { return this.tableSelectionBackColor; }
      set { this.tableSelectionBackColor = value; }
    }

    Color measValueBoxOfflineColor = SystemColors.Control;
    [XmlIgnore]
    public Color MeasValueBoxOfflineColor
    {
      get { return this.measValueBoxOfflineColor; }
      set { this.measValueBoxOfflineColor = value; }
    }

    Color quickSetupProgressBarActiveColor = Color.FromArgb(255, 234, 0);
    [XmlIgnore]
    public Color QuickSetupProgressBarActiveColor
    {
      get { return this.quickSetupProgressBarActiveColor; }
      set { this.quickSetupProgressBarActiveColor = value; }
    }

    Color quickSetupProgressBarDoneColor = Color.FromArgb(160, 220, 20);
    [XmlIgnore]
    public Color QuickSetupProgressBarDoneColor
    {
      get { return this.quickSetupProgressBarDoneColor; }
      set { this.quickSetupProgressBarDoneColor = value; }
    }

    /// <summary>
    /// Like PictureAreaColor, this starts as Color.Empty and round-trips to transparent black.
    /// </summary>
    Color progressBarColor;
    [XmlIgnore]
    public Color ProgressBarColor
    {
        get {return this.progressBarColor;}
        set {this.progressBarColor = value;}
    }

    /// <summary>
    /// Each Xml property below is the stored form of the matching Color property. The element name
    /// reuses the Color property's name, and the setter runs DeserializeColor during loading.
    /// </summary>
    [XmlElement("TreeColor")]
    public string XmlTreeColor
    {
       get {return SerializeColor(TreeColor); }
      set {TreeColor = DeserializeColor(value);}
    }

    [XmlElement("EditAreaColor")]
    public string XmlEditAreaColor
    {
      get {return SerializeColor(EditAreaColor); }
      set {EditAreaColor = DeserializeColor(value);}
    }

    [XmlElement("PictureAreaColor")]
    public string XmlPictureAreaColor
    {
      get {return SerializeColor(PictureAreaColor); }
      set {PictureAreaColor = DeserializeColor(value);}
    }

    [XmlElement("AddInfoAreaColor")]
    public string XmlAddInfoAreaColor
    {
      get {return SerializeColor(AddInfoAreaColor); }
      set {AddInfoAreaColor = DeserializeColor(value);}
    }

    [XmlElement("MeasValueBoxColor")]
    public string XmlMeasValueBoxColor
    {
      get {return SerializeColor(MeasValueBoxColor); }
      set {MeasValueBoxColor = DeserializeColor(value);}
    }

    [XmlElement("MeasValueBoxOfflineColor")]
    public string XmlMeasValueBoxOfflineColor
    {
      get { return SerializeColor(MeasValueBoxOfflineColor); }
      set { MeasValueBoxOfflineColor = DeserializeColor(value); }
    }

    [XmlElement("MeasValueBoxBorderColor")]
    public string XmlMeasValueBoxBorderColor
    {
      get { return SerializeColor(MeasValueBoxBorderColor); }
      set { MeasValueBoxBorderColor = DeserializeColor(value); }
    }

    [XmlElement("ProgressBarColor")]
    public string XmlProgressBarColor
    {
      get { return SerializeColor(ProgressBarColor); }
      set { ProgressBarColor = DeserializeColor(value); }
    }

    [XmlElement("MeasValueBarGraphColor")]
    public string XmlMeasValueBarGraphColor
    {
      get {return SerializeColor(MeasValueBarGraphColor); }
      set {MeasValueBarGraphColor = DeserializeColor(value);}
    }

    [XmlElement("LinearisationBackgroundColorNeutral")]
    public string XmlLinearisationBackgroundColorNeutral
    {
      get {return SerializeColor(LinearisationBackgroundColorNeutral); }
      set {LinearisationBackgroundColorNeutral = DeserializeColor(value);}
    }
    [XmlElement("LinearisationBackgroundColorStandard")]
    public string XmlLinearisationBackgroundColorStandard
    {
      get { return SerializeColor(LinearisationBackgroundColorStandard); }
      set { LinearisationBackgroundColorStandard = DeserializeColor(value); }
    }

    [XmlElement("TableSelectionBackColor")]
    public string XmlTableSelectionBackColor
    {
      get { return SerializeColor(TableSelectionBackColor); }
      set { TableSelectionBackColor = DeserializeColor(value); }
    }
    
    [XmlElement("QuickSetupProgressBarActiveColor")]
    public string XmlQuickSetupProgressBarActiveColor
    {
      get { return SerializeColor(QuickSetupProgressBarActiveColor); }
      set { QuickSetupProgressBarActiveColor = DeserializeColor(value); }
    }

    [XmlElement("QuickSetupProgressBarDoneColor")]
    public string XmlQuickSetupProgressBarDoneColor
    {
      get { return SerializeColor(QuickSetupProgressBarDoneColor); }
      set { QuickSetupProgressBarDoneColor= DeserializeColor(value); }
    }

    /// <summary>
    /// Any failure, including a missing file, malformed XML or a colour string that
    /// DeserializeColor rejects, is logged, and a default instance is returned.
    /// </summary>
    public static ViewSettings LoadFromFile(string path)
    {
      try
      {
        using (TextReader r = new StreamReader(path))
        {
          XmlSerializer s = new XmlSerializer(typeof(ViewSettings));
          ViewSettings settings = (ViewSettings)s.Deserialize(r);
          r.Close();
        
          return settings;
        }
      }
      catch (Exception ex)
      {
        Debugger.Log(0, "err", " error" + ex.Message + ex.StackTrace);
        return new ViewSettings();
      }
    }
    
    /// <summary>
    /// Exceptions from opening or writing the file are swallowed, so the caller is not told when a
    /// save fails.
    /// </summary>
    public void SaveSettings(string path)
    {
      XmlSerializer s = new XmlSerializer(typeof(ViewSettings));
      try
      {
        TextWriter w = new StreamWriter(path);
        s.Serialize(w, this);
        w.Close();
      }
      catch
      {
      }
    }
    
    /// <summary>
    /// Named colours, including known system colours, keep only their name. For example,
    /// Color.Green becomes NamedColor:Green and Color.FromArgb(160, 220, 20) becomes
    /// ARGBColor:255:160:220:20.
    /// </summary>
    public string SerializeColor(Color color)
    {
      if (color.IsNamedColor)
        return string.Format("{0}:{1}", ColorFormat.NamedColor, color.Name);
      else
        return string.Format("{0}:{1}:{2}:{3}:{4}", ColorFormat.ARGBColor, color.A, color.R, color.G, color.B);
    }

    public Color DeserializeColor(string color)
    {
      // The first part is the format prefix. NamedColor needs at least two parts and ARGBColor
      // five; fewer parts throw IndexOutOfRangeException.
      string[] parts = color.Split(':');

      // Parsing ignores case, and an unknown prefix throws. A null input already throws at Split.
      ColorFormat format = (ColorFormat)Enum.Parse(typeof(ColorFormat), parts[0], true);

      switch (format)
      {
        case ColorFormat.NamedColor:
          // FromName does not throw for an unknown name. It returns a colour carrying that name
          // with all ARGB components zero.
          return Color.FromName(parts[1]);
        case ColorFormat.ARGBColor:
          // byte.Parse uses the current culture and throws on values outside 0 to 255; for
          // example, 256 raises OverflowException.
          byte a = byte.Parse(parts[1]);
          byte r = byte.Parse(parts[2]);
          byte g = byte.Parse(parts[3]);
          byte b = byte.Parse(parts[4]);
          return Color.FromArgb(a, r, g, b);
      }
      // Reached only when the prefix is a number outside the two members, for example 5, which
      // Enum.Parse accepts.
      return Color.Empty;
    }
  }
}
