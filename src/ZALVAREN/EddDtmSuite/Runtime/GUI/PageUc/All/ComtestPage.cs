/*
 * Shows a parameter test page: it fills a combo box from an XML parameter file under the DTM path,
 * lets the user enter up to six index values and a data value, and starts a single-parameter
 * upload or download communication job. Choosing a parameter sets pNr and enables as many index
 * boxes as that parameter's nIndex attribute. Upload and Download build an XML request through
 * vvoRequestData, start the job and lock both buttons. ServiceCallback then takes the finished
 * result of either job type, shows data and status or the error, and unlocks the buttons again
 * according to the device state.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All
{
	/// <summary>
	/// Die Seite zeigt die Lese- und Schreibfunktion für einzelne Parameter
	/// </summary>
	public class ComtestPage : SpecialPage
	{
		#region Private Member

		/// <summary>
		/// Number of the chosen parameter, taken from the combo box text; it stays null until a
		/// selection is made, and the click handlers do nothing while it is null.
		/// </summary>
		private string		pNr;
		/// <summary>
		/// Number of index values the chosen parameter takes, read from its nIndex attribute.
		/// </summary>
		private int			nIdx;
		private int[]		idx;
		/// <summary>
		/// Loaded once by populateParameterList and queried again on each selection and on each
		/// request.
		/// </summary>
		private XmlDocument	domParameter;
		private TextBox[]	txtIdx;
		private Label		txtStatus;
		private Label		txtMessage;
		private Label		label5;
		private Button		cmdDownload;
		private Button		cmdUpload;
		private TextBox		txtData;
		private Label		label4;
		private Label		label3;
		private Label		label2;
		private ComboBox	lstParameter;
		private Label		label1;
		
		/// <summary>
		/// Variable des Designers, wird nicht verwendet
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion //Private Member


		#region Constructor

		/// <summary>
		/// Constructor der Seite, erzeugt zusätzlich die Indexfelder
		/// </summary>
		public ComtestPage()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

			//Erzeugen der Indexfelder
			idx			= new int[5];
			// Six index boxes exist, and vvoRequestData reads txtIdx[i] for every i below nIdx, so
			// a parameter with nIndex above 6 throws an IndexOutOfRangeException there.
			txtIdx		= new TextBox[6];
			txtIdx[0]	= new TextBox();
			txtIdx[1]	= new TextBox();
			txtIdx[2]	= new TextBox();
			txtIdx[3]	= new TextBox();
			txtIdx[4]	= new TextBox();
			txtIdx[5]	= new TextBox();
			
			for( int i = 0; i < txtIdx.Length; i++ )
			{
				// The boxes form one row that starts at the combo box's left edge, 44 px apart (40
				// width plus 4 gap), so box 2 sits at 124 + 88 = 212.
				txtIdx[i].Location	= new Point(lstParameter.Left + i*(40+4), 91);
				txtIdx[i].Name		= "txtIdx"+i;
				txtIdx[i].Size		= new Size(40, 20);
				txtIdx[i].Text		= "";
			}
			// This runs after InitializeComponent, so lstParameter.Left already holds its designer
			// value when the boxes are placed.
			for( int i = 0; i < txtIdx.Length; i++ ) this.Controls.Add(txtIdx[i]);
		}

		#endregion //Constructor
		
		/// <summary>
		/// Bereinigen der belegten Ressourcen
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

		#region Designer generated code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtStatus = new System.Windows.Forms.Label();
			this.txtMessage = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.cmdDownload = new System.Windows.Forms.Button();
			this.cmdUpload = new System.Windows.Forms.Button();
			this.txtData = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lstParameter = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtStatus
			// 
			this.txtStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.txtStatus.Location = new System.Drawing.Point(124, 164);
			this.txtStatus.Name = "txtStatus";
			this.txtStatus.Size = new System.Drawing.Size(88, 16);
			this.txtStatus.TabIndex = 28;
			// 
			// txtMessage
			// 
			this.txtMessage.Location = new System.Drawing.Point(228, 164);
			this.txtMessage.Name = "txtMessage";
			this.txtMessage.Size = new System.Drawing.Size(248, 48);
			this.txtMessage.TabIndex = 27;
			// 
			// label5
			// 
			this.label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label5.Location = new System.Drawing.Point(44, 164);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(56, 16);
			this.label5.TabIndex = 26;
			this.label5.Text = "Status";
			// 
			// cmdDownload
			// 
			this.cmdDownload.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdDownload.Location = new System.Drawing.Point(212, 252);
			this.cmdDownload.Name = "cmdDownload";
			this.cmdDownload.Size = new System.Drawing.Size(80, 24);
			this.cmdDownload.TabIndex = 25;
			this.cmdDownload.Text = "Download";
			this.cmdDownload.Click += new System.EventHandler(this.cmdDownload_Click);
			// 
			// cmdUpload
			// 
			this.cmdUpload.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdUpload.Location = new System.Drawing.Point(124, 252);
			this.cmdUpload.Name = "cmdUpload";
			this.cmdUpload.Size = new System.Drawing.Size(80, 24);
			this.cmdUpload.TabIndex = 24;
			this.cmdUpload.Text = "Upload";
			this.cmdUpload.Click += new System.EventHandler(this.cmdUpload_Click);
			// 
			// txtData
			// 
			this.txtData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtData.Location = new System.Drawing.Point(124, 124);
			this.txtData.Name = "txtData";
			this.txtData.Size = new System.Drawing.Size(356, 20);
			this.txtData.TabIndex = 23;
			this.txtData.Text = "";
			// 
			// label4
			// 
			this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label4.Location = new System.Drawing.Point(44, 124);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(56, 16);
			this.label4.TabIndex = 22;
			this.label4.Text = "Data";
			// 
			// label3
			// 
			this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label3.Location = new System.Drawing.Point(44, 60);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 16);
			this.label3.TabIndex = 21;
			this.label3.Text = "Parameter";
			// 
			// label2
			// 
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Location = new System.Drawing.Point(44, 92);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 16);
			this.label2.TabIndex = 20;
			this.label2.Text = "Index:";
			// 
			// lstParameter
			// 
			this.lstParameter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstParameter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstParameter.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lstParameter.Location = new System.Drawing.Point(124, 60);
			this.lstParameter.Name = "lstParameter";
			this.lstParameter.Size = new System.Drawing.Size(356, 22);
			this.lstParameter.TabIndex = 19;
			this.lstParameter.SelectedIndexChanged += new System.EventHandler(this.lstParameter_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 16);
			this.label1.TabIndex = 18;
			this.label1.Text = "Laborparameter";
			// 
			// ComtestPage
			// 
			this.Controls.Add(this.txtStatus);
			this.Controls.Add(this.txtMessage);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.cmdDownload);
			this.Controls.Add(this.cmdUpload);
			this.Controls.Add(this.txtData);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lstParameter);
			this.Controls.Add(this.label1);
			this.Name = "ComtestPage";
			this.ResumeLayout(false);

		}
		#endregion // Designer generated code
		/// <summary>
		/// Zusätzliche Initialisierung, für jede Seite anwendungsspezifisch, kann auch leer bleiben
		/// </summary>
		protected override bool AddInitialisation()
		{
			// The list is filled before setEnabled runs; any exception from loading the XML file
			// leaves this method.
			minimalSize = new Size(512, 296);
			populateParameterList();
			setEnabled();
			return true;
		}
		/// <summary>
		/// Callback zur Übergabe des Results eines Kommandos,
		/// muss von der jeweiligen Seite redefiniert werden
		/// </summary>
		/// <param name="messageType"></param>
		/// <param name="messageData"></param>
		/// <returns></returns>
		public override string ServiceCallback(string messageType, CommServiceResult messageData)
		{
			// Messages of any other type are ignored with an empty string, while every handled
			// callback returns "1".
			if( messageType != "ServiceCallback" ) return(""); // daten übergeben ?
			else
			{
				CommServiceResult result = messageData;
				if( result == null ) 
				{
					return("");
				}
				// Results of other job types are left to other handlers by returning an empty
				// string.
				if(result.JobType != CommJob.JobTypes.singleVvoParameterUpload.ToString() && 
					result.JobType != CommJob.JobTypes.singleVvoParameterDownload.ToString()  )
				{
					return(""); // nicht zuständig
				}
				// Results that are not finished return "1" without touching the controls, so the
				// buttons stay locked.
				if( result.Finished == "1" )
				{
					// Clearing first keeps an earlier error text from staying next to a successful
					// result.
					txtMessage.Text = ""; // zur Sicherheit
					if( result.Success == 1 ) // sonst stimmt anderes nicht, also Ergebnis holen
					{
						// The result of either job type is read this way; if SpecificData is not
						// of this type, data and status keep their old text.
						CsrSingleParameterUpload r = result.SpecificData as CsrSingleParameterUpload;
						if( r != null )
						{
							txtData.Text   = r.Data;
							txtStatus.Text = r.Status;
						}
					}
					else
					{
						CsrErrorInfo e = result.ErrInfo;
						if( e != null )
						{
							txtStatus.Text  = e.Number;
							txtMessage.Text = e.Message;
						}
					}
					// Unlocking goes through setEnabled, so if the device left the online state
					// during the job the buttons stay disabled.
					commRunning(false);
				}
				return("1");
			}
		}
		//*************************************************************
		//set Enabled buttons:
		//---------------------
		private void setEnabled()
		{
			// Read and write are only allowed while the device is online, which here means
			// online or going offline.
			if( context.DtmState == FdtInterface.FdtTypes.FdtStates.online ||
				context.DtmState == FdtInterface.FdtTypes.FdtStates.going_offline )
			{//device ist online
				cmdUpload.Enabled = true;
				cmdDownload.Enabled = true; // lesen/schreiben nur online
			}
			else
			{
				cmdUpload.Enabled = false;
				cmdDownload.Enabled = false; // lesen/schreiben nur online
			}
		}
		//*************************************************************
		//populate Parameter aus xml-Datei
		//------------------------------
		private void populateParameterList()
		{
			lstParameter.Items.Clear();
			// The file name is fixed and relative to the DTM path.
			string strPath = Path.Combine(context.DtmPath, @"xml\vvoparameterp2v2.xml");
			domParameter = new XmlDocument();
			domParameter.Load(strPath);
			if(domParameter.DocumentElement != null)
			{
				System.Xml.XmlNodeList nodes = domParameter.SelectNodes( "VVOMSTE/VVOParameterP2/Prm" ); // alle Worte
				foreach( XmlNode node in nodes )
				{
					XmlElement el = (XmlElement) node;
					string strContents = el.GetAttribute("Text");
					// The name is padded to 40 characters, then a space and the number; the
					// Courier New font keeps the numbers aligned. For "Drehzahl" with Nr 12 the
					// item ends in "  12", which the selection handler reads back.
					strContents = strContents.PadRight(40) + " " +  el.GetAttribute("Nr");
					lstParameter.Items.Add( strContents );
				}
			}
		}
		//*************************************************************
		//Upload vorbereiten:
		//-------------------
		private void StartUpload()
		{
			string el = "";
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<VvoUpload/>");
			doc.DocumentElement.SetAttribute("ParameterData", vvoRequestData(ref el));
			doc.DocumentElement.SetAttribute("ArrayLen", el);
			JobRequestData jReq = new JobRequestData();
			jReq.JobType = CommJob.JobTypes.singleVvoParameterUpload;
			jReq.SpecificData = doc.InnerXml;
			jReq.BlockingGui = false;
			jReq.HideProgress = true;
			bool boOK = StartCommJob(jReq);
			if( boOK )
			{
				commRunning(true);
			}
			else
			{
				context.SpecificFunctionContext.FdtInfoBox("Aktion kann nicht ausgeführt werden");
			}
		}
		//*************************************************************
		//Download vorbereiten:
		//-------------------
		private void StartDownload()
		{
			string el = "";
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<VvoDownload/>");
			doc.DocumentElement.SetAttribute("ParameterData", vvoRequestData(ref el));
			doc.DocumentElement.SetAttribute("Content", txtData.Text);
			doc.DocumentElement.SetAttribute("ArrayLen", el);
			JobRequestData jReq = new JobRequestData();
			jReq.JobType = CommJob.JobTypes.singleVvoParameterDownload;
			jReq.SpecificData = doc.InnerXml;
			jReq.BlockingGui = false;
			jReq.HideProgress = true;
			bool boOK = StartCommJob(jReq);
			if( boOK )
			{
				commRunning(true);
			}
			else
			{
				context.SpecificFunctionContext.FdtInfoBox("Aktion kann nicht ausgeführt werden");
			}
		}
		//*************************************************************
		//Parameterauswahl änder:
		//-----------------------
		private void lstParameter_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string el = lstParameter.SelectedItem.ToString();
			// Takes the last four characters and trims them, so "...  12" gives "12"; a number
			// longer than four characters would be cut.
			pNr = el.Substring(el.Length-4).Trim();
			XmlElement node = (XmlElement) domParameter.SelectSingleNode("VVOMSTE/VVOParameterP2/Prm[@Nr=\"" + pNr + "\"]");
			// Enables the first nIdx boxes, so nIndex 2 enables boxes 0 and 1 and disables the
			// rest.
			nIdx = Int32.Parse(node.GetAttribute("nIndex"));
			for( int i = 0; i < txtIdx.Length; i++ )
			{
				txtIdx[i].Enabled = (i < nIdx);
			}
		}
		//*************************************************************
		//VVO ParamterData generieren:
		//----------------------------
		private string vvoRequestData(ref string arrayLen)
 		{
			// Builds the parameter number followed by each index value, separated by semicolons,
			// for example "12;0;3".
			string buffer = pNr;
			XmlElement node = (XmlElement) domParameter.SelectSingleNode("VVOMSTE/VVOParameterP2/Prm[@Nr=\"" + pNr + "\"]");
			nIdx = Int32.Parse(node.GetAttribute("nIndex"));
			idx = new int[nIdx];
			for( int i = 0; i < nIdx; i++ )
			{
				// Empty boxes are written back as "0", so the form shows the value that was sent.
				if( txtIdx[i].Text.Trim() == "" ) txtIdx[i].Text="0";
				buffer = buffer + ";" + txtIdx[i].Text.Trim();
			}
			// Arraylen holen:
			arrayLen = "";
			// ArrayLen comes from the type: BYTEARRAY uses MaxReturnLen, "UBYTE[8]" gives
			// Substring(6, 1) = "8", "INT;INT;BYTE" counts three parts as "3", and any other type
			// leaves it empty.
			string typ = node.GetAttribute("Typ");
			if (typ == "BYTEARRAY")
			{
				arrayLen = node.GetAttribute("MaxReturnLen");
			}
			else if (typ.StartsWith ("UBYTE["))
			{
				arrayLen = typ.Substring(6, (typ.Length - 7));
			}
			else if (typ.IndexOf(";") > 0)
			{	// zählen:
				string[] par = typ.Split(';');
				arrayLen = par.Length.ToString();
			}
			return buffer;
		}
		//*************************************************************
		//Button bei Kommando aktiv sperren:
		//----------------------------------
		private void commRunning(bool active)
		{
			// Both buttons stay locked from job start until ServiceCallback gets a finished
			// result.
			if(active)
			{
				cmdUpload.Enabled = false;
				cmdDownload.Enabled = false;
			}
			else
			{
				this.setEnabled();
			}
		}
		//
		//*************************************************************
		private void cmdUpload_Click(object sender, System.EventArgs e)
		{
			// Without a chosen parameter no job is started.
			if(pNr!=null) StartUpload();
		}
		//*************************************************************
		private void cmdDownload_Click(object sender, System.EventArgs e)
		{
			if(pNr!=null) StartDownload();
		}
	}
}
