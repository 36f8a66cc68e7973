/*
 * Removes leftovers of products that are no longer installed, using a list of upgrade codes read
 * from an XML file beside the executable. On Windows Vista or newer it first requires the process
 * to hold the Administrator role. For each UpgradeCode element it looks for the packed code under
 * the installer UpgradeCodes keys, in both the native and the Wow6432Node registry views. When a
 * product is found in neither view, its SharedDlls reference counts below its Program Files folder
 * are set to zero, and with the delete flag its files and folders are removed as well. If no
 * listed product was found at all, the same cleanup runs for the VVO folder under Common Files.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Security.Principal;
using Microsoft.Win32;

namespace RemoveSharedFiles
{
	class RemoveFiles
	{
		/// <summary>
		/// Dry-run switch: when set, every File.Delete, Directory.Delete and SetValue is skipped,
		/// but the console still prints what would happen.
		/// </summary>
		private Boolean TEST = false;
		/// <summary>
		/// Set by the "d" or "delete" argument; without it the run only zeroes reference counts and
		/// never deletes files or folders.
		/// </summary>
		private Boolean bDeleteFiles = false;

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args)
		{
			// All the work runs inside the constructor, so constructing the object is the whole
			// program run.
			new RemoveFiles(args);
		}

		public RemoveFiles(string[] args)
		{
			/* check if user has administrator rights */
			Boolean IsAdminRightsNeeded = false;
			Boolean isElevated = false;
			// Below major version 6 no rights check is made and the cleanup proceeds for any user.
			if (Environment.OSVersion.Version.Major >= 6)
			{
				/* Windows Vista and newer */
				IsAdminRightsNeeded = true;

				WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
				if (principal.IsInRole(WindowsBuiltInRole.Administrator))
				{
					isElevated = true;
				}
			}

			// Returning here stops the run before any arguments are parsed or the registry is
			// touched.
			if ((IsAdminRightsNeeded) && (!isElevated))
			{
				MessageBox.Show("Admin rights required to clean the DTM installation", "Clean Registry of DTM Installation");
				return;
			}
			/* user has enough rights to do the cleanup */

			foreach (string arg in args)
			{
				// Arguments are trimmed and compared case-insensitively, so "T", " test" and
				// "TEST" all enable the dry run; unknown arguments are ignored.
				switch (arg.Trim().ToLower())
				{
					case "t":
					case "test":
						this.TEST = true;
						break;

					case "d":
					case "delete":
						this.bDeleteFiles = true;
						break;
				}
			}

			// The upgrade-code list is always loaded from the executable's own folder; it is not
			// taken from an argument.
			String sPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DtmUpgradeCodes.xml");
			XmlDocument doc = ReadXml(sPath);

			RemoveSharedFilesFromRegistryAndFilesystem(doc);

			Console.WriteLine("");
			Console.WriteLine("Press any key to close");
			Console.ReadKey();
		}

		/// <summary>
		/// Always returns a loaded document. An empty path or a missing file yields an empty root
		/// element after showing a message, so the caller's loop finds no products, its counter
		/// stays 0, and the VVO cleanup runs.
		/// </summary>
		public XmlDocument ReadXml(String sPath)
		{
			XmlDocument doc = new XmlDocument();
			if (sPath != "")
			{
				if (File.Exists(sPath))
				{
					doc.Load(sPath);
				}
				else
				{
					doc.LoadXml("<root/>");
					MessageBox.Show("File \"" + sPath + "\" not found", "Clean Registry of DTM Installation");
				}
			}
			else
			{
				MessageBox.Show("No file selected", "Clean Registry of DTM Installation");
				doc.LoadXml("<root></root>");
			}

			return doc;
		}

		public void RemoveSharedFilesFromRegistryAndFilesystem(XmlDocument doc)
		{
			// These keys are opened writable, so SetValue can change the counts; any key that is
			// absent comes back null, and that view is skipped below.
			RegistryKey key_classes = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\Installer\\UpgradeCodes", true);
			RegistryKey key_sharedl = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\SharedDlls", true);
			RegistryKey key2_classes = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Classes\\Installer\\UpgradeCodes", true);
			RegistryKey key2_sharedl = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\SharedDlls", true);

			// The trailing separator makes the prefix match only paths inside the VVO folder, not
			// a sibling folder whose name merely starts with VVO.
			String sVVO = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "VVO\\");
			// The x86 path is derived by replacing text; when the path holds no "Program Files"
			// the two paths match, and the empty result turns the x86 checks off.
			String sVVO_x86 = sVVO.Replace("Program Files", "Program Files (x86)");
			if (sVVO_x86 == sVVO)
				sVVO_x86 = "";

			// Counts hits across both registry views, so a product registered in both adds 2; the
			// value is only compared with 0 at the end.
			int counter = 0;

			XmlElement root = doc.SelectSingleNode("root") as XmlElement;
			XmlNodeList list = root.GetElementsByTagName("UpgradeCode");
			foreach (XmlElement elt in list)
			{
				Boolean bIsInstalled = false;

				String sClsId = elt.GetAttribute("ClsId");
				String sCompressedClsId = elt.GetAttribute("CompressedClsId");

				// A full ClsId wins over a CompressedClsId when both are given; the packed form is
				// what the UpgradeCodes subkeys are named by.
				if (sClsId != "")
				{
					sCompressedClsId = this.CompressClassId(sClsId);
				}
				else if (sCompressedClsId != "")
				{
					sClsId = this.DecompressClassId(sCompressedClsId);
				}

				String sSubPath = elt.GetAttribute("ProgramFilesSubPath");
				// An empty ProgramFilesSubPath makes sInstDir the Program Files folder itself,
				// which is why cleanup is guarded by a non-blank subpath below.
				String sInstDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), sSubPath);
				String sInstDir_x86 = sInstDir.Replace("Program Files", "Program Files (x86)");
				if (sInstDir_x86 == sInstDir)
					sInstDir_x86 = "";
				// Registered files are matched below the folder only, not in a sibling folder
				// whose name starts the same.
				String sInstPrefix = sInstDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				String sInstPrefix_x86 = sInstDir_x86.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

				String sName = elt.GetAttribute("Name");
				if (key_classes != null)
				{
					if (key_classes.OpenSubKey(sCompressedClsId) != null)
					{
						counter++;
						bIsInstalled = true;
						Console.WriteLine(sName + " is installed");
					}
					else
					{
						Console.WriteLine(sName + " is not installed");
					}
				}
				if (key2_classes != null)
				{
					if (key2_classes.OpenSubKey(sCompressedClsId) != null)
					{
						counter++;
						bIsInstalled = true;
						Console.WriteLine(sName + " is installed");
					}
					else
					{
						Console.WriteLine(sName + " is not installed");
					}
				}

				// Cleanup runs only for a product found in neither view and having a subpath.
				if ((!bIsInstalled) && (sSubPath.Trim() != ""))
				{
					Console.WriteLine("  counter for " + sName + " files will be set to \"0\"");
					if (this.bDeleteFiles)
					{
						Console.WriteLine("  and all registered files will be deleted");
					}

					if (key_sharedl != null)
					{
						String[] sValues = key_sharedl.GetValueNames();
						// SharedDlls value names are full file paths; StartsWith here compares
						// case-sensitively, so a path registered in different letter case is not
						// matched.
						foreach (String sValue in sValues)
						{
							if (sValue.StartsWith(sInstPrefix))
							{
								// The file is deleted before its count is zeroed; a delete that
								// throws is ignored, and the count is still set to 0.
								if ((this.bDeleteFiles) && (File.Exists(sValue)))
								{
									if (!TEST)
									{
										try
										{
											File.Delete(sValue);
										}
										catch (Exception)
										{
										}
									}
								}

								if (!TEST)
								{
									try
									{
										// The value is kept and its count is set to 0 as a DWORD
										// rather than being removed.
										key_sharedl.SetValue(sValue, 0, RegistryValueKind.DWord);
									}
									catch (Exception)
									{
									}
								}
							}
							else if (((sInstDir_x86 != null) && (sInstDir_x86 != "")) && (sValue.StartsWith(sInstPrefix_x86)))
							{
								if ((this.bDeleteFiles) && (File.Exists(sValue)))
								{
									if (!TEST)
									{
										try
										{
											File.Delete(sValue);
										}
										catch (Exception)
										{
										}
									}
								}

								if (!TEST)
								{
									try
									{
										key_sharedl.SetValue(sValue, 0, RegistryValueKind.DWord);
									}
									catch (Exception)
									{
									}
								}
							}
						}
					}
					// The same matching and zeroing is repeated for the Wow6432Node SharedDlls
					// key.
					if (key2_sharedl != null)
					{
						String[] sValues = key2_sharedl.GetValueNames();
						foreach (String sValue in sValues)
						{
							if (sValue.StartsWith(sInstPrefix))
							{
								if ((this.bDeleteFiles) && (File.Exists(sValue)))
								{
									if (!TEST)
									{
										try
										{
											File.Delete(sValue);
										}
										catch (Exception)
										{
										}
									}
								}

								if (!TEST)
								{
									try
									{
										key2_sharedl.SetValue(sValue, 0, RegistryValueKind.DWord);
									}
									catch (Exception)
									{
									}
								}
							}
							else if (((sInstDir_x86 != null) && (sInstDir_x86 != "")) && (sValue.StartsWith(sInstPrefix_x86)))
							{
								if ((this.bDeleteFiles) && (File.Exists(sValue)))
								{
									if (!TEST)
									{
										try
										{
											File.Delete(sValue);
										}
										catch (Exception)
										{
										}
									}
								}

								if (!TEST)
								{
									try
									{
										key2_sharedl.SetValue(sValue, 0, RegistryValueKind.DWord);
									}
									catch (Exception)
									{
									}
								}
							}
						}
					}

					// Folders are removed recursively only in delete mode; a failure such as a
					// locked file is swallowed, and the folder may then remain in part.
					if (this.bDeleteFiles)
					{
						if (Directory.Exists(sInstDir))
						{
							Console.WriteLine("  installation directory " + sInstDir + " will be removed");
							if (!TEST)
							{
								try
								{
									Directory.Delete(sInstDir, true);
								}
								catch (Exception)
								{
								}
							}
						}
						if (((sInstDir_x86 != null) && (sInstDir_x86 != "")) && (Directory.Exists(sInstDir_x86)))
						{
							Console.WriteLine("  installation directory " + sInstDir_x86 + " will be removed");
							if (!TEST)
							{
								try
								{
									Directory.Delete(sInstDir_x86, true);
								}
								catch (Exception)
								{
								}
							}
						}
					}
				}
			}
			// Reached only when no listed product was found in either view, which includes a
			// missing or empty XML list; the VVO folder under Common Files is then treated as
			// unused.
			if (counter == 0)
			{
				Console.WriteLine("  counter for VVO files will be set to \"0\"");
				if (this.bDeleteFiles)
				{
					Console.WriteLine("  and all registered files will be deleted");
				}

				if (key_sharedl != null)
				{
					String[] sValues = key_sharedl.GetValueNames();
					foreach (String sValue in sValues)
					{
						if (sValue.StartsWith(sVVO))
						{
							if ((this.bDeleteFiles) && (File.Exists(sValue)))
							{
								if (!TEST)
								{
									try
									{
										File.Delete(sValue);
									}
									catch (Exception)
									{
									}
								}
							}

							if (!TEST)
							{
								try
								{
									key_sharedl.SetValue(sValue, 0, RegistryValueKind.DWord);
								}
								catch (Exception)
								{
								}
							}
						}
						else if ((!string.IsNullOrEmpty(sVVO_x86)) && (sValue.StartsWith(sVVO_x86)))
						{
							if ((this.bDeleteFiles) && (File.Exists(sValue)))
							{
								if (!TEST)
								{
									try
									{
										File.Delete(sValue);
									}
									catch (Exception)
									{
									}
								}
							}

							if (!TEST)
							{
								try
								{
									key_sharedl.SetValue(sValue, 0, RegistryValueKind.DWord);
								}
								catch (Exception)
								{
								}
							}
						}
					}
				}
				if (key2_sharedl != null)
				{
					String[] sValues = key2_sharedl.GetValueNames();
					foreach (String sValue in sValues)
					{
						if (sValue.StartsWith(sVVO))
						{
							if ((this.bDeleteFiles) && (File.Exists(sValue)))
							{
								if (!TEST)
								{
									try
									{
										File.Delete(sValue);
									}
									catch (Exception)
									{
									}
								}
							}

							if (!TEST)
							{
								try
								{
									key2_sharedl.SetValue(sValue, 0, RegistryValueKind.DWord);
								}
								catch (Exception)
								{
								}
							}
						}
						if ((!string.IsNullOrEmpty(sVVO_x86)) && (sValue.StartsWith(sVVO_x86)))
						{
							if ((this.bDeleteFiles) && (File.Exists(sValue)))
							{
								if (!TEST)
								{
									try
									{
										File.Delete(sValue);
									}
									catch (Exception)
									{
									}
								}
							}

							if (!TEST)
							{
								try
								{
									key2_sharedl.SetValue(sValue, 0, RegistryValueKind.DWord);
								}
								catch (Exception)
								{
								}
							}
						}
					}
				}

				if (this.bDeleteFiles)
				{
					if (Directory.Exists(sVVO))
					{
						Console.WriteLine("  installation directory " + sVVO + " will be removed");
						if (!TEST)
						{
							try
							{
								Directory.Delete(sVVO, true);
							}
							catch (Exception)
							{
							}
						}
					}
					if ((!string.IsNullOrEmpty(sVVO_x86)) && (Directory.Exists(sVVO_x86)))
					{
						Console.WriteLine("  installation directory " + sVVO_x86 + " will be removed");
						if (!TEST)
						{
							try
							{
								Directory.Delete(sVVO_x86, true);
							}
							catch (Exception)
							{
							}
						}
					}
				}
			}
			// Printed even when a delete or SetValue call failed, because every failure above is
			// swallowed.
			Console.WriteLine("Complete");
		}

		/// <summary>
		/// Reverses CompressClassId: it reads a 32-character packed code at offsets 0, 8, 12, 16
		/// and 20. For example, "87654321DCBA10FE32547698BADCFE10" becomes
		/// "{12345678-ABCD-EF01-2345-6789ABCDEF01}". Input shorter than 32 characters throws
		/// IndexOutOfRangeException.
		/// </summary>
		public String DecompressClassId(String sCompressedClsId)
		{
			String sClsId = "{";
			char[] ch = sCompressedClsId.Trim().ToCharArray();
			int i = 0;
			{
				for (int j = 0; j < 8; j++)
				{
					sClsId += ch[i + 7 - j].ToString();
				}
			}
			i += 8;
			sClsId += "-";
			for (int j = 0; j < 4; j++)
			{
				sClsId += ch[i + 3 - j].ToString();
			}
			i += 4;
			sClsId += "-";
			for (int j = 0; j < 4; j++)
			{
				sClsId += ch[i + 3 - j].ToString();
			}
			i += 4;
			sClsId += "-";
			for (int j = 0; j < 4; j++)
			{
				// The index i + 1 + j - 2*(j % 2) yields i+1, i, i+3, i+2, which swaps each pair
				// of characters instead of reversing the group.
				sClsId += ch[i + 1 + j - ((j % 2) * 2)].ToString();
			}
			i += 4;
			sClsId += "-";
			for (int j = 0; j < 12; j++)
			{
				sClsId += ch[i + 1 + j - ((j % 2) * 2)].ToString();
			}
			i += 8;
			sClsId += "}";
			return sClsId;
		}
		/// <summary>
		/// Expects a braced GUID with hyphens, starting at index 1 after the brace. The first three
		/// groups are written reversed and the last two have their character pairs swapped.
		/// Example: "{12345678-ABCD-EF01-2345-6789ABCDEF01}" gives 87654321 + DCBA + 10FE + 3254 +
		/// 7698BADCFE10, the 32 characters "87654321DCBA10FE32547698BADCFE10". Letter case is kept
		/// as given.
		/// </summary>
		public String CompressClassId(String sClsId)
		{
			String sCompressedClsId = "";
			char[] ch = sClsId.Trim().ToCharArray();
			int i = 1;
			{
				for (int j = 0; j < 8; j++)
				{
					sCompressedClsId += ch[i + 7 - j].ToString();
				}
			}
			i += 8;
			// Each extra step of 1 skips a hyphen in the braced input.
			i += 1;
			for (int j = 0; j < 4; j++)
			{
				sCompressedClsId += ch[i + 3 - j].ToString();
			}
			i += 4;
			i += 1;
			for (int j = 0; j < 4; j++)
			{
				sCompressedClsId += ch[i + 3 - j].ToString();
			}
			i += 4;
			i += 1;
			for (int j = 0; j < 4; j++)
			{
				sCompressedClsId += ch[i + 1 + j - ((j % 2) * 2)].ToString();
			}
			i += 4;
			i += 1;
			for (int j = 0; j < 12; j++)
			{
				sCompressedClsId += ch[i + 1 + j - ((j % 2) * 2)].ToString();
			}
			i += 8;
			i += 1;
			return sCompressedClsId;
		}
	}
}
