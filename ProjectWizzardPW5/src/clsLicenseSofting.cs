/*
 * Writes one of two fixed values to the same value name under HKEY_LOCAL_MACHINE\Software: Addin
 * writes the unlock value on load when its licence check passes, and the lock value on unload.
 */
namespace ZALVAREN.ProjectWizzardPW5
{
	public class clsLicenseSofting
	{
		public clsLicenseSofting()
		{
		}

        public static void UnlockProfibusDtm()
        {
            PWUtil5.clsRegistry.SetRegValue(Microsoft.Win32.Registry.LocalMachine, "Software", @"ZALVAREN\VEGADTM\{CC6E26EE-D670-4532-A90D-2DA386221EBA}", "PWUAR", "{00000000-0000-0000-0000-UNLOCKCODE01}");
        }

        public static void LockProfibusDtm()
        {
            PWUtil5.clsRegistry.SetRegValue(Microsoft.Win32.Registry.LocalMachine, "Software", @"ZALVAREN\VEGADTM\{CC6E26EE-D670-4532-A90D-2DA386221EBA}", "PWUAR", "{00000000-0000-0000-0000-LOCKCODE0001}");
        }
	}
}
