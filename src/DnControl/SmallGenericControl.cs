/*
 * Provides the same host control at a smaller default size, registered under its own GUID.
 */
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using Jigfdt.Fdt100;
using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;

namespace DnControl
{
    /// <summary>
    /// Summary description for Generic Small Control.
    /// </summary>
    [GuidAttribute("F0CAE488-AE43-4a3e-B6DA-0C62E38E20B3")]//don't change
    public class SmallGenericControl : GenericControl
    {
        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent()
        {
            Debug.WriteLine("InitializeComponent", "SmallGenericControl");
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "SmallGenericControl";
            this.Size = new System.Drawing.Size(264, 84);
        }
        #endregion

        /// <summary>
        /// The base constructor first runs GenericControl's setup and callback wiring; this class's
        /// InitializeComponent then replaces the name and the 822 by 630 size with 264 by 84.
        /// </summary>
        public SmallGenericControl():base()
        {
            InitializeComponent();
        }
    }
}
