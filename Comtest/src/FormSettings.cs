/*
 * Modal settings dialog that edits communication, RS232, Modbus and packet-size options, seeded
 * from the settings objects passed in through its properties and from three INI files. On OK it
 * writes the edited values back to those objects and to the same INI files. The constructor fills
 * the fixed choice lists, and Load maps the stored values onto the controls. Change handlers keep
 * dependent controls enabled or disabled, re-run the validation that gates the OK button, and set
 * a dirty flag that FormClosing uses to ask before edits are discarded. Load reads the three
 * settings objects without checks, so they must be assigned before the form is shown. A 200 ms UI
 * timer, started at the end of Load, drives the hover labels that describe the COM port selected
 * in each of the four port combos.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using System.Management;
using System.Timers;
using System.Windows.Forms;

namespace ZALVAREN.Comtest
{
    public partial class FormSettings : Form
    {
        #region private data

        /// <summary>
        /// Highest COM port number offered. Every port combo lists COM1..COM256, so port n sits at
        /// index n-1; the description table is one entry larger so it can be indexed by the port
        /// number itself.
        /// </summary>
        private const ushort maxComPort = 256;

        /// <summary>
        /// Communication settings handed in by the caller. Load reads them without a null check and
        /// OK assigns the edited values into them, so this must be set before the form loads.
        /// </summary>
        private ComtestSettingsCommunication communicationSettings;
        /// <summary>
        /// RS232 settings used the same way: read in Load, assigned in OK, and required before the
        /// form loads.
        /// </summary>
        private ComtestSettingsRs232 rs232Settings;
        /// <summary>
        /// Packet-size settings used the same way. Their UserDefined flag selects which radio
        /// button is checked and whether the four frame-size boxes are editable.
        /// </summary>
        private MaxPacketSizeSettings maxPacketSizeSettings;
        /// <summary>
        /// Response poll interval choices in milliseconds. The combo items are added in this order,
        /// so a combo index is also an index into this array; OK relies on that to turn the
        /// selection back into a number.
        /// </summary>
        private int[] respPollIntervals = new int[]
        {
            100, 200, 500, 1000, 2000, 5000
        };
        /// <summary>
        /// Modbus baud rates from 1200 to 115200 (8*1200 = 9600, 96*1200 = 115200). The combo shows
        /// them as text, and OK parses that text back with int.Parse instead of indexing this
        /// array.
        /// </summary>
        private int[] modbusBaudrates = new int[]
        {
            1*1200, 2*1200, 4*1200, 8*1200,
            16*1200, 32*1200, 48*1200, 96*1200,
        };

        /// <summary>
        /// RS232 baud rates, the same eight values as for Modbus. They are shown and read back as
        /// text in the same way.
        /// </summary>
        private int[] rs232Baudrates = new int[]
        {
            1*1200, 2*1200, 4*1200, 8*1200,
            16*1200, 32*1200, 48*1200, 96*1200,
        };

        /// <summary>
        /// COM port descriptions indexed directly by port number, with 257 slots for ports 0..256.
        /// createComPortPropertyList fills them, and a port that no present device reports keeps an
        /// empty entry, which keeps its hover label hidden.
        /// </summary>
        private string[] descriptionComPort = new string[maxComPort + 1];
        /// <summary>
        /// Dirty flag. Change handlers set it, and Load and OK clear it. When it is true,
        /// FormClosing asks before the dialog closes.
        /// </summary>
        private bool bAnythingChanged = false;
        /// <summary>
        /// Port text last seen by the refresh tick for the connect combo. When the current
        /// selection differs from it, the tick restarts that combo's visibility timer.
        /// </summary>
        private string sLastSelectedItemComPortConnect = "";
        /// <summary>
        /// Last port text seen for the RS232 combo; used the same way as the connect value.
        /// </summary>
        private string sLastSelectedItemComPortRS232 = "";
        /// <summary>
        /// Last port text seen for the Modbus combo.
        /// </summary>
        private string sLastSelectedItemComPortModbus = "";
        /// <summary>
        /// Last port text seen for the HART FSK combo.
        /// </summary>
        private string sLastSelectedItemComPortHartFsk = "";
        /// <summary>
        /// Visibility timer for the connect port label. With AutoReset off, Enabled is true only
        /// for the show time after Start, and the refresh tick reads Enabled as a "label may be
        /// shown" flag; no Elapsed handler is attached.
        /// </summary>
        private System.Timers.Timer timerTooltipVisibleConnect;
        /// <summary>
        /// Visibility timer for the RS232 port label, with the same one-shot use.
        /// </summary>
        private System.Timers.Timer timerTooltipVisibleRS232;
        /// <summary>
        /// Visibility timer for the Modbus port label.
        /// </summary>
        private System.Timers.Timer timerTooltipVisibleModbus;
        /// <summary>
        /// Visibility timer for the HART FSK port label.
        /// </summary>
        private System.Timers.Timer timerTooltipVisibleHartFsk;
        /// <summary>
        /// How long, in milliseconds, a port description stays visible after the selection changes
        /// or the mouse enters a port combo.
        /// </summary>
        private const int comportTooltipShowTime = 5000;

        #endregion    // private data

        #region public data

        /// <summary>
        /// Exposes the communication settings so the caller can assign them before showing the
        /// dialog and read them back after OK.
        /// </summary>
        public ComtestSettingsCommunication CommunicationSettings
        {
            get { return communicationSettings; }
            set { communicationSettings = value; }
        }

        /// <summary>
        /// Exposes the RS232 settings in the same way.
        /// </summary>
        public ComtestSettingsRs232 Rs232Settings
        {
            get { return rs232Settings; }
            set { rs232Settings = value; }
        }

        /// <summary>
        /// Exposes the packet-size settings in the same way.
        /// </summary>
        public MaxPacketSizeSettings MaxPacketSizeSettings
        {
            get { return maxPacketSizeSettings; }
            set { maxPacketSizeSettings = value; }
        }

        #endregion    // public data

        #region def, init

        /// <summary>
        /// Builds the controls, then fills every drop-down list whose items are fixed. Load later
        /// selects entries by index, so the item order set here must match the index arithmetic
        /// used in Load and OK.
        /// </summary>
        public FormSettings()
        {
            // Must run first, because every combo used below is created here.
            InitializeComponent();

            // connection comport
            comboBoxConnectCOMPort.Items.Clear();
            // Adds COM1..COM256 in order, so that the index of "COMn" is n-1.
            for( int i = 1; i <= maxComPort; i++ )
            {
                comboBoxConnectCOMPort.Items.Add( "COM" + i.ToString() );
            }

            // response poll interval
            comboBoxRespPollInterval.Items.Clear();
            // Turns each interval into a short label. For example, 100 becomes "100ms" and 2000
            // becomes "2s".
            for( int i = 0; i < respPollIntervals.Length; ++i )
            {
                // Holds the label text for the current interval.
                string sTime;
                // The interval in milliseconds taken from the table.
                int iMsecs = respPollIntervals[i];
                // Values of one second or more are shown in whole seconds.
                if( iMsecs >= 1000 )
                {
                    // Uses integer division, so 1000 gives "1s" and 5000 gives "5s".
                    sTime = string.Format( "{0}s", iMsecs / 1000 );
                }
                else
                {
                    // Values below one second show the raw count, for example "500ms".
                    sTime = string.Format( "{0}ms", iMsecs );
                }
                // Appending keeps the combo index equal to the respPollIntervals index.
                comboBoxRespPollInterval.Items.Add( sTime );
            }

            // modbus
            comboBoxModbusCOMPort.Items.Clear();
            // Fills the Modbus port list as COM1..COM256, using the same index rule as the connect
            // list.
            for( int i = 1; i <= maxComPort; i++ )
            {
                comboBoxModbusCOMPort.Items.Add( "COM" + i.ToString() );
            }
            // Clears the Modbus baud list before it is filled from modbusBaudrates.
            comboBoxModbusBaudrate.Items.Clear();
            // Adds the rates as plain numbers, such as "9600". Load selects by index or by Text,
            // and OK parses the text.
            for( int i = 0; i < modbusBaudrates.Length; ++i )
            {
                comboBoxModbusBaudrate.Items.Add( modbusBaudrates [i].ToString() );
            }
            // Clears the Modbus parity list before adding the three choices.
            comboBoxModbusParity.Items.Clear();
            // The parity order is none, even, odd. OK stores only the first letter (n, e or o),
            // and Load maps those letters back to these texts.
            comboBoxModbusParity.Items.Add( "none" );
            comboBoxModbusParity.Items.Add( "even" );
            comboBoxModbusParity.Items.Add( "odd" );
            // Clears the stop-bit list before adding its two choices.
            comboBoxModbusNumStopBits.Items.Clear();
            // The stop-bit texts "1" and "2" are parsed with int.Parse in OK and matched by Text
            // in Load.
            comboBoxModbusNumStopBits.Items.Add( "1" );
            comboBoxModbusNumStopBits.Items.Add( "2" );

            // RS232
            comboBoxRS232COMPort.Items.Clear();
            // Fills the RS232 port list with the same COMn ordering.
            for( int i = 1; i <= maxComPort; i++ )
            {
                comboBoxRS232COMPort.Items.Add( "COM" + i.ToString() );
            }
            // Clears the RS232 baud list before it is filled from rs232Baudrates.
            comboBoxRS232Baudrate.Items.Clear();
            // Adds the RS232 rates as text, with the same selection and parsing scheme as Modbus.
            for( int i = 0; i < rs232Baudrates.Length; ++i )
            {
                comboBoxRS232Baudrate.Items.Add( rs232Baudrates[i].ToString() );
            }
            // Clears the RS232 parity list before adding the three choices.
            comboBoxRS232Parity.Items.Clear();
            // The RS232 parity uses the same none/even/odd order and the same first-letter
            // storage.
            comboBoxRS232Parity.Items.Add( "none" );
            comboBoxRS232Parity.Items.Add( "even" );
            comboBoxRS232Parity.Items.Add( "odd" );

            // Hart via FSK-Modem
            comboBoxHartFskCOMPort.Items.Clear();
            // Fills the HART FSK modem port list with the same COMn ordering.
            for( int i = 1; i <= maxComPort; i++ )
            {
                comboBoxHartFskCOMPort.Items.Add( "COM" + i.ToString() );
            }

            // show/hide GroupBox HART via FSK-Modem
            groupBoxHartFskModem.Visible = FormMain.settings.HARTViaFSKModemVisible;
        }
        #endregion    // def, init

        #region handling events

        /// <summary>
        /// Copies the stored settings into the controls. Each assignment can fire a change handler,
        /// which may set the dirty flag and re-run validation, so the flag is cleared at the very
        /// end.
        /// </summary>
        private void FormSettings_Load(object sender, EventArgs e)
        {
            // Opens the main settings INI file, which holds the USB device selector and the stored
            // serial number.
            IniFile iniComtest = new IniFile( FormMain.IniFilePath );

            // connect
            bool bAny = (communicationSettings.SerialNumber == 0);
            // If the INI has no selector, the default follows the in-memory serial number: "Any"
            // when it is 0, otherwise "Serialnumber".
            string sSelectedSerialNumber = iniComtest.GetIniValue( "USBConnect", "Selector", (bAny?"Any":"Serialnumber") );
            // The comparison ignores case, so "ANY" or "any" also selects the any-device option.
            // Every other value selects the serial-number option.
            if( sSelectedSerialNumber.ToLowerInvariant() == "any" )
            {
                // Selects the option that matches any attached USB device.
                radioButtonSerialNumber0.Checked = true;
            }
            else
            {
                // Selects the serial-number option, which enables the serial text box and the
                // browse button through its CheckedChanged handler.
                radioButtonSerialNumberNot0.Checked = true;
            }
            // Shows the serial number stored in the INI, falling back to the in-memory value. The
            // box keeps the last number even when "Any" is selected.
            textBoxSerialNumber.Text = iniComtest.GetIniValue( "USBConnect", "Serialnumber", communicationSettings.SerialNumber ).ToString();

            // Only the exact text "USB" selects USB. Any other connect type, including null, falls
            // back to the COM port option.
            if( communicationSettings.ConnectType == "USB" )
            {
                // Picks the USB option, which also enables the 2021 checkbox through the COM port
                // option's CheckedChanged handler.
                radioButtonUSBConnect.Checked = true;
            }
            else
            {
                // Picks the COM port option, which enables the port combo and disables the 2021
                // checkbox through its handler.
                radioButtonSIOConnect.Checked = true;
            }
            // A port outside 1..256 cannot be mapped to an index, so it falls back to COM1 (index
            // 0).
            if( (communicationSettings.ComPort >= 1) && (communicationSettings.ComPort <= maxComPort) )
            {
                // Port n sits at index n-1, so COM5 becomes index 4.
                comboBoxConnectCOMPort.SelectedIndex = communicationSettings.ComPort - 1;
            }
            else
            {
                // Fallback: COM1.
                comboBoxConnectCOMPort.SelectedIndex = 0;
            }
            // Restores the flag for a newer hardware variant that is reached over a COM port.
            checkBoxConnect2021.Checked = communicationSettings.Connect2021;

            // Address 1 means primary master. Every other value shows as secondary, and OK then
            // stores it as 0.
            if( communicationSettings.HartMasterAddress == 1 )
            {
                // Selects the primary master option for address 1.
                radioButtonHartPrimaryMaster.Checked = true;
            }
            else
            {
                // Selects the secondary master option for every other address.
                radioButtonHartSecondaryMaster.Checked = true;
            }

            // Hart via FSK-Modem
            if( communicationSettings.HARTViaFSKModem )
            {
                // Selects the FSK modem option, whose handler enables the modem port combo.
                radioButtonUseHartFskModem.Checked = true;
            }
            else
            {
                // Selects the CONNECT option, which leaves the modem port combo disabled.
                radioButtonNoHartFskModem.Checked = true;
            }
            // Same range rule as the connect port: anything outside 1..256 shows COM1.
            if( (communicationSettings.FSKModemComPort >= 1) && (communicationSettings.FSKModemComPort <= maxComPort) )
            {
                // Maps the stored modem port n to index n-1.
                comboBoxHartFskCOMPort.SelectedIndex = communicationSettings.FSKModemComPort - 1;
            }
            else
            {
                // Fallback: COM1.
                comboBoxHartFskCOMPort.SelectedIndex = 0;
            }

            // Only the exact text "I2C" selects normal mode. Every other value shows as
            // asynchronous, and OK then writes "async".
            if( communicationSettings.I2CMode == "I2C" )
            {
                // Selects normal I²C mode.
                radioButtonI2CNormal.Checked = true;
            }
            else
            {
                // Selects asynchronous mode for every other stored value.
                radioButtonI2CAsynchron.Checked = true;
            }

            // The flag picks "Always use it"; false picks "Avoid if possible".
            if( communicationSettings.ForceVVOTunnel )
            {
                // Selects the option that always uses the tunnel.
                radioButtonForceVVOTunnel.Checked = true;
            }
            else
            {
                // Selects the option that avoids the tunnel where possible.
                radioButtonAvoidVVOTunnel.Checked = true;
            }
            // Every non-matching pass sets index 0, and a match overwrites it and stops the loop.
            // A stored 500 ends at index 2; a value not in the table, such as 300, ends at index 0
            // (100 ms).
            for( int i = 0; i < respPollIntervals.Length; ++i )
            {
                // Compares the stored interval with this table entry.
                if( communicationSettings.RespPollInterval == respPollIntervals[i] )
                {
                    // Selects the matching entry.
                    comboBoxRespPollInterval.SelectedIndex = i;
                    // Stops so the fallback below does not overwrite the match.
                    break;
                }
                // Fallback to the first entry; it stays only if no later entry matches.
                comboBoxRespPollInterval.SelectedIndex = 0;
            }

            // use SIEMENS Link
            IniFile iniZalvaren = new IniFile( System.IO.Path.Combine( System.Environment.CurrentDirectory, "dpv1.ini" ) );
            // Reads the gateway settings from dpv1.ini in the process's current working directory,
            // not the executable folder. Any non-zero use flag selects the gateway option.
            if( iniZalvaren.GetIniValue( "slave", "use_siemens_link", 0 ) != 0  )
            {
                // Selects the gateway option, whose handler enables the address box.
                radioButtonUseSiemensLink.Checked = true;
            }
            else
            {
                // Selects the no-gateway option.
                radioButtonNoSiemensLink.Checked = true;
            }
            // The default of 2 matches the designer's initial value.
            int siemensLinkAdr = iniZalvaren.GetIniValue( "slave", "siemens_link_address", 2 );
            // Values outside the box's 0..126 range are skipped, so the box keeps its previous
            // value instead of NumericUpDown throwing.
            if( (siemensLinkAdr >= 0) && (siemensLinkAdr <= 126) )
            {
                // The assignment fires ValueChanged, which re-runs validation and marks the form
                // dirty until the flag is cleared at the end of Load.
                numericUpDownSiemensLinkAddress.Value = siemensLinkAdr;
            }

            // FF Linking Device IP Address
            IniFile iniFfDevice = new IniFile( System.IO.Path.Combine( System.Environment.CurrentDirectory, "ff_h1.ini" ) );
            // Keeps only the first token before any space, tab or semicolon. For example, "IP ;
            // note" reads as "IP". Split always returns at least one element, so [0] exists even
            // for an empty value.
            string sFfLinkingDeviceSelector = iniFfDevice.GetIniValue( "LinkingDevice_HSE", "Selector", "IP" ).Split( new[] { ' ', '\t', ';' } )[0];
            // The comparison ignores case, so "ip" also counts as IP selection.
            if( sFfLinkingDeviceSelector.ToUpperInvariant() == "IP" )
            {
                // The linking device address is stored under the same section.
                string sIpAddr = iniFfDevice.GetIniValue( "LinkingDevice_HSE", "IP", "" );
                sIpAddr = sIpAddr.Split( new[] { ' ', '\t', ';' } )[0];
                // Setting the text fires validation. An address that is not blank must be a full
                // IPv4 address for OK to be enabled.
                textBoxIPAddrLD.Text = sIpAddr;
            }
            else
            {
                // A different selector shows an empty box, which validation accepts and OK leaves
                // out of the INI.
                textBoxIPAddrLD.Text = "";
            }

            // modbus comport
            if( ( communicationSettings.ModbusSettings.ComPort >= 1 ) && ( communicationSettings.ModbusSettings.ComPort <= maxComPort ) )
            {
                // Applies the same COMn index rule to the Modbus port.
                comboBoxModbusCOMPort.SelectedIndex = communicationSettings.ModbusSettings.ComPort - 1;
            }
            else
            {
                // Fallback: COM1.
                comboBoxModbusCOMPort.SelectedIndex = 0;
            }

            // baudrate
            for( int i = 0; i < modbusBaudrates.Length; ++i )
            {
                // Every non-matching pass sets Text to "9600". On a drop-down list this selects
                // the matching item, and a later match replaces it. A stored 19200 ends at
                // "19200"; an unlisted 14400 ends at "9600".
                if( communicationSettings.ModbusSettings.Baudrate == modbusBaudrates[i] )
                {
                    // Selects the matching Modbus rate.
                    comboBoxModbusBaudrate.SelectedIndex = i;
                    // Stops so the 9600 fallback does not overwrite the match.
                    break;
                }
                // Fallback, which stays only if no later entry matches.
                comboBoxModbusBaudrate.Text = "9600";
            }

            // parity
            switch( communicationSettings.ModbusSettings.Parity )
            {
                // The letter "n" maps to "none". Only these three lowercase letters are handled,
                // and any other value sets nothing.
                case "n":
                    // Selects "none" by its text.
                    comboBoxModbusParity.Text = "none";
                    break;

                // The letter "e" maps to "even".
                case "e":
                    // Selects "even" by its text.
                    comboBoxModbusParity.Text = "even";
                    break;

                // The letter "o" maps to "odd".
                case "o":
                    // Selects "odd" by its text.
                    comboBoxModbusParity.Text = "odd";
                    break;
            }

            // number of stopbits
            comboBoxModbusNumStopBits.Text = communicationSettings.ModbusSettings.NumStopbits.ToString();

            // rs232
            if( ( rs232Settings.ComPort >= 1 ) && ( rs232Settings.ComPort <= maxComPort ) )
            {
                // Applies the COMn index rule to the RS232 port.
                comboBoxRS232COMPort.SelectedIndex = rs232Settings.ComPort - 1;
            }
            else
            {
                // Fallback: COM1.
                comboBoxRS232COMPort.SelectedIndex = 0;
            }

            // baudrate
            for( int i = 0; i < rs232Baudrates.Length; ++i )
            {
                // Same fallback scheme as Modbus: an unlisted rate ends at "9600".
                if( rs232Settings.Baudrate == rs232Baudrates[i] )
                {
                    // Selects the matching RS232 rate.
                    comboBoxRS232Baudrate.SelectedIndex = i;
                    // Stops so the fallback does not overwrite the match.
                    break;
                }
                // Fallback, replaced if a later entry matches.
                comboBoxRS232Baudrate.Text = "9600";
            }

            // parity
            switch( rs232Settings.Parity )
            {
                // RS232 parity letter "n" maps to "none", with the same letter mapping as Modbus.
                case "n":
                    // Selects "none" by its text.
                    comboBoxRS232Parity.Text = "none";
                    break;

                // The letter "e" maps to "even".
                case "e":
                    // Selects "even" by its text.
                    comboBoxRS232Parity.Text = "even";
                    break;

                // The letter "o" maps to "odd".
                case "o":
                    // Selects "odd" by its text.
                    comboBoxRS232Parity.Text = "odd";
                    break;
            }

            // device serial number
            textBoxRS232SerialNumber.Text = rs232Settings.SerialNumber.ToString();

            // The TCP/IP address box must always hold a valid IPv4 address, because validation
            // checks it whatever connection is chosen.
            textBoxIPAddr.Text = communicationSettings.IPAddr;

            // The Ethernet option enables the gateway address box and its browse button through
            // its handler.
            if( communicationSettings.IOLinkViaEthernet )
            {
                // Selects the Ethernet option.
                radioButtonIOLinkViaEthernet.Checked = true;
            }
            else
            {
                // Selects the USB option, which leaves the address box disabled.
                radioButtonIOLinkViaUsb.Checked = true;
            }
            // The address is shown even in USB mode. It is only checked while Ethernet is
            // selected.
            textBoxIOLinkIPAddr.Text = communicationSettings.IOLinkIPAddr;

            // UserDefined picks the user-defined option; otherwise the device's interface
            // parameter is used.
            if( maxPacketSizeSettings.UserDefined )
            {
                // Selects the user-defined option.
                radioButtonPacketSizeUserDefined.Checked = true;
            }
            else
            {
                // Selects the option that uses the device's interface parameter.
                radioButtonPacketSizeAccDeviceParameter.Checked = true;
            }
            // Sets the enabled state of the four size boxes directly, so it matches the chosen
            // option whether or not CheckedChanged fired.
            textBoxShortVVOFrameRequest.Enabled = radioButtonPacketSizeUserDefined.Checked;
            // Same enabled state for the short response box.
            textBoxShortVVOFrameResponse.Enabled = radioButtonPacketSizeUserDefined.Checked;
            // Same enabled state for the long request box.
            textBoxLongVVOFrameRequest.Enabled = radioButtonPacketSizeUserDefined.Checked;
            // Same enabled state for the long response box.
            textBoxLongVVOFrameResponse.Enabled = radioButtonPacketSizeUserDefined.Checked;
            // Each of these text assignments fires TextChanged and re-runs validation. Short frame
            // sizes must be 1..255 and long ones at most 2028 for OK to be enabled.
            textBoxShortVVOFrameRequest.Text = maxPacketSizeSettings.ShortFrameRequest.ToString();
            // Shows the stored short response size.
            textBoxShortVVOFrameResponse.Text = maxPacketSizeSettings.ShortFrameResponse.ToString();
            // Shows the stored long request size.
            textBoxLongVVOFrameRequest.Text = maxPacketSizeSettings.LongFrameRequest.ToString();
            // Shows the stored long response size.
            textBoxLongVVOFrameResponse.Text = maxPacketSizeSettings.LongFrameResponse.ToString();

            // Starts the port hover labels. The combos must already hold their selections, because
            // the last-seen port texts are taken from them.
            initComportTooltips();

            // Checks all values once, since some inputs may not have fired a change event during
            // loading.
            setButtonOKEnabledState();

            // Clears the flag that the assignments above set through the change handlers, so
            // closing without edits does not prompt.
            bAnythingChanged = false;
        }

        /// <summary>
        /// Copies every control value into the settings objects and writes them to the INI files. A
        /// few entries are written only when valid or not blank. It runs only while the OK button
        /// is enabled, so validation has already accepted the parsed fields.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Connect

            IniFile iniComtest = new IniFile( FormMain.IniFilePath );

            // The radio choice becomes the text "USB" or "SIO". Load treats anything other than
            // "USB" as the COM port option.
            if( radioButtonUSBConnect.Checked )
            {
                // Records the USB connection.
                communicationSettings.ConnectType = "USB";
            }
            else
            {
                // Records the COM port connection.
                communicationSettings.ConnectType = "SIO";
            }
            // Stores the connection type under the ComTest section.
            iniComtest.WriteIniValue( "ComTest", "ConnectType", communicationSettings.ConnectType );

            // Records the 2021 flag.
            communicationSettings.Connect2021 = checkBoxConnect2021.Checked;
            // Booleans are stored as "1" or "0".
            iniComtest.WriteIniValue( "ComTest", "Connect2021", (communicationSettings.Connect2021?"1":"0") );

            // Index n-1 becomes port n, so index 0 is stored as 1.
            communicationSettings.ComPort = comboBoxConnectCOMPort.SelectedIndex + 1;
            // Stores the connect port number.
            iniComtest.WriteIniValue( "ComTest", "ConnectComPort", communicationSettings.ComPort.ToString() );
            // Stores the selector text that Load compares, ignoring case, against "any".
            iniComtest.WriteIniValue( "USBConnect", "Selector", (radioButtonSerialNumber0.Checked?"Any":"Serialnumber") );
            // With "Any", the in-memory serial number is 0.
            if( radioButtonSerialNumber0.Checked )
            {
                // Zero stands for any attached device.
                communicationSettings.SerialNumber = 0;
            }
            else
            {
                // The serial-number option passed validation only with a value in 1..2147483647,
                // which fits an int.
                communicationSettings.SerialNumber = int.Parse( textBoxSerialNumber.Text );
            }
            // Holds the parsed serial number for the INI check below.
            uint serialNumber;
            // Writes the number whenever the text parses into that range, even if "Any" is
            // selected, so the last number is kept for later. Invalid text leaves the stored entry
            // unchanged.
            if( uint.TryParse( textBoxSerialNumber.Text, out serialNumber ) && (serialNumber >= 1) && (serialNumber <= 2147483647) )
            {
                // Stores the serial number in the USBConnect section.
                iniComtest.WriteIniValue( "USBConnect", "Serialnumber", serialNumber.ToString() );
            }

            // The primary option is stored as address 1.
            if( radioButtonHartPrimaryMaster.Checked )
            {
                // Primary master address.
                communicationSettings.HartMasterAddress = 1;
            }
            else
            {
                // The secondary option is stored as address 0.
                communicationSettings.HartMasterAddress = 0;
            }
            // Stores the HART master address.
            iniComtest.WriteIniValue( "HART", "MasterAddress", communicationSettings.HartMasterAddress.ToString() );

            // Hart via FSK-Modem
            communicationSettings.HARTViaFSKModem = radioButtonUseHartFskModem.Checked;
            // The modem port is saved even when the modem option is off, using index + 1.
            communicationSettings.FSKModemComPort = comboBoxHartFskCOMPort.SelectedIndex + 1;
            // Stores the modem flag as "1" or "0".
            iniComtest.WriteIniValue( "ComTest", "HARTViaFSKModem", (communicationSettings.HARTViaFSKModem?"1":"0") );
            // Stores the modem port number.
            iniComtest.WriteIniValue( "ComTest", "FSKModemComPort", communicationSettings.FSKModemComPort.ToString() );

            // Normal mode is written as "I2C", the value Load compares against.
            if( radioButtonI2CNormal.Checked )
            {
                // Records normal I²C mode.
                communicationSettings.I2CMode = "I2C";
            }
            else
            {
                // Records asynchronous mode.
                communicationSettings.I2CMode = "async";
            }
            // Stores the I²C mode text.
            iniComtest.WriteIniValue( "ComTest", "I2CMode", communicationSettings.I2CMode );

            communicationSettings.ForceVVOTunnel = radioButtonForceVVOTunnel.Checked;
            // Stored as "1" or "0".
            iniComtest.WriteIniValue( "ComTest", "ForceVVOTunnel", (communicationSettings.ForceVVOTunnel ? 1 : 0).ToString() );

            // The combo index doubles as the array index, so index 3 stores 1000.
            communicationSettings.RespPollInterval = respPollIntervals[comboBoxRespPollInterval.SelectedIndex];
            // Stores the poll interval in milliseconds.
            iniComtest.WriteIniValue( "ComTest", "RespPollInterval", communicationSettings.RespPollInterval.ToString() );

            // use SIEMENS Link
            IniFile iniZalvaren = new IniFile( System.IO.Path.Combine( System.Environment.CurrentDirectory, "dpv1.ini" ) );
            // Writes the gateway flag to dpv1.ini in the current working directory, the same file
            // Load reads.
            iniZalvaren.WriteIniValue( "slave", "use_siemens_link", (radioButtonUseSiemensLink.Checked ? 1 : 0).ToString() );
            // Reads the address chosen in the box.
            decimal siemensLinkAdr = numericUpDownSiemensLinkAddress.Value;
            // Range guard matching Load's; the NumericUpDown limits the value to 0..126.
            if( (siemensLinkAdr >= 0) && (siemensLinkAdr <= 126) )
            {
                // Writes the address as a whole number.
                iniZalvaren.WriteIniValue( "slave", "siemens_link_address", (( int )siemensLinkAdr).ToString() );
            }

            // FF Linking Device IP Address
            IniFile iniFfDevice = new IniFile( System.IO.Path.Combine( System.Environment.CurrentDirectory, "ff_h1.ini" ) );
            // An empty box means the linking device entries in ff_h1.ini are not touched.
            string sHseIpAddr = textBoxIPAddrLD.Text;
            // Only a non-empty address is written.
            if( sHseIpAddr != "" )
            {
                // Holds the new value for comparison.
                string sTemp = sHseIpAddr;
                // Compares with the first token of the stored value. An entry is rewritten only
                // when it differs, so unchanged entries, including any text after the value, stay
                // as they are.
                string sTemp2 = iniFfDevice.GetIniValue( "LinkingDevice_HSE", "IP", "" ).Split( new[] { ' ', '\t', ';' } )[0];
                // Rewrites the address only when it changed.
                if( sTemp != sTemp2 )
                {
                    // Stores the new linking device address.
                    iniFfDevice.WriteIniValue( "LinkingDevice_HSE", "IP", sTemp );
                }

                // Entering an address also switches the selector to IP selection.
                sTemp = "IP";
                // Reads the current selector token, defaulting to "IP".
                sTemp2 = iniFfDevice.GetIniValue( "LinkingDevice_HSE", "Selector", "IP" ).Split( new[] { ' ', '\t', ';' } )[0];
                // Rewrites the selector only when it is not already "IP".
                if( sTemp != sTemp2 )
                {
                    // Stores "IP" as the selector.
                    iniFfDevice.WriteIniValue( "LinkingDevice_HSE", "Selector", sTemp );
                }
            }

            // modbus
            communicationSettings.ModbusSettings.ComPort = comboBoxModbusCOMPort.SelectedIndex + 1;
            // The combo holds texts from modbusBaudrates, so the text parses back to one of those
            // rates.
            communicationSettings.ModbusSettings.Baudrate = int.Parse( comboBoxModbusBaudrate.Text );
            // Keeps the first letter only: "even" becomes "e". This is the form Load maps back.
            communicationSettings.ModbusSettings.Parity = comboBoxModbusParity.Text.Substring( 0, 1 );
            // Parses the stop-bit text, "1" or "2".
            communicationSettings.ModbusSettings.NumStopbits = int.Parse( comboBoxModbusNumStopBits.Text );
            // Stores the Modbus port number.
            iniComtest.WriteIniValue( "ComTest", "ModbusComPort", communicationSettings.ModbusSettings.ComPort.ToString() );
            // Stores the Modbus rate.
            iniComtest.WriteIniValue( "ComTest", "ModbusBaudrate", communicationSettings.ModbusSettings.Baudrate.ToString() );
            // Stores the Modbus parity letter.
            iniComtest.WriteIniValue( "ComTest", "ModbusParity", communicationSettings.ModbusSettings.Parity );
            // Stores the Modbus stop-bit count.
            iniComtest.WriteIniValue( "ComTest", "ModbusNumStopbits", communicationSettings.ModbusSettings.NumStopbits.ToString() );

            // rs232
            rs232Settings.ComPort = comboBoxRS232COMPort.SelectedIndex + 1;
            // Parses the RS232 rate back from its text.
            rs232Settings.Baudrate = int.Parse( comboBoxRS232Baudrate.Text );
            // Keeps the first parity letter, as for Modbus.
            rs232Settings.Parity = comboBoxRS232Parity.Text.Substring( 0, 1 );
            // Validation required this text to parse as a uint.
            rs232Settings.SerialNumber = uint.Parse( textBoxRS232SerialNumber.Text );
            // Stores the RS232 port number.
            iniComtest.WriteIniValue( "ComTest", "Rs232ComPort", rs232Settings.ComPort.ToString() );
            // Stores the RS232 rate.
            iniComtest.WriteIniValue( "ComTest", "Rs232Baudrate", rs232Settings.Baudrate.ToString() );
            // Stores the RS232 parity letter.
            iniComtest.WriteIniValue( "ComTest", "Rs232Parity", rs232Settings.Parity );
            // Stores the device serial number.
            iniComtest.WriteIniValue( "ComTest", "Rs232Serialnumber", rs232Settings.SerialNumber.ToString() );

            // Validation ensured this is four dot-separated byte values.
            communicationSettings.IPAddr = textBoxIPAddr.Text;
            // Stores the TCP/IP address.
            iniComtest.WriteIniValue( "ComTest", "IPAddr", communicationSettings.IPAddr );
            // Records whether the gateway is reached over Ethernet.
            communicationSettings.IOLinkViaEthernet = radioButtonIOLinkViaEthernet.Checked;
            // Stored as "1" or "0".
            iniComtest.WriteIniValue( "ComTest", "IOLinkViaEthernet", (communicationSettings.IOLinkViaEthernet?"1":"0") );

            bool bIOLinkIPAddrValid = true;
            // Splits the address on dots.
            string[] address = textBoxIOLinkIPAddr.Text.Split( '.' );
            // Any count other than four parts is invalid.
            if( address.Length != 4 )
            {
                // Marks the address invalid.
                bIOLinkIPAddrValid = false;
            }
            else
            {
                // Checks each of the four parts.
                for( int i = 0; i < 4; ++i )
                {
                    // Receives each parsed part.
                    byte b;
                    // Any part that is not a number from 0 to 255 fails the address.
                    if( !byte.TryParse( address[i], out b ) )
                    {
                        // Marks the address invalid.
                        bIOLinkIPAddrValid = false;
                        // No need to check the remaining parts.
                        break;
                    }
                }
            }
            // In USB mode validation skips this address, so an invalid one is simply not saved and
            // the previous setting remains.
            if( bIOLinkIPAddrValid )
            {
                // Accepts the valid address into the settings.
                communicationSettings.IOLinkIPAddr = textBoxIOLinkIPAddr.Text;
                // Stores the valid gateway address.
                iniComtest.WriteIniValue( "ComTest", "IOLinkIPAddr", communicationSettings.IOLinkIPAddr );
            }

            // Records which packet-size option is chosen.
            maxPacketSizeSettings.UserDefined = radioButtonPacketSizeUserDefined.Checked;
            // All four sizes are saved even when the device parameter option is chosen. Validation
            // has already required them to parse.
            maxPacketSizeSettings.ShortFrameRequest = uint.Parse( textBoxShortVVOFrameRequest.Text );
            // Parses the short response size.
            maxPacketSizeSettings.ShortFrameResponse = uint.Parse( textBoxShortVVOFrameResponse.Text );
            // Parses the long request size.
            maxPacketSizeSettings.LongFrameRequest = uint.Parse( textBoxLongVVOFrameRequest.Text );
            // Parses the long response size.
            maxPacketSizeSettings.LongFrameResponse = uint.Parse( textBoxLongVVOFrameResponse.Text );
            // Stored as "1" or "0".
            iniComtest.WriteIniValue( "ComTest", "MaxPacketSizeUserDefined", (maxPacketSizeSettings.UserDefined?1:0).ToString() );
            // Stores the short request size.
            iniComtest.WriteIniValue( "ComTest", "MaxPacketSizeShortFrameRequest", maxPacketSizeSettings.ShortFrameRequest.ToString() );
            // Stores the short response size.
            iniComtest.WriteIniValue( "ComTest", "MaxPacketSizeShortFrameResponse", maxPacketSizeSettings.ShortFrameResponse.ToString() );
            // Stores the long request size.
            iniComtest.WriteIniValue( "ComTest", "MaxPacketSizeLongFrameRequest", maxPacketSizeSettings.LongFrameRequest.ToString() );
            // Stores the long response size.
            iniComtest.WriteIniValue( "ComTest", "MaxPacketSizeLongFrameResponse", maxPacketSizeSettings.LongFrameResponse.ToString() );

            // Cleared before Close, so FormClosing does not ask about discarding the changes just
            // saved.
            bAnythingChanged = false;

            // Lets the caller see that the settings were accepted.
            DialogResult = DialogResult.OK;
            // Closes the dialog.
            Close();
        }

        /// <summary>
        /// Recomputes whether OK may be pressed. Every check can only clear the flag, so one
        /// failing field is enough to disable the button. Most text and radio handlers call it, so
        /// it runs on nearly every edit.
        /// </summary>
        private void setButtonOKEnabledState()
        {
            // Starts as valid; each failed check below clears it.
            bool bOkEnabled = true;
            // Scratch value for the frame-size checks.
            uint uTemp;

            // serial number
            if( radioButtonSerialNumberNot0.Checked )
            {
                // Holds the parsed serial number.
                uint val;
                // Reads the serial number text.
                string sTemp = textBoxSerialNumber.Text;
                // Parse failures are caught below.
                try
                {
                    // Throws on empty, non-numeric or overflowing text.
                    val = uint.Parse( sTemp );
                }
                catch
                {
                    // A failed parse counts as 0, which the range check rejects.
                    val = 0;
                }
                // Accepts 1..2147483647. Both 0 and "4294967295" disable OK.
                if( (val < 1) || ( val > 2147483647 ) )
                {
                    // Disables OK for an out-of-range serial number.
                    bOkEnabled = false;
                }
            }

            // SIEMENS link address
            if( radioButtonUseSiemensLink.Checked )
            {
                // Checked only while the gateway option is selected, against the 0..126 address
                // range.
                decimal val = numericUpDownSiemensLinkAddress.Value;
                // Out-of-range gateway addresses are rejected.
                if( (val < 0) || ( val > 126 ) )
                {
                    // Disables OK for a bad gateway address.
                    bOkEnabled = false;
                }
            }

            // short frame request
            if( UInt32.TryParse( textBoxShortVVOFrameRequest.Text, out uTemp ) )
            {
                // Short frames must be 1..255. "255" passes, and "0" or "256" fail. This is
                // checked whatever packet-size option is chosen.
                if( (uTemp < 1) || ( uTemp >= 256 ) )
                {
                    // Disables OK for a bad short request size.
                    bOkEnabled = false;
                }
            }
            else
            {
                // Non-numeric text, including empty, also disables OK.
                bOkEnabled = false;
            }

            // short frame response
            if( UInt32.TryParse( textBoxShortVVOFrameResponse.Text, out uTemp ) )
            {
                // Same 1..255 rule for the short response.
                if( (uTemp < 1) || ( uTemp >= 256 ) )
                {
                    // Disables OK for a bad short response size.
                    bOkEnabled = false;
                }
            }
            else
            {
                // Non-numeric text disables OK.
                bOkEnabled = false;
            }

            // long frame request
            if( UInt32.TryParse( textBoxLongVVOFrameRequest.Text, out uTemp ) )
            {
                // Long frames only have an upper bound of 2028, so "0" is accepted and "2048" is
                // rejected.
                if( uTemp > 2028 )
                {
                    // Disables OK for a too-large long request.
                    bOkEnabled = false;
                }
            }
            else
            {
                // Non-numeric text disables OK.
                bOkEnabled = false;
            }

            // long frame response
            if( UInt32.TryParse( textBoxLongVVOFrameResponse.Text, out uTemp ) )
            {
                // Same upper bound for the long response.
                if( uTemp > 2028 )
                {
                    // Disables OK for a too-large long response.
                    bOkEnabled = false;
                }
            }
            else
            {
                // Non-numeric text disables OK.
                bOkEnabled = false;
            }

            // IP Address
            string[] addressSplit = textBoxIPAddr.Text.Split( '.' );
            // The TCP/IP address is always required and must have four byte parts. The designer
            // placeholder text fails, so Load must supply a real address.
            if( addressSplit.Length != 4 )
            {
                // Disables OK when there are not exactly four parts.
                bOkEnabled = false;
            }
            else
            {
                // Checks each of the four parts.
                for( int i = 0; i < 4; ++i )
                {
                    // Receives each parsed part.
                    byte addr;
                    // A part outside 0..255 or non-numeric fails.
                    if( !byte.TryParse( addressSplit[i], out addr ) )
                    {
                        // Disables OK for a bad part.
                        bOkEnabled = false;
                        // Stops at the first bad part.
                        break;
                    }
                }
            }

            // IP Address of linking device
            string sHseIpAddr = textBoxIPAddrLD.Text;
            // An empty linking device address is allowed; only a non-empty one must be valid.
            if( sHseIpAddr != "" )
            {
                // Reuses the same array for the linking device address.
                addressSplit = sHseIpAddr.Split( '.' );
                // Must have exactly four parts.
                if( addressSplit.Length != 4 )
                {
                    // Disables OK for a wrong part count.
                    bOkEnabled = false;
                }
                else
                {
                    // Checks each part of the linking device address.
                    for( int i = 0; i < 4; ++i )
                    {
                        // Receives each parsed part.
                        byte addr;
                        // Non-byte parts fail.
                        if( !byte.TryParse( addressSplit[i], out addr ) )
                        {
                            // Disables OK for a bad part.
                            bOkEnabled = false;
                            // Stops at the first bad part.
                            break;
                        }
                    }
                }
            }

            // IO Link IP Address
            if( radioButtonIOLinkViaEthernet.Checked )
            {
                // The gateway address is checked only while Ethernet is selected.
                string[] address = textBoxIOLinkIPAddr.Text.Split( '.' );
                // Must have exactly four parts.
                if( address.Length != 4 )
                {
                    // Disables OK for a wrong part count.
                    bOkEnabled = false;
                }
                else
                {
                    // Checks each part of the gateway address.
                    for( int i = 0; i < 4; ++i )
                    {
                        // Receives each parsed part.
                        byte b;
                        // Non-byte parts fail.
                        if( !byte.TryParse( address[i], out b ) )
                        {
                            // Disables OK for a bad part.
                            bOkEnabled = false;
                            // Stops at the first bad part.
                            break;
                        }
                    }
                }
            }

            // device serial number
            uint devSerNum;
            // Any uint, including 0, is accepted. Empty or non-numeric text disables OK.
            if( !uint.TryParse( textBoxRS232SerialNumber.Text, out devSerNum ) )
            {
                // Disables OK for a bad device serial number.
                bOkEnabled = false;
            }

            // Applies the combined result.
            buttonOK.Enabled = bOkEnabled;
        }

        /// <summary>
        /// The port combo is usable for the COM option or for USB with the 2021 box ticked. The
        /// 2021 box can be changed only while USB is selected. This handler also fires when the
        /// option is unchecked by picking USB.
        /// </summary>
        private void radioButtonSIOConnect_CheckedChanged( object sender, EventArgs e )
        {
            // The combo is enabled by either condition.
            comboBoxConnectCOMPort.Enabled = radioButtonSIOConnect.Checked || checkBoxConnect2021.Checked;
            // The checkbox is disabled while the COM option is selected.
            checkBoxConnect2021.Enabled = !radioButtonSIOConnect.Checked;
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Repeats the port combo rule. With USB selected, ticking the box enables the combo and
        /// clearing it disables the combo again.
        /// </summary>
        private void checkBoxConnect2021_CheckedChanged(object sender, EventArgs e)
        {
            // Enables the combo for either condition.
            comboBoxConnectCOMPort.Enabled = radioButtonSIOConnect.Checked || checkBoxConnect2021.Checked;
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Re-validates the serial number on every keystroke.
        /// </summary>
        private void textBoxSerialNumber_TextChanged( object sender, EventArgs e )
        {
            // Updates the OK button.
            setButtonOKEnabledState();
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Opens the USB device picker, preset with the current text. Copying the choice back fires
        /// TextChanged, which validates it.
        /// </summary>
        private void buttonUSBDeviceBrowse_Click( object sender, EventArgs e )
        {
            // Creates the picker dialog.
            FormUSBDeviceSelection form = new FormUSBDeviceSelection();
            // Presets the picker with the current serial number.
            form.selectedSerialNumber = textBoxSerialNumber.Text;
            // The text is replaced only when the picker returns OK.
            if( form.ShowDialog() == DialogResult.OK )
            {
                // Takes over the picked serial number.
                textBoxSerialNumber.Text = form.selectedSerialNumber;
            }
        }

        /// <summary>
        /// The serial box and browse button are usable only with the serial-number option.
        /// Validation depends on this option, so it runs again.
        /// </summary>
        private void radioButtonSerialNumberNot0_CheckedChanged( object sender, EventArgs e )
        {
            // Enables or disables the serial box.
            textBoxSerialNumber.Enabled = radioButtonSerialNumberNot0.Checked;
            // Enables or disables the browse button.
            buttonUSBDeviceBrowse.Enabled = radioButtonSerialNumberNot0.Checked;
            // Re-validates, since the serial number is checked only with this option.
            setButtonOKEnabledState();
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Re-validates the gateway address after each change.
        /// </summary>
        private void numericUpDownSiemensLinkAddress_ValueChanged( object sender, EventArgs e )
        {
            // Updates the OK button.
            setButtonOKEnabledState();

            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// The address box is editable only while the gateway option is selected, and the address
        /// check depends on that option.
        /// </summary>
        private void radioButtonUseSiemensLink_CheckedChanged( object sender, EventArgs e )
        {
            // Enables or disables the address box.
            numericUpDownSiemensLinkAddress.Enabled = radioButtonUseSiemensLink.Checked;
            // Re-validates, since the address is checked only with this option.
            setButtonOKEnabledState();

            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Combo and radio changes below only mark the form dirty. No validation depends on them.
        /// </summary>
        private void comboBoxConnectCOMPort_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Fires for both I²C options, because unchecking one raises the event too.
        /// </summary>
        private void radioButtonI2CNormal_CheckedChanged( object sender, EventArgs e )
        {
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Fires for both tunnel options.
        /// </summary>
        private void radioButtonAvoidVVOTunnel_CheckedChanged( object sender, EventArgs e )
        {
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Fires for both master address options.
        /// </summary>
        private void radioButtonHartPrimaryMaster_CheckedChanged( object sender, EventArgs e )
        {
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// The modem port combo is usable only with the FSK modem option. A disabled combo also
        /// stops its hover label in the refresh tick.
        /// </summary>
        private void radioButtonUseHartFskModem_CheckedChanged( object sender, EventArgs e )
        {
            // Enables or disables the modem port combo.
            comboBoxHartFskCOMPort.Enabled = radioButtonUseHartFskModem.Checked;

            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Marks the form dirty on a modem port change.
        /// </summary>
        private void comboBoxHartFskCOMPort_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Marks the form dirty on a Modbus port change.
        /// </summary>
        private void comboBoxModbusCOMPort_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Marks the form dirty on a Modbus rate change.
        /// </summary>
        private void comboBoxModbusBaudrate_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Marks the form dirty on a Modbus parity change.
        /// </summary>
        private void comboBoxModbusParity_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Marks the form dirty on a stop-bit change.
        /// </summary>
        private void comboBoxModbusNumStopBits_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Marks the form dirty on an RS232 port change.
        /// </summary>
        private void comboBoxRS232COMPort_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Marks the form dirty on an RS232 rate change.
        /// </summary>
        private void comboBoxRS232Baudrate_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Marks the form dirty on an RS232 parity change.
        /// </summary>
        private void comboBoxRS232Parity_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Marks the form dirty on a poll interval change.
        /// </summary>
        private void comboBoxRespPollInterval_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// The four size boxes are editable only with the user-defined option. They are validated
        /// either way, so no re-check is needed here.
        /// </summary>
        private void radioButtonPacketSizeUserDefined_CheckedChanged( object sender, EventArgs e )
        {
            // Enables or disables the short request box.
            textBoxShortVVOFrameRequest.Enabled = radioButtonPacketSizeUserDefined.Checked;
            // Enables or disables the short response box.
            textBoxShortVVOFrameResponse.Enabled = radioButtonPacketSizeUserDefined.Checked;
            // Enables or disables the long request box.
            textBoxLongVVOFrameRequest.Enabled = radioButtonPacketSizeUserDefined.Checked;
            // Enables or disables the long response box.
            textBoxLongVVOFrameResponse.Enabled = radioButtonPacketSizeUserDefined.Checked;

            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Each size box re-validates on every keystroke.
        /// </summary>
        private void textBoxShortVVOFrameRequest_TextChanged( object sender, EventArgs e )
        {
            // Updates the OK button.
            setButtonOKEnabledState();

            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Re-validates the short response size.
        /// </summary>
        private void textBoxShortVVOFrameResponse_TextChanged( object sender, EventArgs e )
        {
            // Updates the OK button.
            setButtonOKEnabledState();

            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Re-validates the long request size.
        /// </summary>
        private void textBoxLongVVOFrameRequest_TextChanged( object sender, EventArgs e )
        {
            // Updates the OK button.
            setButtonOKEnabledState();

            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Re-validates the long response size.
        /// </summary>
        private void textBoxLongVVOFrameResponse_TextChanged( object sender, EventArgs e )
        {
            // Updates the OK button.
            setButtonOKEnabledState();

            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Switching to Ethernet enables the gateway address box and browse button, and
        /// re-validates because the address check applies only then.
        /// </summary>
        private void radioButtonIOLinkViaEthernet_CheckedChanged( object sender, EventArgs e )
        {
            // Enables or disables the gateway address box.
            textBoxIOLinkIPAddr.Enabled = radioButtonIOLinkViaEthernet.Checked;
            // Enables or disables the browse button.
            buttonIOLinkIPBrowse.Enabled = radioButtonIOLinkViaEthernet.Checked;
            // Re-validates the gateway address.
            setButtonOKEnabledState();
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Re-validates the gateway address on each keystroke.
        /// </summary>
        private void textBoxIOLinkIPAddr_TextChanged( object sender, EventArgs e )
        {
            // Updates the OK button.
            setButtonOKEnabledState();
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Opens the IP address picker in its gateway mode, preset with the current text. On OK the
        /// choice is copied back and validated through TextChanged.
        /// </summary>
        private void buttonIOLinkIPBrowse_Click(object sender, EventArgs e)
        {
            // Creates the picker dialog.
            FormIPAddrSelection form = new FormIPAddrSelection();
            // Selects the picker's gateway mode.
            form.Mode = FormIPAddrSelection.mode_e.IOLink;
            // Presets the picker with the current address.
            form.SelectedIPAddress = textBoxIOLinkIPAddr.Text;
            // The address is replaced only when the picker returns OK.
            if( form.ShowDialog() == DialogResult.OK )
            {
                // Takes over the picked address.
                textBoxIOLinkIPAddr.Text = form.SelectedIPAddress;
            }
        }

        /// <summary>
        /// Re-validates the TCP/IP address on each keystroke.
        /// </summary>
        private void textBoxIPAddr_TextChanged( object sender, EventArgs e )
        {
            // Updates the OK button.
            setButtonOKEnabledState();
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Opens the same picker for the TCP/IP address without setting a mode, so the picker's
        /// default mode applies.
        /// </summary>
        private void buttonIPBrowse_Click(object sender, EventArgs e)
        {
            // Creates the picker dialog.
            FormIPAddrSelection form = new FormIPAddrSelection();
            // Presets the picker with the current address.
            form.SelectedIPAddress = textBoxIPAddr.Text;
            // The address is replaced only when the picker returns OK.
            if( form.ShowDialog() == DialogResult.OK )
            {
                // Takes over the picked address.
                textBoxIPAddr.Text = form.SelectedIPAddress;
            }
        }

        /// <summary>
        /// Re-validates the linking device address on each keystroke.
        /// </summary>
        private void textBoxIPAddrLD_TextChanged(object sender, EventArgs e)
        {
            // Updates the OK button.
            setButtonOKEnabledState();
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Opens the picker in its linking device mode for the linking device address.
        /// </summary>
        private void buttonLDIPBrowse_Click( object sender, EventArgs e )
        {
            // Creates the picker dialog.
            FormIPAddrSelection form = new FormIPAddrSelection();
            // Selects the picker's linking device mode.
            form.Mode = FormIPAddrSelection.mode_e.FF;
            // Presets the picker with the current address.
            form.SelectedIPAddress = textBoxIPAddrLD.Text;
            // The address is replaced only when the picker returns OK.
            if( form.ShowDialog() == DialogResult.OK )
            {
                // Takes over the picked address.
                textBoxIPAddrLD.Text = form.SelectedIPAddress;
            }
        }

        /// <summary>
        /// Re-validates the RS232 device serial number on each keystroke.
        /// </summary>
        private void textBoxRS232SerialNumber_TextChanged( object sender, EventArgs e )
        {
            // Updates the OK button.
            setButtonOKEnabledState();
            // Marks the form dirty.
            bAnythingChanged = true;
        }

        /// <summary>
        /// Runs for every close: Cancel, Escape, the title bar button, and Close from OK. Only
        /// unsaved edits trigger the question, and answering No keeps the dialog open.
        /// </summary>
        private void FormSettings_FormClosing( object sender, FormClosingEventArgs e )
        {
            // Asks only when there are unsaved edits.
            if( bAnythingChanged )
            {
                // Asks whether to discard the edits.
                DialogResult res = MessageBox.Show( "Do you really want to discard the changes?", this.Text, MessageBoxButtons.YesNo );
                // Answering No keeps the dialog open.
                if( res == DialogResult.No )
                {
                    // Cancels the close.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Closing goes through FormClosing, so unsaved edits still get the discard question.
        /// </summary>
        private void buttonCancel_Click( object sender, EventArgs e )
        {
            // Closes the dialog.
            Close();
        }

        /// <summary>
        /// Sets up the four one-shot visibility timers, builds the port description table, records
        /// the current selections and starts the 200 ms refresh tick. It is called once from Load
        /// after the port combos have their selections.
        /// </summary>
        private void initComportTooltips()
        {
            // Creates the connect label timer.
            timerTooltipVisibleConnect = new System.Timers.Timer();
            // One-shot, so Enabled drops to false once the show time has elapsed.
            timerTooltipVisibleConnect.AutoReset = false;
            // Sets the connect label show time.
            timerTooltipVisibleConnect.Interval = comportTooltipShowTime;
            // Creates the RS232 label timer.
            timerTooltipVisibleRS232 = new System.Timers.Timer();
            // Makes the RS232 timer one-shot.
            timerTooltipVisibleRS232.AutoReset = false;
            // Sets the RS232 label show time.
            timerTooltipVisibleRS232.Interval = comportTooltipShowTime;
            // Creates the Modbus label timer.
            timerTooltipVisibleModbus = new System.Timers.Timer();
            // Makes the Modbus timer one-shot.
            timerTooltipVisibleModbus.AutoReset = false;
            // Sets the Modbus label show time.
            timerTooltipVisibleModbus.Interval = comportTooltipShowTime;
            // Creates the HART FSK label timer.
            timerTooltipVisibleHartFsk = new System.Timers.Timer();
            // Makes the HART FSK timer one-shot.
            timerTooltipVisibleHartFsk.AutoReset = false;
            // Sets the HART FSK label show time.
            timerTooltipVisibleHartFsk.Interval = comportTooltipShowTime;
            // The device query runs synchronously on the UI thread before the tick starts, so the
            // first tick already finds descriptions.
            createComPortPropertyList();
            // Seeding these with the current text stops the first tick from treating the loaded
            // selection as a change.
            sLastSelectedItemComPortConnect = comboBoxConnectCOMPort.Text;
            // Seeds the last-seen RS232 port.
            sLastSelectedItemComPortRS232 = comboBoxRS232COMPort.Text;
            // Seeds the last-seen Modbus port.
            sLastSelectedItemComPortModbus = comboBoxModbusCOMPort.Text;
            // Seeds the last-seen HART FSK port.
            sLastSelectedItemComPortHartFsk = comboBoxHartFskCOMPort.Text;
            // Starts the refresh tick, which runs on the UI thread and can touch the labels
            // directly.
            timerTooltipRefresh.Start();
        }

        /// <summary>
        /// Rebuilds descriptionComPort from the local machine's WMI Win32_PnPEntity instances. A
        /// device whose Name contains "(COMn)" and whose Status is "OK" gives its Caption as the
        /// description for port n. Device IDs with a fixed prefix get a label that includes the
        /// serial number.
        /// </summary>
        private void createComPortPropertyList()
        {
            // Clears all 257 entries, so ports no longer reported have no stale text.
            for( uint itemIdx = 0; itemIdx <= maxComPort; itemIdx++ )
            {
                descriptionComPort[itemIdx] = "";
            }
            // Builds the WMI path for the local machine ("."), the root\CIMV2 namespace and the
            // Win32_PnPEntity class.
            ManagementPath portClassPath = new ManagementPath();
            // The local machine.
            portClassPath.Server = ".";
            // The root\CIMV2 namespace.
            portClassPath.NamespacePath = @"root\CIMV2";
            // The device class queried.
            portClassPath.RelativePath = "Win32_PnPentity";
            // The get options use a 10 second timeout and request amended qualifiers.
            ManagementClass thePortClass = new ManagementClass( new ManagementScope( portClassPath ), portClassPath, new ObjectGetOptions( null, new System.TimeSpan( 0, 0, 0, 10 ), true ) );

            // Holds the class for the using block.
            ManagementClass piClass;

            // Refers to the class created above.
            piClass = thePortClass;
            // Disposes the class object once the scan is done.
            using( piClass )
            {
                // Enumerates every device instance.
                foreach( ManagementObject pi in piClass.GetInstances() )
                {
                    // A device counts as OK unless its Status property says otherwise.
                    bool bStatusOK = true;
                    // The device name, searched for "(COM".
                    string strName = "";
                    // The caption, used as the description.
                    string strCaption = "";
                    // The device ID, checked for the fixed prefix.
                    string strDeviceID = "";
                    // Scans every property and keeps only Status, Name, Caption and DeviceID.
                    foreach( PropertyData prop in pi.Properties )
                    {
                        // Property value as text, empty when null.
                        string valStr = "";
                        // Property name, empty when null.
                        string propName = "";

                        // Guards against a null property name.
                        if( null != prop.Name )
                        {
                            // Takes the property name.
                            propName = prop.Name.ToString();
                        }

                        // Null values stay as an empty string.
                        if( null != prop.Value )
                        {
                            // Converts the value to text.
                            valStr = prop.Value.ToString();
                            // An array value's ToString gives its type name. The elements are then
                            // appended, each on a new line, after that text.
                            if( "System.String[]" == valStr )
                            {
                                // Casts the value to its string array.
                                string[] values = prop.Value as string[];
                                // Appends every element.
                                for( int ctrVals = 0; ctrVals < values.Length; ++ctrVals )
                                {
                                    // Takes the current element.
                                    string val = values[ctrVals];
                                    // Each element goes on its own line.
                                    valStr += "\r\n" + val;
                                }
                            }
                        }

                        // Status must be exactly "OK"; anything else excludes the device.
                        if( "Status" == propName )
                        {
                            // Records whether the device reports OK.
                            bStatusOK = ( "OK" == valStr );
                        }
                        else if( "Name" == propName )
                        {
                            // Keeps the device name.
                            strName = valStr;
                        }
                        else if( "Caption" == propName )
                        {
                            // Keeps the caption.
                            strCaption = valStr;
                        }
                        else if( "DeviceID" == propName )
                        {
                            // Keeps the device ID.
                            strDeviceID = valStr;
                        }
                    }
                    // Takes the number between "(COM" and the next ")". For a Name of "Serial Port
                    // (COM7)", comIdx points at "7", brIdx is 1, and the port is 7.
                    if( ( strName.IndexOf( "(COM" ) >= 0 ) && bStatusOK )
                    {
                        // Index just past "(COM".
                        int comIdx = strName.IndexOf( "(COM" ) + 4;
                        // Offset of the closing bracket from comIdx, or -1 when there is none.
                        int brIdx = strName.Substring( comIdx ).IndexOf( ")" );
                        // Receives the parsed port number.
                        ushort comPort;
                        // brIdx of at least 1 ensures there is at least one digit. Ports above 256
                        // are ignored because they have no slot.
                        if( ( brIdx >= 1 ) && UInt16.TryParse( strName.Substring( comIdx, brIdx ), out comPort ) && ( comPort <= maxComPort ) )
                        {
                            // The caption is the default description, replaced below for
                            // recognised device IDs.
                            descriptionComPort[comPort] = strCaption;

                            // additional info
                            if( strDeviceID.StartsWith( "FTDIBUS\\VID_0403+PID_6015+V" ) && strDeviceID.EndsWith( "A\\0000" ) )
                            {
                                // Label text chosen from the selector character; empty when none
                                // matches.
                                string additionalStr = "";
                                // The single character right after the prefix selects the label
                                // text. Other characters leave the plain caption.
                                string deviceIdPart2 = strDeviceID.Substring( "FTDIBUS\\VID_0403+PID_6015+V".Length, 1 );
                                // Picks the label for the selector character.
                                switch( deviceIdPart2 )
                                {
                                    // Selector "V".
                                    case "V":
                                        // Label for selector "V".
                                        additionalStr = "Connect 4";
                                        // Ends the "V" case.
                                        break;

                                    // Selector "P".
                                    case "P":
                                        // Label for selector "P".
                                        additionalStr = "USB Communicator";
                                        // Ends the "P" case.
                                        break;
                                }
                                // Only a recognised selector builds the longer description.
                                if( additionalStr != "" )
                                {
                                    // Device-ID encodes serial number
                                    int SerNumStrBegin = "FTDIBUS\\VID_0403+PID_6015+VV".Length;
                                    // The serial number lies between the selector character and
                                    // the fixed "A\0000" suffix. An ID made of the prefix, then
                                    // "V12345A\0000", yields "12345".
                                    int SerNumStrEnd = strDeviceID.Length - "A\\0000".Length;
                                    // Cuts out the serial number digits.
                                    string SerNumStr = strDeviceID.Substring( SerNumStrBegin, SerNumStrEnd - SerNumStrBegin );
                                    // Only used for the numeric check below.
                                    UInt64 SerNumVal;
                                    // A non-numeric middle part keeps the plain caption.
                                    if( UInt64.TryParse( SerNumStr, out SerNumVal ) )
                                    {
                                        // Builds the label text, the serial number and the port,
                                        // for example "... (S/N 12345) (COM7)".
                                        descriptionComPort[comPort] = additionalStr + " (S/N " + SerNumStr.ToString() + ") (COM" + comPort.ToString() + ")";
                                    }
                                } //  if( additionalStr != "" )
                            }
                        } //  if( (brIdx >= 1) && UInt16.TryParse( ... )) && (comPort <= maxComPort))
                    } //  if( (strName.IndexOf( "(COM" ) >= 0 ) && (bStatusOK) )
                } //  foreach( ManagementObject pi in piClass.GetInstances() )
            }
        }

        /// <summary>
        /// Runs every 200 ms for the four port combos in turn. A new selection restarts that
        /// combo's show timer. While the timer runs and the combo is enabled and visible, the
        /// port's description is shown in a label placed left of the combo; otherwise the label is
        /// hidden.
        /// </summary>
        private void timerTooltipRefresh_Tick( object sender, EventArgs e )
        {
            // process timer for comport connect
            string newSelectedItemComPortConnect = comboBoxConnectCOMPort.SelectedItem.ToString();
            // A changed selection counts like a hover and shows the description for 5 seconds.
            if( newSelectedItemComPortConnect != sLastSelectedItemComPortConnect )
            {
                // Remembers the new selection.
                sLastSelectedItemComPortConnect = newSelectedItemComPortConnect;
                // Stopping first makes Start begin a full new countdown.
                timerTooltipVisibleConnect.Stop();
                // Starts the 5 second show time.
                timerTooltipVisibleConnect.Start();
            }

            // Enabled is true only during the 5 second window after Start, so a disabled or hidden
            // combo never shows its label.
            if( timerTooltipVisibleConnect.Enabled && comboBoxConnectCOMPort.Enabled && comboBoxConnectCOMPort.Visible )
            {
                // An empty description hides the label.
                string sComPortDescription = "";
                // Receives the parsed port number.
                ushort comPort;
                // Drops "COM" and parses the rest, so "COM12" gives 12.
                if( ( UInt16.TryParse( sLastSelectedItemComPortConnect.Substring( 3 ), out comPort ) ) && ( comPort <= maxComPort ) )
                {
                    // Looks up the description for that port.
                    sComPortDescription = descriptionComPort[comPort];
                }
                // The label is moved only when its text changes.
                if( labelToolTipComportConnect.Text != sComPortDescription )
                {
                    // Sets the new description.
                    labelToolTipComportConnect.Text = sComPortDescription;
                    // Right-aligns the label 5 pixels left of the combo, using the width after the
                    // new text is set. A combo at 164 with a 67-pixel label gives 92, and negative
                    // results are clamped to 0.
                    int left = comboBoxConnectCOMPort.Left - labelToolTipComportConnect.Width - 5;
                    // Keeps the label inside the group box.
                    if( left < 0 )
                    {
                        // Clamps to the left edge.
                        left = 0;
                    }
                    // Applies the position.
                    labelToolTipComportConnect.Left = left;
                }
                // Ports with no known description show no label.
                labelToolTipComportConnect.Visible = !String.IsNullOrEmpty( sComPortDescription );
            }
            else
            {
                // Hidden once the show time is over, or while the combo is disabled or hidden.
                labelToolTipComportConnect.Visible = false;
            }

            // process timer for comport RS232
            string newSelectedItemComPortRS232 = comboBoxRS232COMPort.SelectedItem.ToString();
            // RS232 block, with the same steps as the connect block: a new selection restarts the
            // show timer.
            if( newSelectedItemComPortRS232 != sLastSelectedItemComPortRS232 )
            {
                // Remembers the new RS232 selection.
                sLastSelectedItemComPortRS232 = newSelectedItemComPortRS232;
                // Stops the RS232 timer so the countdown restarts.
                timerTooltipVisibleRS232.Stop();
                // Starts the RS232 show time.
                timerTooltipVisibleRS232.Start();
            }

            // Shows the label only while the timer runs and the combo is enabled and visible.
            if( timerTooltipVisibleRS232.Enabled && comboBoxRS232COMPort.Enabled && comboBoxRS232COMPort.Visible )
            {
                // An empty description hides the label.
                string sComPortDescription = "";
                // Receives the parsed port number.
                ushort comPort;
                // Drops "COM" and parses the rest.
                if( ( UInt16.TryParse( sLastSelectedItemComPortRS232.Substring( 3 ), out comPort ) ) && ( comPort <= maxComPort ) )
                {
                    // Looks up the description for that port.
                    sComPortDescription = descriptionComPort[comPort];
                }
                // Repositions only on a text change.
                if( labelToolTipComportRS232.Text != sComPortDescription )
                {
                    // Sets the new description.
                    labelToolTipComportRS232.Text = sComPortDescription;
                    // Same placement rule: 5 pixels left of the combo, clamped at 0.
                    int left = comboBoxRS232COMPort.Left - labelToolTipComportRS232.Width - 5;
                    // Keeps the label inside the group box.
                    if( left < 0 )
                    {
                        // Clamps to the left edge.
                        left = 0;
                    }
                    // Applies the position.
                    labelToolTipComportRS232.Left = left;
                }
                // Hides the label for ports without a description.
                labelToolTipComportRS232.Visible = !String.IsNullOrEmpty( sComPortDescription );
            }
            else
            {
                // Hides the label outside the show window.
                labelToolTipComportRS232.Visible = false;
            }

            // process timer for comport Modbus
            string newSelectedItemComPortModbus = comboBoxModbusCOMPort.SelectedItem.ToString();
            // Modbus block, with the same steps.
            if( newSelectedItemComPortModbus != sLastSelectedItemComPortModbus )
            {
                // Remembers the new Modbus selection.
                sLastSelectedItemComPortModbus = newSelectedItemComPortModbus;
                // Stops the Modbus timer so the countdown restarts.
                timerTooltipVisibleModbus.Stop();
                // Starts the Modbus show time.
                timerTooltipVisibleModbus.Start();
            }

            // Shows the label only while the timer runs and the combo is enabled and visible.
            if( timerTooltipVisibleModbus.Enabled && comboBoxModbusCOMPort.Enabled && comboBoxModbusCOMPort.Visible )
            {
                // An empty description hides the label.
                string sComPortDescription = "";
                // Receives the parsed port number.
                ushort comPort;
                // Drops "COM" and parses the rest.
                if( ( UInt16.TryParse( sLastSelectedItemComPortModbus.Substring( 3 ), out comPort ) ) && ( comPort <= maxComPort ) )
                {
                    // Looks up the description for that port.
                    sComPortDescription = descriptionComPort[comPort];
                }
                // Repositions only on a text change.
                if( labelToolTipComportModbus.Text != sComPortDescription )
                {
                    // Sets the new description.
                    labelToolTipComportModbus.Text = sComPortDescription;
                    // Places the label 5 pixels left of the combo.
                    int left = comboBoxModbusCOMPort.Left - labelToolTipComportModbus.Width - 5;
                    // Keeps the label inside the group box.
                    if( left < 0 )
                    {
                        // Clamps to the left edge.
                        left = 0;
                    }
                    // Applies the position.
                    labelToolTipComportModbus.Left = left;
                }
                // Hides the label for ports without a description.
                labelToolTipComportModbus.Visible = !String.IsNullOrEmpty( sComPortDescription );
            }
            else
            {
                // Hides the label outside the show window.
                labelToolTipComportModbus.Visible = false;
            }

            // process timer for comport Hart/FSK
            string newSelectedItemComPortHartFsk = comboBoxHartFskCOMPort.SelectedItem.ToString();
            // HART FSK block, with the same steps. This combo is disabled unless the modem option
            // is chosen, so its label appears only with that option.
            if( newSelectedItemComPortHartFsk != sLastSelectedItemComPortHartFsk )
            {
                // Remembers the new HART FSK selection.
                sLastSelectedItemComPortHartFsk = newSelectedItemComPortHartFsk;
                // Stops the HART FSK timer so the countdown restarts.
                timerTooltipVisibleHartFsk.Stop();
                // Starts the HART FSK show time.
                timerTooltipVisibleHartFsk.Start();
            }

            // Shows the label only while the timer runs and the combo is enabled and visible.
            if( timerTooltipVisibleHartFsk.Enabled && comboBoxHartFskCOMPort.Enabled && comboBoxHartFskCOMPort.Visible )
            {
                // An empty description hides the label.
                string sComPortDescription = "";
                // Receives the parsed port number.
                ushort comPort;
                // Drops "COM" and parses the rest.
                if( ( UInt16.TryParse( sLastSelectedItemComPortHartFsk.Substring( 3 ), out comPort ) ) && ( comPort <= maxComPort ) )
                {
                    // Looks up the description for that port.
                    sComPortDescription = descriptionComPort[comPort];
                }
                // Repositions only on a text change.
                if( labelToolTipComportHartFsk.Text != sComPortDescription )
                {
                    // Sets the new description.
                    labelToolTipComportHartFsk.Text = sComPortDescription;
                    // Places the label 5 pixels left of the combo.
                    int left = comboBoxHartFskCOMPort.Left - labelToolTipComportHartFsk.Width - 5;
                    // Keeps the label inside the group box.
                    if( left < 0 )
                    {
                        // Clamps to the left edge.
                        left = 0;
                    }
                    // Applies the position.
                    labelToolTipComportHartFsk.Left = left;
                }
                // Hides the label for ports without a description.
                labelToolTipComportHartFsk.Visible = !String.IsNullOrEmpty( sComPortDescription );
            }
            else
            {
                // Hides the label outside the show window.
                labelToolTipComportHartFsk.Visible = false;
            }
        }

        /// <summary>
        /// Entering the combo restarts the 5 second show window, so the next tick displays the
        /// description.
        /// </summary>
        private void comboBoxConnectCOMPort_MouseEnter( object sender, EventArgs e )
        {
            // Stops first so Start begins a full new countdown.
            timerTooltipVisibleConnect.Stop();
            // Starts the show window.
            timerTooltipVisibleConnect.Start();
        }

        /// <summary>
        /// Leaving stops the timer. Enabled turns false, and the next tick hides the label.
        /// </summary>
        private void comboBoxConnectCOMPort_MouseLeave( object sender, EventArgs e )
        {
            // Ends the show window.
            timerTooltipVisibleConnect.Stop();
        }

        /// <summary>
        /// Hover start for the RS232 combo.
        /// </summary>
        private void comboBoxRS232COMPort_MouseEnter( object sender, EventArgs e )
        {
            // Stops first so the countdown restarts.
            timerTooltipVisibleRS232.Stop();
            // Starts the RS232 show window.
            timerTooltipVisibleRS232.Start();
        }

        /// <summary>
        /// Hover end for the RS232 combo.
        /// </summary>
        private void comboBoxRS232COMPort_MouseLeave( object sender, EventArgs e )
        {
            // Ends the RS232 show window.
            timerTooltipVisibleRS232.Stop();
        }

        /// <summary>
        /// Hover start for the Modbus combo.
        /// </summary>
        private void comboBoxModbusCOMPort_MouseEnter( object sender, EventArgs e )
        {
            // Stops first so the countdown restarts.
            timerTooltipVisibleModbus.Stop();
            // Starts the Modbus show window.
            timerTooltipVisibleModbus.Start();
        }

        /// <summary>
        /// Hover end for the Modbus combo.
        /// </summary>
        private void comboBoxModbusCOMPort_MouseLeave( object sender, EventArgs e )
        {
            // Ends the Modbus show window.
            timerTooltipVisibleModbus.Stop();
        }

        /// <summary>
        /// Hover start for the HART FSK combo.
        /// </summary>
        private void comboBoxHartFskCOMPort_MouseEnter( object sender, EventArgs e )
        {
            // Stops first so the countdown restarts.
            timerTooltipVisibleHartFsk.Stop();
            // Starts the HART FSK show window.
            timerTooltipVisibleHartFsk.Start();
        }

        /// <summary>
        /// Hover end for the HART FSK combo.
        /// </summary>
        private void comboBoxHartFskCOMPort_MouseLeave( object sender, EventArgs e )
        {
            // Ends the HART FSK show window.
            timerTooltipVisibleHartFsk.Stop();
        }

        #endregion    // handling events
    }
}
