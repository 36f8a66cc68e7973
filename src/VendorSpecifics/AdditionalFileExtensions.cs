/*
 * Collects file extensions from the vendor list held by the VendorSpecifics instance and returns
 * them as flat string arrays, either every kind together or one kind at a time. It also maps an
 * extension back to the vendor that lists it. Every static accessor calls GetInstance afresh and
 * walks VendorFileExts in collection order, so results follow vendor order and then field order.
 * Duplicates across vendors are kept. Nothing is cached, so a collection assigned through the
 * VendorFileExts setter is seen by the next call.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;

namespace VendorSpecifics {
    public class AdditionalFileExtensions {
        /// <summary>
        /// Resolves the instance through VendorSpecifics.GetInstance() instead of a field of its
        /// own, so every static member below reads the collection that the VendorSpecifics instance
        /// holds.
        /// </summary>
        static AdditionalFileExtensions GetInstance() {
            return VendorSpecifics.GetInstance().AdditionalFileExtensions;
        }
        
        /// <summary>
        /// Starts empty. Until vendors are added or the collection is replaced, every accessor
        /// returns an empty array and GetVendorForFileExtension returns String.Empty.
        /// </summary>
        private VendorFileExtensionCollection vendorFileExts = new VendorFileExtensionCollection();

        public VendorFileExtensionCollection VendorFileExts {
            get { return vendorFileExts; }
            set { vendorFileExts = value; }
        }

        public static VendorFileExtensionCollection VendorFileExtensions{get{return GetInstance().VendorFileExts;}}

        /// <summary>
        /// For each vendor, adds the eleven fixed extension fields in this order, then each import
        /// entry's P2 and P3 extensions. Only import entries are null-checked, so a null fixed
        /// field becomes a null array element. ServiceRecordingInfoFileExt is not part of this
        /// list. Example: two vendors, each with one import entry that has both P2 and P3 set, give
        /// 2 × (11 + 2) = 26 elements.
        /// </summary>
        public static string[] AllAdditionalFileExtensions {
            get {
                VendorFileExtensionCollection vendorFileExts = GetInstance().VendorFileExts;
                ArrayList list = new ArrayList();
                foreach(VendorFileExtension vendorFileExt in vendorFileExts) {
                    list.Add(vendorFileExt.FileExtensions.DataViewerFileExt);
                    list.Add(vendorFileExt.FileExtensions.DeviceTrendFileExt);
                    list.Add(vendorFileExt.FileExtensions.DeviceTrendP3FileExt);
                    list.Add(vendorFileExt.FileExtensions.DtmTrendFileExt);
                    list.Add(vendorFileExt.FileExtensions.EchoP2FileExt);
                    list.Add(vendorFileExt.FileExtensions.EchoP3FileExt);
                    list.Add(vendorFileExt.FileExtensions.EventListFileExt);
                    list.Add(vendorFileExt.FileExtensions.ImpedanceFileExt);
                    list.Add(vendorFileExt.FileExtensions.NoteFileExt);
                    list.Add(vendorFileExt.FileExtensions.PeakIndicatorFileExt);
                    list.Add(vendorFileExt.FileExtensions.BackupDescriptionFileExt);
                    foreach(ImportFileExtension importFileExt in vendorFileExt.FileExtensions.ImportFileExts) {
                        if(importFileExt.ImportP2FileExtensions != null)list.Add(importFileExt.ImportP2FileExtensions);
                        if(importFileExt.ImportP3FileExtensions != null)list.Add(importFileExt.ImportP3FileExtensions);
                    }
                }
                // ToArray(typeof(string)) builds a real string[], which the cast needs; ToArray()
                // with no type would return object[] and the cast would throw.
                return (string[])list.ToArray(typeof(string));
            }
        }

        public static string[] AllDataViewerFileExtensions {
            get {
                VendorFileExtensionCollection vendorFileExts = GetInstance().VendorFileExts;
                ArrayList list = new ArrayList();
                foreach(VendorFileExtension vendorFileExt in vendorFileExts) {
                    list.Add(vendorFileExt.FileExtensions.DataViewerFileExt);
                }
                return (string[])list.ToArray(typeof(string));
            }
        }

        /// <summary>
        /// Three entries per vendor, in the order device trend, device trend P3, DTM trend, so
        /// three vendors give nine elements.
        /// </summary>
        public static string[] AllTrendFileExtensions {
            get {
                VendorFileExtensionCollection vendorFileExts = GetInstance().VendorFileExts;
                ArrayList list = new ArrayList();
                foreach(VendorFileExtension vendorFileExt in vendorFileExts) {
                    list.Add(vendorFileExt.FileExtensions.DeviceTrendFileExt);
                    list.Add(vendorFileExt.FileExtensions.DeviceTrendP3FileExt);
                    list.Add(vendorFileExt.FileExtensions.DtmTrendFileExt);
                }
                return (string[])list.ToArray(typeof(string));
            }
        }

        /// <summary>
        /// Two entries per vendor, with P2 before P3.
        /// </summary>
        public static string[] AllEchoFileExtensions {
            get {
                VendorFileExtensionCollection vendorFileExts = GetInstance().VendorFileExts;
                ArrayList list = new ArrayList();
                foreach(VendorFileExtension vendorFileExt in vendorFileExts) {
                    list.Add(vendorFileExt.FileExtensions.EchoP2FileExt);
                    list.Add(vendorFileExt.FileExtensions.EchoP3FileExt);
                }
                return (string[])list.ToArray(typeof(string));
            }
        }

        public static string[] AllEventListFileExtensions {
            get {
                VendorFileExtensionCollection vendorFileExts = GetInstance().VendorFileExts;
                ArrayList list = new ArrayList();
                foreach(VendorFileExtension vendorFileExt in vendorFileExts) {
                    list.Add(vendorFileExt.FileExtensions.EventListFileExt);
                }
                return (string[])list.ToArray(typeof(string));
            }
        }

        public static string[] AllImpedanceFileExtensions {
            get {
                VendorFileExtensionCollection vendorFileExts = GetInstance().VendorFileExts;
                ArrayList list = new ArrayList();
                foreach(VendorFileExtension vendorFileExt in vendorFileExts) {
                    list.Add(vendorFileExt.FileExtensions.ImpedanceFileExt);
                }
                return (string[])list.ToArray(typeof(string));
            }
        }

        public static string[] AllNoteFileExtensions {
            get {
                VendorFileExtensionCollection vendorFileExts = GetInstance().VendorFileExts;
                ArrayList list = new ArrayList();
                foreach(VendorFileExtension vendorFileExt in vendorFileExts) {
                    list.Add(vendorFileExt.FileExtensions.NoteFileExt);
                }
                return (string[])list.ToArray(typeof(string));
            }
        }

        public static string[] AllPeakIndicatorFileExtensions {
            get {
                VendorFileExtensionCollection vendorFileExts = GetInstance().VendorFileExts;
                ArrayList list = new ArrayList();
                foreach(VendorFileExtension vendorFileExt in vendorFileExts) {
                    list.Add(vendorFileExt.FileExtensions.PeakIndicatorFileExt);
                }
                return (string[])list.ToArray(typeof(string));
            }
        }

        /// <summary>
        /// Only this accessor reads ServiceRecordingInfoFileExt; the combined list and the vendor
        /// lookup leave it out.
        /// </summary>
        public static string[] AllServiceRecordingInfoFileExtensions {
            get {
                VendorFileExtensionCollection vendorFileExts = GetInstance().VendorFileExts;
                ArrayList list = new ArrayList();
                foreach(VendorFileExtension vendorFileExt in vendorFileExts) {
                    list.Add(vendorFileExt.FileExtensions.ServiceRecordingInfoFileExt);
                }
                return (string[])list.ToArray(typeof(string));
            }
        }

        public static string[] AllBackupDescriptionFileExtensions {
            get {
                VendorFileExtensionCollection vendorFileExts = GetInstance().VendorFileExts;
                ArrayList list = new ArrayList();
                foreach(VendorFileExtension vendorFileExt in vendorFileExts) {
                    list.Add(vendorFileExt.FileExtensions.BackupDescriptionFileExt);
                }
                return (string[])list.ToArray(typeof(string));
            }
        }

        /// <summary>
        /// Unlike the fixed-field accessors, this skips null P2 and P3 values. The length therefore
        /// depends on how many of them are set, not on the vendor count.
        /// </summary>
        public static string[] AllImportFileExtensions {
            get {
                VendorFileExtensionCollection vendorFileExts = GetInstance().VendorFileExts;
                ArrayList list = new ArrayList();
                foreach(VendorFileExtension vendorFileExt in vendorFileExts) {
                    foreach(ImportFileExtension importFileExt in vendorFileExt.FileExtensions.ImportFileExts) {
                        if(importFileExt.ImportP2FileExtensions != null) list.Add(importFileExt.ImportP2FileExtensions);
                        if(importFileExt.ImportP3FileExtensions != null) list.Add(importFileExt.ImportP3FileExtensions);
                    }
                }
                return (string[])list.ToArray(typeof(string));
            }
        }

        /// <summary>
        /// Returns the name of the first vendor, in collection order, that lists the extension
        /// among its fixed fields or import entries. Null, empty or unmatched input returns
        /// String.Empty. Matching is exact after invariant upper-casing: case may differ, but any
        /// other difference, such as a leading dot present on one side only, does not match.
        /// </summary>
        public static string GetVendorForFileExtension(string extension) {
            if(String.IsNullOrEmpty(extension)) return String.Empty;
            CultureInfo invariantCulture = CultureInfo.InvariantCulture;

            VendorFileExtensionCollection vendorFileExts = GetInstance().VendorFileExts;
            // StringCollection.Contains compares with ordinal equality, which is why both sides
            // are upper-cased. The collection is not cleared between vendors, but an earlier
            // vendor's entry cannot produce a later match, because a hit would already have
            // returned at that vendor. Example: vendors A then B both list "x1"; the input "X1"
            // returns A.
            StringCollection exts = new StringCollection();
            foreach(VendorFileExtension vendorFileExt in vendorFileExts) {
                // Fixed fields are upper-cased without a null check, so each must be non-null here
                // or ToUpper throws; only import entries are guarded.
                exts.Add(vendorFileExt.FileExtensions.DataViewerFileExt.ToUpper(invariantCulture));
                exts.Add(vendorFileExt.FileExtensions.DeviceTrendFileExt.ToUpper(invariantCulture));
                exts.Add(vendorFileExt.FileExtensions.DeviceTrendP3FileExt.ToUpper(invariantCulture));
                exts.Add(vendorFileExt.FileExtensions.DtmTrendFileExt.ToUpper(invariantCulture));
                exts.Add(vendorFileExt.FileExtensions.EchoP2FileExt.ToUpper(invariantCulture));
                exts.Add(vendorFileExt.FileExtensions.EchoP3FileExt.ToUpper(invariantCulture));
                exts.Add(vendorFileExt.FileExtensions.EventListFileExt.ToUpper(invariantCulture));
                exts.Add(vendorFileExt.FileExtensions.ImpedanceFileExt.ToUpper(invariantCulture));
                exts.Add(vendorFileExt.FileExtensions.NoteFileExt.ToUpper(invariantCulture));
                exts.Add(vendorFileExt.FileExtensions.PeakIndicatorFileExt.ToUpper(invariantCulture));
                exts.Add(vendorFileExt.FileExtensions.BackupDescriptionFileExt.ToUpper(invariantCulture));
                foreach(ImportFileExtension importFileExt in vendorFileExt.FileExtensions.ImportFileExts) {
                    if(importFileExt.ImportP2FileExtensions != null) exts.Add(importFileExt.ImportP2FileExtensions.ToUpper(invariantCulture));
                    if(importFileExt.ImportP3FileExtensions != null) exts.Add(importFileExt.ImportP3FileExtensions.ToUpper(invariantCulture));
                }
                // The check runs after each vendor's entries are added, so the loop stops at the
                // first vendor that matches.
                if(exts.Contains(extension.ToUpper(invariantCulture))) return vendorFileExt.VendorName;
            }
            return String.Empty;
        }
    }
}
