/*
 * Connects the host frame to the main view. Loading hides the extra panel and page splitter and
 * sets both splitter positions to half the parameter panel height. A parameter change recomputes
 * dataset status, then refreshes the tree, info, lock mode and status bar.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
	/// <summary>
	/// Interface between Frame and UC: MainView / MainInterface / MainInterface and DataMngr
	/// </summary>
	public partial class MainView : FdtControlBase, IHostInterface
	{
		private void UserControl1_Load(object sender, EventArgs e)
		{
			Debugger.Log(0, "MainView", "MainView Load");

			panelExtra.Visible = false;
			splitterPage.Visible = false;

  	    // set default position
			iSplitterPositionBottom = panelParameter.Height/2;
			iSplitterPositionPageBottom = panelParameter.Height/2;
		}

		public int FdtAppId()
		{
			return fdtAppId;
		}

		public void OnParameterChanged(bool treeUpdateRequired)
		{
			// Status is recomputed before the tree and status-bar refresh steps below run.
			devData.ProvDataSetState = devData.BuildDatasetStatus();
			
			if (treeUpdateRequired)
				buildTree(true);
			else
				setTreeChangedInfo();
			
			setInfo();
			setLockMode();
			updateStatusBar();
		}

		public void ShowPage(string pageId)
		{
			// When no node's tag matches pageId, selection becomes null and the page is shown
			// directly instead.
			treeView1.SelectedNode = getSubTreeNodeByTag(pageId, treeView1.Nodes);
			if (treeView1.SelectedNode != null)
				treeView1.SelectedNode.EnsureVisible();
			else
				showPage(pageId);
		}

		public string DoActions(string actionType, string actionData)
		{
			// Forwards to the three-argument overload, passing zero.
			return DoActions(actionType, actionData, 0);
		}
	}
}
