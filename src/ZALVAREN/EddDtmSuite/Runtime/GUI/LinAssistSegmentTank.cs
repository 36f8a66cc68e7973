/*
 * A wizard page where the user builds a tank from up to nine stacked segments, each a box,
 * cylinder, cone or pyramid. initPage loads the segment tank from the page variables and fills a
 * segEditTab table with its segments. Toolbar buttons and the insert drop-down menu all go through
 * EditAction, which changes the tank's Items list and the table at the same index so the two stay
 * aligned. After an edit, if the tank validates, it is serialized into the "LinAssist_Segments"
 * variable and the picture is redrawn. ValidatePage returns false and shows the collected error
 * texts when validation fails.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Tank;

using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Segmentierter Tank
	/// </summary>
	public class LinAssistSegmentTank : AssistentPageBase
	{
		private System.ComponentModel.IContainer components;
		private segEditTab table;
		private System.Windows.Forms.Label label2;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteInfo;
		private System.Windows.Forms.PictureBox pictureBoxApp;
		private System.Windows.Forms.ToolBar tools;
		private System.Windows.Forms.ContextMenu contextMenuInsert;
		private System.Windows.Forms.MenuItem menuInsCyl;
		private System.Windows.Forms.MenuItem menuInsBox;
		private System.Windows.Forms.MenuItem menuInsCone;
		private System.Windows.Forms.MenuItem menuInsPyr;

		private System.Windows.Forms.ToolBarButton toolInsertSeg;
		private System.Windows.Forms.ToolBarButton toolDeleteSeg;
		private System.Windows.Forms.ToolBarButton toolUpSeg;
		private System.Windows.Forms.ToolBarButton toolDownSeg;
		/// <summary>
		/// Segment model loaded in initPage; table row i shows tank.Items[i], and EditAction
		/// depends on that index match.
		/// </summary>
		private TankDefinitionSegment tank;
		/// <summary>
		/// Index of the last selected row, used as the two-digit prefix of the picture key.
		/// </summary>
		private int selectedItemNo = 0;

		private System.Windows.Forms.ImageList imageList2;

		/// <summary>
		/// Shape name plus an optional "_up" or "_dn" suffix; stays empty until a row with an item
		/// is selected, giving keys such as "00_".
		/// </summary>
		private string selectedItemType="";

		public LinAssistSegmentTank()
		{
			InitializeComponent();
			selectedItemType="";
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

		#region Comonent Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LinAssistSegmentTank));
			this.tools = new System.Windows.Forms.ToolBar();
			this.toolInsertSeg = new System.Windows.Forms.ToolBarButton();
			this.contextMenuInsert = new System.Windows.Forms.ContextMenu();
			this.menuInsCyl = new System.Windows.Forms.MenuItem();
			this.menuInsBox = new System.Windows.Forms.MenuItem();
			this.menuInsCone = new System.Windows.Forms.MenuItem();
			this.menuInsPyr = new System.Windows.Forms.MenuItem();
			this.toolDeleteSeg = new System.Windows.Forms.ToolBarButton();
			this.toolUpSeg = new System.Windows.Forms.ToolBarButton();
			this.toolDownSeg = new System.Windows.Forms.ToolBarButton();
			this.imageList2 = new System.Windows.Forms.ImageList(this.components);
			this.pictureBoxApp = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.sgNoteInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureBoxApp);
			this.panelPicture.Controls.Add(this.tools);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Controls.SetChildIndex(this.tools, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.pictureBoxApp, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgNoteInfo);
			this.panelEdit.Controls.Add(this.label2);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 168);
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
			// vvoProgressBar1
			// 
			this.vvoProgressBar1.Location = new System.Drawing.Point(0, 28);
			this.vvoProgressBar1.Name = "vvoProgressBar1";
			// 
			// tools
			// 
			this.tools.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					 this.toolInsertSeg,
																					 this.toolDeleteSeg,
																					 this.toolUpSeg,
																					 this.toolDownSeg});
			this.tools.ButtonSize = new System.Drawing.Size(20, 20);
			this.tools.DropDownArrows = true;
			this.tools.ImageList = this.imageList2;
			this.tools.Location = new System.Drawing.Point(0, 0);
			this.tools.Name = "tools";
			this.tools.ShowToolTips = true;
			this.tools.Size = new System.Drawing.Size(592, 28);
			this.tools.TabIndex = 0;
			this.tools.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tools_ButtonClick);
			// 
			// toolInsertSeg
			// 
			this.toolInsertSeg.DropDownMenu = this.contextMenuInsert;
			this.toolInsertSeg.ImageIndex = 0;
			this.toolInsertSeg.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.toolInsertSeg.Tag = "segInsert";
			this.toolInsertSeg.ToolTipText = "Segment hinzufügen";
			// 
			// contextMenuInsert
			// 
			this.contextMenuInsert.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.menuInsCyl,
																							   this.menuInsBox,
																							   this.menuInsCone,
																							   this.menuInsPyr});
			// 
			// menuInsCyl
			// 
			this.menuInsCyl.Index = 0;
			this.menuInsCyl.Text = "Zylinder";
			this.menuInsCyl.Click += new System.EventHandler(this.menuInsCyl_Click);
			// 
			// menuInsBox
			// 
			this.menuInsBox.Index = 1;
			this.menuInsBox.Text = "Quader";
			this.menuInsBox.Click += new System.EventHandler(this.menuInsBox_Click);
			// 
			// menuInsCone
			// 
			this.menuInsCone.Index = 2;
			this.menuInsCone.Text = "Kegel";
			this.menuInsCone.Click += new System.EventHandler(this.menuInsCone_Click);
			// 
			// menuInsPyr
			// 
			this.menuInsPyr.Index = 3;
			this.menuInsPyr.Text = "Pyramide";
			this.menuInsPyr.Click += new System.EventHandler(this.menuInsPyr_Click);
			// 
			// toolDeleteSeg
			// 
			this.toolDeleteSeg.ImageIndex = 1;
			this.toolDeleteSeg.Tag = "segDelete";
			this.toolDeleteSeg.ToolTipText = "Segment Löschen";
			// 
			// toolUpSeg
			// 
			this.toolUpSeg.ImageIndex = 3;
			this.toolUpSeg.Tag = "segUp";
			this.toolUpSeg.ToolTipText = "Segment nach oben verschieben";
			// 
			// toolDownSeg
			// 
			this.toolDownSeg.ImageIndex = 2;
			this.toolDownSeg.Tag = "segDown";
			this.toolDownSeg.ToolTipText = "Segment nach unten verschieben";
			// 
			// imageList2
			// 
			this.imageList2.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
			this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// pictureBoxApp
			// 
			this.pictureBoxApp.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pictureBoxApp.Location = new System.Drawing.Point(0, 16);
			this.pictureBoxApp.Name = "pictureBoxApp";
			this.pictureBoxApp.Size = new System.Drawing.Size(592, 184);
			this.pictureBoxApp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxApp.TabIndex = 16;
			this.pictureBoxApp.TabStop = false;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(8, 10);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Segmente";
			// 
			// sgNoteInfo
			// 
			this.sgNoteInfo.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.sgNoteInfo.BlockNo = null;
			this.sgNoteInfo.ErrorTypes = ((ZALVAREN.EddDtmSuite.sgControls.ErrorType)(0));
			this.sgNoteInfo.HelpLink = null;
			this.sgNoteInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgNoteInfo.Label = null;
			this.sgNoteInfo.Location = new System.Drawing.Point(44, 128);
			this.sgNoteInfo.MeasValueStatus = ((ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol)(0));
			this.sgNoteInfo.MeasValueStatusSymbolInfo = "";
			this.sgNoteInfo.Name = "sgNoteInfo";
			this.sgNoteInfo.Size = new System.Drawing.Size(504, 64);
			this.sgNoteInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.UnKnown;
			this.sgNoteInfo.TabIndex = 3;
			this.sgNoteInfo.ToolTip = null;
			this.sgNoteInfo.ToolTipStatus = null;
			// 
			// LinAssistSegmentTank
			// 
			this.Name = "LinAssistSegmentTank";
			this.Size = new System.Drawing.Size(592, 400);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Localizes texts, creates the table in code rather than in the designer, hooks its
		/// events, then adds one row per segment in tank order and draws the picture for row 0.
		/// </summary>
		protected override bool initPage()
		{
			minimumSize= new Size(730, 510);
			sgNoteInfo.Label   = this.arg.Dictionary.Text("KellerT_sId_171213_152839");
			this.toolInsertSeg.ToolTipText = this.arg.Dictionary.Text("martin_sId_86");
			this.toolDeleteSeg.ToolTipText = this.arg.Dictionary.Text("martin_sId_87");
			this.toolUpSeg.ToolTipText     = this.arg.Dictionary.Text("martin_sId_88");
			this.toolDownSeg.ToolTipText   = this.arg.Dictionary.Text("martin_sId_89");
			this.panelPicture.Height = 220;
			menuInsCyl.Text = this.arg.Dictionary.Text("martin_sId_68"); 
			menuInsBox.Text = this.arg.Dictionary.Text("martin_sId_66"); 
			menuInsCone.Text = this.arg.Dictionary.Text("martin_sId_67"); 
			menuInsPyr.Text = this.arg.Dictionary.Text("martin_sId_69"); 
			table = new segEditTab(this.arg.Dictionary);
			table.Top=24;
			table.Anchor=AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			table.OnSelectionChanged+=new segEditTab.OnSelectionChangedEvent(table_OnSelectionChanged);
			table.OnChanged +=new segEditTab.OnChangedEvent(table_OnChanged);
			this.panelEdit.Controls.Add(table);        
			// The "as" cast yields null unless the variables describe a segment tank, and the
			// label line below reads tank.Unit, so this page needs that tank kind.
			tank = TankDefinitionSegment.GetTankFromVariables(this.arg.Variables, false, this.arg.Context) as TankDefinitionSegment;
			label2.Text = this.arg.Dictionary.Text("martin_sId_85")+
				" ("+this.arg.Dictionary.Text("BrandtH_sId_211217_152146", tank.Unit)+")";

			foreach (TankSegment seg in tank.Items)
			{
				table.Add(seg);
			}
			table.ResizeTab();

			SetNoteInfoPosition();
			ShowImage();
			return true;
		}
		public override bool ValidatePage() 
		{ 
			ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods funct = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;
			bool result= tank.Validate();
			if (!result)
			{
				// Messages are joined with ", " after each one, so two errors A and B give "A, B,
				// ".
				string errorMsg="";
				foreach(object error in tank.ValidationResult)
				{
					ErrorMessage msg = (ErrorMessage)error;
					errorMsg+=this.arg.Dictionary.Text(msg.MessageText) +", ";
				}
				this.arg.Context.VvoFdtExclamationBox(errorMsg);
			}
			return result; }



		/// <summary>
		/// Builds the picture key from index and type; for example row 3 holding a cone with the
		/// wider bottom gives "03_cone_up". The generator is initialized again on each call so it
		/// reads the current variables.
		/// </summary>
		private void ShowImage()
		{
			ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pgen= ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.GetPictureGenerator("PictureGeneratorLinCalcSegmented");
			pgen.Initialize(this.arg.Context.DtmPath + "\\Bitmaps\\",this.viewSettings,
				this.arg.Variables, this.arg.BlockNo, this.arg.Dictionary, this.arg.Context);	
			pictureBoxApp.Image= pgen.GetPicture(this.selectedItemNo.ToString("00")+"_"+selectedItemType);		
		}

		private void SetNoteInfoPosition()
		{
		}

		/// <summary>
		/// Writes back and redraws only when the whole tank validates, so an invalid edit leaves
		/// the stored variable at its last valid state.
		/// </summary>
		private void table_OnChanged(int index)
		{
			if(tank.Validate())
			{
				this.arg.Variables.GetVariable("LinAssist_Segments").ValueStr = GenericSerialization.SerializeObjectToString(tank);

				ShowImage();
			}
		}

		/// <summary>
		/// Stores the passed index, but reads the shape from table.SelectedIndex.
		/// </summary>
		private void table_OnSelectionChanged(int index)
		{
			selectedItemNo = index;

			// PictureBox wird mit neuem Image versorgt
			if (table.GetItem(table.SelectedIndex) != null) 
			{
				selectedItemType=table.GetItem(table.SelectedIndex).Shape.ToString();
				if (table.GetItem(table.SelectedIndex) != null)
				{
					switch (	table.GetItem(table.SelectedIndex).Shape )
					{
						case TankSegment.TankSegmentType.cone:
							TankSegmentCone itemC = (table.GetItem(table.SelectedIndex) as TankSegmentCone);
							// A bottom wider than the top gives "_up"; equal or narrower gives
							// "_dn". The pyramid case compares X widths the same way.
							if (itemC.DiameterBottom > itemC.DiameterTop)
								selectedItemType += "_up";
							else
								selectedItemType += "_dn";
							break;
						case TankSegment.TankSegmentType.pyramid:
							TankSegmentPyramid itemP = (table.GetItem(table.SelectedIndex) as TankSegmentPyramid);
							if (itemP.XWidthBottom > itemP.XWidthTop)
								selectedItemType += "_up";
							else
								selectedItemType += "_dn";
							break;
						default:
							break;
					}
				}
			}		
			ShowImage();
		}

		/// <summary>
		/// Applies one edit to both the tank and the table, then saves and redraws only if the tank
		/// validates.
		/// </summary>
		public void EditAction(TankEditSeg.EditActions action, TankSegment.TankSegmentType type)
		{
			int sel;
			TankDefinitionSegment tnk = this.tank;
			switch (action)
			{
				case TankEditSeg.EditActions.add:
					// Count above 8 means nine segments already exist, so the add is ignored.
					if (tnk.Items.Count > 8) { return; } // not more than 9 segments allowed

					// A box is the fallback if the type matches none of the cases.
					TankSegment newseg = new TankSegmentBox();
					switch (type)
					{
						case TankSegment.TankSegmentType.box :
							newseg = new TankSegmentBox(); break;
						case TankSegment.TankSegmentType.cylinder :
							newseg = new TankSegmentCylinder(); break;
						case TankSegment.TankSegmentType.cone :
							newseg = new TankSegmentCone(); break;
						case TankSegment.TankSegmentType.pyramid :
							newseg = new TankSegmentPyramid(); break;
					}
					// Inserts just below the selection; with row 2 selected the new segment goes
					// to index 3.
					sel = table.SelectedIndex+1;
					tnk.InsertSegment(newseg, sel, true);
					table.Insert(newseg, sel);
					break;
				case TankEditSeg.EditActions.delete:
					// At least one segment always remains.
					if (table.Count > 1)
					{
						sel = table.SelectedIndex;					
						tnk.Items.Remove(table.GetItem(sel));
						table.Remove(sel);						
						table.ResizeTab();
					}
					break;
				case TankEditSeg.EditActions.moveDown:
					sel = table.SelectedIndex;					
					tnk.Items.MoveDown(sel);
					table.MoveDown(sel);					
					break;
				case TankEditSeg.EditActions.moveUp:
					sel = table.SelectedIndex;
					table.MoveUp(sel);
					tnk.Items.MoveUp(sel);					
					break;
			
			}
			table.ResizeTab();
			table.SelectCurrentControl();

			if (tank.Validate())
			{
				this.arg.Variables.GetVariable("LinAssist_Segments").ValueStr = GenericSerialization.SerializeObjectToString(tank);

				ShowImage();
				// Runs the selection handler again so the picture key follows the row that is now
				// selected.
				table_OnSelectionChanged(table.SelectedIndex);
			}
			SetNoteInfoPosition();
		}

		/// <summary>
		/// Dispatches on the button Tag. "segInsert" has no case because inserts come from its
		/// drop-down menu items; the 0 type argument is ignored for non-add actions.
		/// </summary>
		private void tools_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (e == null || e.Button == null || e.Button.Tag == null) { return; }
			switch (e.Button.Tag.ToString())
			{
				case "segDelete":
					EditAction(TankEditSeg.EditActions.delete, 0);
					break;
				case "segUp":
					EditAction(TankEditSeg.EditActions.moveUp, 0);
					break;
				case "segDown":
					EditAction(TankEditSeg.EditActions.moveDown, 0);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Each insert menu item adds a segment of its own shape after the current selection.
		/// </summary>
		private void menuInsBox_Click(object sender, System.EventArgs e)
		{
			EditAction(TankEditSeg.EditActions.add, TankSegment.TankSegmentType.box);
		}
		private void menuInsCone_Click(object sender, System.EventArgs e)
		{
			EditAction(TankEditSeg.EditActions.add, TankSegment.TankSegmentType.cone);
		}
		private void menuInsCyl_Click(object sender, System.EventArgs e)
		{
			EditAction(TankEditSeg.EditActions.add, TankSegment.TankSegmentType.cylinder);
		}

		private void menuInsPyr_Click(object sender, System.EventArgs e)
		{
			EditAction(TankEditSeg.EditActions.add, TankSegment.TankSegmentType.pyramid);
		}
	}
}
