/*
 * Drives an external key storage program, whose path is given to the constructor, through a set of
 * typed calls. Each write or delete method starts the program with a slash command line and
 * reports only whether the process ran. Each read method also captures the program's standard
 * output, parses it as XML and picks one value, list or text block out of it. Every call goes
 * through RunShell, which starts a hidden child process, waits for it to exit and hands back its
 * exit code and output text. Reads accept a result only when the exit code is 0, and most of them
 * turn parse failures into null, false, an empty string or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace ZALVAREN.EddDtmSuite.Runtime
{
  public class KeyStorage
  {
    /// <summary>
    /// Unknown is 0, so a default-initialised value of any of these protection enums reads as
    /// Unknown.
    /// </summary>
    public enum ParameterProtection
    {
      Unknown = 0,
      ActiveWithPin,
      ActiveWithUser,
      NotActive,
      NotSupported,
    }

    public enum TcpIpProtection
    {
      Unknown = 0,
      Active,
      NotActive,
      NotSupported,
    }

    public enum BluetoothProtection
    {
      Unknown = 0,
      Active,
      NotActive,
      NotSupported,
    }
    

    /// <summary>
    /// Path of the program that every RunShell call starts. It is set once in the constructor and
    /// is readonly afterwards.
    /// </summary>
    readonly string KeyStorageProgram;
    public KeyStorage(string ToolsMyZalvarenClientPath)
    {
      KeyStorageProgram = ToolsMyZalvarenClientPath;
    }

    /// <summary>
    /// Notify the key storage app about process assistant start
    /// </summary>
    /// <returns></returns>
    public bool WriteProjektassistentStart()
    {
      // The two-argument RunShell ignores the exit code, so true here and in the other write and
      // delete calls only means the program started and finished.
      return RunShell(KeyStorageProgram, "/PROJEKTASSISTENTSTART");
    }

    /// <summary>
    /// Notify the key storage app about process assistant end
    /// </summary>
    /// <returns></returns>
    public bool WriteProjektassistentEnd()
    {
        return RunShell(KeyStorageProgram, "/PROJEKTASSISTENTEND");
    }
    #region Bluetooth pin
    public bool WriteBluetoothPin(string SerialNumber, string Pin)
    {
      // Arguments are joined with single spaces and are not quoted, so serial numbers and PINs
      // must not contain spaces or they arrive as extra arguments.
      return RunShell(KeyStorageProgram, string.Format("/WRITEBLE {0} {1}",SerialNumber, Pin));
    }

    public string ReadBluetoothPin(string SerialNumber)
    {
      int exitCode;
      string resultDocument;
      // RunShell returns true once the process has run. The exit code is checked separately, so a
      // program that starts but reports failure still leads to null.
      if (RunShell(KeyStorageProgram, string.Format("/READBLE {0}", SerialNumber), out resultDocument, out exitCode))
      {
        if (exitCode == 0)
        {
          XmlDocument doc = new XmlDocument();
          try
          {
            doc.LoadXml(resultDocument);
            XmlElement root=doc.DocumentElement;
            // The older response form carries the PIN as an attribute on the root. GetAttribute
            // returns an empty string, not null, when the attribute is absent.
            if (root.Name == "BluetoothAuthentificationInfo")
            {
              return root.GetAttribute("BluetoothPin");
            }
            // New key service
            else if (root.Name == "KeyItemBluetoothInfoDto")
            {
              // A relative name in SelectSingleNode matches only a direct child element. When
              // there is no Pin child, control falls through to return null.
              XmlElement pinElement = root.SelectSingleNode("Pin") as XmlElement;
              if (pinElement != null)
              {
                return pinElement.InnerText;
              }
            }
          }
          catch
          {
          }
        }
      }
      // Reached when the process could not start, it exited with a nonzero code, the output was
      // not valid XML, or the root matched neither known shape.
      return null;
    }

    public bool DeleteBluetoothPin(string SerialNumber)
    {
      return RunShell(KeyStorageProgram, string.Format("/DELETEBLE {0}", SerialNumber));
    }
    #endregion
    #region Default user
    public bool WriteDefaultUserPin(string SerialNumber, string Pin)
    {
      return RunShell(KeyStorageProgram, string.Format("/WRITEDEFAULTUSER {0} {1}", SerialNumber, Pin));
    }

    /// <summary>
    /// Follows the same flow as ReadBluetoothPin, using the default-user root names and reading a
    /// Pin attribute or a Pin child element.
    /// </summary>
    public string ReadDefaultUserPin(string SerialNumber)
    {
      int exitCode;
      string resultDocument;
      if (RunShell(KeyStorageProgram, string.Format("/READDEFAULTUSER {0}", SerialNumber), out resultDocument, out exitCode))
      {
        if (exitCode == 0)
        {
          XmlDocument doc = new XmlDocument();
          try
          {
            doc.LoadXml(resultDocument);
            XmlElement root=doc.DocumentElement;
            if (root.Name == "DefaultUserAutorisationInfo")
            {
              return root.GetAttribute("Pin");
            }
            // New key service
            else if (root.Name == "KeyItemDefaultUserInfoDto")
            {
              XmlElement pinElement = root.SelectSingleNode("Pin") as XmlElement;
              if (pinElement != null)
              {
                return pinElement.InnerText;
              }
            }
          }
          catch
          {
          }
        }
      }
      return null;
    }

    public bool DeleteDefaultUserPin(string SerialNumber)
    {
      return RunShell(KeyStorageProgram, string.Format("/DELETEDEFAULTUSER {0}", SerialNumber));
    }
    #endregion
    #region user
    public bool WriteUserPin(string SerialNumber, string Pin, string UserName)
    {
      return RunShell(KeyStorageProgram, string.Format("/WRITEUSER {0} {1} {2}", SerialNumber, Pin, UserName));
    }

    /// <summary>
    /// Fetches every user entry for the device and then picks the requested user from the returned
    /// XML.
    /// </summary>
    public string ReadUserPin(string SerialNumber, string UserName)
    {
      int exitCode;
      string resultDocument;
      if (RunShell(KeyStorageProgram, string.Format("/READUSERS  {0}", SerialNumber), out resultDocument, out exitCode))
      {
        if (exitCode == 0)
        {
          XmlDocument doc = new XmlDocument();
          try
          {
            doc.LoadXml(resultDocument);
            XmlElement root=doc.DocumentElement;
            if (root.Name == "ArrayOfUserAutorisationInfo")
            {
              // Matches the first UserAutorisationInfo child whose User attribute equals the name
              // exactly, including case.
              XmlElement userElement = root.SelectSingleNode(string.Format("UserAutorisationInfo[@User='{0}']", UserName)) as XmlElement;
              if (userElement != null)
              {
                string deleted = userElement.GetAttribute("Deleted");
                // GetAttribute yields an empty string when Deleted is absent, so a missing flag
                // counts as not deleted. True in any casing marks the entry as deleted, and the
                // method then returns null.
                if (deleted == null || deleted.ToUpper(CultureInfo.InvariantCulture) != "TRUE")
                {
                  return userElement.GetAttribute("Pin");
                }
              }
            }
            // New key service
            else if (root.Name == "ArrayOfKeyItemUserInfoDto")
            {
              // The descendant axis searches the whole subtree, not just direct children, for an
              // entry whose Username child element text equals the name.
              XmlElement userElement = root.SelectSingleNode(string.Format("descendant::KeyItemUserInfoDto[Username='{0}']", UserName)) as XmlElement;
              if (userElement != null)
              {
                // In this shape an entry with no Deleted element yields null. This differs from
                // the older shape, where a missing flag means the user is not deleted.
                XmlElement isDeletedElement = userElement.SelectSingleNode("Deleted") as XmlElement;
                if (isDeletedElement != null)
                {
                  string deleted = isDeletedElement.InnerText;
                  if (deleted == null || deleted.ToUpper(CultureInfo.InvariantCulture) != "TRUE")
                  {
                      XmlElement pinElement = userElement.SelectSingleNode("Pin") as XmlElement;
                      // If the Pin element is missing, this dereference throws, and the catch
                      // below turns the exception into a null result.
                      return pinElement.InnerText;
                  }
                }
              }
            }
          }
          catch
          {
          }
        }
      }
      return null;
    }

    public bool DeleteUser(string SerialNumber, string UserName)
    {
      return RunShell(KeyStorageProgram, string.Format("/DELETEUSER {0} {1}", SerialNumber, UserName));
    }
    #endregion
    #region tcpip
    public bool WriteTcpIpPsk(string SerialNumber, string Psk)
    {
      return RunShell(KeyStorageProgram, string.Format("/WRITETCP {0} {1}", SerialNumber, Psk));
    }

    /// <summary>
    /// Same flow as the PIN reads. The result is the Psk attribute of the older root or the Psk
    /// child element of the newer one.
    /// </summary>
    public string ReadTcpIpPsk(string SerialNumber, string UserName)
    {
      int exitCode;
      string resultDocument;
      if (RunShell(KeyStorageProgram, string.Format("/READTCP  {0}", SerialNumber), out resultDocument, out exitCode))
      {
        if (exitCode == 0)
        {
          XmlDocument doc = new XmlDocument();
          try
          {
            doc.LoadXml(resultDocument);
            XmlElement root=doc.DocumentElement;
            if (root.Name == "TcpIpAuthentificationInfo")
            {
              return root.GetAttribute("Psk");
            }
            // New key service
            else if (root.Name == "KeyItemTcpIpInfoDto")
            {
              XmlElement pskElement = root.SelectSingleNode("Psk") as XmlElement;
              if (pskElement != null)
              {
                return pskElement.InnerText;
              }
            }
          }
          catch
          {
          }
        }
      }
      return null;
    }
    public bool DeleteTcpIpPsk(string SerialNumber)
    {
      return RunShell(KeyStorageProgram, string.Format("/DELETETCP {0}", SerialNumber));
    }
    #endregion
    #region Network code
    // /WRITEADDINFO <serial> /APLPPROTECTIONSTATE (1 protection active, 0 protection inactive)
    public bool WriteNetworkCodeProtectionState(string SerialNumber)
    {
      // The state argument is fixed to "1", so this call can only switch the protection to active.
      return RunShell(KeyStorageProgram, string.Format("/WRITEADDINFO {0} /APLPPROTECTIONSTATE {1}", SerialNumber, "1"));
    }

    public bool WriteNetworkCode(string SerialNumber, string NetworkCode)
    {
      return RunShell(KeyStorageProgram, string.Format("/WRITEAPL {0} {1}", SerialNumber, NetworkCode));
    }

    public string ReadNetworkCode(string SerialNumber)
    {
      int exitCode;
      string resultDocument;
      if (RunShell(KeyStorageProgram, string.Format("/READAPL {0}", SerialNumber), out resultDocument, out exitCode))
      {
        if (exitCode == 0)
        {
          XmlDocument doc = new XmlDocument();
          try
          {
            doc.LoadXml(resultDocument);
            XmlElement root=doc.DocumentElement;
            //  Hashwert
            if (root.Name == "KeyItemAplInfoDto")
            {
              XmlElement codeElement = root.SelectSingleNode("AccessCode") as XmlElement;
              // When the AccessCode child element is missing, execution continues to the next
              // check, which looks for an AccessCode attribute on the same root instead.
              if (codeElement != null) return codeElement.InnerText;
            }
            if (root.Name == "KeyItemAplInfoDto")
            {
              // GetAttribute returns an empty string when the attribute is absent, so a matching
              // root yields "" here rather than null.
              return root.GetAttribute("AccessCode");
            }
            // New key service
            else if (root.Name == "KeyItemAplInfoDto")
            {
              XmlElement codeElement = root.SelectSingleNode("Apl") as XmlElement;
              if (codeElement != null)
              {
                return codeElement.InnerText;
              }
            }
          }
          catch
          {
          }
        }
      }
      return null;
    }
    #endregion
    #region save user pin
    public bool WriteSaveUserPin(string SerialNumber, bool SavePin)
    {
      // The bool is formatted by its default ToString, so the program receives True or False.
      return RunShell(KeyStorageProgram, string.Format("/WRITESAVEUSERKEY {0} {1}", SerialNumber, SavePin));
    }

    public bool ReadSaveUserPin(string SerialNumber)
    {
      int exitCode;
      string resultDocument;
      if (RunShell(KeyStorageProgram, string.Format("/READSAVEUSERKEY  {0}", SerialNumber), out resultDocument, out exitCode))
      {
        if (exitCode == 0)
        {
          XmlDocument doc = new XmlDocument();
          try
          {
            doc.LoadXml(resultDocument);
            XmlElement root = doc.DocumentElement;
            // The reply must be a root element named boolean. Its text is compared with TRUE after
            // upper-casing, so any other text, a different root or a failed call all give false.
            if (root.Name == "boolean")
            {
              return root.InnerText.ToUpper(CultureInfo.InvariantCulture).Equals("TRUE");
            }
          }
          catch
          {
          }
        }
      }
      return false;
    }
    #endregion

    /// <summary>
    /// Write the protection states as one xml document
    /// </summary>
    /// <param name="protectionStates">The protection states passed to the key storage app.</param>
    /// <returns></returns>
    public bool WriteProtectionState(string protectionStates)
    {
      // The caller's string becomes the whole command line unchanged, so it must already hold the
      // command and its arguments.
      return RunShell(KeyStorageProgram, protectionStates);
    }

    /// <summary>
    /// Reads the system info from the MyZalvaren-Client
    /// </summary>
    /// <returns></returns>
    public string ReadSystemInfo()
    {
      int exitCode;
      string resultDocument;
      if (RunShell(KeyStorageProgram, "/READSYSTEMINFO", out resultDocument, out exitCode))
      {
        if (exitCode == 0)
        {
          XmlDocument doc = new XmlDocument();
          string text = string.Empty;
          try
          {
            doc.LoadXml(resultDocument);
            XmlElement root=doc.DocumentElement;
            // Joins up to four child texts in a fixed order, each followed by CRLF except the
            // last, and skips missing elements. For example, with only OS_Info and
            // DTMTools_Version present the result is the OS text, CRLF, then the tools text.
            if (root.Name == "SystemInformationen")
            {
              XmlElement element = root.SelectSingleNode("OS_Info") as XmlElement;
              if (element != null)
                text = element.InnerText + "\r\n";
              element = root.SelectSingleNode("DTM_Version") as XmlElement;
              if (element != null)
                text = text + element.InnerText + "\r\n";
              element = root.SelectSingleNode("DataViewer_Version") as XmlElement;
              if (element != null)
                text = text + element.InnerText + "\r\n";
              element = root.SelectSingleNode("DTMTools_Version") as XmlElement;
              if (element != null)
                text = text + element.InnerText;
              return text;
            }
          }
          catch
          {
          }
        }
      }
      // Returns an empty string, not null, when the call fails or the root is not
      // SystemInformationen.
      return "";
    }

    /// <summary>
    /// Reads the account data E-Mail and Phone number from the my zalvaren client
    /// </summary>
    /// <returns></returns>
    public List<string> ReadAccountData()
    {
      int exitCode;
      string resultDocument;
      // Entries are added in read order, EMail then PhoneNumber. A missing element is skipped, so
      // callers cannot rely on fixed index positions.
      List<string> dataList = new List<string>();
      if (RunShell(KeyStorageProgram, "/READACCOUNTDATA", out resultDocument, out exitCode))
      {
        if (exitCode == 0)
        {
          XmlDocument doc = new XmlDocument();
          string text = string.Empty;
          try
          {
            doc.LoadXml(resultDocument);
            XmlElement root=doc.DocumentElement;
            if (root.Name == "AccountData")
            {
              XmlElement element = root.SelectSingleNode("EMail") as XmlElement;
              if (element != null)
                dataList.Add(element.InnerText);
              element = root.SelectSingleNode("PhoneNumber") as XmlElement;
              if (element != null)
                dataList.Add(element.InnerText);
            }
          }
          catch
          {
          }
        }
      }
      return dataList;
    }

    /// <summary>
    /// Read the contact data from the MyZalvaren-Client
    /// </summary>
    /// <returns></returns>
    public List<string> ReadContactData()
    {
      int exitCode;
      string resultDocument;
      List<string> dataList = new List<string>();
      if (RunShell(KeyStorageProgram, "/READCONTACTDATA", out resultDocument, out exitCode))
      {
        if (exitCode == 0)
        {
          XmlDocument doc = new XmlDocument();
          string text = string.Empty;
          try
          {
            doc.LoadXml(resultDocument);
            XmlElement root=doc.DocumentElement;
            if (root.Name == "ContactData")
            {
              // Holds up to three entries in this order. A missing element shifts later ones down;
              // for example, without Hotline the NetworkAvailable text ends up at index 1.
              XmlElement element = root.SelectSingleNode("ServicePhone") as XmlElement;
              if (element != null)
                dataList.Add(element.InnerText);
              element = root.SelectSingleNode("Hotline") as XmlElement;
              if (element != null)
                dataList.Add(element.InnerText);
              element = root.SelectSingleNode("NetworkAvailable") as XmlElement;
              if (element != null)
                dataList.Add(element.InnerText);
            }
          }
          catch
          {
          }
        }
      }
      return dataList;
    }

    /// <summary>
    /// Write the support info mail information to the my zalvaren client exe
    /// </summary>
    /// <returns></returns>
    public bool WriteServiceSupportInfo()
    {
      return RunShell(KeyStorageProgram, string.Format("/SENDSERVICEMAIL"));
    }

    public string ReadServiceSupportSendState()
    {
      int exitCode;
      string resultDocument;
      // "-1" is the fallback when the process fails, exits with a nonzero code, or the reply flags
      // an error.
      string result = "-1";
      if (RunShell(KeyStorageProgram, "/READSENDSERVICEMAILSTATE", out resultDocument, out exitCode))
      {
        if (exitCode == 0)
        {
          XmlDocument doc = new XmlDocument();
          doc.LoadXml(resultDocument);
          XmlElement root=doc.DocumentElement;
          if (root.Name == "SendMailProgress")
          {
            XmlElement element = root.SelectSingleNode("State") as XmlElement;
            if (element != null)
              result = element.InnerText;
            element = root.SelectSingleNode("Error") as XmlElement;
            // This check runs after State is read, so an error overrides any state text. Only the
            // exact lowercase text true counts as an error.
            if (element != null && element.InnerText == "true")
              result = "-1";
          }
        }
      }
      return result;
    }


    /// <summary>
    /// Returns all states of the client as xml document
    /// </summary>
    /// <returns></returns>
    public string ReadClientStates()
    {
      int exitCode;
      string resultDocument;
      if (RunShell(KeyStorageProgram, "/READCLIENTSTATES", out resultDocument, out exitCode))
      {
        if (exitCode == 0)
        {
          XmlDocument doc = new XmlDocument();
          try
          {
            return resultDocument;
          }
          catch
          {
          }
        }
      }
      // resultDocument is null when the process could not be started. On a nonzero exit code it
      // still holds the program's raw output.
      return resultDocument;
    }

    #region private methods
    /// <summary>
    /// Overload for commands whose output is not needed. It discards the output and the exit code
    /// and returns only whether the process ran.
    /// </summary>
    bool RunShell(string command, string parameters)
    {
      int exitCode = 0;
      string resultDocument = null;
      return RunShell(command, parameters, out resultDocument, out exitCode);
    }

    bool RunShell(string command, string parameters
      , out string resultDocument
      , out int exitCode
      )
    {
      // output parameter default init
      exitCode = 0;
      // The out values are set first so that callers see 0 and null if Process.Start throws before
      // anything is read.
      resultDocument = null;

      // Start the child process.
      ProcessStartInfo ProcessInfo = new ProcessStartInfo(command, parameters);
      // Redirecting standard output requires UseShellExecute to be false. CreateNoWindow keeps a
      // console window from opening.
      ProcessInfo.RedirectStandardOutput = true;
      ProcessInfo.UseShellExecute = false;
      ProcessInfo.WindowStyle = ProcessWindowStyle.Normal;
      ProcessInfo.CreateNoWindow = true;
      try
      {
        using (Process Process = Process.Start(ProcessInfo))
        {
          // Read the xml stream from the standard output.
          using (StreamReader sr = Process.StandardOutput)
          {
            // Waits for the process to exit, then takes the exit code and reads the whole output
            // as one string.
            Process.WaitForExit();
            exitCode = Process.ExitCode;
            resultDocument = sr.ReadToEnd();
          }
        }
      }
      catch (Exception ex)
      {
        Debug.WriteLine("Start process failed: " + ex.Message);
        // Any exception from starting the process or reading its output, such as a missing program
        // file, is written to debug output and reported as false.
        return false;
      }

      // True means only that the process ran. Judging the exit code is left to the caller.
      return true;
    }
    #endregion
  }
}
