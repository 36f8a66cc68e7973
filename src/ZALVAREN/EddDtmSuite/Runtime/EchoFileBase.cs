using System;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Abstrakt Basisklasse für Dateizugriff auf Echodateien
	/// </summary>
	public abstract class EchoFileBase
	{
        /// <summary>
        /// Base for binary, text and XML echo file access. Derived classes own the stream and
        /// record layout; this class only holds names, errors and the sensor and file info objects
        /// created in the constructor.
        /// </summary>
        protected string filename;
        protected string filepath;
        protected string fileext;
        protected string filenameTemp;
        protected string filepathTemp;

        /// <summary>
        /// Holds the message of the last failed read; ClearLastError resets it to an empty string,
        /// and no member of this class sets it otherwise.
        /// </summary>
        protected string lastError;
		private EchoSensorInfo sensorInfo;
        private EchoFileInfo fileInfo;

        protected TextProvider dictionary;

        /// <summary>
        /// Write-only switch for derived classes, false until the constructor's default is
        /// overridden through StoredCurvesFromDevice.
        /// </summary>
        protected bool bStoredCurvesFromDevice;

		// Eigenschaften
        /// <summary>
        /// Infos zum Sensor
        /// </summary>
		public EchoSensorInfo SensorInfo { get { return sensorInfo; } protected set { sensorInfo = value; } }

        /// <summary>
        /// Infos zur Datei z.B. Dateiversion
        /// </summary>
        public EchoFileInfo FileInfo { get { return fileInfo; } }
        
        /// <summary>
        /// Dateiname ohne Pfad
        /// </summary>
        public string Filename { get { return filename; } set { filename = value; } }

        /// <summary>
        /// Pfad
        /// </summary>
        public string Filepath { get { return filepath; } set { filepath = value; } }

        /// <summary>
        /// Erweiterung
        /// </summary>
        public string Fileext { get { return fileext; } set { fileext = value; } }

        /// <summary>
        /// Dateiname ohne Pfad für temporäre Datei
        /// </summary>
        public string FilenameTemp { get { return filenameTemp; } set { filenameTemp = value; } }

        /// <summary>
        /// Pfad für temporäre Datei
        /// </summary>
        public string FilepathTemp { get { return filepathTemp; } set { filepathTemp = value; } }

        /// <summary>
        /// Gibt ein Fehlerwert beim letzten Lesevorgang
        /// </summary>
        public string LastError { get { return lastError; } }

        /// <summary>
        /// Dictionary zur Übersetzung von Texten
        /// </summary>
        public TextProvider Dictionary { set { dictionary = value; } }
        public bool StoredCurvesFromDevice { set { bStoredCurvesFromDevice = value; } }
        /// <summary>
        /// File format versions that derived classes write for the P2 and P3 record formats; both
        /// are currently 8.
        /// </summary>
        public static readonly int CurrentFileVersionP2 = 8;
        public static readonly int CurrentFileVersionP3 = 8;

        /// <summary>
        /// Extensions come from vendor-specific settings, so matching a file by extension must use
        /// these fields rather than literal strings.
        /// </summary>
        public static readonly string EchoCurveExt = global::VendorSpecifics.FileExtensions.EchoP1FileExtension;
        public static readonly string EchoCurveP2Ext = global::VendorSpecifics.FileExtensions.EchoP2FileExtension;
        public static readonly string EchoCurveP3Ext = global::VendorSpecifics.FileExtensions.EchoP3FileExtension;

		// Methoden
		/// <summary>
		/// Setzt Fehlermeldung zurück
		/// </summary>
        public void ClearLastError()
        {
            lastError = "";
        }

        /// <summary>
        /// Current index of last shot red from the file
        /// </summary>
        public abstract int CurrentIndex { get; set; }
        /// <summary>
        /// Erster Zeitwert
        /// </summary>
        public abstract double CurveTimeFirst { get; }
        /// <summary>
        /// Letzter Zeitwert
        /// </summary>
        public abstract double CurveTimeLast { get; }
        /// <summary>
        /// Gibt den Index zum vorgegebenen Zeitpunkt zurück.
        /// Die Methode geht davon aus, dass die Datensätze chronologisch nacheinander in der Datei
        /// gespeichert wurden.
        /// Bei Angabe eines Zeitpunktes, für den keine Zeitpunkt existiert, wird der Index
        /// zum letzten Datensatz vor dem  geforderten Zeitpunkt zurückgegeben.
        /// Liegt der angegebene Zeitpunkt ausserhalb des Bereichs der in der Datei enthaltenen Datensätze
        /// wird -1 zurückgegeben.
        /// </summary>
        /// <param name="timeVal"></param>
        /// <returns></returns>
        public abstract long GetIdxForTime(double timeVal);

		/// <summary>
		/// Datensatz an die Datei anhängen
		/// </summary>
		/// <param name="shot">Der anzuhängende Datensatz</param>
		/// <returns>False = fehlgeschlagen</returns>
        public abstract bool AddShot(EchoShot shot);
		/// <summary>
		/// Datei öffnen
		/// </summary>
		/// <returns>False = fehlgeschlagen</returns>
        public abstract bool Open();
        public abstract bool Create();
		/// <summary>
		/// Datei schliessen
		/// </summary>
        public abstract void Close();
        /// <summary>
        /// Datei unter anderem Namen speichern
        /// </summary>
        /// <param name="sFilename"></param>
        /// <returns></returns>
        public abstract bool SaveAs(string sFilename);

		/// <summary>
		/// Prüfen, ob Datei geöffnet ist
		/// </summary>
		/// <returns>True falls geöffnet</returns>
        public abstract bool IsOpened();
        /// <summary>
        /// Anzahl der Datensätze
        /// </summary>
        public abstract int Length
        {
            get;
        }
        /// <summary>
        /// Set by derived classes when a file is opened or written; stays 0 until then.
        /// </summary>
        protected long fileLength = 0;
        /// <summary>
        /// Aktueller Datensatz
        /// </summary>
        public abstract EchoShot CurrentData
        {
            get;
        }
        /// <summary>
        /// Datensatz für bestimmten Index
        /// </summary>
        /// <param name="iIndex">Index</param>
        /// <returns>Datensatz</returns>
        public virtual  EchoShot GetEchoShotFromIndex(int iIndex, params EchoShot.EchoShotItems[] esiToLoad)
        {
		    // Delegates to the derived reader; an empty esiToLoad means every item is loaded, as
		    // the record parsers in EchoShot treat it.
		    EchoShot shot = loadDataFromIndex(iIndex, esiToLoad);
            return shot;
        }
        /// <summary>
        /// Gibt an, ob die Datei  nur gelesen ist
        /// </summary>
        /// <returns></returns>
        public virtual bool IsReadOnly()
        {
            // Default is writable and Delete reports failure; derived classes that support these
            // override them.
            return false;
        }
        /// <summary>
        /// Datei löschen
        /// </summary>
        /// <returns>True, wenn Operation erfolgreich</returns>
        public virtual bool Delete()
        {
            return false;
        }
		/// <summary>
        /// Datensatz aus Datei lesen für Index
		/// </summary>
		/// <param name="index">Datensatz-Nr</param>
		/// <returns>Datensatz</returns>
        protected abstract EchoShot loadDataFromIndex(int index, params EchoShot.EchoShotItems[] esiToLoad);
        public long FileLength
        {
            get { return fileLength; }
        }

        /// <summary>
        /// All path parts start empty rather than null, so string concatenation on them never
        /// throws before a file is assigned.
        /// </summary>
        public EchoFileBase()
        {
            filename = "";
            filepath = "";
            fileext = "";
            filenameTemp = "";
            filepathTemp = "";
            fileInfo = new EchoFileInfo();
            sensorInfo = new EchoSensorInfo();
            bStoredCurvesFromDevice = false;
        }
    }
}
