using System;
using System.Collections;

namespace MultiView
{
#region "ItemTree"
	// the common structure 
	internal class ItemTree
	{
		public ItemNodeCollection Items;

		/// <summary>
		/// Private constructor: an ItemTree cannot be created from outside this class.
		/// </summary>
		private ItemTree ()
		{
			Items = new ItemNodeCollection ();
		}
	};
#endregion
#region "ItemNodeCollection"
	internal class ItemNodeCollection : CollectionBase
	{
		public ItemNode this[int Index]
		{
			get
			{
				return (ItemNode)List[Index];
			}
			set
			{
				List[Index] = value;
			}
		}

		public ItemNode this[string Name]
		{
			get
			{
				return GetItemByName(Name);
			}
			// Replaces the first entry with this name, or appends when none matches; later
			// duplicates stay untouched.
			set
			{
				for (int i = 0; i < List.Count; i++)
				{
					if (((ItemNode)List[i]).Name == Name)
					{
						List[i] = value;
						return;
					}
				}
				List.Add(value);
			}
		}

		public int Add(ItemNode value)
		{
			return (List.Add(value));
		}

		public int IndexOf(ItemNode value)
		{
			return (List.IndexOf(value));
		}

		public void Insert(int index, ItemNode value)
		{
			List.Insert(index, value);
		}

		public void Remove(ItemNode value)
		{
			List.Remove(value);
		}

		public bool Contains(ItemNode value)
		{
			// If value is not in the collection, Contains returns false.
			return (List.Contains(value));
		}

		/// <summary>
		/// Linear search returning the first match, or null when no entry has this name.
		/// </summary>
		public ItemNode GetItemByName(string Name)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if (((ItemNode)List[i]).Name == Name)
				{
					return (ItemNode)List[i];
				}
			}
			return null;
		}
	};
#endregion
#region "ItemNode"
	/// <summary>
	/// One entry of the compared tree: either a heading (IsHeadline, with a depth) or a named entry
	/// holding one value per file; an empty string stands for "missing in that file".
	/// </summary>
	internal class ItemNode
	{
		private string sName;	// Name of item
		private string sFile1Value;	// Value from file 1
		private string sFile2Value;	// Value from file 2
		private bool bHeadline;
		// 'true' if a 
		// headline
//	ID is text, value are the text below (to the same headline level)
		private int iHeadlineDepth;
		// Nuber of headline mark - at first, it is 1
		public ItemNodeCollection Items;
#region "Methods"
		// COnstructor for headlines
		public ItemNode (string Name, int HeadlineDepth)
		{
			Items = new ItemNodeCollection();
			sName = Name;
			sFile1Value = "";
			sFile2Value = "";
			bHeadline = true;
			iHeadlineDepth = HeadlineDepth;	// 1 is the highest level
		}

		// Constructor for all file item entries
		public ItemNode (string Name, string File1Value, string File2Value)
		{
			Items = new ItemNodeCollection();
			sName = Name;			// name of file entry 
			sFile1Value = File1Value;	// value of item name in file 1
			sFile2Value = File2Value;	// value of item name in file 2
			// iHeadlineDepth stays 0 for non-heading entries.
			bHeadline = false;	// it is no headline
		}

		// constructor for file item entries with one file value per item
		// FileNo determines to which file the value belongs
		public ItemNode (string Name, string FileValue, int FileNo)
		{
			Items = new ItemNodeCollection();
			sName = Name;			// name of file entry 
			bHeadline = false;	// it is no headline
			switch (FileNo)
			{
			case 1:
				sFile1Value = FileValue;
				sFile2Value = "";
				break;
			case 2:
				sFile1Value = "";
				sFile2Value = FileValue;
				break;
			// Any FileNo other than 1 or 2 leaves both values empty, so the entry reads as equal
			// in both files.
			default:
				sFile1Value = "";
				sFile2Value = "";
				break;
			}
		}

		public bool SetFileValue (string sValue, int iFileNo)
		{
			bool bReturnValue = true;
			switch (iFileNo)
			{
			case 1:
				sFile1Value = sValue;
				break;
			case 2:
				sFile2Value = sValue;
				break;
			// An unknown file number changes nothing and is reported by returning false.
			default:	// falsche iFileNo
				bReturnValue = false;
				break;
			}
			return bReturnValue;
		}
#endregion
#region "Properties"
		// Get/Set functions
		public string Name
		{
			get
			{
				return sName;
			}
			set
			{
				sName = value;
			}
		}

		public string File1Value
		{
			get
			{
				return sFile1Value;
			}
			set
			{
				sFile1Value = value;
			}
		}

		public string File2Value
		{
			get
			{
				return sFile2Value;
			}
			set
			{
				sFile2Value = value;
			}
		}

		// Property that compares the node data
		public string CompareString
		{
			get
			{
				string sReturnValue = "";
				if (bHeadline)
				{	// it is a headline
					sReturnValue = "";
				} else if (((sFile1Value == string.Empty) ^ (sFile2Value == string.Empty)))
				{	// name exists in one file but not the other one 
					sReturnValue = "?";
				} else if (sFile1Value == sFile2Value)
				{	// values in both files are equal
					sReturnValue = "";
				} else if (sFile1Value != sFile2Value)
				{
					string InequalMarker = new string('≠',1);
					sReturnValue = InequalMarker;
				}
				return sReturnValue;
			}
		}

		// Property that returns true if both values are equal and false if not
		public bool Equal
		{
			get
			{
				// Check if both datasets have equal values
				return (sFile1Value == sFile2Value);
			}
		}

		// Property that returns true if both values are present or both are missing
		public bool Both
		{
			get
			{
				// Example: ("a", "") gives false; ("", "") and ("a", "b") both give true, so Both
				// says nothing about equality.
				return ((sFile1Value == string.Empty) == (sFile2Value == string.Empty));

			}
		}

		// Property to determine whether current line is an empty line
		public bool IsEmptyLine
		{
			get
			{
				return (sName == string.Empty);
			}
		}

		public bool IsHeadline
		{
			get
			{
				return bHeadline;
			}
		}

		public int HeadlineDepth
		{
			get
			{
				return iHeadlineDepth;
			}
		}
#endregion
	}
#endregion
};
