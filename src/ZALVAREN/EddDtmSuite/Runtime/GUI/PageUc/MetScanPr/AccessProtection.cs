/*
 * Lists the device's access-protection mechanisms as rows in a list view, each tagged with an
 * integer id from 1 to 4, and starts an assistant for the row the user selects. AddInitialisation
 * builds the rows from instance data. Rows 2 to 4 appear only when the matching MetScanPrMethods
 * checks allow them, and while communication is possible the states of rows 2 and 3 are also
 * written through KeyStorage. updateList sets each row's icon from the Modified flags of its
 * variables; it runs at the end of initialisation and on every parameter or status change. The PSK
 * button sends a vvoPassword request and sets getPskInfo, so the next vvoPassword callback shows
 * the returned key and clears the flag.
 */
using System;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
	public class AccessProtection : specialPagePict
	{
		#region Variablendeklarationen
		private System.Windows.Forms.Label labelInfo1;
		private System.Windows.Forms.ColumnHeader columnActive;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonChange;
		private System.Windows.Forms.ColumnHeader columnService;
		private System.Windows.Forms.ListView listService;
		/// <summary>
		/// Zero-width column that holds the row id as text next to the visible service and status
		/// columns.
		/// </summary>
		private System.Windows.Forms.ColumnHeader columnId;
		private System.Windows.Forms.Button buttonPsk;
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set by buttonPsk_Click and cleared by the next vvoPassword callback; the key is shown
        /// only while this is set.
        /// </summary>
        private bool getPskInfo = false;
		#endregion

		#region Konstruktor und Dispose

		/// <summary>
		/// The change button stays disabled until listService_SelectedIndexChanged finds a
		/// selection that may be edited.
		/// </summary>
		public AccessProtection()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			//
			// Settings
			//
			buttonChange.Enabled = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new ResourceManager(typeof(AccessProtection));
			this.listService = new System.Windows.Forms.ListView();
			this.columnService = new System.Windows.Forms.ColumnHeader();
			this.columnActive = new System.Windows.Forms.ColumnHeader();
			this.columnId = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.labelInfo1 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.buttonChange = new System.Windows.Forms.Button();
			this.buttonPsk = new System.Windows.Forms.Button();
			this.panelParameter.SuspendLayout();
			// 
			// panelParameter
			// 
			this.panelParameter.Controls.Add(this.buttonPsk);
			this.panelParameter.Controls.Add(this.buttonChange);
			this.panelParameter.Controls.Add(this.label1);
			this.panelParameter.Controls.Add(this.labelInfo1);
			this.panelParameter.Controls.Add(this.listService);
			this.panelParameter.Name = "panelParameter";
			// 
			// pnlHd
			// 
			this.pnlHd.Name = "pnlHd";
			// 
			// lblHdInfo
			// 
			this.lblHdInfo.Name = "lblHdInfo";
			// 
			// lblHd
			// 
			this.lblHd.Name = "lblHd";
			// 
			// panelPict
			// 
			this.panelPict.Name = "panelPict";
			// 
			// pictureHeader
			// 
			this.pictureHeader.Name = "pictureHeader";
			// 
			// listService
			// 
			this.listService.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.columnService,
																						  this.columnActive,
																						  this.columnId});
			this.listService.FullRowSelect = true;
			this.listService.GridLines = true;
			this.listService.Location = new System.Drawing.Point(16, 40);
			this.listService.MultiSelect = false;
			this.listService.Name = "listService";
			this.listService.Size = new System.Drawing.Size(296, 112);
			this.listService.SmallImageList = this.imageList1;
			this.listService.TabIndex = 0;
			this.listService.View = System.Windows.Forms.View.Details;
			this.listService.SelectedIndexChanged += new System.EventHandler(this.listService_SelectedIndexChanged);
			// 
			// columnService
			// 
			this.columnService.Text = "zugriff über";
			this.columnService.Width = 160;
			// 
			// columnActive
			// 
			this.columnActive.Text = "Status";
			this.columnActive.Width = 130;
			// 
			// columnId
			// 
			this.columnId.Text = "Id";
			this.columnId.Width = 0;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// labelInfo1
			// 
			this.labelInfo1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelInfo1.Location = new System.Drawing.Point(16, 16);
			this.labelInfo1.Name = "labelInfo1";
			this.labelInfo1.Size = new System.Drawing.Size(232, 16);
			this.labelInfo1.TabIndex = 1;
			this.labelInfo1.Text = "Übersicht Zugriffschutz";
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(344, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(208, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Ausgewählter Zugriffschutz";
			// 
			// buttonChange
			// 
			this.buttonChange.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonChange.Location = new System.Drawing.Point(344, 40);
			this.buttonChange.Name = "buttonChange";
			this.buttonChange.Size = new System.Drawing.Size(160, 24);
			this.buttonChange.TabIndex = 3;
			this.buttonChange.Text = "Ändern";
			this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
			// 
			// buttonPsk
			// 
			this.buttonPsk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonPsk.Location = new System.Drawing.Point(344, 120);
			this.buttonPsk.Name = "buttonPsk";
			this.buttonPsk.Size = new System.Drawing.Size(160, 24);
			this.buttonPsk.TabIndex = 5;
			this.buttonPsk.Text = "psk anzeigen";
			this.buttonPsk.Click += new System.EventHandler(this.buttonPsk_Click);
			// 
			// AccessProtection
			// 
			this.Name = "AccessProtection";
			this.panelParameter.ResumeLayout(false);

		}
		#endregion

		protected override bool AddInitialisation()
		{
			// Sets the page's minimal size to 512 by 384.
			minimalSize = new System.Drawing.Size(512, 384);
			//Header
			SetHeader(dictionary.Text(pg.HeaderId),dictionary.Text(pg.HeaderInfoId,blockNo.ToString()));

            DtmMethodArgument args = new DtmMethodArgument(this.devData, this.context, this.dictionary);
            MetScanPrMethods m = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

			//graphic
			showInfo();

			//Help
			setHelpId(Controls);

			//Bemerkungstext
			labelInfo1.Text = dictionary.Text("Welsalio_sId_150519_131611");

			//Titel
			label1.Text = dictionary.Text("Welsalio_sId_150519_131645");
			//Buttons
			buttonChange.Text = dictionary.Text("2088");
			buttonPsk.Text = dictionary.Text("Welsalio_sId_160115_113044");

			//Listenaufteilung
			this.listService.Columns[0].Text = dictionary.Text("Welsalio_sId_150519_132250");
			this.listService.Columns[1].Text= dictionary.Text("3854");

			//Listenbefüllung
            this.buttonPsk.Visible = false;
			//--------------------------------------------------------------------
			ListViewItem item = this.listService.Items.Add( dictionary.Text("Welsalio_sId_150519_132646")); //Pin
            // A PinEnabled value of 1 picks one status text; any other value picks the other.
            if (devData.GetVariable(InstanceDataNames.PinEnabled).ValueInt == 1) item.SubItems.Add(dictionary.Text("Welsalio_sId_150519_133625")); else item.SubItems.Add(dictionary.Text("Welsalio_sId_150519_133607"));

			item.SubItems.Add("1");
            // The Tag has to be a boxed int: the click and selection handlers cast it to int,
            // while updateList compares its string form.
            item.Tag = 1;

            if (m.DtmOperationVisible(args))
            {
                //--------------------------------------------------------------------
                int adiPasswordState = 0;
                item = this.listService.Items.Add(dictionary.Text("Welsalio_sId_150519_132828")); // Operate
                // adiPasswordState becomes 1 when PasswordActivated is 1, otherwise 3, and it is
                // written as ParameterProtectionState below.
                if (devData.GetVariable(InstanceDataNames.PasswordActivated).ValueInt == 1)
                {
                    item.SubItems.Add(dictionary.Text("Welsalio_sId_150519_133625"));
                    adiPasswordState = 1;
                }
                else
                {
                    item.SubItems.Add(dictionary.Text("Welsalio_sId_150519_133607"));
                    adiPasswordState = 3;
                }

                item.SubItems.Add("2");
                item.Tag = 2;

                if (context.CommunicationPossible)
                {
                    string options = "";
                    options += string.Format("/WriteAddInfo {0} ", devData.GetVariable(InstanceDataNames.Serialnumber).ValueStr);
                    // Example: a serial number "S1" with state 1 gives "/WriteAddInfo S1
                    // /ParameterProtectionState 1 ".
                    options += string.Format("/ParameterProtectionState {0} ", adiPasswordState);

                    KeyStorage ks = new KeyStorage(args.Context.ToolsMyZalvarenClientPath);
                    ks.WriteProtectionState(options);
                }
            }

            if (m.DtmRemoteAccessVisible(args))
            {
                //--------------------------------------------------------------------
                int aadiPasswordState = 0;
                item = this.listService.Items.Add(dictionary.Text("Welsalio_sId_150519_133705")); // Erweiterter Zugriffschutz
                // aadiPasswordState becomes 1 when PskEnabled is 1, otherwise 2; this block writes
                // its own KeyStorage entry independently of the one above.
                if (devData.GetVariable(InstanceDataNames.PskEnabled).ValueInt == 1)
            	{
                    item.SubItems.Add(dictionary.Text("Welsalio_sId_150519_133520"));
                    aadiPasswordState = 1;
            	}
            	else
            	{
                    item.SubItems.Add(dictionary.Text("Welsalio_sId_150519_133546"));
                    aadiPasswordState = 2;
            	}
                item.SubItems.Add("3");
                item.Tag = 3;

                if (context.CommunicationPossible)
                {
                    string options = "";
                    options += string.Format("/WriteAddInfo {0} ", args.Variables.GetVariable(InstanceDataNames.Serialnumber).ValueStr);
                    options += string.Format("/TcpIpProtectionState {0} ", aadiPasswordState);

                    KeyStorage ks = new KeyStorage(args.Context.ToolsMyZalvarenClientPath);
                    ks.WriteProtectionState(options);
                }
            }

            // The PSK button was hidden above and is shown only here, and this check is separate
            // from the visibility check for row 3.
            if (m.DtmRemoteAccessShowPSK(args))
            {
                this.buttonPsk.Visible = true;
            }

            //--------------------------------------------------------------------
            if (m.WebServerVisible(args))
            {
                item = this.listService.Items.Add(dictionary.Text("Welsalio_sId_150519_133748")); // Embedded Webserver
                // WebServerEnabled is compared as the string "1", while the other rows compare
                // ValueInt.
                if (devData.GetVariable(InstanceDataNames.WebServerEnabled).ValueStr == "1") item.SubItems.Add(dictionary.Text("Welsalio_sId_150519_133625"));
                else item.SubItems.Add(dictionary.Text("Welsalio_sId_150519_133607"));
                item.SubItems.Add("4");
                item.Tag = 4;
            }
            
            // Runs after all rows exist, so every row gets its icon.
            updateList();

			return true;
		}

       
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            // Only "ServiceCallback" messages carrying a vvoPassword job are handled; the method
            // returns "1" in every case.
            if (messageType == "ServiceCallback")
            {
                CommServiceResult cr = messageData;
                if (cr != null)
                {
                    if (cr.JobType == CommJob.JobTypes.vvoPassword.ToString())
                    {
                        if (this.getPskInfo)
                        {
                            CsrVvoPassword password = cr.SpecificData as CsrVvoPassword;
                            // An empty PwPsk shows no info box.
                            if(password.PwPsk != "")
                                context.SpecificFunctionContext.FdtInfoBox(password.PwPsk);
                        }
                        // Cleared on every vvoPassword result, shown or not, so a later result
                        // that was not requested displays nothing.
                        this.getPskInfo = false;
                    }
                }
            }

            return "1";
        }

		// Graphik
		private void showInfo()
		{
			// The picture generator is looked up by name, reads its images from the Bitmaps folder
			// under DtmPath and supplies the header image.
			pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorAccessProtectionMet");
			pictGen.Initialize(context.DtmPath + @"\Bitmaps\", viewSettings, devData, 0,
				dictionary, context);

			pictureHeader.Image = pictGen.GetPicture("");
		}

        public override void OnParameterChanged()
        {
            updateList();
        }
        public override void OnParameterStatusChanged()
        {
            updateList();
        }

        private void updateList()
        {
            // Counts from 1, so Items[i - 1] covers every row. A row gets image 1 when any of its
            // listed variables has Modified 1, otherwise image 0. Row 2 is always 0, and tags
            // outside 1 to 4 leave the image unchanged.
            for (int i = 1; i <= this.listService.Items.Count; i++)
            {
                ListViewItem item = this.listService.Items[i - 1];
                if (item.Tag.ToString() == "1")
                {
                    //Pin
                    if ((devData.GetVariable("Pin").Modified == 1) || (devData.GetVariable(InstanceDataNames.PinEnabled).Modified == 1))
                        item.ImageIndex = 1;
                    else
                        item.ImageIndex = 0;
                }
                if (item.Tag.ToString() == "2")
                {
                    //Bedienung
                    item.ImageIndex = 0;
                }
                if (item.Tag.ToString() == "3")
                {
                    //Erweiterter Zugriffsschutz
                    if (devData.GetVariable(InstanceDataNames.PskEnabled).Modified == 1)
                        item.ImageIndex = 1;
                    else
                        item.ImageIndex = 0;
                }
                if (item.Tag.ToString() == "4")
                {
                    //Embedded Webserver
                    if ((devData.GetVariable(InstanceDataNames.WebServerEnabled).Modified == 1)
                        || (devData.GetVariable(InstanceDataNames.WebServerUsername).Modified == 1)
                        || (devData.GetVariable(InstanceDataNames.WebServerPassword).Modified == 1))
                        item.ImageIndex = 1;
                    else
                        item.ImageIndex = 0;
                }
            }
        }

        private void buttonChange_Click(object sender, System.EventArgs e)
        {
            // With nothing selected the click does nothing; otherwise the row's Tag is passed to
            // the assistant as the protection kind.
            if(this.listService.SelectedItems.Count == 0) return;
            int item = (int)this.listService.SelectedItems[0].Tag;
            base.DoActions("StartAssistent", "StartAccessProtectionAssistent", item);
        }

        private void listService_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if(this.listService.SelectedItems.Count == 0)
            {
                this.buttonChange.Enabled = false;
                return;
            }

            // Rows 2 and 3 can be changed only while communication is possible; rows 1 and 4 can
            // be changed offline too.
            if((int)this.listService.SelectedItems[0].Tag > 0)
            {
                int item = (int)this.listService.SelectedItems[0].Tag;

                //No Edit if Operation or Remote
                if ((item == 2 ) || (item == 3))
                    if (!context.CommunicationPossible)
                    {
                        this.buttonChange.Enabled = false;
                        return;
                    }

   				this.buttonChange.Enabled = true;
			}
              else
                this.buttonChange.Enabled = false;
        }

        private void buttonPsk_Click(object sender, System.EventArgs e)
        {
            // Requests the key upload, then arms getPskInfo so that ServiceCallback displays the
            // answer.
            string options = "<req mode=\"uploadPsk\"/>";
            base.DoActions("vvoPassword", options);
            this.getPskInfo = true; 
        }
	}
}
