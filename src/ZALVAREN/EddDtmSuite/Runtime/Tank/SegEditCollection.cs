/*
 * Keeps an ordered, typed list of SegEdit controls on top of CollectionBase, and adds swap
 * operations that shift one entry up or down by one position; segEditTab uses them to reorder its
 * segment editors.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	/// <summary>
	/// Grundsätzlicher Aufbau für eine typsichere Collection.
	/// </summary>
	[Serializable()]
	public class SegEditCollection : CollectionBase
	{

		public SegEdit this[int index]
		{
			get
			{
				return (SegEdit) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(SegEdit value)
		{
			return List.Add(value);
		}

		public int IndexOf(SegEdit value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, SegEdit value)
		{
			List.Insert(index, value);
		}

		public void Remove(SegEdit value)
		{
			List.Remove(value);
		}

		public Boolean Contains(SegEdit value)
		{
			// If value is not of type SegEdit, this will return false.
			return List.Contains(value);
		}

		/// <summary>
		/// Swaps the entry at index with the one before it. Returns false and changes nothing when
		/// index is 0 or the list holds fewer than two entries; for example, index 2 in a list of 4
		/// ends up at index 1.
		/// </summary>
		public bool MoveUp(int index)
		{
			if ((index > 0) && (this.Count > 1))
			{
				SegEdit seg = (SegEdit) List[index];
				List[index] = List[index-1];
				List[index-1] = seg;
				return true;
			}
			else return false;
		}

		/// <summary>
		/// Swaps the entry at index with the one after it. Returns false for the last entry or for
		/// a list of fewer than two entries.
		/// </summary>
		public bool MoveDown(int index)
		{
			if ((index < this.Count-1) && (this.Count > 1))
			{
				SegEdit seg = (SegEdit) List[index];
				List[index] = List[index+1];
				List[index+1] = seg;
				return true;
			}
			else return false;
		}
	}
}
