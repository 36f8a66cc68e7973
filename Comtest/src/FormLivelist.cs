/*
 * Shows the devices found by a scan in a sortable list and lets the user pick one whose scan
 * reported no error. ShowDevices merges each scan's XML into the list by address and keeps each
 * row's state in a device object stored in the item's Tag. The Select button and double-click
 * share one selectability check; a successful pick stores the address in selectedAddress and
 * closes the form with DialogResult.OK. Column clicks change the shared EntryComparer, and
 * hovering a row that has an error shows that error in a label which a timer hides again.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace ZALVAREN.Comtest
{
  public partial class FormLivelist : Form
  {
    /// <summary>
    /// Last mouse position inside the list, updated by MouseMove; the X value places the hover
    /// label horizontally.
    /// </summary>
    private int listViewDevicesLastXPos;
    private int listViewDevicesLastYPos;
    /// <summary>
    /// Set only when the dialog closes with OK; otherwise it keeps its previous value.
    /// </summary>
    public string selectedAddress = "";
    private EntryComparer entryComparer = new EntryComparer();

    /// <summary>
    /// Per-row state kept in ListViewItem.Tag; the casts elsewhere rely on every row added here
    /// carrying one.
    /// </summary>
    private class device
    {
      public string sAddress = "";
      public string sError = "";
      public bool bSelectable = true;
    }

    public FormLivelist()
    {
      InitializeComponent();
    }
    
    /// <summary>
    /// Can be called repeatedly: rows are matched by address and updated in place, and rows missing
    /// from the new XML stay in the list with their old state.
    /// </summary>
    public void ShowDevices(string sScanRespXml)
    {
      // The sorter is removed during the merge so that adding and editing rows does not resort the
      // list while it is being walked; it is restored and applied at the end.
      listViewDevices.ListViewItemSorter = null;

      XmlDocument xml = new XmlDocument();
      xml.LoadXml(sScanRespXml);

      XmlNodeList addresses = xml.SelectNodes("/devices/device");
      if (addresses != null)
      {
        foreach (XmlNode address in addresses)
        {
          string sAddress = address.Attributes.GetNamedItem("address").Value;
          string sError = address.Attributes.GetNamedItem("error").Value;

          string sDevName = address.Attributes.GetNamedItem("deviceName").Value;
          // Empty values are shown as "-" so no cell is left blank.
          sDevName = (sDevName == "") ? "-" : sDevName;

          string sTag = address.Attributes.GetNamedItem("tag").Value;
          sTag = (sTag == "") ? "-" : sTag;
          
          string sSerNum = address.Attributes.GetNamedItem("serialNumber").Value;
          sSerNum = (sSerNum == "") ? "-" : sSerNum;
          
          device dev;
          ListViewItem item = null;
          foreach (ListViewItem lvi in listViewDevices.Items)
            if (((device)lvi.Tag).sAddress == sAddress)
            {
              item = lvi;
              break;
            }
          
          if (item == null)
          {
            ListViewItem liNew = listViewDevices.Items.Add(sAddress);
            liNew.SubItems.Add(sDevName);
            liNew.SubItems.Add(sTag);
            liNew.SubItems.Add(sSerNum);
            dev = new device();
            dev.sAddress = sAddress;
            liNew.Tag = dev;
          }
          else
          {
            item.SubItems[1].Text = sDevName;
            item.SubItems[2].Text = sTag;
            item.SubItems[3].Text = sSerNum;
            dev = (device)item.Tag;
          }
          
          dev.sError = sError;
          // Any non-empty error text makes the row unselectable.
          dev.bSelectable = (dev.sError == "");
        }
        
        // Colour and tooltip are refreshed for every row, including rows not in this scan.
        foreach (ListViewItem lvi in listViewDevices.Items)
          {
            device dev = (device)lvi.Tag;
            lvi.ForeColor = (dev.bSelectable) ? SystemColors.WindowText : SystemColors.InactiveCaptionText;
            lvi.ToolTipText = dev.sError;
          }
        
        setButtonEnabled();
      }

      listViewDevices.ListViewItemSorter = entryComparer;
      listViewDevices.Sort();
    }
    
    void setButtonEnabled()
    {
      bool bEnabled = false;

      // MultiSelect is off, so at most one item can be selected.
      if (listViewDevices.SelectedItems.Count > 0)
        if (((device)listViewDevices.SelectedItems[0].Tag).bSelectable)
        {
          bEnabled = true;
        }

      buttonSelect.Enabled = bEnabled;
    }
    
    void listViewDevices_SelectedIndexChanged(object sender, EventArgs e)
    {
      setButtonEnabled();
    }
    
    /// <summary>
    /// A double-click or Select on an unselectable row does nothing and leaves the dialog open.
    /// </summary>
    void acceptSelectedAddress()
    {
      if (listViewDevices.SelectedItems.Count > 0)
        if (((device)listViewDevices.SelectedItems[0].Tag).bSelectable)
        {
          selectedAddress = ((device)listViewDevices.SelectedItems[0].Tag).sAddress;
          this.DialogResult = DialogResult.OK;
          Close();
        }
    }

    void buttonSelect_Click(object sender, EventArgs e)
    {
      acceptSelectedAddress();
    }

    void listViewDevices_DoubleClick(object sender, EventArgs e)
    {
      acceptSelectedAddress();
    }

    void buttonCancel_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      Close();
    }

    void listViewDevices_ColumnClick(object sender, ColumnClickEventArgs e)
    {
      // Clicking the current sort column flips the direction; clicking another column sorts it
      // ascending.
      if (entryComparer.Col == e.Column)
      {
        entryComparer.bAscending = !entryComparer.bAscending;
      }
      else
      {
        entryComparer.Col = e.Column;
        entryComparer.bAscending = true;
      }

      listViewDevices.Sort();
    }

    void listViewDevices_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
    {
      string sTooltipText = e.Item.ToolTipText;
      if (sTooltipText != "")
      {
        lblTooltip.Text = sTooltipText;
        
        // The list sits at the form's origin, so its coordinates are used against the form's
        // client area. The label goes 19 px below the item's top and 17 px right of the cursor,
        // then is clamped inside: with a 528 px client and a 100 px label, a cursor at x=480 gives
        // 497, clamped to 428.
        int y = e.Item.Position.Y;
        y += 19;
        if (y + lblTooltip.Height > this.ClientRectangle.Top + this.ClientRectangle.Height)
          y = this.ClientRectangle.Top + this.ClientRectangle.Height - lblTooltip.Height;
        if (y < 0) y = 0;
        lblTooltip.Top = y;
        
        int x = listViewDevicesLastXPos;
        x += 17;
        if (x + lblTooltip.Width > this.ClientRectangle.Left + this.ClientRectangle.Width)
          x = this.ClientRectangle.Left + this.ClientRectangle.Width - lblTooltip.Width;
        if (x < 0) x = 0;
        lblTooltip.Left = x;

        lblTooltip.Visible = true;
        // Stop then Start restarts the 5000 ms countdown, so the label stays up for a full
        // interval after each hover.
        timerTooltip.Stop();
        timerTooltip.Start();
      }
      else
      {
        timerTooltip.Stop();
        lblTooltip.Visible = false;
      }
    }
    
    void listViewDevices_MouseMove(object sender, MouseEventArgs e)
    {
      listViewDevicesLastXPos = e.X;
      listViewDevicesLastYPos = e.Y;
    }
    
    void listViewDevices_MouseLeave(object sender, EventArgs e)
    {
      timerTooltip.Stop();
      lblTooltip.Visible = false;
    }
    
    void timerTooltip_Tick(object sender, EventArgs e)
    {
      timerTooltip.Stop();
      lblTooltip.Visible = false;
    }
  
    #region Entry list view comparer
  
    private class EntryComparer : IComparer
    {
      public int Col = 0;
      public bool bAscending = true;

      public int Compare(Object x, Object y)
      {
        int retVal;
        ListViewItem lvix = x as ListViewItem;
        ListViewItem lviy = y as ListViewItem;

        // The address column compares as numbers, so "9" sorts before "10"; text that does not
        // parse counts as 0. The other columns use culture-sensitive string comparison.
        switch (Col)
        {
          case 0:
            int ix, iy;
            int.TryParse(lvix.SubItems[Col].Text, out ix);
            int.TryParse(lviy.SubItems[Col].Text, out iy);
            if (ix > iy)
              retVal = 1;
            else if (ix < iy)
              retVal = -1;
            else
              retVal = 0;
            break;
          case 1:
          case 2:
          case 3:
            retVal = String.Compare(lvix.SubItems[Col].Text, lviy.SubItems[Col].Text);
            break;
          default:
            retVal = 0;
            break;
        }
      
        // Descending order negates the result.
        return (bAscending) ? retVal : -retVal;
      }
    }
  
    #endregion
  }
}
