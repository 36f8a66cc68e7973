/*
 * Implements pages two to five of an offset-correction wizard; every page reads and writes shared
 * state through the navigator cast to OffsetCorrection: UserInputDistance, OldOffset, UserOffset
 * and CalibrationChanged. Page two takes the actual distance, converts it to unit 45, range-checks
 * it and stores it. On platform "P3" it then starts the correction with a mode="start" XML
 * request, and its callback stores the offsets from the reply. Page three sends the stored
 * distance and waits for the correction callback. Page four shows the live distance and page five
 * uploads and reads device details, while pages two, four and five send a mode="cancel" request
 * carrying the saved offsets when cancelled.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using ZALVAREN.EddDtmSuite.Runtime;
	using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

	/// <summary>
	/// Asks for the actual distance, starts the offset correction and shows the live distance
	/// reported by dynamic-value callbacks.
	/// </summary>
	public class OffsetCorrectionPage2 : AssistentPageBase
	{
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxDist;
		/// <summary>
		/// Unit code from the device variable "DeviceUnit", set in initPage; ValidatePage converts
		/// from it, so it relies on initPage having run first.
		/// </summary>
		private int unitId;
		private System.Windows.Forms.Label label1;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextActualDist;
		internal static int marginLeft						= 30;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public OffsetCorrectionPage2()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Code von Windows.Forms-Designer abgestützt
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.sgTextBoxDist = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.sgTextActualDist = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.label1);
			this.panelPicture.Name = "panelPicture";
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgTextActualDist);
			this.panelEdit.Controls.Add(this.sgTextBoxDist);
			this.panelEdit.Name = "panelEdit";
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// lblHdInfo
			// 
			this.lblHdInfo.Name = "lblHdInfo";
			// 
			// sgTextBoxDist
			// 
			this.sgTextBoxDist.CurrentUnit = "";
			this.sgTextBoxDist.CurrentValue = null;
			this.sgTextBoxDist.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgTextBoxDist.Format = ZALVAREN.EddDtmSuite.sgControls.Format.UseIndent;
			this.sgTextBoxDist.FormatInfo = 0;
			this.sgTextBoxDist.HelpLink = null;
			this.sgTextBoxDist.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
			this.sgTextBoxDist.Label = "Distanz";
			this.sgTextBoxDist.Location = new System.Drawing.Point(24, 16);
			this.sgTextBoxDist.Name = "sgTextBoxDist";
			this.sgTextBoxDist.Readonly = false;
			this.sgTextBoxDist.Size = new System.Drawing.Size(448, 24);
			this.sgTextBoxDist.State = ZALVAREN.EddDtmSuite.sgControls.State.ModuleEnabled;
			this.sgTextBoxDist.TabIndex = 3;
			this.sgTextBoxDist.ToolTip = null;
			this.sgTextBoxDist.ToolTipStatus = null;
			this.sgTextBoxDist.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(552, 176);
			this.label1.TabIndex = 1;
			this.label1.Text = "Tragen Sie die die tatsächliche Distanz in das Eingabefeld ein.";
			// 
			// sgTextActualDist
			// 
			this.sgTextActualDist.CurrentUnit = "";
			this.sgTextActualDist.CurrentValue = null;
			this.sgTextActualDist.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgTextActualDist.Format = ZALVAREN.EddDtmSuite.sgControls.Format.UseIndent;
			this.sgTextActualDist.FormatInfo = 0;
			this.sgTextActualDist.HelpLink = null;
			this.sgTextActualDist.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
			this.sgTextActualDist.Label = "Distanz";
			this.sgTextActualDist.Location = new System.Drawing.Point(24, 56);
			this.sgTextActualDist.Name = "sgTextActualDist";
			this.sgTextActualDist.Readonly = true;
			this.sgTextActualDist.Size = new System.Drawing.Size(448, 24);
			this.sgTextActualDist.State = ZALVAREN.EddDtmSuite.sgControls.State.ModuleEnabled;
			this.sgTextActualDist.TabIndex = 4;
			this.sgTextActualDist.ToolTip = null;
			this.sgTextActualDist.ToolTipStatus = null;
			this.sgTextActualDist.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// OffsetCorrectionPage2
			// 
			this.Name = "OffsetCorrectionPage2";
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Parses the entry, converts it from the device unit to unit 45 unless they already match,
		/// and range-checks it in unit 45. The passing value is stored as a string for the start
		/// and cancel requests.
		/// </summary>
		public override bool ValidatePage()
		{
			double dValue = DtmMethodsBase.DoubleParse(this.sgTextBoxDist.CurrentValue);
			UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
			if (unitId != 45)
			{
				dValue = units.ConvertUnit(dValue, this.unitId, 45);
			}
			// Both bounds are inclusive. With unitId 45, an entry of 1.4 or 100 passes and 1.39
			// fails with the message box and no stored value.
			if (dValue < 1.4 || dValue > 100)
			{
				// The value must be between 1.4 and 100.
				this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("author1_sId_296"));
				return false;
			}

			((OffsetCorrection)this.navigator).UserInputDistance = dValue.ToString();

			return true;
		}

		/// <summary>
		/// Fills the texts from the dictionary and shows any earlier distance in the device unit.
		/// </summary>
		protected override bool initPage()
		{
			this.minimumSize = new Size(592,384);

			this.labelHeader.Text = this.arg.Dictionary.Text("author1_sId_289");
			this.panelHeader.Visible=true;

			// The same unit feeds the entry box, the read-only box and the conversions in
			// ValidatePage.
			unitId = this.arg.Variables.GetVariable("DeviceUnit").ValueInt;
			UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);

			label1.Text = this.arg.Dictionary.Text("author1_sId_288") +"\n\n"+arg.Dictionary.Text("author2_sId_619");

			sgTextBoxDist.Label=arg.Dictionary.Text("8");
			sgTextBoxDist.CurrentUnit = units.Unit(unitId);
			string dist = ((OffsetCorrection)this.navigator).UserInputDistance;
			// UserInputDistance is held in unit 45, so it is converted back to the device unit for
			// display. A null or empty value is left as it is, so the box stays empty on the first
			// visit.
			if (unitId != 45 && dist != null && dist.Length > 0)
			{
				dist = units.ConvertUnit(DtmMethodsBase.DoubleParse(dist), 45, this.unitId).ToString();
			}
			sgTextBoxDist.CurrentValue = dist;

			sgTextActualDist.Label=arg.Dictionary.Text("author1_sId_293");
			sgTextActualDist.Readonly = true;
			sgTextActualDist.CurrentUnit = units.Unit(this.unitId);

			// Stepping back stays blocked until a successful offsetCorrection callback clears it.
			this.navigator.BlockStepBack = true;

			return true;
		}

		/// <summary>
		/// Sends the start request only on platform "P3"; on any other platform it returns false
		/// without sending anything. It returns true only when onAction puts "1" into the result.
		/// </summary>
		public override bool StartAsynchronousAction()
		{
			if (arg.Context.Plattform == "P3")
			{
				string strResult = "";
				System.Xml.XmlDocument specificDataDoc = new System.Xml.XmlDocument();
				specificDataDoc.LoadXml("<OffsetCorrection/>");
				specificDataDoc.DocumentElement.SetAttribute("mode", "start");
				// newOffset carries the distance already converted to unit 45 by ValidatePage.
				specificDataDoc.DocumentElement.SetAttribute("newOffset", ((OffsetCorrection)this.navigator).UserInputDistance);
				this.onAction("OffsetCorrection", specificDataDoc.InnerXml,ref strResult);
				return (strResult == "1"); 
			}
			else
				return false;
		}

		/// <summary>
		/// A cancel sends the restore request only after a successful correction has set
		/// CalibrationChanged; the method returns false on every path.
		/// </summary>
		public override bool StartAsynchronousAction(string info)
		{
			string resStr = "";
			if (info == "cancel" && ((OffsetCorrection)this.navigator).CalibrationChanged)
			{
				System.Xml.XmlDocument specificDataDoc = new System.Xml.XmlDocument();
				specificDataDoc.LoadXml("<OffsetCorrection/>");
				specificDataDoc.DocumentElement.SetAttribute("mode", "cancel");
				specificDataDoc.DocumentElement.SetAttribute("oldOffset", ((OffsetCorrection)this.navigator).OldOffset);
				specificDataDoc.DocumentElement.SetAttribute("newOffset", ((OffsetCorrection)this.navigator).UserInputDistance);
				specificDataDoc.DocumentElement.SetAttribute("userOffset", ((OffsetCorrection)this.navigator).UserOffset);
				this.onAction("OffsetCorrection", specificDataDoc.InnerXml,ref resStr);
				return false;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Dispatches on the job type: offsetCorrection results end the asynchronous action, and
		/// dynamicValues results refresh the read-only distance box.
		/// </summary>
		public override string CallbackMessage( string messageType, object messageData )
		{		
			if (messageData is CommServiceResult)
			{
				CommServiceResult res = messageData as CommServiceResult;
				if (res.JobType == CommJob.JobTypes.offsetCorrection.ToString()) 
				{
					// On success the back block is lifted and the action is reported finished
					// before the reply is parsed.
					if (res.Success == 1)
					{
						this.navigator.BlockStepBack = false;
						base.onAsyncActionFinished(true);

						System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
						// With no resolver, loading the reply does not fetch external resources.
						doc.XmlResolver = null;
						// The reply's oldOffset and userOffset attributes are kept on the
						// navigator and CalibrationChanged is set, so a later cancel sends them
						// back; an attribute missing from the reply is read as an empty string.
						doc.LoadXml(res.SpecificData as string);
						((OffsetCorrection)this.navigator).OldOffset = doc.DocumentElement.GetAttribute("oldOffset");
						((OffsetCorrection)this.navigator).UserOffset = doc.DocumentElement.GetAttribute("userOffset");
						((OffsetCorrection)this.navigator).CalibrationChanged = true;
					}
					else
					{						
						arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("author1_sId_248"));						
						base.onAsyncActionFinished(false);
					}
				}
				else if (res.JobType == CommJob.JobTypes.dynamicValues.ToString())
				{
					// The value node is chosen by bus type: "PaSecVal2" for pb, "FfSecVal2" for
					// ff, and "Distance" for any other bus.
					if (res.Success == 1)
					{
						ZalvarenSubDeviceId zalvarenId = new ZalvarenSubDeviceId(this.arg.Context.DeviceTypeId);
						ZalvarenSubDeviceId.BusTypes bus = zalvarenId.BusType;

						System.Xml.XmlElement dynVal = (res.SpecificData as CsrDynValues).GetDynValues();
						System.Xml.XmlElement primaryValNode;
						switch (bus)
						{
							case ZalvarenSubDeviceId.BusTypes.pb:
							{
								primaryValNode = (System.Xml.XmlElement) dynVal.SelectSingleNode("DynVal[@name=\"PaSecVal2\"]");
								break;
							}
							case ZalvarenSubDeviceId.BusTypes.ff:
							{
								primaryValNode = (System.Xml.XmlElement) dynVal.SelectSingleNode("DynVal[@name=\"FfSecVal2\"]");
								break;
							}
							default:
							{
								primaryValNode = (System.Xml.XmlElement) dynVal.SelectSingleNode("DynVal[@name=\"Distance\"]");
								break;
							}
						}
						// A missing node or a failed job shows "---"; the unit text is only
						// replaced when a node is found.
						if (primaryValNode != null)
						{
							this.sgTextActualDist.CurrentValue = primaryValNode.GetAttribute("valueStrFm");
							this.sgTextActualDist.CurrentUnit = primaryValNode.GetAttribute("unitStr");
						}
						else
						{ 
							this.sgTextActualDist.CurrentValue = "---";
						}
					}else
					{
						this.sgTextActualDist.CurrentValue = "---";
					}
				}
			}
			// Every message gets "1", whether or not its job type was handled.
			return "1";
		}

	}

	/// <summary>
	/// Resets device parameters before the correction, keeping back and cancel blocked while it
	/// runs.
	/// </summary>
	public class OffsetCorrectionPage3 : AssistentPageBase
	{
		private System.Windows.Forms.Label label1;

		internal static int marginLeft						= 30;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public OffsetCorrectionPage3()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Code von Windows.Forms-Designer abgestützt
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.panelPicture.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.label1);
			this.panelPicture.Name = "panelPicture";
			// 
			// panelEdit
			// 
			this.panelEdit.Name = "panelEdit";
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// lblHdInfo
			// 
			this.lblHdInfo.Name = "lblHdInfo";
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(552, 168);
			this.label1.TabIndex = 1;
			this.label1.Text = "Bevor die Offsetkorrektur durchgeführt werden kann, müssen zunächst einige Geräte" +
				"parameter in ihre Grundeinstellung gebracht werden. Hierzu muß ein Parameter-Res" +
				"et durchgeführt werden.";
			// 
			// OffsetCorrectionPage3
			// 
			this.Name = "OffsetCorrectionPage3";
			this.panelPicture.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Leaving the page does not move on at once: it swaps the texts, blocks back and cancel,
		/// and raises a data change. The blocks are lifted only in CallbackMessage.
		/// </summary>
		public override bool ValidatePage()
		{
			this.labelHeader.Text = this.arg.Dictionary.Text("author1_sId_285");
			this.label1.Text = "";
			this.navigator.BlockStepBack = true;
			this.navigator.BlockStepCancel = true;

			this.onDataChanged();

			return true;
		}

		protected override bool initPage()
		{
			this.minimumSize = new Size(592,384);
			this.labelHeader.Text = this.arg.Dictionary.Text("author1_sId_287");
			this.panelHeader.Visible=true;
			label1.Text = this.arg.Dictionary.Text("author1_sId_290");
			return true;
		}

		public override bool StartAsynchronousAction()
		{
			string resStr = "";
			// Unlike page two, the specific data is the bare UserInputDistance string, not an XML
			// request.
			onAction("OffsetCorrection",((OffsetCorrection)this.navigator).UserInputDistance,ref resStr);
			return(resStr == "1");
		}
		public override string CallbackMessage( string messageType, object messageData )
		{		
			if (messageData is CommServiceResult)
			{
				CommServiceResult res = messageData as CommServiceResult;
				// The callback releases the back and cancel blocks; on failure an error box is
				// shown and the action ends unsuccessfully.
				if (res.JobType == CommJob.JobTypes.offsetCorrection.ToString()) 
				{
					if (res.Success == 1)
					{
						this.navigator.BlockStepBack = false;
						this.navigator.BlockStepCancel = false;
						base.onAsyncActionFinished(true);

					}
					else
					{						
						arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("author1_sId_248"));						
						this.navigator.BlockStepBack = false;
						this.navigator.BlockStepCancel = false;
						base.onAsyncActionFinished(false);
					}
				}
			}
			return "1";
		}

	}

	/// <summary>
	/// Shows the live distance so the result can be checked, with text offering to go back and
	/// repeat the correction.
	/// </summary>
	public class OffsetCorrectionPage4 : AssistentPageBase
	{
		private System.Windows.Forms.Label label1;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel1;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxDist;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel2;

		internal static int marginLeft						= 30;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public OffsetCorrectionPage4()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Code von Windows.Forms-Designer abgestützt
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.sgTextBoxDist = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgLabel1 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgLabel2 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.label1);
			this.panelPicture.Name = "panelPicture";
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgLabel1);
			this.panelEdit.Controls.Add(this.sgTextBoxDist);
			this.panelEdit.Controls.Add(this.sgLabel2);
			this.panelEdit.Name = "panelEdit";
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// lblHdInfo
			// 
			this.lblHdInfo.Name = "lblHdInfo";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(552, 168);
			this.label1.TabIndex = 0;
			this.label1.Text = "Die Offsetkorrektur wurde durchgeführt. Zur Überprüfung stellen Sie nun eine um m" +
				"indestens 1m größere Distanz ein und überprüfen Sie den Meßwert anhand der Angab" +
				"en in der BA.";
			// 
			// sgTextBoxDist
			// 
			this.sgTextBoxDist.CurrentUnit = "";
			this.sgTextBoxDist.CurrentValue = null;
			this.sgTextBoxDist.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgTextBoxDist.Format = ZALVAREN.EddDtmSuite.sgControls.Format.UseIndent;
			this.sgTextBoxDist.FormatInfo = 0;
			this.sgTextBoxDist.HelpLink = null;
			this.sgTextBoxDist.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
			this.sgTextBoxDist.Label = "Aktuelle Distanz";
			this.sgTextBoxDist.Location = new System.Drawing.Point(32, 24);
			this.sgTextBoxDist.Name = "sgTextBoxDist";
			this.sgTextBoxDist.Readonly = true;
			this.sgTextBoxDist.Size = new System.Drawing.Size(392, 24);
			this.sgTextBoxDist.State = ZALVAREN.EddDtmSuite.sgControls.State.ModuleEnabled;
			this.sgTextBoxDist.TabIndex = 0;
			this.sgTextBoxDist.ToolTip = null;
			this.sgTextBoxDist.ToolTipStatus = null;
			this.sgTextBoxDist.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgLabel1
			// 
			this.sgLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.sgLabel1.HelpLink = null;
			this.sgLabel1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
			this.sgLabel1.Label = "Bei einem korrektem Messwert klicken Sie auf \"Weiter\".";
			this.sgLabel1.Location = new System.Drawing.Point(32, 56);
			this.sgLabel1.Name = "sgLabel1";
			this.sgLabel1.Size = new System.Drawing.Size(544, 24);
			this.sgLabel1.State = ZALVAREN.EddDtmSuite.sgControls.State.ModuleEnabled;
			this.sgLabel1.TabIndex = 1;
			this.sgLabel1.ToolTip = null;
			this.sgLabel1.ToolTipStatus = null;
			// 
			// sgLabel2
			// 
			this.sgLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.sgLabel2.HelpLink = null;
			this.sgLabel2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
			this.sgLabel2.Label = "Klicken Sie auf \"Zurück\" um die Offsetkorrektur erneut durchzuführen.";
			this.sgLabel2.Location = new System.Drawing.Point(32, 80);
			this.sgLabel2.Name = "sgLabel2";
			this.sgLabel2.Size = new System.Drawing.Size(544, 24);
			this.sgLabel2.State = ZALVAREN.EddDtmSuite.sgControls.State.ModuleEnabled;
			this.sgLabel2.TabIndex = 1;
			this.sgLabel2.ToolTip = null;
			this.sgLabel2.ToolTipStatus = null;
			// 
			// OffsetCorrectionPage4
			// 
			this.Name = "OffsetCorrectionPage4";
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// No input to check, so the page always lets the wizard continue.
		/// </summary>
		public override bool ValidatePage()
		{
			return true;
		}

		protected override bool initPage()
		{
			this.minimumSize = new Size(592,384);
			this.labelHeader.Text = this.arg.Dictionary.Text("author1_sId_292");
			this.panelHeader.Visible=true;

			label1.Text = arg.Dictionary.Text("author1_sId_291");
			this.sgTextBoxDist.Label = arg.Dictionary.Text("author1_sId_293");
			this.sgLabel1.Label = arg.Dictionary.Text("author3_sId_248");
			this.sgLabel2.Label = arg.Dictionary.Text("author3_sId_247");

			// Cancel is allowed here only on platform "P3".
			if (arg.Context.Plattform == "P3")
				navigator.BlockStepCancel = false;
			else
				navigator.BlockStepCancel = true;

			return true;
		}

		/// <summary>
		/// Unlike page two, a cancel here always sends the restore request, even when
		/// CalibrationChanged is false; the method returns false in both branches.
		/// </summary>
		public override bool StartAsynchronousAction(string info)
		{
			string resStr = "";
			if (info == "cancel")
			{
				System.Xml.XmlDocument specificDataDoc = new System.Xml.XmlDocument();
				specificDataDoc.LoadXml("<OffsetCorrection/>");
				specificDataDoc.DocumentElement.SetAttribute("mode", "cancel");
				specificDataDoc.DocumentElement.SetAttribute("oldOffset", ((OffsetCorrection)this.navigator).OldOffset);
				specificDataDoc.DocumentElement.SetAttribute("newOffset", ((OffsetCorrection)this.navigator).UserInputDistance);
				specificDataDoc.DocumentElement.SetAttribute("userOffset", ((OffsetCorrection)this.navigator).UserOffset);
				this.onAction("OffsetCorrection", specificDataDoc.InnerXml,ref resStr);
				return false;
			}
			else
			{
				return false;
			}
		}

		public override string CallbackMessage( string messageType, object messageData )
		{		
			if (messageData is CommServiceResult)
			{
				CommServiceResult res = messageData as CommServiceResult;
				// Reads only the "Distance" node, whatever the bus type, unlike page two's choice
				// by bus.
				if (res.JobType == CommJob.JobTypes.dynamicValues.ToString()) 
				{
					if (res.Success == 1)
					{
						System.Xml.XmlElement dynVal = (res.SpecificData as CsrDynValues).GetDynValues();
						System.Xml.XmlElement primaryValNode = (System.Xml.XmlElement) dynVal.SelectSingleNode("DynVal[@name=\"Distance\"]");
						if (primaryValNode != null)
						{
							this.sgTextBoxDist.CurrentValue = primaryValNode.GetAttribute("valueStrFm");
							this.sgTextBoxDist.CurrentUnit = primaryValNode.GetAttribute("unitStr");
						}
						else
						{
							// A missing node shows "---" and keeps the previous unit text.
							this.sgTextBoxDist.CurrentValue = "---";
						}
					}else
					{
						this.sgTextBoxDist.CurrentValue = "---";
					}
				}
			}
			return "1";
		}
	}

	/// <summary>
	/// Final page: reports completion, then uploads and reads device details.
	/// </summary>
	public class OffsetCorrectionPage5 : AssistentPageBase
	{
		private System.Windows.Forms.Label label1;

		internal static int marginLeft						= 30;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public OffsetCorrectionPage5()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Code von Windows.Forms-Designer abgestützt
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.panelPicture.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.label1);
			this.panelPicture.Name = "panelPicture";
			// 
			// panelEdit
			// 
			this.panelEdit.Name = "panelEdit";
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// lblHdInfo
			// 
			this.lblHdInfo.Name = "lblHdInfo";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(544, 88);
			this.label1.TabIndex = 0;
			this.label1.Text = "Die Offsetkorrektur wurde erfolgreich durchgeführt.";
			// 
			// OffsetCorrectionPage5
			// 
			this.Name = "OffsetCorrectionPage5";
			this.panelPicture.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public override bool ValidatePage()
		{
			return true;
		}

		protected override bool initPage()
		{
			this.minimumSize = new Size(592,384);
			this.labelHeader.Text = this.arg.Dictionary.Text("2086");
			this.panelHeader.Visible=true;

			label1.Text = arg.Dictionary.Text("author1_sId_295");

		
			return true;
		}

		/// <summary>
		/// Returns true only when the upload request reports "1".
		/// </summary>
		public override bool StartAsynchronousAction()
		{
			string resStr = "";
			// The upload runs with empty specific data; the device details read after it end the
			// action.
			this.onAction("Upload","",ref resStr);
			return(resStr == "1");
		}

		/// <summary>
		/// The same unconditional restore request as page four is sent on cancel.
		/// </summary>
		public override bool StartAsynchronousAction(string info)
		{
			string resStr = "";
			if (info == "cancel")
			{
				System.Xml.XmlDocument specificDataDoc = new System.Xml.XmlDocument();
				specificDataDoc.LoadXml("<OffsetCorrection/>");
				specificDataDoc.DocumentElement.SetAttribute("mode", "cancel");
				specificDataDoc.DocumentElement.SetAttribute("oldOffset", ((OffsetCorrection)this.navigator).OldOffset);
				specificDataDoc.DocumentElement.SetAttribute("newOffset", ((OffsetCorrection)this.navigator).UserInputDistance);
				specificDataDoc.DocumentElement.SetAttribute("userOffset", ((OffsetCorrection)this.navigator).UserOffset);
				this.onAction("OffsetCorrection", specificDataDoc.InnerXml,ref resStr);
				return false;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Chains the jobs: the upload callback starts DeviceDetails, and a getDeviceStatus or
		/// deviceDetails callback finishes the action.
		/// </summary>
		public override string CallbackMessage( string messageType, object messageData )
		{		
			if (messageData is CommServiceResult)
			{
				CommServiceResult res = messageData as CommServiceResult;
				// The upload is followed by the device details (the diagnosis); either diagnosis job
				// ends the action, and it counts as success whether or not it succeeded.
				string resStr = "";
				// The result of the DeviceDetails request is not checked, and callbacks of other
				// job types are ignored.
				if (res.JobType == CommJob.JobTypes.uploadGui.ToString())
					this.onAction("DeviceDetails", "", ref resStr);
				else if (res.JobType == CommJob.JobTypes.getDeviceStatus.ToString() || 
					res.JobType == CommJob.JobTypes.deviceDetails.ToString()) 
				{
					base.onAsyncActionFinished(true);
				}
			}
			// Every message gets "1", including ignored job types.
			return "1";
		}


	}
}
