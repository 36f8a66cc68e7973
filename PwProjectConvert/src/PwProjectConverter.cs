using System;
using System.Drawing;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Globalization;

using ADODB;

namespace PwProjectConvert
{
	/// <summary>
	/// Form as UserInterface for converting a project file with class information for external plug-ins
	/// </summary>
	public class PwProjectConverter : System.Windows.Forms.Form
	{
		// Controls
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.Button button1;

		private System.ComponentModel.IContainer components;


		public PwProjectConverter()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//We use it as a message box but it also helps to keep the form like a real window
			richTextBox1.Text = "";
			// The file dialog opens while the form is being constructed; its FileOk handler fills
			// the text box with the results.
			openFileDialog1.ShowDialog(this);
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.DefaultExt = "PW3";
			this.openFileDialog1.Filter = "PACTware project files|*.PW;*.PW3;*.PW4";
			this.openFileDialog1.Multiselect = true;
			this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// richTextBox1
			// 
			this.richTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.richTextBox1.BackColor = System.Drawing.SystemColors.Control;
			this.richTextBox1.Location = new System.Drawing.Point(8, 8);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.Size = new System.Drawing.Size(464, 248);
			this.richTextBox1.TabIndex = 0;
			this.richTextBox1.Text = "richTextBox1";
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point(392, 264);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 1;
			this.button1.Text = "Close";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// PwProjectConverter
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(480, 294);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.richTextBox1);
			this.Name = "PwProjectConverter";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PwProjectConverter";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main method. Usage of this method depends
		/// on additonal command line parameters.
		/// If no arguments are there, we open a windows form
		/// for user interaction.
		/// Otherwise we use the arguments to determine the 
		/// file that should be converted.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			// Exit code for command-line use: 0 on success, 1 if the outer loop failed.
			int iRetValue = 0;

			// Without arguments the window is shown; with arguments each one is taken as a project
			// file path and no result lists are displayed.
			if (args.Length == 0)
			{
				Application.Run(new PwProjectConverter());
			}
			else
			{
				PwProjectFileConverter pwFileConverter = new PwProjectFileConverter();

				iRetValue = pwFileConverter.ConvertFiles(args);
			}


