/*
 * Runs the main window and turns each user action into a queue of steps run against one
 * communication object. A step returning ok lets the next step run in the same call. A step
 * returning busy pauses the queue until the object raises CommActionFinished, which resumes it
 * with the result. At the end the status line and grid are refreshed and an optional one-shot
 * callback runs. The grid rows carry their transaction and part index in their Tag, which reading,
 * writing and display all rely on. Settings are loaded in the constructor and saved after the
 * settings dialog and on closing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ZALVAREN.Cryptogrphy;

namespace ZALVAREN.Comtest
{
    /// <summary>
    /// The main window: the transactions of the transaction file in a grid (one row per value), the
    /// interface and the device address in the toolbar, the dialogs in the menu. Actions run through
    /// CommViaVvoCom32Dll, or through DtmCommunication when a DTM starts the program with its
    /// connection id as argument; a timer drives DoCyclicJobs, and each action is a list of steps
    /// of which the next starts when the comm object reports the previous one finished.
    /// </summary>
    public class FormMain : Form
    {
        /// <summary>
        /// vvocom32.dll's ini file, which the settings dialog also writes; both files lie in the
        /// working directory, beside the DLL's other files.
        /// </summary>
        public static string IniFilePath;
        /// <summary>
        /// Static, loaded once in the constructor; the comm object gets its sub-settings only when
        /// it is created.
        /// </summary>
        public static ComtestSettings settings;
        private string settingsFile;

        internal IndexRangeTable indexRangeTablePROFIBUS;
        internal IndexRangeTable indexRangeTableHART;
        internal IndexRangeTable indexRangeTableFF;
        internal IndexRangeTable indexRangeTableIOLINK;
        internal CheckBox checkBoxLongVVOFormatVVO1 = new CheckBox();
        internal CheckBox checkBoxLongVVOFormatVVO3 = new CheckBox();

        private CommBase comm;
        private Transactions transactions;
        /// <summary>
        /// Steps of the running action: RunSteps replaces the queue and NextStep drains it.
        /// </summary>
        private Queue<Func<CommBase.ReturnCode>> pendingSteps = new Queue<Func<CommBase.ReturnCode>>();
        /// <summary>
        /// Set by RunSteps and cleared by NextStep at the action's end. While it is set, new
        /// actions are ignored rather than queued.
        /// </summary>
        private bool actionRunning;
        /// <summary>
        /// Callback for the end of the next action; it runs once and is then dropped, and only
        /// AuthenticationTransaction sets it.
        /// </summary>
        private Action actionFinished;
        private Timer timerCyclic = new Timer();
        private ToolStripComboBox comboBoxCommMode = new ToolStripComboBox();
        private ToolStripTextBox textBoxAddress = new ToolStripTextBox();
        private DataGridView gridTransactions = new DataGridView();
        private TextBox textBoxDebug = new TextBox();
        private ToolStripStatusLabel labelStatus = new ToolStripStatusLabel();

        public FormMain(string[] args)
        {
            // Both paths follow the working directory, not the program's folder, so the program
            // must be started in the directory that holds these files.
            IniFilePath = Path.Combine(Environment.CurrentDirectory, "vvocom32.ini");
            settingsFile = Path.Combine(Environment.CurrentDirectory, "ComtestSettings.xml");
            settings = ComtestSettings.LoadSettings(settingsFile);
            Text = Assembly.GetExecutingAssembly().GetName().Name;
            ClientSize = new System.Drawing.Size(900, 560);

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem menuFile = new ToolStripMenuItem("&File");
            menuFile.DropDownItems.Add("&Open transaction file...", null, delegate { OpenTransactionFile(); });
            menuFile.DropDownItems.Add("E&xit", null, delegate { Close(); });
            ToolStripMenuItem menuComm = new ToolStripMenuItem("&Communication");
            menuComm.DropDownItems.Add("&Settings...", null, delegate { ShowSettings(); });
            menuComm.DropDownItems.Add("&Connect", null, delegate { Connect(); });
            menuComm.DropDownItems.Add("&Livelist", null, delegate { Livelist(); });
            menuComm.DropDownItems.Add("&Disconnect", null, delegate { Disconnect(); });
            menuComm.DropDownItems.Add("&Read selected", null, delegate { RunTransactions(TransactionItem.Operations.upload); });
            menuComm.DropDownItems.Add("&Write selected", null, delegate { RunTransactions(TransactionItem.Operations.download); });
            menuComm.DropDownItems.Add("&Authentication...", null, delegate { Authenticate(); });
            menu.Items.AddRange(new ToolStripItem[] { menuFile, menuComm });

            ToolStrip toolbar = new ToolStrip();
            comboBoxCommMode.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxCommMode.Items.AddRange(new object[] { "TCP", "USB", "HART", "I2C", "VBUS", "VBUS_COMPACT", "RS232", "MODBUS", "BLE", "IO_LINK", "PB_DPV1", "FF" });
            comboBoxCommMode.SelectedIndex = 0;
            // Changing the interface drops the vvocom32.dll object, so the next action builds one
            // for the new interface.
            comboBoxCommMode.SelectedIndexChanged += delegate { CloseComm(); };
            // The address typed last time, written back to the settings on closing.
            textBoxAddress.Text = settings.Addresses;
            textBoxAddress.Width = 60;
            checkBoxLongVVOFormatVVO1.Text = "Long VVO1 frames";
            checkBoxLongVVOFormatVVO3.Text = "Long VVO3 frames";
            checkBoxLongVVOFormatVVO1.AutoSize = true;
            checkBoxLongVVOFormatVVO3.AutoSize = true;
            toolbar.Items.AddRange(new ToolStripItem[] { new ToolStripLabel("Interface"), comboBoxCommMode, new ToolStripLabel("Address"), textBoxAddress,
                new ToolStripButton("Connect", null, delegate { Connect(); }), new ToolStripButton("Livelist", null, delegate { Livelist(); }),
                new ToolStripButton("Read", null, delegate { RunTransactions(TransactionItem.Operations.upload); }),
                new ToolStripButton("Write", null, delegate { RunTransactions(TransactionItem.Operations.download); }),
                new ToolStripControlHost(checkBoxLongVVOFormatVVO1), new ToolStripControlHost(checkBoxLongVVOFormatVVO3) });

            gridTransactions.Dock = DockStyle.Fill;
            gridTransactions.AllowUserToAddRows = false;
            gridTransactions.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            gridTransactions.Columns.Add("Name", "Name");
            gridTransactions.Columns.Add("Value", "Value");
            gridTransactions.Columns.Add("Status", "Status");
            gridTransactions.Columns[0].ReadOnly = true;
            gridTransactions.Columns[2].ReadOnly = true;
            gridTransactions.Columns[0].Width = 260;
            gridTransactions.Columns[1].Width = 260;
            textBoxDebug.Multiline = true;
            textBoxDebug.ScrollBars = ScrollBars.Vertical;
            textBoxDebug.ReadOnly = true;
            textBoxDebug.Dock = DockStyle.Bottom;
            textBoxDebug.Height = 160;
            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Items.Add(labelStatus);
            labelStatus.Text = "Ready";
            Controls.AddRange(new Control[] { gridTransactions, textBoxDebug, toolbar, menu, statusStrip });
            MainMenuStrip = menu;

            LoadTransactions();
            if (args.Length > 0)
            {
                // started by a DTM: its connection id
                comm = new DtmCommunication(args[0], this);
                comm.CommActionFinished += NextStep;
                // Shows the constructor's error text if there is one, otherwise the DTM's label.
                labelStatus.Text = comm.LastError != "" ? comm.LastError : "DTM " + ((DtmCommunication)comm).Label;
            }
            // The poll interval also paces the actions, since busy work only moves on in
            // DoCyclicJobs; a value below 1 makes the Timer throw ArgumentOutOfRangeException.
            timerCyclic.Interval = settings.CommunicationSettings.RespPollInterval;
            timerCyclic.Tick += timerCyclic_Tick;
            timerCyclic.Start();
        }

        /// <summary>
        /// True while an action's steps are running.
        /// </summary>
        public bool Busy
        {
            get { return actionRunning; }
        }

        public string StatusText
        {
            get { return labelStatus.Text; }
        }

        public void NotifyDebugEvent(string commEvent, string debugInfo, string statusInfo, string xmlInfo)
        {
            foreach (string text in new string[] { commEvent, debugInfo, statusInfo, xmlInfo })
            {
                // Empty texts are skipped, so each given text appears as its own line, in argument
                // order.
                if (text != "")
                {
                    textBoxDebug.AppendText(text + "\r\n");
                }
            }
        }

        public void setToolbarAddress(string address)
        {
            textBoxAddress.Text = address;
        }

        public string getToolbarAddress()
        {
            return textBoxAddress.Text;
        }

        private void timerCyclic_Tick(object sender, EventArgs e)
        {
            if (comm == null)
            {
                return;
            }
            // Called on every tick while a comm object exists, even when no action is running.
            comm.DoCyclicJobs();
            DtmCommunication dtm = comm as DtmCommunication;
            if (dtm != null)
            {
                // Only one flag is handled per tick, in this order. The flags cleared here are
                // acted on once. CloseAppRequest stays set so that OnFormClosing can tell the DTM
                // who closed the window.
                if (dtm.CloseAppRequest)
                {
                    Close();
                }
                else if (dtm.ActivateApplication)
                {
                    dtm.ActivateApplication = false;
                    Activate();
                }
                else if (dtm.ConnectedChanged)
                {
                    dtm.ConnectedChanged = false;
                    labelStatus.Text = "DTM " + dtm.Label + (dtm.Connected ? " connected" : " not connected");
                }
            }
        }

        private void CloseComm()
        {
            // The DTM object is kept because, set to null, RunSteps would build a vvocom32.dll
            // object in its place.
            if (comm is CommViaVvoCom32Dll)
            {
                comm.Close();
                comm = null;
            }
        }

        private CommBase.ReturnCode InitIfNeeded()
        {
            // Init runs only when the object is not ready, so an action on a live connection goes
            // straight to its work; InitConnection may answer busy and finish later.
            return comm.IsReadyForTransaction() ? CommBase.ReturnCode.ok : comm.InitConnection();
        }

        /// <summary>
        /// Starts the steps one after the other; a step answering busy continues when the comm
        /// object reports it finished.
        /// </summary>
        private void RunSteps(params Func<CommBase.ReturnCode>[] steps)
        {
            // A click during a running action is dropped, not queued.
            if (actionRunning)
            {
                return;
            }
            if (comm == null)
            {
                // Built on first use from the interface selected now and the current settings;
                // NextStep is subscribed once per object.
                comm = new CommViaVvoCom32Dll(comboBoxCommMode.Text, settings.CommunicationSettings, settings.Rs232Settings, settings.MaxPacketSizeSettings, this);
                comm.CommActionFinished += NextStep;
            }
            actionRunning = true;
            labelStatus.Text = "Communicating ...";
            // A new queue each time, so no step of an earlier action survives.
            pendingSteps = new Queue<Func<CommBase.ReturnCode>>(steps);
            // Starting with ok runs the first steps straight away.
            NextStep(CommBase.ReturnCode.ok);
        }

        private void NextStep(CommBase.ReturnCode result)
        {
            // Steps answering ok run back to back in this call. Example, Connect on a ready
            // object: InitIfNeeded gives ok and ConnectToDevice gives busy, so the method returns.
            // The later CommActionFinished(ok) re-enters here with an empty queue and ends the
            // action.
            while (result == CommBase.ReturnCode.ok && pendingSteps.Count > 0)
            {
                result = pendingSteps.Dequeue()();
            }
            // Busy waits for the next event, and a result that arrives while no action runs is
            // ignored.
            if (result == CommBase.ReturnCode.busy || !actionRunning)
            {
                return;
            }
            // On error the remaining steps are discarded.
            pendingSteps.Clear();
            actionRunning = false;
            if (comm is CommViaVvoCom32Dll)
            {
                ((CommViaVvoCom32Dll)comm).RefreshDebugInfo();
            }
            // Example: error shows "Error: " plus the comm object's last error; success shows
            // Online or Ready by the connection state.
            labelStatus.Text = (result == CommBase.ReturnCode.ok) ? (comm.IsConnectionOnline() ? "Online" : "Ready") : "Error: " + comm.LastError;
            ShowTransactions();
            // The callback is taken and cleared before it runs, so it can start another action and
            // set a new callback that is not wiped.
            Action finished = actionFinished;
            actionFinished = null;
            if (finished != null)
            {
                finished();
            }
        }

        public void Connect()
        {
            // The address is read when this step runs, after the init has finished.
            RunSteps(InitIfNeeded, delegate { return comm.ConnectToDevice(getToolbarAddress()); });
        }

        public void Livelist()
        {
            RunSteps(InitIfNeeded, delegate { return comm.GetLivelist(); });
        }

        public void Disconnect()
        {
            // No init step here, so a disconnect never opens the interface first.
            RunSteps(delegate { return comm.DisconnectDevice(); });
        }

        /// <summary>
        /// Reads (upload) or writes (download) the transactions of the selected rows, all when none
        /// is selected; a write first takes the edited values of all their rows.
        /// </summary>
        public void RunTransactions(TransactionItem.Operations operation)
        {
            if (actionRunning)
            {
                return;
            }
            TransactionManager trManager = new TransactionManager();
            // Several rows can share one transaction, which is added only once, and selecting any
            // of its rows takes the whole transaction. With no row selected, every transaction is
            // taken.
            foreach (DataGridViewRow row in gridTransactions.Rows)
            {
                Transaction transaction = ((KeyValuePair<Transaction, int>)row.Tag).Key;
                if ((row.Selected || gridTransactions.SelectedRows.Count == 0) && !trManager.Items.Exists(item => item.TransactionDefinition == transaction))
                {
                    trManager.Items.Add(new TransactionItem(transaction, operation));
                }
            }
            // For a write, every row of a chosen transaction supplies its value, even rows not
            // selected, because the transaction is sent whole.
            foreach (DataGridViewRow row in gridTransactions.Rows)
            {
                Transaction transaction = ((KeyValuePair<Transaction, int>)row.Tag).Key;
                if (operation == TransactionItem.Operations.download && trManager.Items.Exists(item => item.TransactionDefinition == transaction))
                {
                    try
                    {
                        SetValue(transaction, ((KeyValuePair<Transaction, int>)row.Tag).Value, Convert.ToString(row.Cells[1].Value));
                    }
                    catch (Exception ex)
                    {
                        // A value that fails to convert stops the write before any communication;
                        // values of rows handled before it stay set.
                        MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
            // With nothing to run, for example an empty transaction file, no action starts.
            if (trManager.Items.Count > 0)
            {
                // The delegate keeps this trManager, so the step sends the list built here.
                RunSteps(InitIfNeeded, delegate { return comm.StartTransaction(trManager); });
            }
        }

        private static void SetValue(Transaction transaction, int part, string value)
        {
            // VVO1 values are kept as text and converted only when the telegram is built; other
            // transactions parse the text into their content now.
            Vvo1Transaction vvo1 = transaction as Vvo1Transaction;
            if (vvo1 == null)
            {
                transaction.Content[part].ParseContent(value);
                return;
            }
            // dataPart can be shorter than dataType, for example before the first read;
            // Array.Resize keeps the existing values and fills new places with null.
            if (vvo1.ContentVVO1.dataPart.Length != vvo1.dataType.Length)
            {
                Array.Resize(ref vvo1.ContentVVO1.dataPart, vvo1.dataType.Length);
            }
            vvo1.ContentVVO1.dataPart[part] = value;
        }

        /// <summary>
        /// The PIN authentication at the device: the dialog takes the PIN, the authenticator runs its
        /// transactions through the comm object.
        /// </summary>
        public void Authenticate()
        {
            FormAuthentication form = new FormAuthentication();
            Authenticator authenticator = new Authenticator(AuthenticationTransaction);
            authenticator.OnResult += form.OnResult;
            form.OnPin += authenticator.SetPin;
            // Started on Shown so the dialog is on screen to take the results. ShowDialog runs a
            // modal message loop, so the timer keeps ticking and the authenticator's transactions
            // progress while the dialog is open.
            form.Shown += delegate { authenticator.Start(); };
            form.ShowDialog(this);
        }

        /// <summary>
        /// One transaction of the authenticator: its bytes written to the VVO3 index, or read when
        /// data is null; done gets the bytes (none for a write) or null and the error.
        /// </summary>
        private void AuthenticationTransaction(int index, byte[] data, Action<byte[], string> done)
        {
            Vvo3Transaction transaction = new Vvo3Transaction();
            transaction.Index = index;
            transaction.Name = "Authentication";
            // A read gets a content of length 0; a write gets one VU8 element per data byte.
            TransactionContentArray bytes = new TransactionContentArray(data == null ? 0 : data.Length);
            bytes.ParameterName = "Data";
            bytes.DataType = Transaction.VVODataTypes.VU8;
            if (data != null)
            {
                DataArray values = new DataArray(Transaction.VVODataTypes.VU8, data.Length);
                for (int i = 0; i < data.Length; i++)
                {
                    values.SetValue(i, data[i]);
                }
                bytes.Data = values;
            }
            transaction.Content = new TransactionContent[] { bytes };
            TransactionManager trManager = new TransactionManager();
            TransactionItem item = new TransactionItem(transaction, data == null ? TransactionItem.Operations.upload : TransactionItem.Operations.download);
            trManager.Items.Add(item);
            // Set before RunSteps because the steps can finish inside that call, which runs the
            // callback at once.
            actionFinished = delegate
            {
                // A valid write with no response bytes reports an empty array, so null only means
                // failure; the error text is passed either way.
                done(item.ValidResponse ? (item.ResponseData ?? new byte[0]) : null, comm.LastError);
            };
            RunSteps(InitIfNeeded, delegate { return comm.StartTransaction(trManager); });
        }

        public void ShowSettings()
        {
            FormSettings form = new FormSettings();
            form.CommunicationSettings = settings.CommunicationSettings;
            form.Rs232Settings = settings.Rs232Settings;
            form.MaxPacketSizeSettings = settings.MaxPacketSizeSettings;
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                // Saved only on OK. The poll interval is applied at once and the vvocom32.dll
                // object is dropped, so the next action uses the new settings.
                settings.SaveSettings(settingsFile);
                timerCyclic.Interval = settings.CommunicationSettings.RespPollInterval;
                CloseComm();
            }
        }

        private void OpenTransactionFile()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Transaction files (*.xml)|*.xml";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // The full name is stored; Path.Combine returns a rooted path unchanged, so both
                // absolute names and names relative to the working directory work in
                // LoadTransactions.
                settings.TransactionFile = dialog.FileName;
                LoadTransactions();
            }
        }

        private void LoadTransactions()
        {
            string file = Path.Combine(Environment.CurrentDirectory, settings.TransactionFile);
            // A null result gives an empty Transactions, so the grid is simply emptied.
            transactions = (Transactions)GenericSerialization.ReadObjectFromXml(file, typeof(Transactions)) ?? new Transactions();
            gridTransactions.Rows.Clear();
            foreach (Transaction transaction in transactions.Items)
            {
                Vvo1Transaction vvo1 = transaction as Vvo1Transaction;
                // VVO1 transactions get one row per data type entry; the others get one row per
                // content element.
                int parts = (vvo1 != null) ? vvo1.dataType.Length : transaction.Content.Length;
                for (int i = 0; i < parts; i++)
                {
                    // Example: VVO1 "Temp" with 3 types gives Temp[0] to Temp[2], and with one
                    // type just Temp. A transaction "Mode" with parameter "Data" gives Mode.Data.
                    string name = transaction.Name + ((vvo1 != null) ? (parts > 1 ? "[" + i + "]" : "") : "." + transaction.Content[i].ParameterName);
                    DataGridViewRow row = gridTransactions.Rows[gridTransactions.Rows.Add(name, "", "")];
                    // The tag pairs the transaction with the row's part index; RunTransactions and
                    // ShowTransactions cast to this exact type.
                    row.Tag = new KeyValuePair<Transaction, int>(transaction, i);
                }
            }
            ShowTransactions();
        }

        /// <summary>
        /// Shows every row's value and the status of its transaction's last run.
        /// </summary>
        private void ShowTransactions()
        {
            foreach (DataGridViewRow row in gridTransactions.Rows)
            {
                Transaction transaction = ((KeyValuePair<Transaction, int>)row.Tag).Key;
                int part = ((KeyValuePair<Transaction, int>)row.Tag).Value;
                Vvo1Transaction vvo1 = transaction as Vvo1Transaction;
                if (vvo1 != null)
                {
                    // Parts beyond dataPart show empty, for example before the first read.
                    row.Cells[1].Value = part < vvo1.ContentVVO1.dataPart.Length ? vvo1.ContentVVO1.dataPart[part] : "";
                    row.Cells[2].Value = vvo1.ContentVVO1.status;
                }
                else
                {
                    row.Cells[1].Value = transaction.Content[part].FormattedData;
                    // All rows of a non-VVO1 transaction show the status of its first content
                    // element.
                    row.Cells[2].Value = transaction.Content.Length > 0 ? transaction.Content[0].status : "";
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            timerCyclic.Stop();
            // The address is saved while the toolbar still holds it, before the comm object
            // closes.
            settings.Addresses = getToolbarAddress();
            settings.SaveSettings(settingsFile);
            // The DTM is told before comm.Close below, while its connection still exists.
            if (comm is DtmCommunication)
            {
                // closed by the user, not on the DTM's request
                ((DtmCommunication)comm).OnApplicationClosed(!((DtmCommunication)comm).CloseAppRequest);
            }
            if (comm != null)
            {
                comm.Close();
            }
            base.OnFormClosing(e);
        }
    }
}
