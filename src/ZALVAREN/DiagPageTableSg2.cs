/*
 * Builds a vertical table of row controls from an item info list and lets callers update each row
 * afterwards by its index. InitTable creates one control per item according to its control type
 * (read-only text box, button, multiline text box, expander or label) and stores it in the rows
 * array, whose indexes match the item list. The Set methods look a row up by that index, ignore
 * indexes out of range and act only on the control kinds they test for. Button clicks are
 * forwarded through OnAction, and the Resize handler re-stacks all child controls and reports
 * changes of the total height through MinimalSizeChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page;

namespace ZALVAREN
{
  namespace EddDtmSuite
  {
    namespace Runtime
    {
      namespace Controls
      {
        namespace ExListControl
        {
          namespace Page
          {
            public partial class DiagPageTableSg2 : ExListPageBase
            {
              public delegate void OnActionEvent(string tableId, string actionId);

              /// <summary>
              /// Raised from rowBt_Click with this page's Name as the table id and the clicked
              /// button's Name, which InitTable sets from the item's Name.
              /// </summary>
              public event DiagPageTableSg2.OnActionEvent OnAction;
              /// <summary>
              /// Raised by the Resize handler with the new total height, and only when re-stacking
              /// changes minimalHeight; InitTable sets minimalHeight without raising it.
              /// </summary>
              public event Action<int> MinimalSizeChanged;
              /// <summary>
              /// One control per row, with the same indexes as the item list given to InitTable; it
              /// starts as an empty array, so RowCount, the Set methods and InitTable's removal
              /// loop work before the first InitTable call.
              /// </summary>
              Control[] rows;
              TextProvider dictionary;
              public DiagPageTableSg2(TextProvider dictionary)
              {
                this.dictionary = dictionary;
                InitializeComponent();
                rows = new Control[0];

              } //DiagPageTableSg2()


              /// <summary>
              /// Adds one control per item and stacks them from y = 8 with a 3 pixel gap. Example:
              /// two rows 20 high give minimalHeight 8 + 23 + 23 = 54. Calling it again replaces
              /// the earlier controls.
              /// </summary>
              public void InitTable(DtmLibrary.MvItemInfoList infoList, bool online)
              {

                // Removes and disposes the controls of a previous call so they no longer take part
                // in layout, and rows is then rebuilt from the start.
                foreach (Control old in rows)
                {
                  Controls.Remove(old);
                  old.Dispose();
                }
                // An empty item list leaves no rows and minimalHeight at the starting value of 8.
                rows = new Control[infoList.Items.Count];
                int y = 8;
                int left_pad = 4;
                for (int i = 0; i < rows.Length; i++)
                {
                  DtmLibrary.MvItemInfo info = infoList.Items[i];
                  sgBaseControl c = new sgLabel();
                  switch (info.ControlType)
                  {
                    case DtmLibrary.MvItemInfo.ContolTypeSelection.text:
                      // Read-only display that shows "---" until SetValue writes data into it.
                      sgTextBox textBox = new sgTextBox(sgControls.Format.StringX, 1000);
                      textBox.Format = Format.StringUTF8X;
                      textBox.CurrentValue = "---";
                      textBox.EditSize = EditSize.Width25;
                      textBox.Readonly = true;
                      c = textBox;
                      break;
                    // The button is enabled only when the page is online; SetEnabledBt can change
                    // that later, and its clicks reach OnAction through rowBt_Click.
                    case DtmLibrary.MvItemInfo.ContolTypeSelection.bt:
                      sgButton b = new sgButton();
                      c = b;
                      b.ButtonText = info.ValueText;
                      b.EditSize = EditSize.Width25;
                      b.Click += rowBt_Click;
                      b.Enabled = online;
                      break;
                    case DtmLibrary.MvItemInfo.ContolTypeSelection.bool_:
                      // The bool_ type gets a plain read-only multiline TextBox 80 pixels high,
                      // which is placed and added here rather than in the shared block below.
                      // Example: on a page 400 wide it starts at Left 50 with Width 400 - 50 - 30
                      // = 320.
                      TextBox textBox1 = new TextBox();
                      textBox1.Name = info.Name;
                      textBox1.Text = "";
                      textBox1.ReadOnly = true;
                      textBox1.Top = y;
                      textBox1.Height = 80;
                      textBox1.Left = 50;
                      textBox1.Multiline = true;
                      textBox1.Width = Width - 50 - 30;
                      textBox1.Anchor |= AnchorStyles.Left | AnchorStyles.Right;
                      textBox1.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
                      textBox1.ScrollBars = ScrollBars.Vertical;

                      Controls.Add(textBox1);
                      rows[i] = textBox1;
                      break;
                    case DtmLibrary.MvItemInfo.ContolTypeSelection.expander:
                      sgExpanderTextBox expander = new sgExpanderTextBox();
                      expander.EditSize = EditSize.Width25;
                      c = expander;
                      expander.ValueBackColor = SystemColors.Control;
                      expander.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
                      expander.ValueForeColor = Color.Black;
                      expander.Indent = (sgControls.Indent)info.Indent;
                      // Height is taken from RequiredHeight after RecalcLayout, so the y step
                      // below uses the laid-out size; expanding or collapsing it re-stacks the
                      // whole page through the Resize handler.
                      expander.RecalcLayout();
                      expander.Height = expander.RequiredHeight;
                      expander.ExpandedChanged += (o, e) => DiagPageTableSg2_Resize(o, e);
                      expander.SetLabels("", dictionary.Text("FentaTia_sId_210205_065116"), dictionary.Text("FentaTia_sId_210205_131556"));
                      break;
                    default:
                      c = new sgLabel();
                      break;
                  }

                  // bool_ rows were already placed and stored inside the switch, so nothing more
                  // is done for them here.
                  if (info.ControlType == DtmLibrary.MvItemInfo.ContolTypeSelection.bool_)
                  {
                  }
                  else
                    if (info.ControlType == DtmLibrary.MvItemInfo.ContolTypeSelection.expander)
                  {
                    // Expanders get the shared name, position, width and label but keep the colors
                    // and indent set in the switch.
                    Controls.Add(c);
                    c.Name = info.Name;
                    c.Left = left_pad;
                    c.Top = y;
                    c.Width = (Width - (2 * left_pad));
                    c.Anchor |= AnchorStyles.Left | AnchorStyles.Right;
                    c.Label = info.Label;

                    rows[i] = c;
                  }
                  else
                  {
                    Controls.Add(c);
                    c.Name = info.Name;
                    c.Left = left_pad;
                    c.Top = y;
                    // Full page width minus 4 pixels of padding on each side, e.g. 400 gives 392;
                    // the anchor keeps the row stretched when the page is resized.
                    c.Width = (Width - (2 * left_pad));
                    c.Anchor |= AnchorStyles.Left | AnchorStyles.Right;
                    c.Label = info.Label;
                    c.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
                    c.Indent = (sgControls.Indent)info.Indent;
                    // Runs after Label and Indent are set and before Height is read for the y
                    // step.
                    c.RecalcLayout();
                    rows[i] = c;
                  }
                  // bool_ rows advance by their fixed 80 pixels plus the 3 pixel gap; all other
                  // rows advance by their own Height plus 3.
                  if (info.ControlType == DtmLibrary.MvItemInfo.ContolTypeSelection.bool_)
                  {
                    y += 80 + 3;
                  }
                  else
                    y += c.Height + 3;
                }
                // The Resize handler later re-stacks from y = 4 with different gaps, so its total
                // can differ from the value stored here.
                minimalHeight = y;
              }

              /// <summary>
              /// Writes the value text of sgTextBox rows and plain TextBox rows; other row kinds
              /// are left unchanged.
              /// </summary>
              public void SetValue(int row, string data)
              {
                if (row >= 0 && row < rows.Length)
                {
                  if (rows[row] is sgTextBox) (rows[row] as sgTextBox).CurrentValue = data;
                  if (rows[row] is TextBox) (rows[row] as TextBox).Text = data;
                }
              }

              /// <summary>
              /// Updates the label of any sgBaseControl row, but updates the value only on
              /// sgTextBox rows.
              /// </summary>
              public void SetValue(int row, string label, string data)
              {
                if (row >= 0 && row < rows.Length)
                {
                  sgBaseControl c = rows[row] as sgBaseControl;
                  if (c != null)
                  {
                    c.Label = label;
                  }
                  
                  if (rows[row] is sgTextBox)
                  {
                    (rows[row] as sgTextBox).CurrentValue = data;
                  }
                }
              }

              /// <summary>
              /// Acts only on expander rows; after setting the new error info it re-stacks the page
              /// so that the following rows move to the expander's RequiredHeight.
              /// </summary>
              public void SetExpStateValue(int row, string data, string reason, string action, bool isInfoAvailable)
              {
                if (row >= 0 && row < rows.Length)
                {
                  sgExpanderTextBox expander = rows[row] as sgExpanderTextBox;
                  if (expander != null)
                  {
                    expander.SetValue(new ErrorInfo(data, reason, action, isInfoAvailable));
                    DiagPageTableSg2_Resize(null, new EventArgs());
                  }
                }
              }

              /// <summary>
              /// Only sgBaseControl rows take a tooltip here.
              /// </summary>
              public void SetToolTip(int row, string text)
              {
                if (row >= 0 && row < rows.Length)
                {
                  sgBaseControl c = rows[row] as sgBaseControl;
                  if (c != null)
                  {
                    c.ToolTip = text;
                  }
                }
              }

              /// <summary>
              /// Only sgTextBox and sgExpanderTextBox rows take a value color.
              /// </summary>
              public void SetForeColor(int row, Color color)
              {
                if (row >= 0 && row < rows.Length)
                {
                  if (rows[row] is sgTextBox) (rows[row] as sgTextBox).ValueForeColor = color;
                  if (rows[row] is sgExpanderTextBox) (rows[row] as sgExpanderTextBox).ValueForeColor = color;
                }
              }

              public void SetEnabledBt(int row, bool en)
              {
                if (row >= 0 && row < rows.Length)
                {
                  if (rows[row] is sgButton) (rows[row] as sgButton).Enabled = en;
                }
              }


              /// <summary>
              /// Works on every row kind. Hidden rows are still counted when the Resize handler
              /// stacks controls, so the space they take stays in place.
              /// </summary>
              public void SetVisible(int row, bool data)
              {
                if (row >= 0 && row < rows.Length)
                {
                  rows[row].Visible = data;
                }
              }

              /// <summary>
              /// Zero gives the enum's zero value and any other number maps to Indent.Left, e.g. 1
              /// and 2 both give Left; only sgTextBox and sgExpanderTextBox rows change.
              /// </summary>
              public void SetIndent(int row, int indent)
              {
                if (row >= 0 && row < rows.Length)
                {
                  if (rows[row] is sgTextBox) (rows[row] as sgTextBox).Indent = (indent == 0) ? 0 : sgControls.Indent.Left;
                  if (rows[row] is sgExpanderTextBox) (rows[row] as sgExpanderTextBox).Indent = (indent == 0) ? 0 : sgControls.Indent.Left;
                }
              }

              /// <summary>
              /// Number of rows built by the last InitTable call, or zero before the first call.
              /// </summary>
              public int RowCount { get { return rows.Length; } }

              /// <summary>
              /// Only buttons created in InitTable's bt case subscribe here, so the sgButton check
              /// filters other senders.
              /// </summary>
              void rowBt_Click(object sender, EventArgs e)
              {
                sgButton bt = sender as sgButton;
                if (bt != null)
                {
                  if (OnAction != null) OnAction(Name, bt.Name);
                }
              }

              /// <summary>
              /// Re-stacks the child controls from y = 4. Expanders advance by RequiredHeight + 6,
              /// plain TextBoxes by a fixed 80 + 3 and all others by Height + 3. Plain TextBoxes
              /// are also moved to 4 pixels past the second tab position and stretched to 26 pixels
              /// short of the right edge. Example: a 20 high row followed by an expander whose
              /// RequiredHeight is 50 ends at y = 4 + 23 + 56 = 83.
              /// </summary>
              void DiagPageTableSg2_Resize(object sender, EventArgs e)
              {
                int y = 4;
                int[] tab = sgBaseControl.GetTabPositions(Width, Height);
                // Goes through Controls in collection order, so rows stack in the order they were
                // added.
                foreach (Control c in Controls)
                {
                 TextBox textBox = c as TextBox;
                  if(textBox != null)
                  {
                  textBox.Left = tab[1] + 4;
                  textBox.Width = Width - textBox.Left - 26;
                  }

                  c.Top = y;
                  sgExpanderTextBox expander = c as sgExpanderTextBox;
                  if (expander != null)
                  {
                    y += expander.RequiredHeight + 6;
                    expander.Height = expander.RequiredHeight;
                  }
                  else
                  {
                    if (textBox != null)
                    { 
                    y += 80 + 3;
                    }
                    else
                      y += c.Height + 3;
                  }

                }

                // Fires only on a change, so repeated resizes that leave the layout the same raise
                // no event.
                if (minimalHeight != y)
                {
                  minimalHeight = y;
                  if (MinimalSizeChanged != null) MinimalSizeChanged(minimalHeight);
                }
              }

            }
          }
        }
      }
    }
  }
}
