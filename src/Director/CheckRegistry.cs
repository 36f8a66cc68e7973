/*
 * Compares the registry against a known list of DTM classes and lets the user delete mismatched
 * keys. The constructors build two parallel lists, expected names and braced class ids, from
 * DtmClasses. ScanRegistry then fills the list view in two passes: first over HKCR\ClsId, then
 * over each expected name's HKCR key. Keys judged wrong are queued in scFalseDtmRegistry, and
 * button2 deletes them after the user confirms. When a TextProvider is supplied, the visible texts
 * are looked up by key; otherwise built-in German texts are used.
 */
namespace Director;

public class CheckRegistry : System.Windows.Forms.Form
{
	/// <summary>
	/// Expected names, upper-cased; index i belongs to the class id at index i of scDtmClsIds.
	/// </summary>
	private System.Collections.Specialized.StringCollection scDtmNames;

	/// <summary>
	/// Expected class ids wrapped in braces, e.g. "ABC" is stored as "{ABC}", so they match the
	/// subkey names under HKCR\ClsId.
	/// </summary>
	private System.Collections.Specialized.StringCollection scDtmClsIds;

	/// <summary>
	/// Paths relative to HKCR queued for deletion: either "ClsId\{id}" or a bare name. The queue is
	/// rebuilt on every scan.
	/// </summary>
	private System.Collections.Specialized.StringCollection scFalseDtmRegistry;

	/// <summary>
	/// Stays null when the form is built with the first constructor, which selects the German
	/// fallback texts everywhere.
	/// </summary>
	private ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary;

	private System.Windows.Forms.ListView listView1;

	private System.Windows.Forms.Button button1;

	private System.Windows.Forms.ColumnHeader chName;

	private System.Windows.Forms.ColumnHeader chClassID;

	private System.Windows.Forms.ColumnHeader chPath;

	private System.Windows.Forms.ColumnHeader chStatus;

	private System.Windows.Forms.Button button2;

	private System.Windows.Forms.ColumnHeader chError;

	private System.Windows.Forms.CheckBox cbImplementedCategories;

	private System.ComponentModel.Container components = null;

	public CheckRegistry(System.Collections.Generic.List<string> enabledProgIds)
	{
		InitializeComponent();
		scDtmNames = new System.Collections.Specialized.StringCollection();
		scDtmClsIds = new System.Collections.Specialized.StringCollection();
		scFalseDtmRegistry = new System.Collections.Specialized.StringCollection();
		DtmClasses dtmClasses = new DtmClasses();
		// Only the classes enabled by enabledProgIds are expected. With duplicate names, IndexOf
		// later returns the first one, so only its class id is checked.
		dtmClasses.InitStandardValues(enabledProgIds);
		foreach (DtmClass item in dtmClasses.dtmClassCollection)
		{
			scDtmClsIds.Add("{" + item.ClassId + "}");
			scDtmNames.Add(item.Name.ToUpper());
		}
		// Deletion stays off until a scan has queued at least one key.
		button2.Enabled = false;
	}

