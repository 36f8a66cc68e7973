/*
 * Holds one XML string that is checked out for editing and checked back in. While it is checked
 * out, XmlData returns an empty string. Init and CheckInData both store new data and release the
 * lock.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
  /// <summary>
  /// Zwischenspeicher für XML-Daten mit Sperre während der Bearbeitung
  /// </summary>
  internal class AssiData
  {
    private string xmlData;
    private bool locked;


    public void Init(string xmlData)
    {
      this.xmlData = xmlData;
      locked = false;
    }


    public string CheckOutData()
    {
      locked = true;
      return xmlData;
    }


    public void CheckInData(string xmlData)
    {
      this.xmlData = xmlData;
      locked = false;
    }


    public string XmlData
    {
      get
      {
        if (locked) return "";
        else return xmlData;
      }
    }
  }
}
