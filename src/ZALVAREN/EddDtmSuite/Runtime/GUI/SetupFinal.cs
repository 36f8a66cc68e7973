/*
 * Final page of a multi-step assistant. InitializeComponent places two labels and a rich-text box
 * on panels inherited from AssistentPageBase. initPage then swaps the label texts for dictionary
 * lookups and hides the box. It shows the second label only when arg.Context reports that
 * communication is possible.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class SetupFinal : AssistentPageBase
	{
		private System.Windows.Forms.Label labelInfo1;
		private ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox rtBox1;
		private System.Windows.Forms.Label labelInfo2;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SetupFinal() 
		{
			// この呼び出しは Windows フォーム デザイナで必要です。
			InitializeComponent();
		}

		/// <summary>
		/// コントロールで使用されているすべてのリソースをクリーンアップします。
		/// </summary>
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

		#region コンポーネント デザイナ生成コード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.labelInfo1 = new System.Windows.Forms.Label();
			this.rtBox1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox();
			this.labelInfo2 = new System.Windows.Forms.Label();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.labelInfo2);
			this.panelPicture.Controls.Add(this.labelInfo1);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(592, 48);
			// 
			// panelEdit
			// 
			this.panelEdit.BackColor = System.Drawing.Color.White;
			this.panelEdit.Controls.Add(this.rtBox1);
			this.panelEdit.Location = new System.Drawing.Point(0, 80);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 392);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// labelInfo1
			// 
			this.labelInfo1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelInfo1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelInfo1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelInfo1.Location = new System.Drawing.Point(16, 8);
			this.labelInfo1.Name = "labelInfo1";
			this.labelInfo1.Size = new System.Drawing.Size(560, 16);
			this.labelInfo1.TabIndex = 0;
			this.labelInfo1.Text = "Der Assistent hat nun alle erforderlichen Daten für das Einrichten Ihrer Anwendung" +
				" gesammelt:";
			// 
			// rtBox1
			// 
			this.rtBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rtBox1.Location = new System.Drawing.Point(16, 8);
			this.rtBox1.Name = "rtBox1";
			this.rtBox1.Size = new System.Drawing.Size(560, 368);
			this.rtBox1.TabIndex = 1;
			// 
			// labelInfo2
			// 
			this.labelInfo2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelInfo2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelInfo2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelInfo2.Location = new System.Drawing.Point(16, 32);
			this.labelInfo2.Name = "labelInfo2";
			this.labelInfo2.Size = new System.Drawing.Size(560, 16);
			this.labelInfo2.TabIndex = 1;
			this.labelInfo2.Text = "Mit Fertigstellen werden alle im DTM geänderten Daten ins Gerät übernommen";
			// 
			// MetFinal
			// 
			this.Name = "MetFinal";
			this.Size = new System.Drawing.Size(592, 472);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Nothing on this page takes input, so validation always succeeds.
		/// </summary>
		public override bool ValidatePage()
		{
			return true;
		}

		/// <summary>
		/// Initialization of variables and parameters
		/// </summary>
		/// <returns></returns>
		protected override bool initPage()
		{
			// minimum Size
			this.minimumSize = new System.Drawing.Size(350,350);

			// Layout
			panelPicture.Height = 60;
			//
			// texts
			//
			labelInfo1.Text = arg.Dictionary.Text("author1_sId_303") + ".";
			// Both labels replace their designer defaults with dictionary text; the first also
			// gets a period appended.
			labelInfo2.Text = arg.Dictionary.Text("author2_sId_488");

			// visibility based on connection type
			bool needOnline = arg.Context.CommunicationPossible;
			// When no connection is possible, the second label stays hidden.
			labelInfo2.Visible = needOnline;
			this.rtBox1.Visible = false;	// Not used in new version

			// Setup is reported as successful whatever the lookups return.
			return true;
		}
	}
}
