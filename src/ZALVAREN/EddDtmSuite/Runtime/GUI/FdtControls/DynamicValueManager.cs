/*
 * Tracks which parameter names each UI page wants refreshed, merges them into one XML request, and
 * keeps the latest result returned for it. Pages register or replace their name arrays by page id.
 * GetRequestDataXml flattens every registered array into a deduplicated Parameter list tagged with
 * the UI id. Assigning LastDynamicValues stamps the update time and may refresh the simulation
 * flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
	public class DynamicValueManager
	{
		private DateTime lastUpdate;
		private CommServiceResult lastDynamicValues;
		private string uiId;
		private SortedList pageList;
		private bool simulationActive = false;

		public DynamicValueManager(string uiId)
		{
			this.uiId = uiId;
			lastDynamicValues = null;
			pageList = new SortedList(100);
		}

		/// <summary>
		/// A null group is ignored, so any earlier registration for that page stays in place; the
		/// result is true in every case.
		/// </summary>
		public bool Add(string pageId, string[] dynValueGroup)
		{
			if(dynValueGroup != null)
			{
				if(pageList.ContainsKey(pageId))
				{
					pageList[pageId] = dynValueGroup;
				}
				else
				{
					pageList.Add(pageId, dynValueGroup);
				}
			}
			return true;
		}

		public void Remove(string pageId)
		{
			if(pageList.ContainsKey(pageId))
			{
				pageList.Remove(pageId);
			}
		}

		public CommServiceResult LastDynamicValues
		{
			get 
			{
				return lastDynamicValues;
			}
			set 
			{
				lastDynamicValues = value;
				lastUpdate = DateTime.Now;
				if(lastDynamicValues != null)
				{
					XmlElement info = (lastDynamicValues.SpecificData as CsrDynValues).GetDynValues();
					// When commError is anything but "0", the simulation flag keeps its previous
					// value, so a failed read does not clear it.
					if (info.GetAttribute("commError") == "0")
					{
						simulationActive = (info.GetAttribute("simulation") == "1") ;
					}
				}
			}
		}

		public DateTime LastUpdate
		{
			get
			{
				return lastUpdate;
			}
		}

		public string GetRequestDataXml()
		{
			string[] groupPar;
			ArrayList name;
			XmlDocument xml;
			XmlElement root;

			name = new ArrayList();

			// Pages are visited in sorted page-id order, and names already seen are skipped,
			// keeping first-seen order; pages {"A","B"} and {"B","C"} give A, B, C.
			for(int i = 0; i < pageList.Count; i++)
			{
				groupPar = (string[])pageList.GetByIndex(i);
				for(int ii = 0; ii < groupPar.Length; ii++)
				{
					if(!name.Contains(groupPar[ii]))
					{
						name.Add(groupPar[ii]);
					}
				}
			}
			xml = new XmlDocument();
			xml.LoadXml("<RequestParameter/>");
			root = xml.DocumentElement;
			for(int i = 0; i < name.Count; i++)
			{
				XmlElement e = xml.CreateElement("Parameter");
				root.AppendChild(e);
				e.SetAttribute("name", name[i].ToString());
			}
			root.SetAttribute("uiId", uiId);
			return xml.OuterXml;
		}

		public bool SimulationActive
		{
			get 
			{
				return simulationActive;
			}
		}
	}
}
