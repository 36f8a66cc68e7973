/*
 * Switches the Profibus channel references in the device type-info XML files between AI-style and
 * PV-style names. The static ChangeProfibusChannelName builds an instance. ChangeName then reads
 * every TypeInfo_*.xml file of the xml folder into a DeviceFamily, and ChangeProfibusChannel
 * rewrites the matching ChannelReference attributes and module channel-reference strings in
 * memory. All files are saved again only if something changed. The two string lists are parallel
 * tables, so a name is translated by taking the entry at the same index in the other list.
 */
using System.Diagnostics;
using System.IO;
using System.Collections.Specialized;
using System.Xml;

namespace DtmDevicesAdditional
{
  public class ChangeChannelName
  {
    /// <summary>
    /// Flag values come in AI/PV pairs, one pair per device group; ChangeProfibusChannel picks the
    /// group from the first character of SubDeviceType. Plain AI or PV alone applies one direction
    /// to all P2 Profibus elements regardless of group.
    /// </summary>
    [System.Flags]
    public enum PbChannelName
    {
      NONE    = 0x00000000,
      AI      = 0x00000001,
      PV      = 0x00000002,
      AI_PULS = 0x00000010,
      PV_PULS = 0x00000020,
      AI_BAR  = 0x00000100,  // PV oder SV
      PV_BAR  = 0x00000200,
      AI_SON    = 0x00001000,
      PV_SON    = 0x00002000,
      AI_FLEX   = 0x00010000,  // Flexmass
      PV_FLEX   = 0x00020000,
      AI_CAL = 0x00100000,  // CAL
      PV_CAL = 0x00200000,
    }

    /// <summary>
    /// scAIValues and scPVValues are index-aligned: entry i of one list is the counterpart of entry
    /// i of the other, e.g. index 1 pairs "AI.Status" with "PV_STATUS". Both lists must therefore
    /// keep the same length and order.
    /// </summary>
    protected readonly StringCollection scAIValues = new StringCollection ();
    protected readonly StringCollection scPVValues = new StringCollection ();

    protected string sDtmPath;
    protected string sXmlPath;
    protected string dtmVendorId;

    /// <summary>
    /// The instance only lives for this one call; dtmPath is the folder whose "xml" subfolder holds
    /// the type-info files.
    /// </summary>
    public static void ChangeProfibusChannelName (PbChannelName eName, string newDtmVendorId, string dtmPath)
    {
      ChangeChannelName cc = new ChangeChannelName (newDtmVendorId, dtmPath);
      cc.ChangeName (eName);
    }

    protected ChangeChannelName (string newDtmVendorId, string dtmPath)
    {
      this.dtmVendorId = newDtmVendorId; 
      scAIValues.AddRange (new string [] {
                                           "AI",
                                           "AI.Status",
                                           "TemperatureValue",
                                           "TemperatureValue.Status",
                                           "AdditionalCyclicValue",
                                           "AdditionalCyclicValue.Status"
                                         });

      scPVValues.AddRange (new string [] {
                                           "PV",
                                           "PV_STATUS",
                                           "TEMP",
                                           "TEMP_STATUS",
                                           "ADDITIONAL_CYCLIC_VALUE",
                                           "ADDITIONAL_CYCLIC_VALUE_STATUS"
                                         });
      sDtmPath = dtmPath;
      // Type-info files are expected in the "xml" subfolder of the DTM path.
      sXmlPath = Path.Combine (sDtmPath, "xml");
    }

    /// <summary>
    /// Read, modify, write: files are rewritten only when ChangeProfibusChannel reports at least
    /// one replaced reference, so a call that finds nothing to change leaves the files untouched.
    /// </summary>
    protected void ChangeName (PbChannelName eName)
    {
      DeviceFamily df = ReadTypeinfo (dtmVendorId);

      if (ChangeProfibusChannel (df, eName))
      {
        WriteTypeinfo (df);
      }
    }