	public CheckRegistry(ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary, System.Collections.Generic.List<string> enabledProgIds)
	{
		InitializeComponent();
		this.dictionary = dictionary;
		// Without a dictionary the German texts from InitializeComponent stay in place.
		if (dictionary != null)
		{
			button1.Text = dictionary.Text("2064");
			button2.Text = "Fix incorrect DTM registry entries";
			chClassID.Text = dictionary.Text("pat_sId_77");
			chError.Text = dictionary.Text("8028");
			chName.Text = dictionary.Text("2709");
			chPath.Text = dictionary.Text("pat_sId_74");
			chStatus.Text = dictionary.Text("3854");
		}
		scDtmNames = new System.Collections.Specialized.StringCollection();
		scDtmClsIds = new System.Collections.Specialized.StringCollection();
		scFalseDtmRegistry = new System.Collections.Specialized.StringCollection();
		DtmClasses dtmClasses = new DtmClasses();
		dtmClasses.InitStandardValues(enabledProgIds);
		foreach (DtmClass item in dtmClasses.dtmClassCollection)
		{
			scDtmClsIds.Add("{" + item.ClassId + "}");
			scDtmNames.Add(item.Name.ToUpper());
		}
		button2.Enabled = false;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.listView1 = new System.Windows.Forms.ListView();
		this.chStatus = new System.Windows.Forms.ColumnHeader();
		this.chError = new System.Windows.Forms.ColumnHeader();
		this.chName = new System.Windows.Forms.ColumnHeader();
		this.chClassID = new System.Windows.Forms.ColumnHeader();
		this.chPath = new System.Windows.Forms.ColumnHeader();
		this.button1 = new System.Windows.Forms.Button();
		this.button2 = new System.Windows.Forms.Button();
		this.cbImplementedCategories = new System.Windows.Forms.CheckBox();
		base.SuspendLayout();
		this.listView1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[5] { this.chStatus, this.chError, this.chName, this.chClassID, this.chPath });
		this.listView1.FullRowSelect = true;
		this.listView1.GridLines = true;
		this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
		this.listView1.Location = new System.Drawing.Point(8, 8);
		this.listView1.Name = "listView1";
		this.listView1.Size = new System.Drawing.Size(840, 288);
		this.listView1.TabIndex = 0;
		this.listView1.UseCompatibleStateImageBehavior = false;
		this.listView1.View = System.Windows.Forms.View.Details;
		this.listView1.SizeChanged += new System.EventHandler(listView1_SizeChanged);
		this.chStatus.Text = "Status";
		this.chStatus.Width = 50;
		this.chError.Text = "Fehler";
		this.chError.Width = 42;
		this.chName.Text = "Name";
		this.chName.Width = 150;
		this.chClassID.Text = "ClassID";
		this.chClassID.Width = 240;
		this.chPath.Text = "Pfad";
		this.chPath.Width = 358;
		this.button1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.button1.Location = new System.Drawing.Point(8, 304);
		this.button1.Name = "button1";
		this.button1.Size = new System.Drawing.Size(688, 23);
		this.button1.TabIndex = 2;
		this.button1.Text = "Suche DTM Registry Einträge";
		this.button1.Click += new System.EventHandler(button1_Click);
		this.button2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.button2.Location = new System.Drawing.Point(8, 336);
		this.button2.Name = "button2";
		this.button2.Size = new System.Drawing.Size(840, 23);
		this.button2.TabIndex = 2;
		this.button2.Text = "Repariere fehlerhafte DTM Registry Einträge";
		this.button2.Click += new System.EventHandler(button2_Click);
		this.cbImplementedCategories.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.cbImplementedCategories.Location = new System.Drawing.Point(704, 304);
		this.cbImplementedCategories.Name = "cbImplementedCategories";
		this.cbImplementedCategories.Size = new System.Drawing.Size(152, 23);
		this.cbImplementedCategories.TabIndex = 3;
		this.cbImplementedCategories.Text = "Implemented Categories";
		this.cbImplementedCategories.CheckedChanged += new System.EventHandler(cbImplementedCategories_CheckedChanged);
		base.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		base.ClientSize = new System.Drawing.Size(856, 366);
		base.Controls.Add(this.cbImplementedCategories);
		base.Controls.Add(this.button1);
		base.Controls.Add(this.listView1);
		base.Controls.Add(this.button2);
		base.Name = "CheckRegistry";
		this.Text = "Registry";
		base.ResumeLayout(false);
	}

	public void ScanRegistry()
	{
		// Both the queue and the rows are cleared first, so repeated scans neither add rows twice
		// nor delete stale keys.
		scFalseDtmRegistry.Clear();
		listView1.Items.Clear();
		Microsoft.Win32.RegistryKey clsIdRoot = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("ClsId");
		string[] clsIds = clsIdRoot.GetSubKeyNames();
		foreach (string clsId in clsIds)
		{
			try
			{
				Microsoft.Win32.RegistryKey clsIdKey = clsIdRoot.OpenSubKey(clsId);
				if (clsIdKey == null)
				{
					continue;
				}
				// An empty default value means the class has no name, so it cannot be matched and
				// is skipped.
				string name = clsIdKey.GetValue("", "").ToString();
				if (name == "")
				{
					continue;
				}
				if (scDtmNames.Contains(name.ToUpper()))
				{
					int index = scDtmNames.IndexOf(name.ToUpper());
					// Rows appear only for classes with an InprocServer32 subkey; its default
					// value fills the path column.
					if (clsIdKey.OpenSubKey("InprocServer32") != null)
					{
						string serverPath = clsIdKey.OpenSubKey("InprocServer32").GetValue("", "").ToString();
						System.Windows.Forms.ListViewItem listViewItem;
						// Compared without regard to case, as the registry names keys, against the
						// expected braced class id at the same index; any other subkey registered
						// under an expected name is queued for deletion.
						if (string.Equals(scDtmClsIds[index], clsId, System.StringComparison.OrdinalIgnoreCase))
						{
							// Cells follow the column order: status, error, name, class id, path.
							listViewItem = ((dictionary != null) ? new System.Windows.Forms.ListViewItem(new string[5]
							{
								dictionary.Text("5"),
								"",
								name,
								clsId,
								serverPath
							}) : new System.Windows.Forms.ListViewItem(new string[5] { "OK", "", name, clsId, serverPath }));
							listView1.Items.Add(listViewItem);
							System.Diagnostics.Trace.WriteLine("ClsId OK(" + name + " " + clsId + ")", "DtmDirector");
						}
						else
						{
							listViewItem = ((dictionary == null) ? new System.Windows.Forms.ListViewItem(new string[5] { "Fehler", "Falsche ClassID", name, clsId, serverPath }) : new System.Windows.Forms.ListViewItem(new string[5]
							{
								dictionary.Text("8028"),
								dictionary.Text("pat_sId_80"),
								name,
								clsId,
								serverPath
							}));
							listView1.Items.Add(listViewItem);
							System.Diagnostics.Trace.WriteLine("False ClsId (" + name + " " + clsId + ")", "DtmDirector");
							// A class registered under an expected name but with a different id is
							// queued for deletion by its full ClsId path.
							scFalseDtmRegistry.Add("ClsId\\" + clsId);
						}
						bool categoriesFaulty = false;
						// If the "Implemented Categories" key is missing entirely, nothing is
						// flagged for it.
						if (clsIdKey.OpenSubKey("Implemented Categories") != null)
						{
							string[] categories = clsIdKey.OpenSubKey("Implemented Categories").GetSubKeyNames();
							bool hasDtmCategory = false;
							foreach (string category in categories)
							{
								// The class counts as categorised only if one subkey equals this
								// fixed category id, compared without regard to case.
								if (string.Equals(category, "{036D1490-387B-11D4-86E1-00E0987270B9}", System.StringComparison.OrdinalIgnoreCase))
								{
									hasDtmCategory = true;
								}
							}
							// A missing category overwrites the status and error cells of the row
							// just added, but queues nothing for deletion.
							if (!hasDtmCategory)
							{
								if (dictionary != null)
								{
									listViewItem.SubItems[0].Text = dictionary.Text("8028");
									listViewItem.SubItems[1].Text = dictionary.Text("pat_sId_81");
								}
								else
								{
									listViewItem.SubItems[0].Text = "Fehler";
									listViewItem.SubItems[1].Text = "\"Implemented Categories\" fehlerhaft";
								}
								categoriesFaulty = true;
							}
							// The category subkeys are listed as extra rows under the class when
							// the checkbox asks for them or the check failed.
							if (cbImplementedCategories.Checked || categoriesFaulty)
							{
								foreach (string category in categories)
								{
									listViewItem = new System.Windows.Forms.ListViewItem(new string[5] { "", "", "Implemented Categories", category, "" });
									listView1.Items.Add(listViewItem);
								}
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				// A failure on one class is traced, and the scan continues with the next subkey.
				System.Diagnostics.Trace.WriteLine("Read ClsId " + clsId + " failed: " + ex.Message, "DtmDirector ScanRegistry");
			}
		}
		// The second pass starts from the expected names and checks each name's own HKCR key and
		// its ClsId value.
		foreach (string progId in scDtmNames)
		{
			try
			{
				Microsoft.Win32.RegistryKey progIdKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(progId);
				if (progIdKey == null)
				{
					string status = ((dictionary == null) ? "Fehler" : dictionary.Text("8028"));
					string error = ((dictionary == null) ? "Eintrag nicht vorhanden" : dictionary.Text("pat_sId_82"));
					// A row from the first pass is reused by matching its name cell, so a missing
					// key marks that row instead of adding a duplicate.
					System.Windows.Forms.ListViewItem listViewItem = FindItemByName(progId);
					if (listViewItem == null)
					{
						listViewItem = new System.Windows.Forms.ListViewItem(new string[5] { status, error, progId, "", "" });
						listView1.Items.Add(listViewItem);
					}
					else
					{
						listViewItem.SubItems[0].Text = status;
						listViewItem.SubItems[1].Text = error;
					}
					System.Diagnostics.Trace.WriteLine(error + " (" + progId + ")", "DtmDirector ScanRegistry");
					continue;
				}
				// If the ClsId subkey is missing, this throws; the catch below traces the failure
				// and the name is skipped.
				string progClsId = progIdKey.OpenSubKey("ClsId").GetValue("", "").ToString();
				if (string.Equals(scDtmClsIds[scDtmNames.IndexOf(progId.ToUpper())], progClsId, System.StringComparison.OrdinalIgnoreCase))
				{
					// A matching id with no row from the first pass means no suitable HKCR\CLSID
					// entry was found for it, so an error row is added.
					System.Windows.Forms.ListViewItem listViewItem = FindItemByClsId(progClsId);
					if (listViewItem == null)
					{
						listViewItem = ((dictionary == null) ? new System.Windows.Forms.ListViewItem(new string[5] { "Fehler", "Schlüsel \"HKCR\\CLSID\\" + progClsId + "\" fehlt", progId, progClsId, "" }) : new System.Windows.Forms.ListViewItem(new string[5]
						{
							dictionary.Text("8028"),
							dictionary.Text("pat_sId_83", "HKCR\\CLSID\\" + progClsId),
							progId,
							progClsId,
							""
						}));
						listView1.Items.Add(listViewItem);
					}
					System.Diagnostics.Trace.WriteLine("Name OK(" + progId + " " + progClsId + ")", "DtmDirector");
					continue;
				}
				string falseStatus;
				string falseError;
				if (dictionary == null)
				{
					falseStatus = "Fehler";
					falseError = "Falscher Name";
				}
				else
				{
					falseStatus = dictionary.Text("8028");
					falseError = dictionary.Text("pat_sId_82");
				}
				// The row for the id this name points at is relabelled, or a new one is added, and
				// the name key itself is queued.
				System.Windows.Forms.ListViewItem falseItem = FindItemByClsId(progClsId);
				if (falseItem != null)
				{
					falseItem.SubItems[0].Text = falseStatus;
					falseItem.SubItems[1].Text = falseError;
				}
				else
				{
					falseItem = new System.Windows.Forms.ListViewItem(new string[5] { falseStatus, falseError, progId, progClsId, "" });
					listView1.Items.Add(falseItem);
				}
				System.Diagnostics.Trace.WriteLine("False Name (" + progId + " " + progClsId + ")", "DtmDirector");
				scFalseDtmRegistry.Add(progId);
			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("Read ClsId " + progId + " failed: " + ex.Message, "DtmDirector ScanRegistry");
			}
		}
		// The result is recomputed on each scan, so a clean scan turns deletion off again.
		button2.Enabled = scFalseDtmRegistry.Count > 0;
	}

	private void button1_Click(object sender, System.EventArgs e)
	{
		ScanRegistry();
	}

	private void button2_Click(object sender, System.EventArgs e)
	{
		System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.MessageBox.Show("Sollend die fehlerhaften Registry-Einträge gelöscht werden?", "Einträge Löschen", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
		if (dialogResult != System.Windows.Forms.DialogResult.Yes)
		{
			return;
		}
		// Each queued path is deleted under HKCR; the list view is not rescanned afterwards.
		foreach (string item in scFalseDtmRegistry)
		{
			ReadRegistry.DeleteKey(item, Microsoft.Win32.Registry.ClassesRoot);
		}
	}

	private void listView1_SizeChanged(object sender, System.EventArgs e)
	{
	}

	/// <summary>
	/// Returns the first row whose name cell equals sName exactly, including case, or null if no
	/// row matches.
	/// </summary>
	private System.Windows.Forms.ListViewItem FindItemByName(string sName)
	{
		System.Windows.Forms.ListViewItem result = null;
		foreach (System.Windows.Forms.ListViewItem item in listView1.Items)
		{
			if (item.SubItems[2].Text == sName)
			{
				result = item;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first row whose class id cell matches without regard to case, or null. Category
	/// rows also keep ids in this column.
	/// </summary>
	private System.Windows.Forms.ListViewItem FindItemByClsId(string sClsId)
	{
		System.Windows.Forms.ListViewItem result = null;
		foreach (System.Windows.Forms.ListViewItem item in listView1.Items)
		{
			if (string.Equals(item.SubItems[3].Text, sClsId, System.StringComparison.OrdinalIgnoreCase))
			{
				result = item;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Toggling the checkbox runs a full rescan, because category rows are only added during a
	/// scan.
	/// </summary>
	private void cbImplementedCategories_CheckedChanged(object sender, System.EventArgs e)
	{
		ScanRegistry();
	}
}
