/*
 * Checks the vendor constants, the viewer path derived from an install path, and the service
 * password check. The password check is tested against the configuration file that sits beside the
 * Service assembly.
 */
using System.IO;
using System.Reflection;
using Xunit;
using VendorSpecifics;

namespace EddDtmSuite.Tests
{
	public class VendorSpecificsTests
	{
		[Fact]
		public void ReadsExtensionsPathsAndServicePassword()
		{
			Assert.Equal(".cr3", FileExtensions.EchoP3FileExtension);
			Assert.Equal(new[] { ".gnd", ".gnd3", ".tnd", ".t1", ".t2", ".t3" }, FileExtensions.TrendFileExtensions);

			Installation installation = new Installation("Zalvaren.Dtm", Path.Combine(Path.GetTempPath(), "Dtm", "bin", "Dtm.dll"));
			// ViewerPath is the folder of the given assembly path with "Viewer" appended, so
			// …/Dtm/bin/Dtm.dll gives …/Dtm/bin/Viewer.
			Assert.Equal(Path.Combine(Path.GetTempPath(), "Dtm", "bin", "Viewer"), installation.ViewerPath);

			Assert.False(Service.CheckServicePw("1234"));
			string file = Path.Combine(Path.GetDirectoryName(typeof(Service).Assembly.Location), "VendorSpecifics.xml");
			string shipped = File.ReadAllText(file);
			try
			{
				// A hash of "1234" is written into the shipped file. The following checks expect
				// the new hash to take effect without a restart and every other input to be
				// refused.
				File.WriteAllText(file, shipped.Replace("ServicePwShortHash=\"\"", "ServicePwShortHash=\"" + Service.CreateServicePwHash("1234") + "\""));
				Assert.True(Service.CheckServicePw("1234"));
				Assert.False(Service.CheckServicePw("12345"));
				Assert.False(Service.CheckServicePw(""));
			}
			finally
			{
				// Writes the original text back, so later runs start from the shipped
				// configuration.
				File.WriteAllText(file, shipped);
			}
		}
	}
}