    /// <summary>
    /// A missing xml folder yields an empty family, which makes ChangeProfibusChannel return false.
    /// Each file becomes one DeviceTypeInfos whose document class is chosen by
    /// DeviceTypeInfos.ReadXml.
    /// </summary>
    protected DeviceFamily ReadTypeinfo (string newDtmVendorId)
    {
      DeviceFamily df = new DeviceFamily ();

      if (Directory.Exists (sXmlPath)) 
      {
        string [] sFiles = Directory.GetFiles (sXmlPath, "TypeInfo_*.xml");
        foreach (string sFile in sFiles)
        {
          DeviceTypeInfos dt = DeviceTypeInfos.ReadXml (Path.Combine (sXmlPath, sFile), newDtmVendorId);
          df.Items.Add (dt);
        }

      }
      return df;
    }

    /// <summary>
    /// Saves every document to the path it was read from, including documents in which no reference
    /// was replaced.
    /// </summary>
    protected void WriteTypeinfo (DeviceFamily deviceFamilyTypeinfo)
    {
      foreach (DeviceTypeInfos dt in deviceFamilyTypeinfo.Items)
      {
        dt.WriteXml ();
      }
    }

    /// <summary>
    /// Returns true if any reference was replaced. A reference found in newValues at index pos is
    /// replaced by oldValues[pos]. References already in the target naming are not found and stay
    /// as they are, so repeating the same request changes nothing further.
    /// </summary>
    protected bool ChangeProfibusChannel (DeviceFamily deviceFamilyTypeinfo, PbChannelName eNewName)
    {
      // NONE requests no change.
      if (eNewName == PbChannelName.NONE)
      {
        return false;
      }
      // Default direction for AI, and the starting point for group flags: PV-style references
      // become AI-style, e.g. "PV_STATUS" (index 1 of scPVValues) becomes "AI.Status". For PV the
      // lists swap, so AI-style names become PV-style.
      StringCollection oldValues = scAIValues;
      StringCollection newValues = scPVValues;
      if (eNewName == PbChannelName.PV)
      {
        oldValues = scPVValues;
        newValues = scAIValues;
      }

      // Logs the direction chosen for plain AI or PV; with group flags the per-element choice
      // below can differ from what is logged.
      Trace.Write ("Change ProfibusChannel from \"" + newValues [0] + "\" to \"" + oldValues [0] + "\"", "DtmSelector");

      bool bChanged = false;

      foreach (DeviceTypeInfos dt in deviceFamilyTypeinfo.Items)
      {
        DeviceDocument dd = dt.Doc;
        int i = 0;
        // SelectElementAtPos returns false once i passes the last stored element, which ends the
        // loop; only elements kept by DeviceDocument.ReadAllElements are visited.
        while (dd.SelectElementAtPos (i++))
        {
          string sGeneration = dd.SelectedElement.GetAttribute ("Generation");
          // Only P2 elements that have a FieldbusInfoPB child are changed; all other elements are
          // skipped.
          if (sGeneration == "P2")
          {
            XmlElement fieldbusInfoPB = (XmlElement)dd.SelectedElement.SelectSingleNode ("FieldbusInfoPB");
            if (fieldbusInfoPB != null) 
            {
              // For group flags the direction is chosen per element: the first character of
              // SubDeviceType selects the flag pair, and the AI flag wins if both flags of the
              // pair are set. The element is skipped when neither flag of its group is set or the
              // character is not 1, 2, 3, 5, 6 or 8. Example: PV_SON | AI_FLEX gives an element
              // with SubDeviceType "2..." the PV direction and one with "3..." the AI direction.
              if (eNewName != PbChannelName.AI && eNewName != PbChannelName.PV)
              {
                string sSubDeviceType = dd.SelectedElement.GetAttribute ("SubDeviceType");
                switch (sSubDeviceType.Substring (0, 1))
                {
                case "1":
                  if ((eNewName & PbChannelName.AI_PULS) == PbChannelName.AI_PULS)
                  {
                    oldValues = scAIValues;
                    newValues = scPVValues;
                  }
                  else if ((eNewName & PbChannelName.PV_PULS) == PbChannelName.PV_PULS)
                  {
                    oldValues = scPVValues; 
                    newValues = scAIValues;
                  }
                  else
                  {
                    // Inside the switch, continue moves on to the next element of the while loop,
                    // so nothing of this element is changed.
                    continue;
                  }
                  break;
                case "2":
                  if ((eNewName & PbChannelName.AI_SON) == PbChannelName.AI_SON)
                  {
                    oldValues = scAIValues;
                    newValues = scPVValues;
                  }
                  else if ((eNewName & PbChannelName.PV_SON) == PbChannelName.PV_SON)
                  {
                    oldValues = scPVValues; 
                    newValues = scAIValues;
                  }
                  else
                  {
                    continue;
                  }
                  break;
                case "3":
                  if ((eNewName & PbChannelName.AI_FLEX) == PbChannelName.AI_FLEX)
                  {
                    oldValues = scAIValues;
                    newValues = scPVValues;
                  }
                  else if ((eNewName & PbChannelName.PV_FLEX) == PbChannelName.PV_FLEX)
                  {
                    oldValues = scPVValues; 
                    newValues = scAIValues;
                  }
                  else
                  {
                    continue;
                  }
                  break; 
                case "5":
                case "8":
                  if ((eNewName & PbChannelName.AI_BAR) == PbChannelName.AI_BAR)
                  {
                    oldValues = scAIValues;
                    newValues = scPVValues;
                  }
                  else if ((eNewName & PbChannelName.PV_BAR) == PbChannelName.PV_BAR)
                  {
                    oldValues = scPVValues; 
                    newValues = scAIValues;
                  }
                  else
                  {
                    continue;
                  }
                  break; 
                case "6":
                  if ((eNewName & PbChannelName.AI_CAL) == PbChannelName.AI_CAL)
                  {
                    oldValues = scAIValues;
                    newValues = scPVValues;
                  }
                  else if ((eNewName & PbChannelName.PV_CAL) == PbChannelName.PV_CAL)
                  {
                    oldValues = scPVValues; 
                    newValues = scAIValues;
                  }
                  else
                  {
                    continue;
                  }
                  break; 
                default:
                  continue;
                }
              }
              // Process channels carry the channel name in their ChannelReference attribute.
              XmlElement channels = (XmlElement)fieldbusInfoPB.SelectSingleNode ("channels");
              if (channels != null)
              {
                XmlNodeList nl = channels.SelectNodes ("PbProcessChannel");
                foreach (XmlElement xe in nl)
                {
                  string sRef = xe.GetAttribute ("ChannelReference");
                  int pos = newValues.IndexOf (sRef);
                  if (pos >= 0)
                  {
                    string sNewRef = oldValues [pos];
                    xe.SetAttribute ("ChannelReference", sNewRef);
                    bChanged = true;
                  }
                }
              }

              // Modules list their channel names as the text of string elements under
              // channelReferences; these are translated with the same index lookup.
              XmlElement modules = (XmlElement)fieldbusInfoPB.SelectSingleNode ("modules");
              if (modules != null)
              {
                XmlNodeList nl = modules.SelectNodes ("PbModule");
                foreach (XmlElement xe in nl)
                {
                  XmlElement channelReferences = (XmlElement)xe.SelectSingleNode ("channelReferences");
                  if (channelReferences != null)
                  {
                    XmlNodeList nl2 = channelReferences.SelectNodes ("string");
                    foreach (XmlElement xe2 in nl2)
                    {
                      string sRef = xe2.InnerText;
                      int pos = newValues.IndexOf (sRef);
                      if (pos >= 0)
                      {
                        string sNewRef = oldValues [pos];
                        xe2.InnerText = sNewRef;
                        bChanged = true;
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      return bChanged;
    }
  }
}
