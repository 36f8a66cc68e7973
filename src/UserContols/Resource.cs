/*
 * Gives typed access to the bitmaps in the assembly's UserContols.Resource resources, and each
 * property looks its image up by name on every read.
 */
namespace UserContols
{
    /// <summary>
    /// The images of Resource.resx (ColorPicker's expander and state marks).
    /// </summary>
    internal class Resource
    {
        /// <summary>
        /// One manager serves all properties and is bound to this assembly. A name missing from the
        /// resources yields null, not a bitmap.
        /// </summary>
        private static System.Resources.ResourceManager resourceMan = new System.Resources.ResourceManager("UserContols.Resource", typeof(Resource).Assembly);

        internal static System.Drawing.Bitmap chevron_down48
        {
            get { return (System.Drawing.Bitmap)resourceMan.GetObject("chevron_down48"); }
        }

        internal static System.Drawing.Bitmap chevron_up48
        {
            get { return (System.Drawing.Bitmap)resourceMan.GetObject("chevron_up48"); }
        }

        internal static System.Drawing.Bitmap valid_modified
        {
            get { return (System.Drawing.Bitmap)resourceMan.GetObject("valid_modified"); }
        }
    }
}
