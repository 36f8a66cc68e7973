using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
  /// <summary>
  /// The result of a licence check; only a verified licence is valid.
  /// </summary>
  public class LicenceCheckResult
  {
    public LicenceCheckResult(bool isValid)
    {
      IsValid = isValid;
    }

    public bool IsValid { get; private set; }
  }

  /// <summary>
  /// Checks the licence of a vendor's full version. The licence file in the common application data folder holds
  /// "vendorId=licence" lines; a licence is the vendor's signature (RSA, SHA-256, base64) over "vendorId:machine name",
  /// issued by the vendor for this machine and verified here with the vendor's public key.
  /// </summary>
  public static class Licence
  {
    private const string LicenceFile = @"Zalvaren\ZALVARENDtmLiKe";
    private const string VendorKeyModulus = "2sOJDZDdDxFB4Ibnq0rBd5mjkLPp3o7uOUwSzH4euyiZyxgyrchz3+Co4ahCLYsPqwtZwddvyrZkXHqgx/JUYQrczuqENhZ/Gg9JG835SK+lqUBfWhyBn64FA/fuG3VVV0roNhzzruQ9cOnxQEEtjESyZRUUk5sNB10n5KDwvDmevCSigFaXHRwAsKcy1GEYZRWqSx83XzspTUqutTJ1MRGP47cHAMeboE4W6oMdi4D0AJkL3de3fwAD9kqMGxZ4+ITZNdssacuoBa6bw5OjZe4dtV0hpw0iDxWGYZvgObglHliIlzs4J0Tb8smH1Ze7W9zIWIwh2nJpK/kP4Vxf1w==";

    /// <summary>
    /// A missing or unreadable licence file, a missing entry or a signature that does not verify gives an invalid
    /// result.
    /// </summary>
    public static LicenceCheckResult CheckLicence(string vendorId)
    {
      try
      {
        string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), LicenceFile);
        byte[] licensed = Encoding.UTF8.GetBytes(vendorId + ":" + Environment.MachineName);
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
        {
          rsa.ImportParameters(new RSAParameters { Modulus = Convert.FromBase64String(VendorKeyModulus), Exponent = new byte[] { 1, 0, 1 } });
          foreach (string line in File.ReadAllLines(path))
          {
            string[] nameValue = line.Split(new char[] { '=' }, 2);
            if (nameValue.Length == 2 && string.Equals(nameValue[0].Trim(), vendorId, StringComparison.OrdinalIgnoreCase)
                && rsa.VerifyData(licensed, CryptoConfig.MapNameToOID("SHA256"), Convert.FromBase64String(nameValue[1].Trim())))
              return new LicenceCheckResult(true);
          }
        }
      }
      catch (Exception)
      {
      }
      return new LicenceCheckResult(false);
    }
  }
}
