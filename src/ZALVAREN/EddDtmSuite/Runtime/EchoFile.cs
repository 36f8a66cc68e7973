/*
 * Holds echo, false-echo, adjustment and curve data as plain objects and turns each to and from a
 * semicolon-separated text line written with the invariant culture. Every container writes a short
 * header (version, counts, status and similar) and then appends its elements' fields in a fixed
 * order. When reading, the container splits the string on ';' and hands the token array and a
 * running index to each element's static DeSerialize, which reads a fixed number of tokens and
 * advances the index. Because each field ends in ';', a split string always has one trailing empty
 * token.
 */
using System;
using System.Globalization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime
{
  #region definition of help classes

  #region StoerEchoDataElement

  /// <summary>
  /// One false-echo record; its text form is five integer tokens, and Ort is not written or read.
  /// </summary>
  [Serializable]
  public class StoerEchoDataElement
  {
    private int idNr;
    private double ort;
    private int amp;
    private int stoer;
    private int anfang;
    private int ende;

    public StoerEchoDataElement()
    {
      idNr = 0;
      ort = 0;
      amp = 0;
      stoer = 0;
      anfang = 0;
      ende = 0;
    }
    /// <summary>
    /// Writes IdNr, Anfang, Ende, Stoer, Amp in that order, each followed by ';', for example
    /// "3;10;20;1;55;"; DeSerialize must read them back in the same order.
    /// </summary>
    public string Serialize()
    {
      string s = "";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0}", IdNr) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0}", Anfang) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0}", Ende) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0}", Stoer) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0}", Amp) + ";";
      return (s);
    }
    /// <summary>
    /// Reads five tokens starting at index and moves index past them, so the caller can read the
    /// next record from the same array.
    /// </summary>
    public static StoerEchoDataElement DeSerialize(string[] s, ref int index)
    {
      StoerEchoDataElement e = new StoerEchoDataElement();

      // Fewer than five tokens left yields null and leaves index unchanged, so a caller reading
      // further records will hit the same check again.
      if (s.Length < 5 + index)
      {
        return (null);
      }

      e.IdNr = DtmMethodsBase.IntParse(s[index]);
      e.Anfang = DtmMethodsBase.IntParse(s[1 + index]);
      e.Ende = DtmMethodsBase.IntParse(s[2 + index]);
      e.Stoer = DtmMethodsBase.IntParse(s[3 + index]);
      e.Amp = DtmMethodsBase.IntParse(s[4 + index]);

      index += 5;
      return (e);
    }
    public int IdNr
    {
      get { return idNr; }
      set { idNr = value; }
    }
    public double Ort
    {
      get { return ort; }
      set { ort = value; }
    }
    public int Amp
    {
      get { return amp; }
      set { amp = value; }
    }
    public int Stoer
    {
      get { return stoer; }
      set { stoer = value; }
    }
    public int Anfang
    {
      get { return anfang; }
      set { anfang = value; }
    }
    public int Ende
    {
      get { return ende; }
      set { ende = value; }
    }
  }


  #endregion

  #region EchoDataType 

  /// <summary>
  /// Echo list whose elements are either EchoDataElement or StoerEchoDataElement records, selected
  /// by EdTyp; only the array matching EdTyp is written or filled.
  /// </summary>
  [Serializable]
  public class EchodatenType
  {
    public enum CurveStates
    {
      empty,              // curve is empty
      valid,              // curve is valid
      error
    }
    public enum EchodatenTypen
    {
      EtEchos,
      EtStoerechos,
    }


    /// <summary>
    /// Number of records to write or read; it can differ from the array lengths.
    /// </summary>
    private int anzahlEchos;
    private int stc;
    private string version;
    /// <summary>
    /// Timestamp as an OLE Automation date (days as a double, with the time of day in the
    /// fraction).
    /// </summary>
    private double date;
    private EchodatenType.CurveStates status;
    private EchodatenType.EchodatenTypen edTyp;
    private StoerEchoDataElement[] echoDatenSE;
    private EchoDataElement[] echoDatenEK;


    /// <summary>
    /// A new object starts empty, typed for plain echoes, stamped with the current UTC time.
    /// </summary>
    public EchodatenType()
    {
      version = "1";
      edTyp = EchodatenTypen.EtEchos;
      anzahlEchos = 0;
      stc = 0;
      try
      {
        date = DateTime.Now.ToUniversalTime().ToOADate();
      }
      catch
      {
        // If the current time cannot be read or converted, the stamp falls back to 1.
        date = 1;
      }
      status = CurveStates.empty;
      // Both arrays start empty rather than null, so Serialize can check their lengths without a
      // null test.
      echoDatenSE = new StoerEchoDataElement[0]; ;
      echoDatenEK = new EchoDataElement[0]; ;

    }
    public string Version
    {
      get { return version; }
      set { version = value; }
    }
    public double Date
    {
      get { return date; }
      set { date = value; }
    }
    public CurveStates Status
    {
      get { return status; }
      set { status = value; }
    }
    public int AnzahlEchos
    {
      get { return anzahlEchos; }
      set { anzahlEchos = value; }
    }
    public int Stc
    {
      get { return stc; }
      set { stc = value; }
    }
    public EchodatenTypen EdTyp
    {
      get { return edTyp; }
      set { edTyp = value; }
    }
    public StoerEchoDataElement[] EchoDatenSE
    {
      get { return echoDatenSE; }
      set { echoDatenSE = value; }
    }
    public EchoDataElement[] EchoDatenEK
    {
      get { return echoDatenEK; }
      set { echoDatenEK = value; }
    }

    /// <summary>
    /// Header is version;type;count;stc;date;status; followed by the records. For example, a valid
    /// false-echo list with two records gives "1;1;2;0;&lt;date&gt;;1;" plus two five-token
    /// records, which splits into 17 tokens.
    /// </summary>
    public string Serialize()
    {
      // A status other than valid writes zero records, and the count stays zero on the object
      // after the call.
      if (status != EchodatenType.CurveStates.valid)
        anzahlEchos = 0;

      string s = version + ";";
      s += ((int)edTyp).ToString(CultureInfo.InvariantCulture) + ";";
      s += anzahlEchos.ToString(CultureInfo.InvariantCulture) + ";";
      s += stc.ToString(CultureInfo.InvariantCulture) + ";";
      // Five decimals of a day give a resolution of about 0.864 seconds, so the stamp read back
      // can differ slightly from the one held.
      s += string.Format(CultureInfo.InvariantCulture, "{0:0.00000}", date) + ";";
      s += ((int)status).ToString(CultureInfo.InvariantCulture) + ";";
      // A count larger than the array simply stops emitting records, so the header count can claim
      // more records than follow.
      for (int i = 0; i < anzahlEchos; i++)
      {
        if (edTyp == EchodatenType.EchodatenTypen.EtEchos)
        {
          if (i < echoDatenEK.Length)
          {
            s += echoDatenEK[i].Serialize();
          }
        }
        if (edTyp == EchodatenType.EchodatenTypen.EtStoerechos)
        {
          if (i < echoDatenSE.Length)
          {
            s += echoDatenSE[i].Serialize();
          }
        }
      }

      return (s);
    }
    /// <summary>
    /// Returns null when the header has fewer than six tokens; otherwise the record array is sized
    /// from the header count, not from the tokens actually present.
    /// </summary>
    public static EchodatenType DeSerialize(string data)
    {
      EchodatenType ety = new EchodatenType();

      string[] sd = data.Split(new char[] { ';' });
      if (sd.Length < 6)
      {
        return (null);
      }
      else
      {
        ety.Version = sd[0];
        // The integer is cast to the enum without a range check; only 0 and 1 choose one of the
        // two record arrays below.
        ety.EdTyp = (EchodatenTypen)DtmMethodsBase.IntParse(sd[1]);
        ety.AnzahlEchos = DtmMethodsBase.IntParse(sd[2]);
        ety.Stc = DtmMethodsBase.IntParse(sd[3]);
        ety.Date = DtmMethodsBase.DoubleParse(sd[4]);
        ety.Status = (EchodatenType.CurveStates)DtmMethodsBase.IntParse(sd[5]);

        // The array that does not match the type is set to null, so callers must check EdTyp
        // before using EchoDatenEK or EchoDatenSE.
        if (ety.EdTyp == EchodatenTypen.EtEchos)
        {
          ety.EchoDatenEK = new EchoDataElement[ety.AnzahlEchos];
          ety.EchoDatenSE = null;
        }
        if (ety.EdTyp == EchodatenTypen.EtStoerechos)
        {
          ety.EchoDatenEK = null;
          ety.EchoDatenSE = new StoerEchoDataElement[ety.AnzahlEchos];
        }

        // Records start after the six header tokens; each element DeSerialize call advances index.
        int index = 6;
        for (int i = 0; i < ety.AnzahlEchos; i++)
        {
          // The trailing empty token passes this test, so when the count exceeds the records
          // present the element reader runs and returns null, and the remaining slots stay null.
          if (index < sd.Length)
          {
            if (ety.EdTyp == EchodatenTypen.EtStoerechos)
            {
              StoerEchoDataElement ede = StoerEchoDataElement.DeSerialize(sd, ref index);
              ety.EchoDatenSE[i] = ede;
            }
            else
            {
              EchoDataElement ede = EchoDataElement.DeSerialize(sd, ref index);
              ety.EchoDatenEK[i] = ede;
            }
          }
        }
        return (ety);
      }
    }
  }

  #endregion

  #region AbgleichInformationen
  /// <summary>
  /// Minimum and maximum adjustment values with a version; text form is "version;min;max;".
  /// </summary>
  [Serializable]
  public class AbgleichInformationen
  {
    private string version;
    private double dMinAbgleich;
    private double dMaxAbgleich;

    public AbgleichInformationen()
    {
      version = "1";
      dMinAbgleich = 0;
      dMaxAbgleich = 0;
    }
    public string Version
    {
      get { return version; }
      set { version = value; }
    }
    public double MinAbgleich
    {
      get { return dMinAbgleich; }
      set { dMinAbgleich = value; }
    }
    public double MaxAbgleich
    {
      get { return dMaxAbgleich; }
      set { dMaxAbgleich = value; }
    }

    public string Serialize()
    {
      string s = version + ";";
      // Doubles use the default invariant format here, unlike the fixed three-decimal format of
      // the element classes.
      s += dMinAbgleich.ToString(CultureInfo.InvariantCulture) + ";";
      s += dMaxAbgleich.ToString(CultureInfo.InvariantCulture) + ";";

      return (s);
    }
    /// <summary>
    /// Returns null when fewer than three tokens are present; extra tokens, such as the trailing
    /// empty one, are ignored.
    /// </summary>
    public static AbgleichInformationen DeSerialize(string data)
    {
      AbgleichInformationen a = new AbgleichInformationen();

      string[] sd = data.Split(new char[] { ';' });
      if (sd.Length < 3)
      {
        return (null);
      }
      else
      {
        a.Version = sd[0];
        a.dMinAbgleich = DtmMethodsBase.DoubleParse(sd[1]);
        a.dMaxAbgleich = DtmMethodsBase.DoubleParse(sd[2]);

        return (a);
      }
    }
  }
  #endregion // AbgleichInformationen

  #region EchosDataP3
  /// <summary>
  /// Echo list of EchoDataElementP3 records with a three-token header: version;count;status;.
  /// </summary>
  [Serializable]
  public class EchosDataP3
  {
    public enum CurveStates
    {
      empty,              // curve is empty
      valid,              // curve is valid
      error
    }

    private int anzahlEchos;
    private string version;
    private EchosDataP3.CurveStates status;
    private EchoDataElementP3[] echoDatenP3;

    public EchosDataP3()
    {
      version = "1";
      anzahlEchos = 0;
      status = CurveStates.empty;
      echoDatenP3 = new EchoDataElementP3[0]; ;
    }
    public string Version
    {
      get { return version; }
      set { version = value; }
    }
    public CurveStates Status
    {
      get { return status; }
      set { status = value; }
    }
    public int AnzahlEchos
    {
      get { return anzahlEchos; }
      set { anzahlEchos = value; }
    }
    public EchoDataElementP3[] EchoDatenP3
    {
      get { return echoDatenP3; }
      set { echoDatenP3 = value; }
    }
    /// <summary>
    /// A status other than valid sets the count to zero on the object and writes only the header.
    /// </summary>
    public string Serialize()
    {
      if (status != EchosDataP3.CurveStates.valid)
        anzahlEchos = 0;

      string s = version + ";";
      s += anzahlEchos.ToString(CultureInfo.InvariantCulture) + ";";
      s += ((int)status).ToString(CultureInfo.InvariantCulture) + ";";
      for (int i = 0; i < anzahlEchos; i++)
      {
        if (i < echoDatenP3.Length)
        {
          s += echoDatenP3[i].Serialize();
        }
      }
      return (s);
    }
    /// <summary>
    /// The header is parsed with int.Parse, which throws on non-numeric tokens instead of going
    /// through DtmMethodsBase.IntParse.
    /// </summary>
    public static EchosDataP3 DeSerialize(string data)
    {
      EchosDataP3 ety = new EchosDataP3();

      string[] sd = data.Split(new char[] { ';' });
      if (sd.Length < 3)
      {
        return (null);
      }
      else
      {
        ety.Version = sd[0];
        ety.AnzahlEchos = int.Parse(sd[1]);
        ety.Status = (EchosDataP3.CurveStates)int.Parse(sd[2]);

        // Sized from the header count; if the tokens run short, the remaining slots are left null.
        ety.EchoDatenP3 = new EchoDataElementP3[ety.AnzahlEchos];

        int index = 3;
        for (int i = 0; i < ety.AnzahlEchos; i++)
        {
          // For example, a count of 3 with two nine-token records gives 22 tokens; after two
          // records index is 21, the element reader sees 22 < 30 and the third slot becomes null.
          if (index < sd.Length)
          {
            EchoDataElementP3 ede = EchoDataElementP3.DeSerialize(sd, ref index);
            ety.EchoDatenP3[i] = ede;
          }
        }
        return (ety);
      }
    }
  }

  /// <summary>
  /// One echo record of nine tokens: an integer IdNr followed by eight doubles.
  /// </summary>
  [Serializable]
  public class EchoDataElementP3
  {

    private int idNr;
    private double ort;
    private double anfang;
    private double laenge;
    private double amplitude;
    private double stoerechow;
    private double messsicherheit;
    private double mobilitaet;
    private double fuellstandsw;

    public EchoDataElementP3()
    {
      idNr = 0;
      ort = 0;
      anfang = 0;
      laenge = 0;
      amplitude = 0;
      stoerechow = 0;
      messsicherheit = 0;
      mobilitaet = 0;
      fuellstandsw = 0;
    }
    /// <summary>
    /// Doubles are written with "0.###", so they are rounded to at most three decimals and lose
    /// trailing zeros, for example 1.23456 gives "1.235" and 2.0 gives "2"; a round trip is
    /// therefore lossy.
    /// </summary>
    public string Serialize()
    {
      string s = "";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0}", IdNr) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", Ort) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", Anfang) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", Laenge) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", Amplitude) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", Stoerechow) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", Messsicherheit) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", Mobilitaet) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", Fuellstandsw) + ";";

      return (s);
    }
    /// <summary>
    /// Needs nine tokens from index; otherwise returns null without moving index.
    /// </summary>
    public static EchoDataElementP3 DeSerialize(string[] s, ref int index)
    {
      EchoDataElementP3 e = new EchoDataElementP3();
      if (s.Length < 9 + index)
      {
        return (null);
      }
      e.IdNr = DtmMethodsBase.IntParse(s[index]);
      e.Ort = DtmMethodsBase.DoubleParse(s[1 + index]);
      e.Anfang = DtmMethodsBase.DoubleParse(s[2 + index]);
      e.Laenge = DtmMethodsBase.DoubleParse(s[3 + index]);
      e.Amplitude = DtmMethodsBase.DoubleParse(s[4 + index]);
      e.Stoerechow = DtmMethodsBase.DoubleParse(s[5 + index]);
      e.Messsicherheit = DtmMethodsBase.DoubleParse(s[6 + index]);
      e.Mobilitaet = DtmMethodsBase.DoubleParse(s[7 + index]);
      e.Fuellstandsw = DtmMethodsBase.DoubleParse(s[8 + index]);

      index += 9;
      return (e);
    }
    public int IdNr
    {
      get { return idNr; }
      set { idNr = value; }
    }
    public double Ort
    {
      get { return ort; }
      set { ort = value; }
    }
    public double Anfang
    {
      get { return anfang; }
      set { anfang = value; }
    }
    public double Laenge
    {
      get { return laenge; }
      set { laenge = value; }
    }
    public double Amplitude
    {
      get { return amplitude; }
      set { amplitude = value; }
    }
    public double Stoerechow
    {
      get { return stoerechow; }
      set { stoerechow = value; }
    }
    public double Messsicherheit
    {
      get { return messsicherheit; }
      set { messsicherheit = value; }
    }
    public double Mobilitaet
    {
      get { return mobilitaet; }
      set { mobilitaet = value; }
    }
    public double Fuellstandsw
    {
      get { return fuellstandsw; }
      set { fuellstandsw = value; }
    }
  }
  #endregion // EchoDataType P3
  #region CurveData P3
  /// <summary>
  /// One sampled curve: raw short samples plus X and Y scale and offset, a start and end range, and
  /// a type and status, with a single-line text form.
  /// </summary>
  [Serializable]
  public class CurveDataP3
  {
    public enum CurveStates
    {
      empty,              // curve is empty
      valid,              // curve is valid
      error
    }

    /// <summary>
    /// Type codes start at 0x10; Serialize writes them as decimal integers, so echo is written as
    /// 17.
    /// </summary>
    public enum CurveTypesP3
    {
      rohwert = 0x10,
      echo = 0x11,
      detektion = 0x12,
      falseSignal = 0x13,
      comparisonEcho = 0x14,
      baseline = 0x15,
      differenceBaseline = 0x16,
      silFunctionTestCurve = 0x17
    }
    private string version;
    private CurveDataP3.CurveTypesP3 curveType;
    private CurveDataP3.CurveStates status;
    private double xScale;
    private double xOffset;
    private double yScale;
    private double yOffset;
    private double bereichseingrenzungStart;
    private double bereichseingrenzungEnd;
    private int anzahlWerte;
    /// <summary>
    /// Raw samples; a physical Y value is sample * yScale + yOffset, as used by MaxValue and
    /// MinValue.
    /// </summary>
    private short[] curveData;
    /// <summary>
    /// Raw extreme samples, computed only by the string constructor; changing CurveData later does
    /// not update them.
    /// </summary>
    private short minValue;
    private short maxValue;


    public CurveDataP3()
    {
      version = "1";
      curveType = CurveDataP3.CurveTypesP3.echo;
      status = CurveDataP3.CurveStates.empty;
      xScale = 0;
      xOffset = 0;
      yScale = 0;
      yOffset = 0;
      bereichseingrenzungStart = 0;
      bereichseingrenzungEnd = 0;

      anzahlWerte = 0;
      curveData = new short[0];
      maxValue = 0;
      minValue = 0;
    }

    /// <summary>
    /// Same defaults as the parameterless constructor except for the curve type.
    /// </summary>
    public CurveDataP3(CurveTypesP3 type)
    {
      version = "1";
      curveType = type;
      status = CurveDataP3.CurveStates.empty;
      xScale = 0;
      xOffset = 0;
      yScale = 0;
      yOffset = 0;
      bereichseingrenzungStart = 0;
      bereichseingrenzungEnd = 0;

      anzahlWerte = 0;
      curveData = new short[0];
      maxValue = 0;
      minValue = 0;
    }

    /// <summary>
    /// Parses the Serialize layout; at least 11 tokens are needed, and shorter input gives the same
    /// empty defaults as the parameterless constructor.
    /// </summary>
    public CurveDataP3(string data)
    {
      string[] words = data.Split(new char[] { ';' });
      if (words.Length > 10)
      {
        version = words[0];
        // The type uses int.Parse, which throws on bad input, while the other numeric fields go
        // through DtmMethodsBase.
        curveType = (CurveDataP3.CurveTypesP3)int.Parse(words[1]);
        status = (CurveDataP3.CurveStates)(DtmMethodsBase.IntParse(words[2]));
        xScale = DtmMethodsBase.DoubleParse(words[3]);
        xOffset = DtmMethodsBase.DoubleParse(words[4]);
        yScale = DtmMethodsBase.DoubleParse(words[5]);
        yOffset = DtmMethodsBase.DoubleParse(words[6]);
        bereichseingrenzungStart = DtmMethodsBase.DoubleParse(words[7]);
        bereichseingrenzungEnd = DtmMethodsBase.DoubleParse(words[8]);
        anzahlWerte = DtmMethodsBase.IntParse(words[9]);
        // Token 10 holds all samples in one string produced by ShortArray.ShortToHex.
        curveData = ShortArray.HexToShort(words[10]);

        // Seeding with the opposite extremes lets the first sample set both min and max.
        maxValue = short.MinValue;
        minValue = short.MaxValue;
        foreach (short v in curveData)
        {
          if (minValue > v)
          {
            minValue = v;
          }
          if (maxValue < v)
          {
            maxValue = v;
          }
        }
        // With no samples the loop leaves min at short.MaxValue and max at short.MinValue, so both
        // are reset to 0.
        if (curveData.Length == 0)
        {
          maxValue = 0;
          minValue = 0;
        }
      }
      else
      {
        version = "1";
        curveType = CurveDataP3.CurveTypesP3.echo;
        status = CurveDataP3.CurveStates.empty;
        xScale = 0;
        xOffset = 0;
        yScale = 0;
        yOffset = 0;
        bereichseingrenzungStart = 0;
        bereichseingrenzungEnd = 0;

        anzahlWerte = 0;
        curveData = new short[0];
        maxValue = 0;
        minValue = 0;
      }
    }
    public string Version
    {
      get { return version; }
      set { version = value; }
    }
    public CurveDataP3.CurveTypesP3 CurveType
    {
      get { return curveType; }
      set { curveType = value; }
    }
    public CurveDataP3.CurveStates Status
    {
      get { return status; }
      set { status = value; }
    }

    public double XScale
    {
      get { return xScale; }
      set { xScale = value; }
    }
    public double XOffset
    {
      get { return xOffset; }
      set { xOffset = value; }
    }
    public double YScale
    {
      get { return yScale; }
      set { yScale = value; }
    }
    public double YOffset
    {
      get { return yOffset; }
      set { yOffset = value; }
    }
    public double BereichseingrenzungStart
    {
      get { return bereichseingrenzungStart; }
      set { bereichseingrenzungStart = value; }
    }
    public double BereichseingrenzungEnd
    {
      get { return bereichseingrenzungEnd; }
      set { bereichseingrenzungEnd = value; }
    }
    public int AnzahlWerte
    {
      get { return anzahlWerte; }
      set { anzahlWerte = value; }
    }
    public short[] CurveData
    {
      get { return curveData; }
      set { curveData = value; }
    }
    /// <summary>
    /// Scaled maximum; for example raw 100 with YScale 0.5 and YOffset -10 gives 40.
    /// </summary>
    public double MaxValue
    {
      get { return (maxValue * YScale + YOffset); }
    }
    public double MinValue
    {
      get { return (minValue * YScale + YOffset); }
    }
    /// <summary>
    /// Field order must match the string constructor: version, type, status, xScale, xOffset,
    /// yScale, yOffset, range start, range end, count, hex samples, each ending in ';', which gives
    /// 12 tokens after a split.
    /// </summary>
    public string Serialize()
    {
      string s = version + ";";
      s += ((int)curveType).ToString(CultureInfo.InvariantCulture) + ";";
      s += ((int)status).ToString(CultureInfo.InvariantCulture) + ";";
      s += xScale.ToString(CultureInfo.InvariantCulture) + ";";
      s += xOffset.ToString(CultureInfo.InvariantCulture) + ";";
      s += yScale.ToString(CultureInfo.InvariantCulture) + ";";
      s += yOffset.ToString(CultureInfo.InvariantCulture) + ";";
      s += bereichseingrenzungStart.ToString(CultureInfo.InvariantCulture) + ";";
      s += bereichseingrenzungEnd.ToString(CultureInfo.InvariantCulture) + ";";
      s += anzahlWerte.ToString(CultureInfo.InvariantCulture) + ";";

      s += ShortArray.ShortToHex(curveData) + ";";

      return (s);
    }
    /// <summary>
    /// Writes the curve labelled as sToVersion by swapping the version and samples on the object,
    /// calling Serialize, and restoring both, so the object keeps its own values afterwards but
    /// holds the target ones during the call.
    /// </summary>
    public string Serialize(string sToVersion)
    {
      string s = "";
      string str = version;
      short[] curveDataBack = curveData;
      if (sToVersion != version)
      {
        // Going from 3 to 1 stores scaled values as shorts: raw 100 with YScale 0.5 and YOffset
        // -10 gives 40 + 0.5 = 40.5, which the cast truncates to 40.
        if (sToVersion == "1" && version == "3")
        {
          // converting from V3 to V1
          short[] tempData = (short[])curveData.Clone();
          for (int i = 0; i < tempData.Length; i++)
          {
            double dTemp = tempData[i] * YScale + YOffset;
            // Adding 0.5 and then truncating rounds half up only for positive values; -2.3 becomes
            // -1.8 and then -1.
            tempData[i] = (short)(dTemp + 0.5);
          }
          curveData = tempData;
        }
        // Going from 1 to 3 inverts the scaling: 40 gives (40 + 10) / 0.5 = 100, plus 0.5,
        // truncated to 100.
        if (sToVersion == "3" && version == "1")
        {
          // converting from V1 to V3
          short[] tempData = (short[])curveData.Clone();
          for (int i = 0; i < tempData.Length; i++)
          {
            double dTemp = (tempData[i] - YOffset) / YScale;
            tempData[i] = (short)(dTemp + 0.5);
          }
          curveData = tempData;
        }
      }
      // Any other pair of versions keeps the samples unchanged and changes only the version
      // written.
      version = sToVersion;
      s = Serialize();
      version = str;
      curveData = curveDataBack;

      return (s);
    }
  }
  #endregion // CurveData P3
  #region FalseSignalsDataP3 P3
  /// <summary>
  /// List of false-signal records with a three-token header: version;count;status;.
  /// </summary>
  [Serializable]
  public class FalseSignalsDataP3
  {
    public enum CurveStates
    {
      empty,              // curve is empty
      valid,              // curve is valid
      error
    }

    private int iFalseSignalsCount;
    private string sVersion;
    private FalseSignalsDataP3.CurveStates status;
    private FalseSignalDataElementP3[] falseSignalDataP3;

    public FalseSignalsDataP3()
    {
      sVersion = "1";
      iFalseSignalsCount = 0;
      status = CurveStates.empty;
      falseSignalDataP3 = new FalseSignalDataElementP3[0]; ;
    }
    public string Version
    {
      get { return sVersion; }
      set { sVersion = value; }
    }
    public CurveStates Status
    {
      get { return status; }
      set { status = value; }
    }
    public int FalseSignalsCount
    {
      get { return iFalseSignalsCount; }
      set { iFalseSignalsCount = value; }
    }
    public FalseSignalDataElementP3[] FalseSignalDataP3
    {
      get { return falseSignalDataP3; }
      set { falseSignalDataP3 = value; }
    }
    /// <summary>
    /// A status other than valid sets the count to zero on the object and writes only the header.
    /// </summary>
    public string Serialize()
    {
      if (status != CurveStates.valid)
        iFalseSignalsCount = 0;

      string s = sVersion + ";";
      s += iFalseSignalsCount.ToString(CultureInfo.InvariantCulture) + ";";
      s += ((int)status).ToString(CultureInfo.InvariantCulture) + ";";
      for (int i = 0; i < iFalseSignalsCount; i++)
      {
        if (i < falseSignalDataP3.Length)
        {
          s += falseSignalDataP3[i].Serialize();
        }
      }
      return (s);
    }
    /// <summary>
    /// int.Parse on the header throws on non-numeric tokens; a header with fewer than three tokens
    /// gives null.
    /// </summary>
    public static FalseSignalsDataP3 DeSerialize(string data)
    {
      FalseSignalsDataP3 falseSignalsDataP3 = new FalseSignalsDataP3();

      string[] sd = data.Split(new char[] { ';' });
      if (sd.Length < 3)
      {
        return (null);
      }
      else
      {
        falseSignalsDataP3.Version = sd[0];
        falseSignalsDataP3.iFalseSignalsCount = int.Parse(sd[1]);
        falseSignalsDataP3.Status = (FalseSignalsDataP3.CurveStates)int.Parse(sd[2]);

        // Sized from the header count, so missing records leave null slots, as in EchosDataP3.
        falseSignalsDataP3.FalseSignalDataP3 = new FalseSignalDataElementP3[falseSignalsDataP3.iFalseSignalsCount];

        int index = 3;
        for (int i = 0; i < falseSignalsDataP3.iFalseSignalsCount; i++)
        {
          if (index < sd.Length)
          {
            FalseSignalDataElementP3 falseSignalDataElementP3 = FalseSignalDataElementP3.DeSerialize(sd, ref index);
            falseSignalsDataP3.FalseSignalDataP3[i] = falseSignalDataElementP3;
          }
        }
        return (falseSignalsDataP3);
      }
    }
  }

  /// <summary>
  /// One false-signal record of four tokens: integer IdNr, then Begin, End and Amplitude rounded to
  /// three decimals.
  /// </summary>
  [Serializable]
  public class FalseSignalDataElementP3
  {

    private int idNr;
    private double dBegin;
    private double dEnd;
    private double dAmplitude;

    public FalseSignalDataElementP3()
    {
      idNr = 0;
      dBegin = 0;
      dEnd = 0;
      dAmplitude = 0;
    }
    public string Serialize()
    {
      string s = "";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0}", IdNr) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", Begin) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", End) + ";";
      s += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", Amplitude) + ";";

      return (s);
    }
    /// <summary>
    /// Needs four tokens from index; otherwise returns null without moving index.
    /// </summary>
    public static FalseSignalDataElementP3 DeSerialize(string[] s, ref int index)
    {
      FalseSignalDataElementP3 falseSignalDataElementP3 = new FalseSignalDataElementP3();
      if (s.Length < 4 + index)
      {
        return (null);
      }
      falseSignalDataElementP3.IdNr = DtmMethodsBase.IntParse(s[index]);
      falseSignalDataElementP3.Begin = DtmMethodsBase.DoubleParse(s[1 + index]);
      falseSignalDataElementP3.End = DtmMethodsBase.DoubleParse(s[2 + index]);
      falseSignalDataElementP3.Amplitude = DtmMethodsBase.DoubleParse(s[3 + index]);

      index += 4;
      return (falseSignalDataElementP3);
    }
    public int IdNr
    {
      get { return idNr; }
      set { idNr = value; }
    }
    public double Begin
    {
      get { return dBegin; }
      set { dBegin = value; }
    }
    public double End
    {
      get { return dEnd; }
      set { dEnd = value; }
    }
    public double Amplitude
    {
      get { return dAmplitude; }
      set { dAmplitude = value; }
    }
  }
  #endregion // FalseSignalsDataP3 P3
  #endregion // definition of help classes
}
