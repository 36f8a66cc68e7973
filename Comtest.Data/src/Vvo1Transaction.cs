/*
 * Extends Transaction with VVO1 attribute fields and a ContentVVO1 holder, which is copied when
 * cloned.
 */
using System;
using System.Xml.Serialization;

namespace ZALVAREN.Comtest
{
	// structure for VVO1 transactions

	[Serializable]
	public class Vvo1Transaction :Transaction
	{
		[XmlAttribute]
		public bool bEscPara;
		[XmlAttribute]
		public ushort paraNo;
		[XmlArrayItem(typeof(paraDataType))]
		public paraDataType[] dataType;
		[XmlAttribute]
		public byte maxReturnLength;
		
		/// <summary>
		/// Hides Transaction.Clone: it copies dataPart, nIdx and the idx entries into a fresh
		/// ContentVVO1, so the copy can change them on its own. Base Content stays shared, and
		/// calls through a Transaction reference run the base Clone.
		/// </summary>
		public new Vvo1Transaction Clone()
		{	
			Vvo1Transaction res = this.MemberwiseClone() as Vvo1Transaction;
			res.ContentVVO1 = new Vvo1TransactionContent();
			res.ContentVVO1.dataPart = new string[this.ContentVVO1.dataPart.Length];
			for (int i=0; i<this.ContentVVO1.dataPart.Length;i++)
			{
				res.ContentVVO1.dataPart[i] = this.ContentVVO1.dataPart[i];
			}
			res.ContentVVO1.nIdx = this.ContentVVO1.nIdx;
			for (int i=0; i<this.ContentVVO1.idx.Length;i++)
			{
				res.ContentVVO1.idx[i] = this.ContentVVO1.idx[i];
			}
			return res;
		}

		public static readonly byte MAX_N_IDX = 8;

		public Vvo1TransactionContent ContentVVO1 = new Vvo1TransactionContent();
	}
}
