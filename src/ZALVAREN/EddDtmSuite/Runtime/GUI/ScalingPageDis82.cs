/*
 * Wizard page for setting a display's scaling: the unit group, the unit, the number format, the
 * values matching 20 mA and 4 mA, and a name for a user-defined unit. initPage binds each control
 * to a named instance variable and loads the current values. Each change handler passes the edit
 * to its control and sets downloadRequired. When the page is left, StartAsynchronousAction sends
 * the serialized variables as a non-synchronized download if something changed and communication
 * is possible. CallbackMessage receives communication results, refreshes the controls and reports
 * the end of the asynchronous action to the base class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Skalierung
	/// </summary>
	public class ScalingPageDis82 : AssistentPageBase
	{
		#region Controls

		private sgLabel sgLabelHeader;
		internal static int marginLeft = 30;
		/// <summary>
		/// Set to true by every value-change handler and read only by StartAsynchronousAction to
		/// decide whether a download is sent.
		/// </summary>
		private bool downloadRequired;
		private DisFunctions func;
		private PictureGenerator pictGen;
		private sgDropdownListAssistent sgDropdownListScalingUnit;
		private sgNote sgNoteScaling;
		private sgDropdownListAssistent sgDropdownListUnitGroup;
		private sgDropdownListAssistent sgDropdownListScalingFormat;
		private sgTextBoxAssistent sgTextBoxScalingMax;
		private sgTextBoxAssistent sgTextBoxScalingMin;
		private System.Windows.Forms.PictureBox pictureBoxScale;
		private sgTextBoxAssistent sgTextBoxUserDefinedUnit;
		protected System.Windows.Forms.HelpProvider hp;
		
		#endregion

		public ScalingPageDis82() : base()
		{
			InitializeComponent();
            this.minimumSize = new Size(720, 300);
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ScalingPageDis82));
			this.sgDropdownListUnitGroup = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgDropdownListScalingUnit = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.pictureBoxScale = new System.Windows.Forms.PictureBox();
			this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgNoteScaling = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.sgDropdownListScalingFormat = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgTextBoxScalingMax = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgTextBoxScalingMin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgTextBoxUserDefinedUnit = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.panelPicture.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.sgTextBoxUserDefinedUnit);
			this.panelPicture.Controls.Add(this.sgTextBoxScalingMin);
			this.panelPicture.Controls.Add(this.sgTextBoxScalingMax);
			this.panelPicture.Controls.Add(this.sgDropdownListScalingFormat);
			this.panelPicture.Controls.Add(this.sgNoteScaling);
			this.panelPicture.Controls.Add(this.sgLabelHeader);
			this.panelPicture.Controls.Add(this.pictureBoxScale);
			this.panelPicture.Controls.Add(this.sgDropdownListScalingUnit);
			this.panelPicture.Controls.Add(this.sgDropdownListUnitGroup);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(872, 576);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListUnitGroup, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListScalingUnit, 0);
			this.panelPicture.Controls.SetChildIndex(this.pictureBoxScale, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgNoteScaling, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListScalingFormat, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgTextBoxScalingMax, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgTextBoxScalingMin, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgTextBoxUserDefinedUnit, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Location = new System.Drawing.Point(0, 608);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(872, 16);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(872, 32);
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// lblHdInfo
			// 
			this.lblHdInfo.Name = "lblHdInfo";
			// 
			// vvoProgressBar1
			// 
			this.vvoProgressBar1.Name = "vvoProgressBar1";
			this.vvoProgressBar1.Size = new System.Drawing.Size(872, 36);
			// 
			// sgDropdownListUnitGroup
			// 
			this.sgDropdownListUnitGroup.CurrentValue = null;
			this.sgDropdownListUnitGroup.CurrentValueId = -1;
			this.sgDropdownListUnitGroup.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size_192x24;
			this.sgDropdownListUnitGroup.HelpLink = null;
			this.sgDropdownListUnitGroup.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_15px;
			this.sgDropdownListUnitGroup.Label = "Skalierungsgröße";
			this.sgDropdownListUnitGroup.Location = new System.Drawing.Point(8, 168);
			this.sgDropdownListUnitGroup.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListUnitGroup.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListUnitGroup.Name = "sgDropdownListUnitGroup";
			this.sgDropdownListUnitGroup.Size = new System.Drawing.Size(616, 24);
			this.sgDropdownListUnitGroup.Sorted = false;
			this.sgDropdownListUnitGroup.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListUnitGroup.TabIndex = 3;
			this.sgDropdownListUnitGroup.ToolTip = null;
			this.sgDropdownListUnitGroup.ToolTipStatus = null;
			this.sgDropdownListUnitGroup.ValueChanged += new System.EventHandler(this.sgDropdownListUnitGroup_ValueChanged);
			// 
			// sgDropdownListScalingUnit
			// 
			this.sgDropdownListScalingUnit.CurrentValue = null;
			this.sgDropdownListScalingUnit.CurrentValueId = -1;
			this.sgDropdownListScalingUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size_192x24;
			this.sgDropdownListScalingUnit.HelpLink = null;
			this.sgDropdownListScalingUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_15px;
			this.sgDropdownListScalingUnit.Label = "Skalierungseinheit";
			this.sgDropdownListScalingUnit.Location = new System.Drawing.Point(8, 200);
			this.sgDropdownListScalingUnit.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListScalingUnit.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListScalingUnit.Name = "sgDropdownListScalingUnit";
			this.sgDropdownListScalingUnit.Size = new System.Drawing.Size(616, 24);
			this.sgDropdownListScalingUnit.Sorted = false;
			this.sgDropdownListScalingUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListScalingUnit.TabIndex = 15;
			this.sgDropdownListScalingUnit.ToolTip = null;
			this.sgDropdownListScalingUnit.ToolTipStatus = null;
			this.sgDropdownListScalingUnit.ValueChanged += new System.EventHandler(this.sgDropdownListScalingUnit_ValueChanged);
			// 
			// pictureBoxScale
			// 
			this.pictureBoxScale.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxScale.Image")));
			this.pictureBoxScale.Location = new System.Drawing.Point(624, 112);
			this.pictureBoxScale.Name = "pictureBoxScale";
			this.pictureBoxScale.Size = new System.Drawing.Size(248, 192);
			this.pictureBoxScale.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxScale.TabIndex = 16;
			this.pictureBoxScale.TabStop = false;
			// 
			// sgLabelHeader
			// 
			this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.sgLabelHeader.HelpLink = null;
			this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_0px;
			this.sgLabelHeader.Label = "Skalierung";
			this.sgLabelHeader.Location = new System.Drawing.Point(8, 56);
			this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
			this.sgLabelHeader.Name = "sgLabelHeader";
			this.sgLabelHeader.Size = new System.Drawing.Size(552, 24);
			this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgLabelHeader.TabIndex = 29;
			this.sgLabelHeader.ToolTip = null;
			this.sgLabelHeader.ToolTipStatus = null;
			// 
			// sgNoteScaling
			// 
			this.sgNoteScaling.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			this.sgNoteScaling.HelpLink = null;
			this.sgNoteScaling.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_15px;
			this.sgNoteScaling.Label = "Eine Skalierung ist dann erforderlich, ...";
			this.sgNoteScaling.Location = new System.Drawing.Point(8, 96);
			this.sgNoteScaling.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgNoteScaling.MeasValueStatusSymbolInfo = "";
			this.sgNoteScaling.Name = "sgNoteScaling";
			this.sgNoteScaling.Size = new System.Drawing.Size(616, 56);
			this.sgNoteScaling.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgNoteScaling.TabIndex = 40;
			this.sgNoteScaling.ToolTip = null;
			this.sgNoteScaling.ToolTipStatus = null;
			// 
			// sgDropdownListScalingFormat
			// 
			this.sgDropdownListScalingFormat.CurrentValue = null;
			this.sgDropdownListScalingFormat.CurrentValueId = -1;
			this.sgDropdownListScalingFormat.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size_192x24;
			this.sgDropdownListScalingFormat.HelpLink = null;
			this.sgDropdownListScalingFormat.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_15px;
			this.sgDropdownListScalingFormat.Label = "Skalierungsformat";
			this.sgDropdownListScalingFormat.Location = new System.Drawing.Point(8, 264);
			this.sgDropdownListScalingFormat.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListScalingFormat.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListScalingFormat.Name = "sgDropdownListScalingFormat";
			this.sgDropdownListScalingFormat.Size = new System.Drawing.Size(616, 24);
			this.sgDropdownListScalingFormat.Sorted = false;
			this.sgDropdownListScalingFormat.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListScalingFormat.TabIndex = 41;
			this.sgDropdownListScalingFormat.ToolTip = null;
			this.sgDropdownListScalingFormat.ToolTipStatus = null;
			this.sgDropdownListScalingFormat.ValueChanged += new System.EventHandler(this.sgDropdownListScalingFormat_ValueChanged);
			// 
			// sgTextBoxScalingMax
			// 
			this.sgTextBoxScalingMax.CurrentUnit = "";
			this.sgTextBoxScalingMax.CurrentValue = null;
			this.sgTextBoxScalingMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size_128x24;
			this.sgTextBoxScalingMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.NONE;
			this.sgTextBoxScalingMax.FormatInfo = 0;
			this.sgTextBoxScalingMax.HelpLink = null;
			this.sgTextBoxScalingMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_15px;
			this.sgTextBoxScalingMax.Label = "20 mA entspricht";
			this.sgTextBoxScalingMax.Location = new System.Drawing.Point(8, 296);
			this.sgTextBoxScalingMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgTextBoxScalingMax.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxScalingMax.Name = "sgTextBoxScalingMax";
			this.sgTextBoxScalingMax.Readonly = false;
			this.sgTextBoxScalingMax.Size = new System.Drawing.Size(616, 24);
			this.sgTextBoxScalingMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxScalingMax.TabIndex = 42;
			this.sgTextBoxScalingMax.ToolTip = null;
			this.sgTextBoxScalingMax.ToolTipStatus = null;
			this.sgTextBoxScalingMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxScalingMax.ValueChanged += new System.EventHandler(this.sgTextBoxScalingMax_ValueChanged);
			// 
			// sgTextBoxScalingMin
			// 
			this.sgTextBoxScalingMin.CurrentUnit = "";
			this.sgTextBoxScalingMin.CurrentValue = null;
			this.sgTextBoxScalingMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size_128x24;
			this.sgTextBoxScalingMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.NONE;
			this.sgTextBoxScalingMin.FormatInfo = 0;
			this.sgTextBoxScalingMin.HelpLink = null;
			this.sgTextBoxScalingMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_15px;
			this.sgTextBoxScalingMin.Label = "4 mA entspricht";
			this.sgTextBoxScalingMin.Location = new System.Drawing.Point(8, 328);
			this.sgTextBoxScalingMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgTextBoxScalingMin.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxScalingMin.Name = "sgTextBoxScalingMin";
			this.sgTextBoxScalingMin.Readonly = false;
			this.sgTextBoxScalingMin.Size = new System.Drawing.Size(616, 24);
			this.sgTextBoxScalingMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxScalingMin.TabIndex = 43;
			this.sgTextBoxScalingMin.ToolTip = null;
			this.sgTextBoxScalingMin.ToolTipStatus = null;
			this.sgTextBoxScalingMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxScalingMin.ValueChanged += new System.EventHandler(this.sgTextBoxScalingMin_ValueChanged);
			// 
			// sgTextBoxUserDefinedUnit
			// 
			this.sgTextBoxUserDefinedUnit.CurrentUnit = "";
			this.sgTextBoxUserDefinedUnit.CurrentValue = null;
			this.sgTextBoxUserDefinedUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size_192x24;
			this.sgTextBoxUserDefinedUnit.Format = ZALVAREN.EddDtmSuite.sgControls.Format.NONE;
			this.sgTextBoxUserDefinedUnit.FormatInfo = 0;
			this.sgTextBoxUserDefinedUnit.HelpLink = null;
			this.sgTextBoxUserDefinedUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_15px;
			this.sgTextBoxUserDefinedUnit.Label = "Bezeichnung der Einheit";
			this.sgTextBoxUserDefinedUnit.Location = new System.Drawing.Point(8, 232);
			this.sgTextBoxUserDefinedUnit.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgTextBoxUserDefinedUnit.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxUserDefinedUnit.Name = "sgTextBoxUserDefinedUnit";
			this.sgTextBoxUserDefinedUnit.Readonly = false;
			this.sgTextBoxUserDefinedUnit.Size = new System.Drawing.Size(616, 24);
			this.sgTextBoxUserDefinedUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxUserDefinedUnit.TabIndex = 44;
			this.sgTextBoxUserDefinedUnit.ToolTip = null;
			this.sgTextBoxUserDefinedUnit.ToolTipStatus = null;
			this.sgTextBoxUserDefinedUnit.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxUserDefinedUnit.ValueChanged += new System.EventHandler(this.sgTextBoxUserDefinedUnit_ValueChanged);
			// 
			// ScalingPageDis82
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Name = "ScalingPageDis82";
			this.Size = new System.Drawing.Size(872, 624);
			this.Resize += new System.EventHandler(this.ApplicationPage_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Ueberprueft die Eingabe der Seite
		/// </summary>
		/// <returns>true falls die Eingabe ok ist und die naechste Seite gewaehlt
		/// werden kann, false falls die Eingabe nicht korrekt ist.</returns>
		public override bool ValidatePage() 
		{
			// Forward stepping is unblocked before the check, so it is cleared whether or not
			// validation passes.
			this.navigator.BlockStepForward = false;

			// The user-defined unit fails only when its variable is invalidModified and the text
			// box is visible. A hidden box never blocks the page, even with an invalid status.
			bool userDefinedUnitValid = !
				(arg.Variables.GetVariable("UserDefinedUnit").Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified 
				&& this.sgTextBoxUserDefinedUnit.Visible == true);
			// The message combines a dictionary text with the control's label in parentheses, so
			// the user sees which field failed.
			if (! userDefinedUnitValid)
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("8057") + " (" + this.sgTextBoxUserDefinedUnit.Label + ")");

			return (userDefinedUnitValid);
		}
		
		/// <summary>
		/// Initialisiert die Seite.
		/// Gibt false zurueck wenn die Seite nicht geladen werden soll.
		/// </summary>
		/// <returns>false wenn nicht geladen werden soll</returns>
		protected override bool initPage()
		{
			this.labelHeader.Text = "Quick Setup VEGADIS 82 (Skalierung)"; 
			this.panelHeader.Visible = true;
			this.panelHeader.BackColor = System.Drawing.SystemColors.Control ;
			this.panelEdit.Visible = false;
			this.panelPicture.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelPicture.BackColor = Color.White;
			this.panelEdit.Height = 0;
			this.func = new DtmLibrary.DisFunctions();
			this.sgLabelHeader.Label = arg.Dictionary.Text("3904");
			this.sgNoteScaling.Label = arg.Dictionary.Text("authorA_sId_131107_152517");
			this.sgDropdownListUnitGroup.Label = arg.Dictionary.Text("authorB_sId_258"); //Skalierungsgroesse
			this.sgDropdownListScalingUnit.Label = arg.Dictionary.Text("authorB_sId_259"); //Skalierungseinheit
			this.sgDropdownListScalingFormat.Label = arg.Dictionary.Text("authorB_sId_260"); //Skalierungsformat
			this.sgTextBoxScalingMax.Label = arg.Dictionary.Text("AuthorB_sId_131001_105157"); //20mA entspricht
			this.sgTextBoxScalingMin.Label = arg.Dictionary.Text("AuthorB_sId_131001_105331"); //4mA entspricht
			this.sgTextBoxUserDefinedUnit.Label = arg.Dictionary.Text("authorA_sId_130628_090739"); //Bezeichnung der Einheit bei userdefined

			// Each Initialize call receives a variable name and arg. The later UpdateValue and
			// OnValueChanged calls on the same control work through this binding, so Initialize
			// must run first.
			this.sgDropdownListUnitGroup.Initialize("ScalingPreselection", arg);
			this.sgDropdownListScalingUnit.Initialize("ScalingUnitSel", arg);
			this.sgDropdownListScalingFormat.Initialize("ScalingFormatSel", arg);
			this.sgTextBoxScalingMax.Initialize("ScalingMax", arg);
			this.sgTextBoxScalingMin.Initialize("ScalingMin", arg);
			this.sgTextBoxUserDefinedUnit.Initialize("UserDefinedUnit", arg);
			

			// These casts throw InvalidCastException if the page runs under a navigator that is
			// not a SetupAssiNavigatorDis82.
			base.InitProgressInfo(
				((SetupAssiNavigatorDis82)this.navigator).MaxStep, 
                ((SetupAssiNavigatorDis82)this.navigator).CurrentStep, 
				((SetupAssiNavigatorDis82)this.navigator).CurrentPageInfo);
			base.showProgressStep();
			// The controls are filled from the variables before showInfo replaces the designer
			// image with the generated picture.
			UpdateControls();
			showInfo();
			return true;
		}


		public override string CallbackMessage(string messageType, object messageData)
		{
			// Only CommServiceResult data is handled. Any other message is ignored and still
			// answered with "1".
			if (messageData is CommServiceResult)
			{
				CommServiceResult result = messageData as CommServiceResult;

                // Job types are compared by their enum names as strings.
                if ((result.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString()) || (result.JobType == CommJob.JobTypes.downloadGui.ToString()))
				{
					if (result.Success == 1) 
					{
						UpdateControls();
					}
					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("authorB_sId_248")); //Fehler beim Lesen/Schreiben, Verbindung prüfen, Fehler
					}
				}

                // A downloadGui result passes both checks. The controls are refreshed or an error
                // is shown first, and then the asynchronous action is ended with the matching
                // success flag.
                if (result.JobType == CommJob.JobTypes.downloadGui.ToString())
                {
                    if (result.Success == 1)
                    {
                        // A download reports the asynchronous page action as finished; on failure
                        // the user sees a message first and the action ends as unsuccessful.
                        onAsyncActionFinished(true);
                    }
                    else
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("authorB_sId_248"));
                        onAsyncActionFinished(false);
                    }
                }
			}
			return "1";

		}

		/// <summary>
		/// Funktion wird aufgerufen wenn Seite mit NextButton verlassen wird
		/// bzw. wenn AssistantWindow mit Ok verlassen wird.
		/// Gibt false zurueck, wenn die Aktion noch laeuft (dann muss
		/// system.asynchronousPageActionFinished aufgerufen werden)
		/// </summary>
		public override bool StartAsynchronousAction()
		{
			// strResult stays empty when no download is sent, and the method then returns false.
			// Only a result of "1" from onAction returns true.
			string strResult = "";

			if (downloadRequired && arg.Context.CommunicationPossible)
			{
				// Stepping back is blocked while a download is started from this page.
				this.navigator.BlockStepBack = true;
				onDataChanged();

				DownloadRequestInfo dlInfo = new DownloadRequestInfo();
				// The whole variable set is serialized, not only this page's variables, and
				// DownloadAll is false.
				dlInfo.InstanceDataXml = arg.Variables.Serialize();
				dlInfo.DownloadAll = false;
				dlInfo.SynchronizedMode = false;
				onAction("Download", dlInfo.Serialize(), ref strResult);
			}
			return (strResult == "1");
		}

		/// <summary>
		/// Reloads all six controls from their variables. The dropdown handlers and the user-unit
		/// handler call it after an edit, while the min and max handlers do not.
		/// </summary>
		private void UpdateControls()
		{
			sgDropdownListUnitGroup.UpdateValue();
			sgDropdownListScalingUnit.UpdateValue();
			sgDropdownListScalingFormat.UpdateValue();
			sgTextBoxScalingMax.UpdateValue();
			sgTextBoxScalingMin.UpdateValue();
			sgTextBoxUserDefinedUnit.UpdateValue();
		}

		private void showInfo()
		{
			// The picture is built from files under the DTM path's Bitmaps folder, with a fixed
			// page picture name.
			pictGen = PictureGenerator.GetPictureGenerator("");
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
			pictGen.PictureName = "Pages\\PgXX_SKLNG-mA.png";
			this.pictureBoxScale.Image = pictGen.GetPicture("");
		}

		private void ApplicationPage_Resize(object sender, EventArgs e)
		{
			// Redraws the progress step whenever the page size changes.
			base.showProgressStep();
		}

		private void doHelp(object sender, string topic)
		{
			Help.ShowHelp(this, this.hp.HelpNamespace, this.hp.GetHelpNavigator(this), topic);
		}

		/// <summary>
		/// Each dropdown handler follows the same order: commit the edit, mark a download as
		/// needed, then refresh every control.
		/// </summary>
		private void sgDropdownListUnitGroup_ValueChanged(object sender, System.EventArgs e)
		{
			sgDropdownListUnitGroup.OnValueChanged();
			downloadRequired = true;
			UpdateControls();
		}

		private void sgDropdownListScalingUnit_ValueChanged(object sender, System.EventArgs e)
		{
			sgDropdownListScalingUnit.OnValueChanged();
			downloadRequired = true;
			UpdateControls();
		}
		

		private void sgDropdownListScalingFormat_ValueChanged(object sender, System.EventArgs e)
		{
			sgDropdownListScalingFormat.OnValueChanged();
			downloadRequired = true;
			UpdateControls();
		}   

		/// <summary>
		/// The max and min handlers only commit the edit and mark a download as needed, without
		/// refreshing the other controls.
		/// </summary>
		private void sgTextBoxScalingMax_ValueChanged(object sender, System.EventArgs e)
		{
			sgTextBoxScalingMax.OnValueChanged();
			downloadRequired = true;
		}   
        
		private void sgTextBoxScalingMin_ValueChanged(object sender, System.EventArgs e)
		{
			sgTextBoxScalingMin.OnValueChanged();
			downloadRequired = true;
		}   		
		private void sgTextBoxUserDefinedUnit_ValueChanged(object sender, System.EventArgs e)
		{
			sgTextBoxUserDefinedUnit.OnValueChanged();
			downloadRequired = true;
			UpdateControls();
		}   
	}
}
