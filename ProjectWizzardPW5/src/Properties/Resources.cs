/*
 * Gives typed access to two bitmaps embedded in the assembly, each looked up by name through one
 * shared ResourceManager whenever its property is read.
 */
namespace ZALVAREN.ProjectWizzardPW5.Properties
{
    /// <summary>
    /// The images of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan = new System.Resources.ResourceManager("ZALVAREN.ProjectWizzardPW5.Properties.Resources", typeof(Resources).Assembly);

        internal static System.Drawing.Bitmap DeviceScan
        {
            // A missing name yields null, which the cast passes through.
            get { return (System.Drawing.Bitmap)resourceMan.GetObject("DeviceScan"); }
        }

        internal static System.Drawing.Bitmap Help
        {
            get { return (System.Drawing.Bitmap)resourceMan.GetObject("Help"); }
        }
    }
}
