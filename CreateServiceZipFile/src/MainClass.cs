using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

class MainClass
{
    //
    // This code expects those arguments in command line
    //  CreateServiceZipFile <DirectoryName>;<ZipFileName>;<ext1>;<ext2>;... [/delete] [/remain;ext1;ext2;...]
    //

    public static void Main(string[] args)
    {
        bool deleteZipped = false;
        List<string> remain = new List<string>();
        string[] part_a = args[0].Split(';');

        for (int i=1; i<args.Length; i++)
        {
            if (args[i].ToLowerInvariant() == "/delete")
            {
                deleteZipped = true;
            }

            if (args[i].ToLowerInvariant().StartsWith("/remain"))
            {
                string[] remain_a = args[i].Split(';');
                for (int j=1; j<remain_a.Length; j++)
                {
                    remain.Add(remain_a[j].ToLowerInvariant());
                }
            }
        }

        try
        {
            string zipfile_name = part_a[1];
            string zipdir_name = Path.Combine(part_a[0], zipfile_name + ".zip");
            
            string[] part_b = zipfile_name.Split('_');
            // Only the first three (or fewer) '_'-separated parts of the zip name form the search prefix.
            string zipfile_wildcard = String.Join("_", part_b, 0, Math.Min(part_b.Length, 3)) + "*.*";

            // Read all matching files from source directory
            string[] files = Directory.GetFiles(part_a[0], zipfile_wildcard);

            // Skip all files that have a higher version than the current file
            part_b = zipfile_name.Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
            string curr_name = part_b[0].ToLowerInvariant();
            int curr_ver = 0;
            if (part_b.Length > 1)
            {
                // A name with no "(n)" suffix, or one that does not parse, keeps version 0, so
                // every matching file with any numeric version above 0 is skipped.
                Int32.TryParse(part_b[part_b.Length-1], out curr_ver);
            }

            // Go over list of files and build list of files to zip
            string lst_zip = "";
            for (int k = 0; k < files.Length; k++)
            {
                string nowith = Path.GetFileNameWithoutExtension(files[k]);
                if (nowith != null)
                {
                    part_b = nowith.Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
                    if (part_b.Length > 1)
                    {
                        // The base name before "(" is compared case-insensitively; files with a
                        // different base, or with no parentheses at all, are never skipped by
                        // version.
                        if (curr_name == part_b[0].ToLowerInvariant())
                        {
                            int tmp_ver = 0;
                            if (Int32.TryParse(part_b[part_b.Length - 1], out tmp_ver))
                            {
                                if (tmp_ver > curr_ver)
                                {
                                    continue;
                                }
                            }
                        }
                    }

                    string ext = Path.GetExtension(files[k]);

                    // Add file to the list of files to be included into zip-file, if 
                    // - Its extension is one of the extensions to be zipped.
                    // - It has the zip-file's name or its extension is not one of "extensions to be remained".
                    if (nowith.Equals(zipfile_name, StringComparison.InvariantCultureIgnoreCase) || !remain.Contains(ext.ToLowerInvariant()))
                    {
                        for (int i = 2; i < part_a.Length; i++)
                        {
                            // Extension match is case-sensitive and includes the dot, e.g. ".dll"
                            // does not match ".DLL"; a path containing ';' would be split apart
                            // later.
                            if (ext == part_a[i])
                            {
                                if (lst_zip != "")
                                {
                                    lst_zip = lst_zip + ";" + files[k];
                                }
                                else
                                {
                                    lst_zip += files[k];
                                }
                            }
                        }
                    }
                }
            }

            // Create zip file using list of files
            string[] file_name = lst_zip.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // An existing zip is updated, not replaced; an entry of the same name is replaced.
            ZipArchiveMode mode = File.Exists(zipdir_name) ? ZipArchiveMode.Update : ZipArchiveMode.Create;
            using (ZipArchive archive = ZipFile.Open(zipdir_name, mode))
            {
                for (int i = 0; i < file_name.Length; i++)
                {
                    if (mode == ZipArchiveMode.Update) archive.GetEntry(Path.GetFileName(file_name[i]))?.Delete();
                    ZipFileExtensions.CreateEntryFromFile(archive, file_name[i], Path.GetFileName(file_name[i]));
                }
            }

            if (deleteZipped)
            {
                using (ZipArchive archive = ZipFile.OpenRead(zipdir_name))
                {
                    for (int i = 0; i < file_name.Length; i++)
                    {
                        // Delete file only if it is NOT in list of "Remain" AND already included into zip-file with same size
                        if (!remain.Contains(Path.GetExtension(file_name[i]).ToLowerInvariant()))
                        {
                            bool isSame = false;

							ZipArchiveEntry entry = archive.GetEntry(Path.GetFileName(file_name[i]));
							using (FileStream fs = File.OpenRead(file_name[i]))
							{
								// Only uncompressed size is compared, not content, before
								// deleting.
								if (entry.Length == fs.Length) isSame = true;
							}
                            if (isSame)
							{
								File.Delete(file_name[i]);
							}
                        }
                    }
                }
            }
         }
        catch (Exception ex)
        {
            // All failures end here, so the tool still exits normally and a build step will not
            // see an error code.
            Console.WriteLine("Exception during processing {0}", ex);
        }
    }
}
