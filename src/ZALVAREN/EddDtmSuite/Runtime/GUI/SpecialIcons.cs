/*
 * Draws one owner-drawn StatusBar panel showing where the displayed values come from and whether
 * they are password locked. The object is created with the panel index, and IcoPath and IconType
 * choose what to show. Draw takes the StatusBar draw-item event arguments and ignores events for
 * other panels. For its own panel it clears the area in the control colour and, if an icon folder
 * is set, loads one or two .ico files from that folder and paints them side by side at 16 by 16
 * pixels.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI {

    internal class statusbarSpecialIcon {

        ///////////////////////////////////////////////////////////////////////////
        // Definitions
        ///////////////////////////////////////////////////////////////////////////
        public enum SpecialIcons {
            /// <summary>
            /// The Std values select plain icons and the Lock values select password icons; the two
            /// dataBaseAndDevice values draw a device icon and a database icon together.
            /// </summary>
            databaseStd,
            databaseLock,
            deviceStd,
            deviceLock,
            dataBaseAndDeviceStd,
            dataBaseAndDeviceLock,
        };

        ///////////////////////////////////////////////////////////////////////////
        // Operations
        ///////////////////////////////////////////////////////////////////////////

        public statusbarSpecialIcon(int index) {
            panelIndex = index;
            // Defaults to the database icon with no folder, so Draw only clears the panel until
            // IcoPath is set.
            iconType = SpecialIcons.databaseStd;
            icoPath = "";
        }

        public String IcoPath { get => icoPath; set => icoPath = value; }
        public SpecialIcons IconType { get => iconType; set => iconType = value; }

        public void Draw(StatusBarDrawItemEventArgs sbdevent) {
            // Events for other panels pass through untouched.
            if (sbdevent.Index == panelIndex) {
                Brush brush = new SolidBrush(SystemColors.Control);
                sbdevent.Graphics.FillRectangle(brush, sbdevent.Bounds);

                // Without a folder, the panel is left blank after clearing.
                if (icoPath == "") return;

                string icon1String = "";
                string icon2String = "";
                switch (iconType) {
                    case SpecialIcons.deviceStd: //data from device
                        icon1String = "values from device.ico";
                        break;

                    case SpecialIcons.deviceLock: // data from device password lock
                        icon1String = "values from device with password.ico";
                        break;

                    case SpecialIcons.databaseStd: // data from database
                        icon1String = "values from database.ico";
                        break;

                    case SpecialIcons.databaseLock: // data from database password lock
                        icon1String = "values with password.ico";
                        break;

                    case SpecialIcons.dataBaseAndDeviceStd: // data from device and database
                        icon1String = "values from device.ico";
                        icon2String = "values from database.ico";
                        break;

                    case SpecialIcons.dataBaseAndDeviceLock: // data from device and database with password
                        icon1String = "values from device with password.ico";
                        icon2String = "values with password.ico";
                        break;
                }
                // The files are read again on every redraw and scaled to 16 by 16 pixels.
                var icon1 = new Icon(new Icon(Path.Combine(icoPath, icon1String)), 16, 16);
                Icon icon2 = null;
                Rectangle r1 = new Rectangle(sbdevent.Bounds.Location, new Size(16, 16));
                // Places the first icon 1 pixel in from the panel corner, e.g. bounds at (100, 2)
                // give (101, 3).
                r1.Offset(1, 1);
                sbdevent.Graphics.DrawIcon(icon1, r1);
                if (icon2String != "") {
                    icon2 = new Icon(new Icon(Path.Combine(icoPath, icon2String)), 16, 16);
                    Rectangle r2 = new Rectangle(sbdevent.Bounds.Location, new Size(16, 16));
                    // The second icon starts 18 pixels in, one pixel to the right of the first 16
                    // pixel icon, e.g. at (118, 3).
                    r2.Offset(18, 1);
                    sbdevent.Graphics.DrawIcon(icon2, r2);
                }
            }
        }

        ///////////////////////////////////////////////////////////////////////////
        // Attributes
        ///////////////////////////////////////////////////////////////////////////
        private int panelIndex;
        /// <summary>
        /// Chooses which file names Draw uses.
        /// </summary>
        private SpecialIcons iconType;
        /// <summary>
        /// Folder holding the .ico files; an empty value means only the background is drawn.
        /// </summary>
        private String icoPath;
    }
}
