/*
 * A WinForms wizard frame that puts a header, an edit panel and a bottom bar with back, cancel and
 * forward buttons around a step control. Step logic lives behind the IAssistentControl in
 * assiInterface, which a subclass provides from its addInitialization override. The buttons call
 * PrevStep and NextStep on it, and assiInterface_OnStepChanged rebuilds the button texts, enabled
 * states and header from its CurrentStepInfo. Initialize must run before anything else, because it
 * stores the context, dictionary and device data that the handlers use. Finishing or cancelling is
 * reported to the host only through the OnAssistentFinished event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Basic Control for assistents
    /// </summary>
    public class AssistentBaseControl : UserControl, IAssistentContainer
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Null until a subclass assigns it; each navigation handler checks for null first.
        /// </summary>
        protected IAssistentControl assiInterface;
        private Panel panelAction;
        private Button cmdBack;
        private Button cmdFwd;
        private Panel panelHeader;
        protected Label lblHeader;
        protected Panel panelEdit;
        private Button cmdCancel;
        protected DtmContext context;
        protected TextProvider dictionary;
        /// <summary>
        /// Set by Initialize from DevData's serialized form, not to the DevData object itself;
        /// SetParameter writes into this instance.
        /// </summary>
        protected InstanceVariables deviceData;
        protected int blockNo;
        protected string assistentType;
        protected ViewSettings viewSettings;
        private ToolTip toolTip1;
        private PictureBox pictureBox1;

        /// <summary>
        /// Event to be raised when the assistent is finished. Normally the frame ends the assistent then
        /// </summary>
        public event Assistent2BaseControl.OnAssistentFinishedEvent OnAssistentFinished;

        /// <summary>
        /// Event to be raised to send an action Request to the master
        /// </summary>
        public event Assistent2BaseControl.OnActionEvent OnAction;

        /// <summary>
        /// Event to be raised to start a communication job
        /// </summary>
        public event Assistent2BaseControl.OnStartCommJobEvent OnStartCommJob;

        public AssistentBaseControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            assiInterface = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// WinForms docks controls in reverse order of addition. pictureBox1 is added last, so it
        /// is docked first and fills the whole area. panelAction and panelHeader then take the
        /// bottom and top edges. panelEdit, added first, fills the space left between them. The
        /// German button captions are only defaults; Initialize replaces them with dictionary
        /// texts.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelAction = new System.Windows.Forms.Panel();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdFwd = new System.Windows.Forms.Button();
            this.cmdBack = new System.Windows.Forms.Button();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.lblHeader = new System.Windows.Forms.Label();
            this.panelEdit = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panelAction.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(648, 392);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // panelAction
            // 
            this.panelAction.BackColor = System.Drawing.SystemColors.Control;
            this.panelAction.Controls.Add(this.cmdCancel);
            this.panelAction.Controls.Add(this.cmdFwd);
            this.panelAction.Controls.Add(this.cmdBack);
            this.panelAction.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelAction.Location = new System.Drawing.Point(0, 352);
            this.panelAction.Name = "panelAction";
            this.panelAction.Size = new System.Drawing.Size(648, 40);
            this.panelAction.TabIndex = 3;
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdCancel.BackColor = System.Drawing.SystemColors.Control;
            this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdCancel.Location = new System.Drawing.Point(424, 8);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(88, 24);
            this.cmdCancel.TabIndex = 4;
            this.cmdCancel.Text = "Abbrechen";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdFwd
            // 
            this.cmdFwd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdFwd.BackColor = System.Drawing.SystemColors.Control;
            this.cmdFwd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdFwd.Location = new System.Drawing.Point(520, 8);
            this.cmdFwd.Name = "cmdFwd";
            this.cmdFwd.Size = new System.Drawing.Size(96, 24);
            this.cmdFwd.TabIndex = 3;
            this.cmdFwd.Text = "Weiter >";
            this.cmdFwd.Click += new System.EventHandler(this.cmdFwd_Click);
            // 
            // cmdBack
            // 
            this.cmdBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdBack.BackColor = System.Drawing.SystemColors.Control;
            this.cmdBack.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdBack.Location = new System.Drawing.Point(328, 8);
            this.cmdBack.Name = "cmdBack";
            this.cmdBack.Size = new System.Drawing.Size(88, 24);
            this.cmdBack.TabIndex = 2;
            this.cmdBack.Text = "< Zurück";
            this.cmdBack.Click += new System.EventHandler(this.cmdBack_Click);
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.panelHeader.Controls.Add(this.lblHeader);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(648, 48);
            this.panelHeader.TabIndex = 4;
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new System.Drawing.Point(8, 16);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(49, 18);
            this.lblHeader.TabIndex = 0;
            this.lblHeader.Text = "Header";
            // 
            // panelEdit
            // 
            this.panelEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEdit.Location = new System.Drawing.Point(0, 48);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(648, 304);
            this.panelEdit.TabIndex = 5;
            // 
            // AssistentBaseControl
            // 
            this.Controls.Add(this.panelEdit);
            this.Controls.Add(this.panelHeader);
            this.Controls.Add(this.panelAction);
            this.Controls.Add(this.pictureBox1);
            this.Name = "AssistentBaseControl";
            this.Size = new System.Drawing.Size(648, 392);
            this.Resize += new System.EventHandler(this.AssistentBaseControl_Resize);
            this.panelAction.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        #region Standardreaktionen Navigation
        private void cmdBack_Click(object sender, EventArgs e)
        {
            if (assiInterface == null)
                return;
            assiInterface.PrevStep();

        }

        private void cmdFwd_Click(object sender, EventArgs e)
        {
            if (assiInterface == null)
                return;

            // On the last step, forward means finish: it reports success, the subclass result from
            // getResult and a download request. With no subscriber, the click does nothing.
            if (assiInterface.CurrentStepInfo.LastStep == true)
            {
                if (OnAssistentFinished != null)
                {
                    OnAssistentFinished(this,true, getResult(), AssiNavigator.DownloadRequestMode.yes);
                }
            }
            else
            {
                assiInterface.NextStep();
            }
        }

        /// <summary>
        /// Cancel does not depend on assiInterface, so it works even when initialization failed. It
        /// reports failure with a null result and no download.
        /// </summary>
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            if (OnAssistentFinished != null)
            {
                OnAssistentFinished(this,false, null, AssiNavigator.DownloadRequestMode.no);
            }
        }

        /// <summary>
        /// Default result for a finished wizard; subclasses override it to return their own data.
        /// </summary>
        protected virtual object getResult()
        {
            return "";
        }

        #endregion

        #region Initialisierung
        /// <summary>
        /// Das Assistent - Formular muss Initialisiert werden um
        /// die Variablenliste, Geraetedaten, Kommunikationsschnittstelle uvm. zu kennen.
        /// Dazu wird die folgende Methode aufgerufen.
        /// </summary>
        public bool Initialize(DtmContext context, Parameters paramList, InstanceVariables DevData, 
            InstanceVariables OriginalDevData, ViewSettings viewSettings, int blockNo, TextProvider dictionary, string assistentType,
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Pages pageList, int fdtAppId)
        {
            // Fields are stored before addInitialization so that the subclass override can use
            // context, dictionary and deviceData.
            this.context = context;
            this.dictionary = dictionary;
            this.deviceData = InstanceVariables.DeSerialize(DevData.Serialize());

            this.blockNo = blockNo;
            this.viewSettings = viewSettings;
            this.assistentType = assistentType;

            // An override that returns true must have set assiInterface, because the next lines
            // subscribe to its event. On false, the step handler is neither subscribed nor run.
            bool isok = addInitialization();


            if (isok)
            {
                assiInterface.OnStepChanged += new EventHandler(assiInterface_OnStepChanged);
                // Runs the step handler once so that the buttons and header match the first step
                // without waiting for a change event.
                assiInterface_OnStepChanged(this, new EventArgs());
            }

            panelHeader.BackColor = this.viewSettings.TreeColor;

            cmdBack.Text = "< " + dictionary.Text("5349");
            cmdCancel.Text = dictionary.Text("12");
            cmdFwd.Text = dictionary.Text("5350") + " >" ;

            return isok;
        }

        /// <summary>
        /// Event to be raised to update the dictionary when the langauge of the frame was changed
        /// </summary>
        /// <param name="dictionary">new Dictionary content</param>
        public virtual void OnLanguageChanged(TextProvider dictionary)
        {
            this.dictionary = dictionary;
            //update the dictionary for the steps
            cmdCancel.Text = dictionary.Text("12");
            cmdBack.Text = "< " + dictionary.Text("5349");
            cmdFwd.Text = dictionary.Text("5350") + " >";
            // The handler ignores its arguments, so nulls are acceptable; it re-reads the texts
            // from the new dictionary.
            assiInterface_OnStepChanged(null, null);
        }

        /// <summary>
        /// Called when the online state of the frame was changed
        /// </summary>
        /// <param name="context">so called DtmInfo with all information</param>
        public virtual void OnOnlineStateChanged(DtmContext context)
        {
            this.context = context;
            // Refreshes the buttons because the finish tooltip depends on
            // context.CommunicationPossible.
            assiInterface_OnStepChanged(null, null);
        }

        /// <summary>
        /// This is a callback function that can be called from the UI
        /// to communicate with the frame that has initialized the ui
        /// </summary>
        /// <param name="messageType">type of communication</param>
        /// <param name="messageData">data containing different classes. Code next to the API</param>
        /// <returns>message result</returns>
        public string CallbackMessage(string messageType, object messageData)
        {
            // Forwards to the protected virtual hook; the default hook answers every message with
            // an empty string.
            return callbackMessage(messageType, messageData);
        }

        /// <summary>
        /// Add stuff to be initialized
        /// </summary>
        /// <returns>boolean synbolizing the succesfull task</returns>
        protected virtual bool addInitialization()
        {
            return true;
        }

        /// <summary>
        /// Add callback communication data
        /// </summary>
        /// <param name="messageType">type of communication</param>
        /// <param name="messageData">data</param>
        protected virtual string callbackMessage(string messageType,
                                         object messageData)
        {
            return "";
        }

        #endregion

        #region Locale GUI-Methoden
        private void AssistentBaseControl_Resize(object sender, EventArgs e)
        {
            Control maske = (Control)sender;
            resizePanel();
        }

        /// <summary>
        /// Sizes the step control to the edit panel's client area, but never below
        /// assiInterface.MinimumSize. Auto-scroll is turned on when either dimension has to be kept
        /// at the minimum. For example, a 600x304 panel with a 640x300 minimum gives a 640x304 step
        /// with scroll bars. A step that isn't a Control is left alone.
        /// </summary>
        protected void resizePanel()
        {
            Control step = assiInterface as Control;
            if (step != null)
            {
                Size minSize = assiInterface.MinimumSize;
                bool useScrollBar = false;
                if (panelEdit.ClientSize.Height < minSize.Height)
                {
                    useScrollBar = true;
                    step.Height = minSize.Height;
                }
                else
                    step.Height = panelEdit.ClientSize.Height;

                if (panelEdit.ClientSize.Width < minSize.Width)
                {
                    useScrollBar = true;
                    step.Width = minSize.Width;
                }
                else
                    step.Width = panelEdit.ClientSize.Width;
                panelEdit.AutoScroll = useScrollBar;

            }
        }

        /// <summary>
        /// Public so that it can be called both as the OnStepChanged handler and directly by the
        /// refresh methods.
        /// </summary>
        public void assiInterface_OnStepChanged(object sender, EventArgs e)
        {
            if (assiInterface == null)
                return;
            //setze die Text nach Art des Assistenten
            if (assiInterface.CurrentStepInfo.LastStep == true)
            {
                // The finish button shows a tooltip only while communication is possible;
                // otherwise its tooltip is cleared.
                if (context.CommunicationPossible)
                {
                    toolTip1.SetToolTip(cmdFwd, dictionary.Text("jordan_sId_488"));
                }
                else
                {
                    toolTip1.SetToolTip(cmdFwd, "");
                }

                cmdFwd.Text = dictionary.Text("6186");
            }
            else
            {
                cmdFwd.Text = dictionary.Text("5350") + " >";
                toolTip1.SetToolTip(cmdFwd, "");
                // A step with an empty name shows "OK" on the forward button instead of the
                // dictionary text.
                if (assiInterface.CurrentStepInfo.Name == "") cmdFwd.Text = "OK";
            }


            // Back is disabled on step 1. Forward follows the step's DataValid flag, so an invalid
            // step can neither advance nor finish.
            cmdBack.Enabled = (assiInterface.CurrentStepInfo.No > 1);
            cmdFwd.Enabled = (assiInterface.CurrentStepInfo.DataValid);


            // The header joins two dictionary texts; the second is given the current step number
            // as a parameter.
            string text = dictionary.Text("107450000") + " - " + dictionary.Text("6185",
                                                             assiInterface.CurrentStepInfo.No.ToString());

            lblHeader.Text = text;
        }

        #endregion Locale GUI - Methoden


        #region Raise Events
        /// <summary>
        /// Raises OnAction only when there is a subscriber; resultData stays unchanged otherwise.
        /// </summary>
        private void RaiseAction(object sender, string requestId, string requestData, ref string resultData)
        {
            if (OnAction != null)
                OnAction(sender, requestId, requestData, ref resultData);
        }

        private void RaiseStartCommJob(object sender, JobRequestData rd, ref string resultData)
        {
            if (OnStartCommJob != null)
                OnStartCommJob(sender, rd, ref resultData);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Get the minimal Size of the assistent
        /// </summary>
        public virtual Size MinimalSize { get { return new Size(10, 10); } }

        #endregion Properties	





        #region Member Functions
        /// <summary>
        /// Sets a device variable
        /// </summary>
        /// <param name="variable">Variable Object containing the Variable ID</param>
        public void SetParameter(InstanceVariable variable)
        {
            if (variable == null)
                return;

            if (string.IsNullOrEmpty(variable.BlockType))
            {
                InstanceVariable devDataVar = this.deviceData.GetVariable(variable.ID);
                if (devDataVar != null)
                {
                    devDataVar.ValueStr = variable.ValueStr;
                    devDataVar.Status = variable.Status;
                }
            }
            else
            {
                InstanceVariable devDataVar = this.deviceData.GetVariable(variable.ID, variable.BlockType, variable.BlockNo);
                if (devDataVar != null)
                {
                    devDataVar.ValueStr = variable.ValueStr;
                    devDataVar.Status = variable.Status;
                }
            }
        }
        #endregion Member Functions
    }
}
