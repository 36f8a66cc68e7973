/*
 * Shows one note as a bold header line above a multiline text box. Setting NoteTimeStamp or
 * UserName rebuilds the header. IsInEditMode switches the box between read-only and editable and
 * records the text at that moment as a baseline. When the box loses focus in edit mode, a
 * non-blank text that differs from the baseline raises NoteChanged once and becomes the new
 * baseline.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    /// <summary>
    /// One operator note of AddNote: a header with time stamp and user, the text below it. The
    /// text can be edited while IsInEditMode; leaving it with a changed, non-empty text raises
    /// NoteChanged.
    /// </summary>
    public class AddNoteItem : UserControl
    {
        public delegate void NoteChangedEvent(object sender);
        public event NoteChangedEvent NoteChanged;

        private Label labelHeader;
        private TextBox textBoxNote;
        /// <summary>
        /// Until NoteTimeStamp is set, the header shows the moment the item was created.
        /// </summary>
        private DateTime noteTimeStamp = DateTime.Now;
        private string userName = "";
        private bool isInEditMode;
        /// <summary>
        /// Baseline for change detection, reset by NoteText, by IsInEditMode and after each
        /// NoteChanged, so leaving the box twice with the same text raises the event only once.
        /// </summary>
        private string textAtEditStart = "";

        public AddNoteItem()
        {
            labelHeader = new Label();
            labelHeader.Dock = DockStyle.Top;
            labelHeader.Height = 16;
            labelHeader.Font = new Font(Font, FontStyle.Bold);
            textBoxNote = new TextBox();
            textBoxNote.Multiline = true;
            textBoxNote.ScrollBars = ScrollBars.Vertical;
            textBoxNote.Dock = DockStyle.Fill;
            textBoxNote.Leave += new EventHandler(textBoxNote_Leave);
            // textBoxNote is added before labelHeader because the control added last is docked
            // first: the label takes the top 16 pixels and the text box fills the rest.
            Controls.Add(textBoxNote);
            Controls.Add(labelHeader);
            Size = new Size(304, 64);
            IsInEditMode = false;
            updateHeader();
        }

        public string NoteText
        {
            get { return textBoxNote.Text; }
            set
            {
                // Setting the text from code also moves the baseline, so it never raises
                // NoteChanged.
                textBoxNote.Text = value;
                textAtEditStart = value;
            }
        }

        public DateTime NoteTimeStamp
        {
            get { return noteTimeStamp; }
            set
            {
                noteTimeStamp = value;
                updateHeader();
            }
        }

        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                updateHeader();
            }
        }

        public bool IsInEditMode
        {
            get { return isInEditMode; }
            set
            {
                isInEditMode = value;
                textBoxNote.ReadOnly = !value;
                textBoxNote.BackColor = value ? SystemColors.Window : SystemColors.Control;
                // Both entering and leaving edit mode reset the baseline, so only typing done
                // during the current edit counts.
                textAtEditStart = textBoxNote.Text;
                if (value)
                    textBoxNote.Focus();
            }
        }

        private void updateHeader()
        {
            // "g" is the current culture's short date plus short time, without seconds.
            labelHeader.Text = noteTimeStamp.ToString("g") + "   " + userName;
        }

        private void textBoxNote_Leave(object sender, EventArgs e)
        {
            // Text of only spaces counts as blank and is never reported, so a note cannot be
            // changed to empty this way.
            if (isInEditMode && textBoxNote.Text.Trim() != "" && textBoxNote.Text != textAtEditStart)
            {
                textAtEditStart = textBoxNote.Text;
                if (NoteChanged != null)
                    NoteChanged(this);
            }
        }
    }
}
