/*
 * Runs the service zip tool's Main by reflection on temporary folders and checks the archive
 * entries and the files left behind. The first argument joins the folder, the zip base name and
 * the extensions with semicolons. "/delete" removes the zipped files, and "/remain;ext" keeps
 * files with that extension.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace EddDtmSuite.Tests
{
	public class ZipToolTests
	{
		static string Folder(params string[] files)
		{
			string dir = Path.Combine(Path.GetTempPath(), "zip" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			foreach (string f in files)
				File.WriteAllText(Path.Combine(dir, f), "data of " + f);
			return dir;
		}

		// Main of 047 (CreateServiceZipFile), as the user starts it.
		static void Run(params string[] args)
		{
			// Passing true makes GetType throw if the type cannot be found. The arguments are
			// wrapped in an object array so that Main receives them as one string array.
			Type.GetType("MainClass, CreateServiceZipFile", true).GetMethod("Main").Invoke(null, new object[] { args });
		}

		static string[] Entries(string zip)
		{
			using (ZipArchive archive = ZipFile.OpenRead(zip))
				return archive.Entries.Select(e => e.Name + ":" + e.Length).OrderBy(n => n).ToArray();
		}

		[Fact]
		public void ZipsMatchingFilesUpToItsVersionAndDeletesTheZipped()
		{
			string dir = Folder("Dtm_Service_Log_Lt80(1).txt", "Dtm_Service_Log_Lt80(2).txt", "Dtm_Service_Log_Lt80(3).txt",
				"Dtm_Service_Log_Lt80(2).log", "Dtm_Service_Log_Lt80(1).log", "Dtm_Service_Log_Lt80(1).bak", "Other.txt");

			Run(dir + ";Dtm_Service_Log_Lt80(2);.txt;.log", "/delete", "/remain;.log");

			// A 27-character name plus 8 gives 35 bytes. (3).txt lies past the named (2), and .bak
			// and Other.txt do not match, so none of them is zipped.
			Assert.Equal(new[] { "Dtm_Service_Log_Lt80(1).txt:35", "Dtm_Service_Log_Lt80(2).log:35", "Dtm_Service_Log_Lt80(2).txt:35" },
				Entries(Path.Combine(dir, "Dtm_Service_Log_Lt80(2).zip")));
			// The zipped .txt files are gone, while /remain;.log keeps the .log files on disk.
			Assert.Equal(new[] { "Dtm_Service_Log_Lt80(1).bak", "Dtm_Service_Log_Lt80(1).log", "Dtm_Service_Log_Lt80(2).log",
				"Dtm_Service_Log_Lt80(2).zip", "Dtm_Service_Log_Lt80(3).txt", "Other.txt" },
				Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n).ToArray());
		}

		[Fact]
		public void ZipNameWithFewerThanThreePartsStillZips()
		{
			string dir = Folder("Svc_Log.txt");

			Run(dir + ";Svc_Log;.txt");

			// "Svc_Log" has only two underscore parts, and the tool still creates the zip; 11 + 8
			// gives 19 bytes.
			Assert.Equal(new[] { "Svc_Log.txt:19" }, Entries(Path.Combine(dir, "Svc_Log.zip")));
		}

		[Fact]
		public void SecondRunReplacesTheEntryAndDeletesTheGrownFile()
		{
			string dir = Folder("Dtm_Service_Log_A.txt");
			Run(dir + ";Dtm_Service_Log_A;.txt");
			File.AppendAllText(Path.Combine(dir, "Dtm_Service_Log_A.txt"), "more");

			Run(dir + ";Dtm_Service_Log_A;.txt", "/delete");

			// The first run stores 29 bytes and the appended "more" brings the file to 33. The
			// second run leaves a single entry of 33 bytes and deletes the file.
			Assert.Equal(new[] { "Dtm_Service_Log_A.txt:33" }, Entries(Path.Combine(dir, "Dtm_Service_Log_A.zip")));
			Assert.False(File.Exists(Path.Combine(dir, "Dtm_Service_Log_A.txt")));
		}
	}
}
