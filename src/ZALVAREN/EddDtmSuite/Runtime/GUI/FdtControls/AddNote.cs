/*
 * Shows the service-record notes as a vertical stack of AddNoteItem controls inside a scrolling
 * panel and lets the user add new ones. Initialisation fills the Notes list with one empty
 * editable note, then reads the note file into further items. CreateNewNote keeps Notes ordered
 * newest first and positions each control to match that order. Each NoteChanged event from an item
 * rewrites the whole note file from the non-blank items, storing time stamps in UTC. Blank notes
 * that lose focus are removed unless they are the topmost one, and a service callback reporting
 * that the record is no longer online closes the UI through a short timer.
 */
#region Using Directives

using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections; //using ArrayList
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

#endregion


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    #region Public Classes

    /// <summary>
    /// User interface which shows the notes and allows adding new ones.
    /// </summary>
    public class AddNote : FdtControlBase
    {
        #region Private Attributes

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Set at the end of addFdtAxInit so that the first paint without focus moves focus to this
        /// control; it is cleared after that single use.
        /// </summary>
        private bool bFirstTime = false;

        /// <summary>
        /// List which holds the note controls
        /// </summary>
        private ArrayList Notes;

        /// <summary>
        /// True if the user interface is beeing closed
        /// </summary>
        private bool isClosing = false;

        private Button cmdNewNote;
        private Button cmdCancel;
        private Panel panelNotes;
        /// <summary>
        /// Designer sample item that stays hidden and is never added to Notes, so saving and the
        /// Notes-based positioning ignore it.
        /// </summary>
        private AddNoteItem addNoteItemExcample;
        private GroupBox groupBoxNotes;

        #endregion


        //
        // Constructor
        //

        public AddNote()
        {
            InitializeComponent();
        }


        //
        // Member Functions
        //

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose releases the designer container; the base call runs in both
            // cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelNotes = new System.Windows.Forms.Panel();
            this.addNoteItemExcample = new AddNoteItem();
            this.cmdNewNote = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.groupBoxNotes = new System.Windows.Forms.GroupBox();
            this.panelNotes.SuspendLayout();
            this.groupBoxNotes.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelNotes
            // 
            this.panelNotes.AutoScroll = true;
            this.panelNotes.Controls.Add(this.addNoteItemExcample);
            this.panelNotes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelNotes.Location = new System.Drawing.Point(3, 16);
            this.panelNotes.Name = "panelNotes";
            this.panelNotes.Size = new System.Drawing.Size(410, 245);
            this.panelNotes.TabIndex = 4;
            // 
            // addNoteItemExcample
            // 
            this.addNoteItemExcample.IsInEditMode = true;
            this.addNoteItemExcample.Location = new System.Drawing.Point(24, 16);
            this.addNoteItemExcample.Name = "addNoteItemExcample";
            this.addNoteItemExcample.NoteText = "Beispiel Text";
            this.addNoteItemExcample.NoteTimeStamp = new System.DateTime(2016, 7, 7, 18, 46, 33, 931);
            this.addNoteItemExcample.Size = new System.Drawing.Size(304, 64);
            this.addNoteItemExcample.TabIndex = 0;
            this.addNoteItemExcample.UserName = "jdoe";
            this.addNoteItemExcample.Visible = false;
            // 
            // cmdNewNote
            // 
            this.cmdNewNote.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdNewNote.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdNewNote.Location = new System.Drawing.Point(8, 280);
            this.cmdNewNote.Name = "cmdNewNote";
            this.cmdNewNote.Size = new System.Drawing.Size(136, 24);
            this.cmdNewNote.TabIndex = 5;
            this.cmdNewNote.Text = "Neue Notiz erstellen";
            this.cmdNewNote.Click += new System.EventHandler(this.cmdNewNote_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdCancel.Location = new System.Drawing.Point(352, 280);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(72, 24);
            this.cmdCancel.TabIndex = 1;
            this.cmdCancel.Text = "Beenden";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // groupBoxNotes
            // 
            this.groupBoxNotes.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.groupBoxNotes.Controls.Add(this.panelNotes);
            this.groupBoxNotes.Location = new System.Drawing.Point(8, 8);
            this.groupBoxNotes.Name = "groupBoxNotes";
            this.groupBoxNotes.Size = new System.Drawing.Size(416, 264);
            this.groupBoxNotes.TabIndex = 6;
            this.groupBoxNotes.TabStop = false;
            this.groupBoxNotes.Text = "Notizen";
            // 
            // AddNote
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(360, 132);
            this.Controls.Add(this.groupBoxNotes);
            this.Controls.Add(this.cmdNewNote);
            this.Controls.Add(this.cmdCancel);
            this.Name = "AddNote";
            this.Size = new System.Drawing.Size(432, 312);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.AddNote_Paint);
            this.panelNotes.ResumeLayout(false);
            this.groupBoxNotes.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// FDT method: Initializes the user interface and loads the notes.
        /// </summary>
        protected override bool addFdtAxInit()
        {
            cmdCancel.Text = dictionary.Text("13"); 
            cmdNewNote.Text = dictionary.Text("taltavio_sId_151127_185128"); 
            groupBoxNotes.Text = dictionary.Text("taltavio_sId_151127_121605");  
            // Notes must exist before CreateNewNote, which reads and inserts into it.
            Notes = new ArrayList();

            //Create new empty note
            CreateNewNote();
            // The empty note is created first with the current time, so loaded notes with earlier
            // time stamps are inserted below it and it stays at index 0, the slot that AddNewNote
            // reuses and addNoteItem_Leave keeps.
            LoadNotesFromServiceRecordFile();

            //Ensure that the control gets the focus
            bFirstTime = true;
            return true;
        }


        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            closeUIRequest();
        }

        private void AddNote_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Runs on every paint, but the flag limits the focus grab to the first paint after
            // initialisation in which the control is unfocused.
            if (!this.Focused
             && bFirstTime)
            {
                bFirstTime = false;
                Focus();
            }
        }


        /// <summary>
        /// Reuses the topmost AddNoteItem control if its content is an empty
        /// string, otherwise CreateNewNote is called.
        /// </summary>
        private void AddNewNote()
        {
            // Only the first note is checked for reuse; with Notes sorted newest first this is the
            // most recent one.
            if (Notes.Count > 0 // At least one control exist
             && Notes[0] is AddNoteItem)
            {
                AddNoteItem newNote = Notes[0] as AddNoteItem;

                // A note holding only whitespace counts as empty. Its text is cleared, it is
                // stamped with the current time and reopened for editing instead of stacking
                // another empty note, and its place in Notes is not changed.
                if (newNote.NoteText.Trim() == "")
                {
                    newNote.NoteText = "";
                    newNote.NoteTimeStamp = DateTime.Now;
                    newNote.IsInEditMode = true;
                }
                else
                {
                    CreateNewNote();
                }
            }
            else
            {
                CreateNewNote();
            }
        }


        /// <summary>
        /// Creates a new AddNoteItem control
        /// </summary>
        /// <returns></returns>
        private AddNoteItem CreateNewNote()
        {
            // New user notes start blank, stamped now and attributed to the logged-on Windows user
            // name.
            return CreateNewNote(DateTime.Now, "", Environment.UserName);
        }

        /// <summary>
        /// Creates a new AddNoteItem control
        /// </summary>
        /// <returns></returns>
        private AddNoteItem CreateNewNote(DateTime TimeStamp, string Text, string User)
        {
            // Layout is suspended on both the panel and this control while the item is added and
            // the stack is moved, and resumed after insertion.
            panelNotes.SuspendLayout();
            SuspendLayout();
            AddNoteItem newNote = new AddNoteItem();
            panelNotes.Controls.Add(newNote);
            newNote.Location = new Point(0, 0);
            newNote.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            // Width follows the panel's current client width minus 2, and the anchor keeps it
            // stretched on resize; the height is the item's own default.
            newNote.Size = new Size(panelNotes.ClientRectangle.Width - 2, newNote.Height);
            newNote.IsInEditMode = true;

            // Each item is wired to the removal check on focus loss and to the save on edit;
            // addNoteItem_Leave unhooks both before disposing the item.
            newNote.Leave += new System.EventHandler(addNoteItem_Leave);
            newNote.NoteChanged += new AddNoteItem.NoteChangedEvent(newNote_NoteChanged);

            newNote.UserName = User;
            newNote.NoteText = Text;
            newNote.NoteTimeStamp = TimeStamp;

            // Notes is kept in descending time stamp order. insertNextTo becomes the first index
            // whose note is older; that note and every later one move down by one item height,
            // while the new control sits under the last newer note. Example: tops 0 and 64, height
            // 64, stamps 10:00 and 08:00, new note 09:00. It gets Top 64, the 08:00 note moves to
            // 128, and the new note is inserted at index 1.
            int insertNextTo = -1;
            for (int idx = 0; idx < Notes.Count; idx++)
            {
                AddNoteItem item = Notes[idx] as AddNoteItem;
                if (TimeStamp > item.NoteTimeStamp)
                {
                    if (insertNextTo == -1)
                    {
                        insertNextTo = idx;
                    }
                    item.Top += item.Height;
                }
                
                // Equal time stamps do not count as older, so a note with the same stamp goes
                // after the existing ones. If no note is older, Top ends at the last note's
                // Bottom, or stays 0 for an empty list.
                if (insertNextTo == -1)
                {
                    newNote.Top = item.Bottom;
                }
            }
            // A value of -1 means no older note exists, so the new one is appended.
            if (insertNextTo >= 0)
            {
                Notes.Insert(insertNextTo, newNote);
            }
            else
            {
                Notes.Add(newNote);
            }
            
            panelNotes.ResumeLayout(false);
            ResumeLayout(false);

            // The last entry is the lowest control, so its Bottom sets the scrollable height; the
            // width stays unchanged.
            if (Notes.Count > 0)
            {
                panelNotes.AutoScrollMinSize = new Size(panelNotes.AutoScrollMinSize.Width,
                    (Notes[Notes.Count - 1] as AddNoteItem).Bottom);
            }
            Refresh();
            return newNote;
        }

        /// <summary>
        /// Called when the focus leaves the AddNoteItem control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addNoteItem_Leave(object sender, EventArgs e)
        {
            if (sender is AddNoteItem)
            {
                AddNoteItem noteItem = sender as AddNoteItem;
                // Only whitespace-only notes are removed on focus loss; a note with text stays.
                if (noteItem.NoteText.Trim() == "")
                {
                    int noteId = Notes.IndexOf(noteItem);
                    // Index 0 is excluded, so the topmost blank note survives as the entry slot,
                    // and -1 (item not in Notes) is skipped as well.
                    if (noteId > 0)
                    {
                        panelNotes.SuspendLayout();
                        SuspendLayout();
                        Notes.RemoveAt(noteId);
                        panelNotes.Controls.Remove(noteItem);
                        noteItem.Leave -= new System.EventHandler(addNoteItem_Leave);
                        noteItem.NoteChanged -= new AddNoteItem.NoteChangedEvent(newNote_NoteChanged);
                        // Closes the gap: each following note takes the Top of the one before it,
                        // starting with the removed note's Top. For example, removing the note at
                        // 64 moves notes at 128 and 192 to 64 and 128.
                        int top = noteItem.Top;
                        for (int idx = noteId; idx < Notes.Count; idx++)
                        {
                            if (Notes[idx] is AddNoteItem)
                            {
                                AddNoteItem myNote = Notes[idx] as AddNoteItem;
                                int tmp = myNote.Top;
                                myNote.Top = top;
                                top = tmp;
                            }
                        }
                        noteItem.Dispose();
                    }
                    panelNotes.ResumeLayout(false);
                    ResumeLayout(false);
                    // Scroll height is recomputed from the new last note.
                    if (Notes.Count > 0)
                    {
                        panelNotes.AutoScrollMinSize = new Size(panelNotes.AutoScrollMinSize.Width,
                            (Notes[Notes.Count - 1] as AddNoteItem).Bottom);
                    }

                    Refresh();
                }
            }
        }


        /// <summary>
        /// Called when a note item has been successfully edited
        /// </summary>
        /// <param name="sender"></param>
        private void newNote_NoteChanged(object sender)
        {
            // Every successful edit rewrites the whole file from the current Notes list.
            SaveNotesToServiceRecordFile();
        }


        private void cmdNewNote_Click(object sender, System.EventArgs e)
        {
            AddNewNote();
        }

        /// <summary>
        /// Loads the notes and returns the number of notes loaded
        /// </summary>
        /// <returns></returns>
        private int LoadNotesFromServiceRecordFile()
        {
            string NoteExtension = string.Empty;
            // Reading the extension can raise LoadXmlException; then a message naming the file is
            // shown and zero notes are loaded.
            try
            {
                NoteExtension = VendorSpecifics.FileExtensions.NoteFileExtension;
            }
            catch (VendorSpecifics.LoadXmlException ex)
            {
                context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("taltavio_sId_50", ex.FileName));
                return 0;
            }

            int cnt = 0;
            // The note file path is the service record file name base plus the extension; a
            // missing file just means no notes, and 0 is returned.
            string FileName = context.ServiceRecordFileNameBase + NoteExtension;
            if (File.Exists(FileName))
            {
                NotesExport notesExport = NotesExport.Deserialize(FileName);

                foreach (NoteExport note in notesExport.Notes)
                {
                    // Stored stamps are UTC and are converted to local time before CreateNewNote
                    // orders them; loaded notes are then taken out of edit mode, unlike new ones.
                    AddNoteItem newNote = CreateNewNote(note.TimeStamp.ToLocalTime(),
                        note.Text, note.User);
                    newNote.IsInEditMode = false;
                    cnt++;
                }
            }
            return cnt;
        }

        /// <summary>
        /// Saves the notes and returns true if the notes are saved sucessfully.
        /// </summary>
        /// <returns></returns>
        private bool SaveNotesToServiceRecordFile()
        {
            try
            {
                // A fresh export is built on each call, so the saved file reflects Notes in list
                // order at save time.
                string FileName = context.ServiceRecordFileNameBase + VendorSpecifics.FileExtensions.NoteFileExtension;
                // The serial number from the online info is parsed to a long and stored with the
                // export.
                long serial = DtmMethodsBase.LongParse(context.OnlineInfo.SerialNumber);
                NotesExport xNotes = new NotesExport(serial);
                foreach (AddNoteItem item in Notes)
                {
                    // Blank or whitespace-only notes, such as the empty entry slot, are not
                    // written.
                    if (item.NoteText.Trim() != "")
                    {
                        // Local stamps are stored as UTC, matching the ToLocalTime conversion on
                        // load.
                        xNotes.AddNote(item.NoteText, item.UserName, item.NoteTimeStamp.ToUniversalTime());
                    }
                }

                xNotes.Serialize(FileName);
                return true;
            }
            catch (VendorSpecifics.LoadXmlException ex)
            {
                context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("taltavio_sId_50", ex.FileName));
                return false;
            }
            catch (Exception ex)
            {
                // Any other failure is written to debug output and shown to the user; false
                // reports that nothing was saved.
                System.Diagnostics.Debug.WriteLine("SaveNotesToServiceRecordFile Error: " + ex.Message);
                context.SpecificFunctionContext.FdtExclamationBox(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// This method will be called by the DTM-Proxy.<br/>
        /// Closes the user interface when the service record is no longer open.
        /// </summary>
        /// <param name="messageType">Type of the message</param>
        /// <param name="messageData">Data of the message</param>
        protected override void serviceCallback(String messageType, String messageData)
        {
            // Only messages of type ServiceCallback are handled; all others return at once.
            if (messageType != "ServiceCallback")
            {
                return;
            }


            // isClosing ensures that only one close timer is started, even if several callbacks
            // arrive while the record is not online.
            if (context.ServiceRecordState != ServiceRecordStates.online
                && isClosing == false)
            {
                isClosing = true;
                //Closes the UI with a small delay. This is necessary
                //due to an incompability of dotNET eventhandling to
                //ActiveX/Win32 environment.
                System.Windows.Forms.Timer createRecordTimer = new System.Windows.Forms.Timer();
                createRecordTimer.Interval = 100;
                createRecordTimer.Tick += new EventHandler(timerCloseUi_Tick);
                createRecordTimer.Start();
            }
        }

        /// <summary>
        /// Called when the UI has to be closed to close the Visu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerCloseUi_Tick(object sender, EventArgs e)
        {
            if (sender is System.Windows.Forms.Timer)
            {
                System.Windows.Forms.Timer closeTimer = sender as System.Windows.Forms.Timer;
                // The timer stops and unhooks itself on its first tick, so each timer sends the
                // close request once.
                closeTimer.Stop();
                closeTimer.Tick -= new EventHandler(timerCloseUi_Tick);
            }
            closeUIRequest();
        }

    }
    #endregion
}
