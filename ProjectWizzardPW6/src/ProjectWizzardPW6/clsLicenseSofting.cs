/*
 * Writes one of two fixed values to a registry entry under HKEY_LOCAL_MACHINE\Software, one
 * unlocking and one locking the PROFIBUS DTM plugins. Addin calls UnlockProfibusDtm at startup
 * when the licence is valid and LockProfibusDtm on unload.
 */
using Microsoft.Win32;
using PWUtil5;

namespace ZALVAREN.ProjectWizzardPW6
{
    public class clsLicenseSofting
    {
        public clsLicenseSofting()
        {
        }

        // Unlocks PROFIBUS plugins
        public static void UnlockProfibusDtm()
        {
            // The success flag from SetRegValue is not used, so callers cannot tell whether the
            // write took effect.
            bool boSuccess = clsRegistry.SetRegValue(Registry.LocalMachine,
                       "Software",
                       @"ZALVAREN\VEGADTM\{CC6E26EE-D670-4532-A90D-2DA386221EBA}",
                       "PWUAR",
                       "<PROFIBUS_UNLOCK_CODE>");
        }

        // Locks PROFIBUS plugins
        public static void LockProfibusDtm()
        {
            // Writes the lock value to the same key and value name that the unlock writes.
            bool boSuccess = clsRegistry.SetRegValue(Registry.LocalMachine,
                       "Software",
                       @"ZALVAREN\VEGADTM\{CC6E26EE-D670-4532-A90D-2DA386221EBA}",
                       "PWUAR",
                       "<PROFIBUS_LOCK_CODE>");
        }
    }
}
