/*
 * Edits the list of segments that make up a segmented tank. AddInitialization loads the segments
 * of tank, cast to TankDefinitionSegment, into the table control in list order, so table row
 * indices and list indices match. EditAction adds, deletes or moves a segment in both the tank's
 * list and the table at the same index, then resizes and reselects the table, reports the change
 * and the validation result, and moves the info note below the rows. Edits inside the table also
 * report a change and revalidate, and a new selection asks for the picture to be redrawn;
 * GetBitmap loads a picture file matching the selected segment's shape.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.GUI;


namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	/// <summary>
	/// Zusammenfassung für TankEditSeg.
	/// </summary>
	public class TankEditSeg : TankEditBase
	{
		public enum EditActions
		{
			add, delete, moveUp, moveDown
		}

		private segEditTab table;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteInfo;
		private System.Windows.Forms.Label label1;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TankEditSeg()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.table = new ZALVAREN.EddDtmSuite.Runtime.Tank.segEditTab(dictionary);
            this.sgNoteInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // table
            // 
            this.table.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.table.AutoScroll = true;
            this.table.BackColor = System.Drawing.SystemColors.Control;
            this.table.Location = new System.Drawing.Point(6, 30);
            this.table.Name = "table";
            this.table.Size = new System.Drawing.Size(606, 162);
            this.table.TabIndex = 0;
            this.table.OnSelectionChanged += new ZALVAREN.EddDtmSuite.Runtime.Tank.segEditTab.OnSelectionChangedEvent(this.table_OnSelectionChanged);
            this.table.OnChanged += new ZALVAREN.EddDtmSuite.Runtime.Tank.segEditTab.OnChangedEvent(this.table_OnChanged);
            // 
            // sgNoteInfo
            // 
            this.sgNoteInfo.ErrorTypes = ((ZALVAREN.EddDtmSuite.sgControls.ErrorType)(0));
            this.sgNoteInfo.HelpLink = null;
            this.sgNoteInfo.Indent = ((ZALVAREN.EddDtmSuite.sgControls.Indent)(1));
            this.sgNoteInfo.Label = null;
            this.sgNoteInfo.Location = new System.Drawing.Point(42, 162);
            this.sgNoteInfo.MeasValueStatus = ((ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol)(0));
            this.sgNoteInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteInfo.Name = "sgNoteInfo";
            this.sgNoteInfo.Size = new System.Drawing.Size(504, 64);
            this.sgNoteInfo.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
            this.sgNoteInfo.TabIndex = 2;
            this.sgNoteInfo.ToolTip = null;
            this.sgNoteInfo.ToolTipStatus = null;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "Segmente";
            // 
            // TankEditSeg
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.sgNoteInfo);
            this.Controls.Add(this.table);
            this.Name = "TankEditSeg";
            this.ResumeLayout(false);

        }
		#endregion

		protected override void AddInitialization()
		{
			TankDefinitionSegment tl=tank as TankDefinitionSegment;

			label=dictionary.Text("104950000");
			label1.Text=dictionary.Text("userA_sId_85");
            sgNoteInfo.Label = dictionary.Text("userB_sId_171213_152839");
			table.SetDictionary(dictionary);
			foreach(TankSegment item in tl.Items)
			{
				table.Add(item);
			}
			table.ResizeTab();
			SetNoteInfoPosition();
			SetMenu();
		}

		/// <summary>
		/// Asks the host, through an action message, to show the segment editing menu.
		/// </summary>
		protected override void SetMenu()
		{
			this.SendOnAction(this,"SegEditMenu");
		}
		
		public override Bitmap GetBitmap()
		{
			// Stays empty when nothing is selected or the shape is not matched; the path then has
			// no file name, the load throws, and a blank 10x10 bitmap is returned.
			string file="";
			if (table.GetItem(table.SelectedIndex)!=null)
			{
				switch (table.GetItem(table.SelectedIndex).Shape)
				{
					case TankSegment.TankSegmentType.box:
						file="segBox.png";
						break;
					case TankSegment.TankSegmentType.cone:
						TankSegmentCone item=table.GetItem(table.SelectedIndex) as TankSegmentCone;
						// The picture depends on which end of the cone is wider; the pyramid case
						// below does the same with its widths.
						if (item.DiameterBottom>item.DiameterTop) file="segCone.png";
						else file="segCone2.png";
						break;
					case TankSegment.TankSegmentType.cylinder:
						file="segCyl.png";
						break;
					case TankSegment.TankSegmentType.pyramid:
						TankSegmentPyramid item2=table.GetItem(table.SelectedIndex) as TankSegmentPyramid;
						if (item2.XWidthBottom>item2.XWidthTop) file="segPyr.png";
						else file="segPyr2.png";
						break;
				}
			}

			file=System.IO.Path.Combine(picturePath,file);

			Bitmap bmp;
			try{
				bmp=new Bitmap(file);
			}
			catch(Exception e)
			{
				System.Diagnostics.Debugger.Log(0,"err",file+" error"+e.Message+e.StackTrace);
				return new Bitmap(10,10);
			}
			return bmp;
		}

		public void EditAction(EditActions action)
		{
			// Without a type, new segments are boxes.
			this.EditAction(action, TankSegment.TankSegmentType.box);
		}

		public void EditAction(EditActions action, TankSegment.TankSegmentType type)
		{
			int index;
			TankDefinitionSegment tl=tank as TankDefinitionSegment;
			switch (action)
			{
				case EditActions.add:
					// Adds are refused once the list holds 17 or more segments, so at most 17 can
					// exist.
					if (tl.Items.Count>16)
					{	
						return;
					}
					// Box is the default if the type matches no case below.
					TankSegment seg= new TankSegmentBox();
					switch (type)
					{
						case TankSegment.TankSegmentType.box:
							seg=new TankSegmentBox();
							break;
						case TankSegment.TankSegmentType.cylinder:
							seg=new TankSegmentCylinder();
							break;
						case TankSegment.TankSegmentType.cone:
							seg=new TankSegmentCone();
							break;
						case TankSegment.TankSegmentType.pyramid:
							seg=new TankSegmentPyramid();
							break;
					}
					
					// The new segment goes just after the selected row; with row 2 selected it
					// lands at index 3 in both lists.
					index=table.SelectedIndex+1; 				
					tl.InsertSegment(seg,index,true);
					table.Insert(seg,index);
					break;
				case EditActions.delete:
					// Deletion never removes the last remaining segment.
					if (table.Count>1)
					{
						index=table.SelectedIndex;
						tl.Items.Remove(table.GetItem(index));
						table.Remove(index);
						table.ResizeTab();
					}
					break;
				case EditActions.moveDown:
					index=table.SelectedIndex;
					// The tank's list and the table are moved with the same index, keeping their
					// order in step.
					tl.Items.MoveDown(index);
					table.MoveDown(index);
					break;
				case EditActions.moveUp:
					index=table.SelectedIndex;
					table.MoveUp(index);
					tl.Items.MoveUp(index);
					break;
			}
			// Runs for every action, including a refused add.
			table.ResizeTab();
			table.SelectCurrentControl();
			// Marks the selected row's index as the item to highlight.
			highlight=table.SelectedIndex.ToString();
			SendOnChanged();
			this.sendOnValidation(tl.Validate());
			SetNoteInfoPosition();
		}
		
		private void SetNoteInfoPosition()
		{
			// Places the note under the rows at 24 pixels per row plus 56; with 3 rows its top is
			// 128.
			sgNoteInfo.Top=table.Count*24+56;
		}

		private void cmdInsert_Click(object sender, System.EventArgs e)
		{
			EditAction(EditActions.add);
		}

		private void cmdDelete_Click(object sender, System.EventArgs e)
		{
			EditAction(EditActions.delete);
		}

		private void cmdUp_Click(object sender, System.EventArgs e)
		{
			EditAction(EditActions.moveUp);
		}

		private void cmdDown_Click(object sender, System.EventArgs e)
		{
			EditAction(EditActions.moveDown);
		}

		/// <summary>
		/// An edit inside a table row is reported as a change and the whole tank is validated
		/// again.
		/// </summary>
		private void table_OnChanged(int index)
		{
			this.SendOnChanged();
			TankDefinitionSegment tl=tank as TankDefinitionSegment;
			this.sendOnValidation(tl.Validate());
		}

		private void table_OnSelectionChanged(int index)
		{
			// Selection changes only update the highlight and request a new picture; the tank data
			// is unchanged.
			highlight=index.ToString();
			SendOnAction(this,"RedrawPicture");
		}
	}
}