			return iRetValue;
		}


		private void openFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string[] saFilenames;

			saFilenames = this.openFileDialog1.FileNames;
			if (saFilenames.Length > 0)
			{
				this.Cursor = Cursors.WaitCursor;

				PwProjectFileConverter pwFileConverter = new PwProjectFileConverter();

				String[] saConvertedFiles;
				String[] saNotConvertedFiles;
				String[] saCorruptedFiles;

				// Convert the selected files
				pwFileConverter.ConvertFiles(saFilenames,
													out saConvertedFiles,
													out saNotConvertedFiles,
													out saCorruptedFiles);

				this.Cursor = Cursors.Default;

				// A section with no files keeps start and length at 0, so its formatting step
				// below selects nothing.
				int iIndexStartMarker = 0;
				int iLengthMarker = 0;
				int iIndexStartMarker2 = 0;
				int iLengthMarker2 = 0;
				int iIndexStartMarker3 = 0;
				int iLengthMarker3 = 0;

				// Result sets
				richTextBox1.Clear();
				if (saConvertedFiles.Length > 0)
				{
					// First char of marker 1
					iIndexStartMarker = richTextBox1.Text.Length;
					richTextBox1.Text += "Files converted:\n";
					// Length of marker1 without LINEFEED
					iLengthMarker = richTextBox1.Text.Length - iIndexStartMarker;

					foreach (String saItem in saConvertedFiles)
					{
						richTextBox1.Text += "  " + saItem + "\n";
					}
					richTextBox1.Text += "\n";
				}

				if (saNotConvertedFiles.Length > 0)
				{
					// First char of marker 2
					iIndexStartMarker2 = richTextBox1.Text.Length;
					richTextBox1.Text += "No convertion required for:\n";
					// Length of marker 2 without LINEFEED
					iLengthMarker2 = richTextBox1.Text.Length - iIndexStartMarker2;

					foreach (String saItem in saNotConvertedFiles)
					{
						richTextBox1.Text += "  " + saItem + "\n";
					}
					richTextBox1.Text += "\n";
				}

				if (saCorruptedFiles.Length > 0)
				{
					// First char of marker 3
					iIndexStartMarker3 = richTextBox1.Text.Length;
					richTextBox1.Text += "Corrupted files:\n";
					// Length of marker 3 without LINEFEED
					iLengthMarker3 = richTextBox1.Text.Length - iIndexStartMarker3;

					foreach (String saItem in saCorruptedFiles)
					{
						richTextBox1.Text += "  " + saItem + "\n";
					}
					richTextBox1.Text += "\n";
				}

				// Mark the three parts with BOLD and UNDERLINED

				// Mark converted files
				richTextBox1.SelectionStart  = iIndexStartMarker;
				richTextBox1.SelectionLength = iLengthMarker;
				// Styles are applied only after all text is set, because assigning Text to a
				// RichTextBox drops earlier formatting.
				richTextBox1.SelectionFont = new Font(richTextBox1.Font, FontStyle.Underline | FontStyle.Bold);
				// Mark not converted files
				richTextBox1.SelectionStart  = iIndexStartMarker2;
				richTextBox1.SelectionLength = iLengthMarker2;
				richTextBox1.SelectionFont = new Font(richTextBox1.Font, FontStyle.Underline | FontStyle.Bold);
				// Mark corrupted files
				richTextBox1.SelectionStart  = iIndexStartMarker3;
				richTextBox1.SelectionLength = iLengthMarker3;
				richTextBox1.SelectionFont = new Font(richTextBox1.Font, FontStyle.Underline | FontStyle.Bold);
			}
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Stopped first so each timer run opens the dialog only once.
			timer1.Stop();
			openFileDialog1.ShowDialog(this);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}


	/// <summary>
	/// Contains all methods and data that are needed
	/// for updating of PACTware project files.
	/// </summary>
	public class PwProjectFileConverter
	{
		// Contains all class paths that must be changed to .NET assembly path
		protected StringCollection scClasses;
		protected StringCollection scReplaceFrom;
		protected StringCollection scReplaceWith;

		public PwProjectFileConverter()
		{
			// Canonical spellings; matching is case-insensitive and only the letter case of found
			// names is changed.
			scClasses = new StringCollection();
			scClasses.Add("vvoDruckP2.CDruckP2DTM");
			scClasses.Add("ZALVARENPulsP2.CSPFDTMP2");
			scClasses.Add("VEGAFLEXP2.CSPFDTMP2");
			scClasses.Add("ZALVARENSonP2.CSPFDTMP2");
			scClasses.Add("VEGACALP2.CCALP2DTM");
			scClasses.Add("VEGAMET.CMET");
			scClasses.Add("PRADIOC.CMET");
			scClasses.Add("PlicsRadio.CPRAD");

			scReplaceFrom = new StringCollection();
			scReplaceWith = new StringCollection();

			// scReplaceFrom and scReplaceWith are paired by index.
			scReplaceFrom.Add("VEGAWELL 5x HART");
			scReplaceWith.Add("VEGAWELL 5x");
		}

		/// <summary>
		/// Converts a project file and updates
		/// the class names of all external DTMs
		/// (pre .NET)
		/// </summary>
		/// <param name="saFilenames">[IN] Filenames of project files that should be updated</param>
		public int ConvertFiles(String[] saFilenames)
		{
			String[] saConvertedFiles;
			String[] saNotConvertedFiles;
			String[] saCorruptedFiles;

			return ConvertFiles(saFilenames,
													out saConvertedFiles,
													out saNotConvertedFiles,
													out saCorruptedFiles);
		}


		/// <summary>
		/// Converts a project file and updates
		/// the class names of all external DTMs
		/// (pre .NET)
		/// </summary>
		/// <param name="saFilenames">[IN] Filename of project file that should be updated</param>
		/// <param name="saConvertedFiles">[OUT] A list with all successful converted project files</param>
		/// <param name="saNotConvertedFiles">[OUT] A list with all successful checked project files, no convertion was required</param>
		/// <param name="saCorruptedFiles">[OUT] A list with all project files that could not be checked because of errors</param>
		public int ConvertFiles(String[] saFilenames, 
												out String[] saConvertedFiles, 
												out String[] saNotConvertedFiles,
												out String[] saCorruptedFiles)
		{
			int iRetWert = 0;

			//Lists of (non) converted project files and corrupted files
			StringCollection convertedFiles    = new StringCollection();
			StringCollection notConvertedFiles = new StringCollection();
			StringCollection corruptedFiles    = new StringCollection();

			try
			{
				// for all specified project files
				foreach (string sFilename in saFilenames)
				{
					// Builds the output path next to the source, e.g. "C:\p\plant.PW3" gives
					// "C:\p\plant_converted.PW3".
					string sResultFilename = Path.Combine(Path.GetDirectoryName(sFilename),
					Path.GetFileNameWithoutExtension(sFilename) + "_converted" + Path.GetExtension(sFilename));

					//Does file name part exist?
					if (File.Exists(sFilename))
					{
						// Do we have a Access project file?
						if (Path.GetExtension(sFilename).ToLower(new CultureInfo("en")) == ".pw")
						{
							ConvertAccessFile(sFilename, sResultFilename, ref convertedFiles, ref notConvertedFiles, ref corruptedFiles);
						}
						else // we assume a XML project file
						{
							StreamReader srReader = null;
							StreamWriter swWriter = null;

							bool bIsConverted;

							try
							{
								bIsConverted = false;
								srReader = new StreamReader(sFilename, System.Text.Encoding.UTF8);
								string sContent = srReader.ReadToEnd();
								srReader.Close();

								//to find the marker without case sensitivity we need a uppercased version
								String sContentUpper = sContent.ToUpper();

								// Search for occurences of class names to convert
								for (int i = 0; i < scClasses.Count; i++)
								{
									String sClass = scClasses[i];
									int iIndex = sContentUpper.IndexOf(sClass.ToUpper());

									while (iIndex > -1)
									{
										string sResult = sContent.Substring(iIndex, sClass.Length);
										// Only a differently cased spelling is replaced; Replace
										// changes every occurrence of that exact variant, and
										// other variants are caught on later matches.
										if (sResult != sClass) // We have to convert
										{
											sContent = sContent.Replace(sResult, sClass);
											bIsConverted = true;
										}

										// Class names keep their length when replaced, so iIndex
										// stays valid; the uppercased copy is rebuilt so it
										// matches sContent again.
										sContentUpper = sContent.ToUpper();
										iIndex = sContentUpper.IndexOf(sClass.ToUpper(), iIndex + sClass.Length);
									} // index search loop
								} // all class names loop

								// Replace descriptions by another descriptions
								int iSize = scReplaceFrom.Count <= scReplaceWith.Count ? scReplaceFrom.Count : scReplaceWith.Count;
								for (int i = 0; i < iSize; i++)
								{
									String sReplaceFrom = scReplaceFrom[i];
									String sReplaceWith = scReplaceWith[i];

									int iIndex = sContentUpper.IndexOf(sReplaceFrom.ToUpper());

									while (iIndex > -1)
									{
										// This replacement shortens the text ("VEGAWELL 5x HART",
										// 16 chars, becomes "VEGAWELL 5x", 11 chars), so the next
										// search starts after the inserted text rather than the
										// old match.
										sContent = sContent.Replace(sContent.Substring(iIndex, sReplaceFrom.Length), sReplaceWith);
										bIsConverted = true;

										sContentUpper = sContent.ToUpper();
										iIndex = sContentUpper.IndexOf(sReplaceFrom.ToUpper(), iIndex + sReplaceWith.Length);
									} // index search loop
								}




								if (bIsConverted) // Has the file been converted?
								{
									// sContent is not empty here because a match was found, so the
									// buffer size is positive; an existing result file is
									// overwritten.
									swWriter = new StreamWriter(sResultFilename, false, System.Text.Encoding.UTF8, sContent.Length);
									swWriter.Write(sContent);
									swWriter.Close();

									// Entry format, e.g. "plant.PW3 to plant_converted.PW3".
									convertedFiles.Add(Path.GetFileName(sFilename) + " to " + Path.GetFileName(sResultFilename));
								}
								else
								{
									notConvertedFiles.Add(Path.GetFileName(sFilename));
								}
							} // try
							catch (Exception ex)
							{
								// A failure affects only this file; it is listed as corrupted and
								// the loop goes on with the next one.
								Trace.WriteLine("ConvertFiles failed (" + Path.GetFileName(sFilename) + "): " + ex.Message, "PwProjectFileConverter");
								if (srReader != null) srReader.Close();
								if (swWriter != null) swWriter.Close();
								corruptedFiles.Add(Path.GetFileName(sFilename));
							} // catch
						} // not Access format
					}// File exists
				}// for all project files
			} // try
			catch (Exception ex2)
			{
				// Errors outside the per-file handling stop the loop; files already handled stay
				// in their lists.
				Trace.WriteLine("ConvertFiles Error: " + ex2.Message, "PwProjectFileConverter");
				iRetWert = 1; // Indicates an error
			} //catch


			// The output arrays are always created, empty when a list has no entries, so callers
			// can read Length without a null check.
			saConvertedFiles    = new string[convertedFiles.Count];
			saNotConvertedFiles = new string[notConvertedFiles.Count];
			saCorruptedFiles    = new string[corruptedFiles.Count];

			// Return the members
			convertedFiles.CopyTo(saConvertedFiles, 0);
			notConvertedFiles.CopyTo(saNotConvertedFiles, 0);
			corruptedFiles.CopyTo(saCorruptedFiles, 0);


			return iRetWert;
		}

		/// <summary>
		/// Converts a Access project file and updates
		/// the class names of all external DTMs
		/// (pre .NET)
		/// </summary>
		/// <param name="sFilename">[IN] Filename of project file that should be updated</param>
		protected bool ConvertAccessFile(String sFilename, 
																		 String sResultFilename,
																		 ref StringCollection scConvertedFiles, 
																		 ref StringCollection scNotConvertedFiles,
																		 ref StringCollection scCorruptedFiles)
		{
			bool bRetWert = false;
	
			bool bIsConverted = false;

			try
			{
        ADODB.ConnectionClass oAdoConnection = new ADODB.ConnectionClass();
	      ADODB.RecordsetClass  oAdoRs = new ADODB.RecordsetClass();

        // Single quotes are doubled so a path containing ' stays inside the quoted Data Source
        // value.
        String sConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source='" + sFilename.Replace("'", "''") + "';";

	      oAdoConnection.Open(sConnectionString, "", "", 0);

	      // Search for the HART descriptions

				oAdoRs.Open("SELECT * FROM [PARAMETER] WHERE [DEVICENAME] = 'VEGAWELL 5x HART'", 
									 oAdoConnection, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

				// do we found VEGAWELL 5x with HART?
				if (oAdoRs.RecordCount > 0)
				{
					// RecordCount is usable because the recordset was opened with a static cursor.
					bIsConverted = true;
				}
				else
				{
					// A database without matching rows gets no copy and counts as not converted.
					scNotConvertedFiles.Add(Path.GetFileName(sFilename));
				}

				oAdoRs.Close();

				// Close DB connection
				oAdoConnection.Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				bRetWert = false;
				scCorruptedFiles.Add(Path.GetFileName(sFilename));
			}

			if (bIsConverted) // Do we have a convertion?
			{
				//
				//Convert text parameters
				//
				try
				{
					// Only the copy is updated; the original project file is never written.
					if (File.Exists(sResultFilename))
					{
						File.Delete(sResultFilename); 
					}

					File.Copy(sFilename, sResultFilename, true);

					// Open project file as database (Access)
					String sConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source='" + sResultFilename.Replace("'", "''") + "';";

					ADODB.ConnectionClass oAdoConnection = new ADODB.ConnectionClass();

					try
					{
						oAdoConnection.Open(sConnectionString, "", "", 0);

						// Perform convertion
						try
						{
							object r;
							oAdoConnection.Execute("UPDATE [PARAMETER] SET [DEVICENAME] = 'VEGAWELL 5x' WHERE [DEVICENAME] = 'VEGAWELL 5x HART'", out r, 0);

							// Listed as converted only after the UPDATE has run without an
							// exception.
							scConvertedFiles.Add(Path.GetFileName(sFilename) + " to " + Path.GetFileName(sResultFilename));
						}
						catch (Exception ex)
						{
							MessageBox.Show(ex.Message);
							bRetWert = false;
							scCorruptedFiles.Add(Path.GetFileName(sFilename));
						}

						// Close DB connection
						oAdoConnection.Close();
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message);
						bRetWert = false;
						scCorruptedFiles.Add(Path.GetFileName(sFilename));
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
					bRetWert = false;
					scCorruptedFiles.Add(Path.GetFileName(sFilename));
				}
			}

			return bRetWert;
		}
	}
}
