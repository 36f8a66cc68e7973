/*
 * Lets the user edit the top or bottom cap of a tank, chosen by the step name, which is either
 * "top" or anything else for bottom. AddInitialization fills the cap-type list and takes the cap
 * from the tank. Picking another type builds a new TankEnd, pre-sized from the tank's inner
 * diameter, and stores it back into the tank. setControls shows and places the text boxes for the
 * current type, and readControls parses them back into the cap. After each edit, OnChanged is
 * raised and the per-field error state is refreshed.
 */
using System;
using System.Diagnostics;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	/// <summary>
	/// Edit page for the top or bottom cap of a tank.
	/// </summary>
	public class TankEditCap : TankEditBase
	{
		/// <summary>
		/// The TankEnd being edited, which is the same object as the tank's top or bottom, so
		/// writes to it change the tank directly.
		/// </summary>
		TankEnd cap;
		sgDropdownList lstForm;
		sgTextBox txtH1;
		sgTextBox txtThk;
		sgTextBox txtL1;

		private Container components = null;

		public TankEditCap()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.lstForm = new sgDropdownList();
			this.txtH1 = new sgTextBox();
			this.txtThk = new sgTextBox();
			this.txtL1 = new sgTextBox();
			this.SuspendLayout();
			// 
			// lstForm
			// 
			this.lstForm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstForm.CurrentValue = null;
			this.lstForm.CurrentValueId = -1;
			this.lstForm.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.lstForm.HelpLink = null;
			this.lstForm.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.lstForm.Label = "Bauform";
			this.lstForm.Location = new System.Drawing.Point(6, 12);
			this.lstForm.Name = "lstForm";
			this.lstForm.Size = new System.Drawing.Size(612, 24);
			this.lstForm.Sorted = false;
			this.lstForm.State = ZALVAREN.EddDtmSuite.sgControls.State.Valid_state;
			this.lstForm.TabIndex = 0;
			this.lstForm.ToolTip = null;
			this.lstForm.ToolTipStatus = null;
			this.lstForm.ValueChanged += new System.EventHandler(this.lstForm_ValueChanged);
			// 
			// txtH1
			// 
			this.txtH1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtH1.CurrentUnit = "";
			this.txtH1.CurrentValue = null;
			this.txtH1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
			this.txtH1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
			this.txtH1.FormatInfo = 0;
			this.txtH1.HelpLink = null;
			this.txtH1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.txtH1.Label = "h1";
			this.txtH1.Location = new System.Drawing.Point(6, 102);
			this.txtH1.Name = "txtH1";
			this.txtH1.Readonly = false;
			this.txtH1.Size = new System.Drawing.Size(612, 24);
			this.txtH1.State = ZALVAREN.EddDtmSuite.sgControls.State.Valid_state;
			this.txtH1.TabIndex = 1;
			this.txtH1.ToolTip = null;
			this.txtH1.ToolTipStatus = null;
			this.txtH1.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.txtH1.ValueChanged += new System.EventHandler(this.txtH1_ValueChanged);
			// 
			// txtThk
			// 
			this.txtThk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtThk.CurrentUnit = "";
			this.txtThk.CurrentValue = null;
			this.txtThk.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
			this.txtThk.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
			this.txtThk.FormatInfo = 0;
			this.txtThk.HelpLink = null;
			this.txtThk.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.txtThk.Label = "Wanddicke";
			this.txtThk.Location = new System.Drawing.Point(6, 72);
			this.txtThk.Name = "txtThk";
			this.txtThk.Readonly = false;
			this.txtThk.Size = new System.Drawing.Size(612, 24);
			this.txtThk.State = ZALVAREN.EddDtmSuite.sgControls.State.Valid_state;
			this.txtThk.TabIndex = 2;
			this.txtThk.ToolTip = null;
			this.txtThk.ToolTipStatus = null;
			this.txtThk.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.txtThk.ValueChanged += new System.EventHandler(this.txtThk_ValueChanged);
			// 
			// txtL1
			// 
			this.txtL1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtL1.CurrentUnit = "";
			this.txtL1.CurrentValue = null;
			this.txtL1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
			this.txtL1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
			this.txtL1.FormatInfo = 0;
			this.txtL1.HelpLink = null;
			this.txtL1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.txtL1.Label = "L";
			this.txtL1.Location = new System.Drawing.Point(6, 42);
			this.txtL1.Name = "txtL1";
			this.txtL1.Readonly = false;
			this.txtL1.Size = new System.Drawing.Size(612, 24);
			this.txtL1.State = ZALVAREN.EddDtmSuite.sgControls.State.Valid_state;
			this.txtL1.TabIndex = 3;
			this.txtL1.ToolTip = null;
			this.txtL1.ToolTipStatus = null;
			this.txtL1.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.txtL1.ValueChanged += new System.EventHandler(this.txtL1_ValueChanged);
			// 
			// TankEditCap
			// 
			this.Controls.Add(this.txtL1);
			this.Controls.Add(this.txtThk);
			this.Controls.Add(this.txtH1);
			this.Controls.Add(this.lstForm);
			this.Name = "TankEditCap";
			this.ResumeLayout(false);
		}
		#region EditPage
		/// <summary>
		/// Runs from Initialize after tank, step and dictionary are set. It chooses the list
		/// entries and cap that belong to the steel or lying tank and to the top or bottom end.
		/// </summary>
		protected override void AddInitialization()
		{
			lstForm.Label=dictionary.Text("editorA_sId_80");//"Bauform";
			txtThk.Label=dictionary.Text("101250000");//"Wanddicke");
			txtH1.Label=dictionary.Text("editorA_sId_92")+"(h1)";//möglicher Bereich
			if(step.Name=="top")
			{
				label=dictionary.Text("editorA_sId_75");//"Tankkappe oben";
				highlight="top";
				if(tank is TankDefinitionSt)
				{
					listAddStCap(false);
					cap=(tank as TankDefinitionSt).top;
				}
				else
				{
					listAddLyCap();
					cap=(tank as TankDefinitionLy).top;
				}
			}
			else
			{
				label=dictionary.Text("editorA_sId_76");//"Tankkappe unten";
				highlight="bottom";
				if(tank is TankDefinitionSt)
				{
					listAddStCap(true);
					cap=(tank as TankDefinitionSt).bottom;
				}
				else
				{
					listAddLyCap();
					cap=(tank as TankDefinitionLy).bottom;
				}
			}
			// The list selection is synced to the cap's own type before setControls, because
			// setControls switches on this id.
			lstForm.CurrentValueId=(int)cap.Bodentyp;
			setControls();
			showErrorStatus();
		}
		/// <summary>
		/// list entries for vertical steel tanks
		/// </summary>
		/// <param name="bottom"></param>
		private void listAddStCap(bool bottom)
		{
			lstForm.Add(0,dictionary.Text("editorA_sId_70"));//Kloepperboden
			lstForm.Add(1,dictionary.Text("editorA_sId_71"));//Korbbogenboden:
			lstForm.Add(2,dictionary.Text("editorA_sId_72"));//DIN6608
			lstForm.Add(4,dictionary.Text("102050000"));//	Parabolischer Boden :
			lstForm.Add(5,dictionary.Text("106550000"));//Flacher Boden / Deckel
			lstForm.Add(7,dictionary.Text("editorA_sId_67"));
			if(bottom)lstForm.Add(6,dictionary.Text("editorB_sId_243"));
		}
		/// <summary>
		/// list entries for lying steel tanks
		/// </summary>
		private void listAddLyCap()
		{

			lstForm.Add(0,dictionary.Text("editorA_sId_70"));//Kloepperboden
			lstForm.Add(1,dictionary.Text("editorA_sId_71"));//Korbbogenboden:
			lstForm.Add(2,dictionary.Text("editorA_sId_72"));//DIN6608
			lstForm.Add(4,dictionary.Text("102050000"));//	Parabolischer Boden :
			lstForm.Add(5,dictionary.Text("106550000"));//Flacher Boden / Deckel
		}
		/// <summary>
		///  GetBitmap returns the picture of the tank cap, or an empty 10 x 10 bitmap if it cannot be loaded
		/// </summary>
		/// <returns></returns>
		public override Bitmap GetBitmap()
		{
			string str="";
			switch((TankEnd.CapType)lstForm.CurrentValueId)
			{
				case TankEnd.CapType.Dkloepper:
				case TankEnd.CapType.Dkorb:
				case TankEnd.CapType.D6608:
					str="kloepper";
					break;
				case TankEnd.CapType.Dflach:
					str="flat";
					break;
				case TankEnd.CapType.Dkugel:
					str="sphere";
					break;
				case TankEnd.CapType.Dkegel:
					str="cone";
					break;
				case TankEnd.CapType.DSchraeg:
					str="slope";
					break;
			}
			if(step.Name=="top")
			{
				if(tank is TankDefinitionSt)
					str+="Top.png";
				else
					str+="top.png";
			}
			else
			{
				if(tank is TankDefinitionSt)
					str+="Bottom.png";
				else
					str+="Bottom.png";
			}
			str=picturePath+str;


			Bitmap bitmap;
			// A missing or unreadable file is logged to the debugger and gives the 10×10
			// placeholder, so the page still shows.
			try
			{
				bitmap=new Bitmap(str);
			}
			catch(Exception e)
			{
				Debugger.Log(0,"err",str+" error"+e.Message+e.StackTrace);
				return new Bitmap(10,10);
			}
			return bitmap;
		}
		/// <summary>
		/// The inner diameter is read from the tank so that the new cap starts with a matching
		/// size. If the tank is neither type, the value stays 0.
		/// </summary>
		private void lstForm_ValueChanged(object sender, EventArgs e)
		{
			double innerDia=0;
			//save old dimensions
			if(tank is TankDefinitionSt)
			{
				innerDia=(tank as TankDefinitionSt).InnerDia;
			}
			if(tank is TankDefinitionLy)
			{
				innerDia=(tank as TankDefinitionLy).InnerDia;
			}
			//create new TankEnd type
			switch((TankEnd.CapType)lstForm.CurrentValueId)
			{
				case TankEnd.CapType.Dkloepper:
					cap=new TankEndKloepper();
					cap.InnerDia=innerDia;
					break;
				case TankEnd.CapType.Dkorb:
					cap=new TankEndKorbbogen();
					cap.InnerDia=innerDia;
					break;
				case TankEnd.CapType.D6608:
					cap=new TankEndDin6608();
					cap.InnerDia=innerDia;
					break;
				// A flat cap gets no inner diameter.
				case TankEnd.CapType.Dflach:
					cap=new TankEndFlat();
					break;
				// Default heights are half the inner diameter. For example, an inner diameter of
				// 2000 gives a height of 1000, and for a cone also an end diameter of 1000.
				case TankEnd.CapType.Dkugel:
					cap=new TankEndSpheric();
					cap.InnerDia=innerDia;
					(cap as TankEndSpheric).Height=innerDia/2;
					break;
				case TankEnd.CapType.Dkegel:
					cap=new TankEndCone();
					cap.InnerDia=innerDia;
					(cap as TankEndCone).EndDia=innerDia/2;
					(cap as TankEndCone).Height=innerDia/2;
					break;
				case TankEnd.CapType.DSchraeg:
					cap=new TankEndSlope();
					cap.InnerDia=innerDia;
					(cap as TankEndSlope).Height=innerDia/2;
					break;
			}
			//save new TankEnd type
			if(step.Name=="top")
			{
				if(tank is TankDefinitionSt)
				{
					(tank as TankDefinitionSt).top=cap;
				}
				else
				{
					(tank as TankDefinitionLy).top=cap;
				}
			}
			else
			{
				if(tank is TankDefinitionSt)
				{
					(tank as TankDefinitionSt).bottom=cap;
				}
				else
				{
					(tank as TankDefinitionLy).bottom=cap;
				}
			}
			// The list is re-synced from the cap because an id with no case leaves the previous
			// cap in place.
			lstForm.CurrentValueId=(int)cap.Bodentyp;
			// setControls must run before showErrorStatus, because it sets the Tags that are used
			// as error keys.
			setControls();
			SendOnChanged();
			showErrorStatus();
		}
		/// <summary>
		/// setControls() inits the controls with the dimension values
		/// </summary>
		private void setControls()
		{
			// Y positions of the rows. Row 0 holds the type list, so visible boxes are placed from
			// row 1 downward.
			int[] pos={12,42,72,102};
			switch((TankEnd.CapType)lstForm.CurrentValueId)
			{
				case TankEnd.CapType.Dkloepper:
				case TankEnd.CapType.Dkorb:
				case TankEnd.CapType.D6608:
				case TankEnd.CapType.D6618:
				{
					txtH1.Visible=true;
					txtH1.Label=dictionary.Text("editorA_sId_92")+"(h1)";//möglicher Bereich
					txtH1.CurrentValue=(cap as TankEndRounded).H1.ToString();
					txtH1.CurrentUnit=tank.Unit;
					// Tags name the cap property that each box edits. setErrorStatus uses them to
					// look up errors.
					txtH1.Tag="H1";
					txtL1.Visible=false;
					txtThk.Visible=true;
					txtThk.CurrentValue=(cap as TankEndRounded).WallThk.ToString();
					txtThk.CurrentUnit=tank.Unit;
					txtThk.Tag="WallThk";
					txtThk.Top=pos[1];
					txtH1.Top=pos[2];
					break;
				}
				case TankEnd.CapType.Dflach:
				{//no controls
					txtH1.Visible=false;
					txtThk.Visible=false;
					txtL1.Visible=false;
					break;
				}
				case TankEnd.CapType.Dkugel:
				{
					txtH1.Visible=true;
					txtH1.Label="L";
					txtH1.CurrentValue=(cap as TankEndSpheric).Height.ToString();
					txtH1.CurrentUnit=tank.Unit;
					txtH1.Tag="Height";
					txtThk.Visible=false;
					txtL1.Visible=false;
					txtH1.Top=pos[1];
					break;
				}
				case TankEnd.CapType.Dkegel:
				{
					txtH1.Visible=true;
					txtH1.Label="D";
					txtH1.CurrentValue=(cap as TankEndCone).EndDia.ToString();
					txtH1.CurrentUnit=tank.Unit;
					txtH1.Tag="EndDia";
					txtThk.Visible=false;
					txtL1.Visible=true;
					txtL1.CurrentValue=(cap as TankEndCone).Height.ToString();
					txtL1.CurrentUnit=tank.Unit;
					txtL1.Tag="Height";
					txtH1.Top=pos[1];
					txtL1.Top=pos[2];
					break;
				}
				case TankEnd.CapType.DSchraeg:
				{	
					txtH1.Visible=false;
					txtThk.Visible=false;
					txtL1.Visible=true;
					txtL1.CurrentValue=(cap as TankEndSlope).Height.ToString();
					txtL1.CurrentUnit=tank.Unit;
					txtL1.Tag="Height";
					txtL1.Top=pos[1];
					break;
				}
			}
		}
		/// <summary>
		/// Parses the visible boxes back into the cap for the current type. A flat cap writes
		/// nothing but still raises OnChanged and refreshes the errors.
		/// </summary>
		private void readControls()
		{
			switch((TankEnd.CapType)lstForm.CurrentValueId)
			{
				case TankEnd.CapType.Dkloepper:
				case TankEnd.CapType.Dkorb:
				case TankEnd.CapType.D6608:
				case TankEnd.CapType.D6618:
				{
					(cap as TankEndRounded).H1=DtmMethodsBase.DoubleParse(txtH1.CurrentValue);
					(cap as TankEndRounded).WallThk=DtmMethodsBase.DoubleParse(txtThk.CurrentValue);
					break;
				}
				case TankEnd.CapType.Dflach:
					break;
				case TankEnd.CapType.Dkugel:
				{
					(cap as TankEndSpheric).Height=DtmMethodsBase.DoubleParse(txtH1.CurrentValue);
					break;
				}
				case TankEnd.CapType.Dkegel:
				{
					(cap as TankEndCone).EndDia=DtmMethodsBase.DoubleParse(txtH1.CurrentValue);
					(cap as TankEndCone).Height=DtmMethodsBase.DoubleParse(txtL1.CurrentValue);
					break;
				}
				case TankEnd.CapType.DSchraeg:
				{	
					(cap as TankEndSlope).Height=DtmMethodsBase.DoubleParse(txtL1.CurrentValue);
					break;
				}
			}
			SendOnChanged();
			showErrorStatus();
		}
		private void showErrorStatus()
		{
			// &= is used instead of && so that every box gets its state updated even after one has
			// failed.
			bool noError=true;
			noError&=setErrorStatus(txtH1);
			noError&=setErrorStatus(txtThk);
			noError&=setErrorStatus(txtL1);

			sendOnValidation(noError);
		}
		#endregion EditPage
		#region event-routines
		private void txtH1_ValueChanged(object sender, System.EventArgs e)
		{
			readControls();
		}

		private void txtL1_ValueChanged(object sender, System.EventArgs e)
		{
			readControls();
		}

		/// <summary>
		/// For rounded caps, the typed H1 is first committed to the cap. The H1 box is then
		/// overwritten with 3.5 times the wall thickness, and readControls stores both values.
		/// </summary>
		private void txtThk_ValueChanged(object sender, System.EventArgs e)
		{
			switch((TankEnd.CapType)lstForm.CurrentValueId)
			{
				case TankEnd.CapType.Dkloepper:
				case TankEnd.CapType.Dkorb:
				case TankEnd.CapType.D6608:
				case TankEnd.CapType.D6618:
				{
					(cap as TankEndRounded).H1=DtmMethodsBase.DoubleParse(txtH1.CurrentValue);
					double thk=DtmMethodsBase.DoubleParse(txtThk.CurrentValue);
					// For example, a thickness of 4 sets H1 to 14.
					txtH1.CurrentValue=(thk*3.5).ToString();
					break;
				}
			}
			readControls();
		}
		#endregion event-routines
	}
}
