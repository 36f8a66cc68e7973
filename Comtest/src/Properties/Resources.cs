/*
 * Gives typed access to two bitmaps stored in the assembly's resources, each looked up by name
 * through one shared ResourceManager.
 */
namespace ZALVAREN.Comtest.Properties
{
    /// <summary>
    /// The images of Resources.resx.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// The base name must match the embedded resource's full name, or every getter throws
        /// MissingManifestResourceException; a missing image name returns null.
        /// </summary>
        private static System.Resources.ResourceManager resourceMan = new System.Resources.ResourceManager("ZALVAREN.Comtest.Properties.Resources", typeof(Resources).Assembly);

        internal static System.Drawing.Bitmap ps_online
        {
            get { return (System.Drawing.Bitmap)resourceMan.GetObject("ps_online"); }
        }

        internal static System.Drawing.Bitmap ps_online2
        {
            get { return (System.Drawing.Bitmap)resourceMan.GetObject("ps_online2"); }
        }
    }
}
