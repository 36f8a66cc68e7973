// Stand-in for ADODB (Microsoft ActiveX Data Objects interop) with the Jet OLE DB provider, which can't be had here:
// only what 016 PwProjectConvert calls. The database named by "Data Source" in the connection string is kept in a plain
// local form: the .PW file holds DataSet XML (one element a row, named after its table, one child element a column).
// The two SQL forms 016 sends are interpreted: SELECT * FROM [T] WHERE [C] = 'v' and
// UPDATE [T] SET [C] = 'v' WHERE [C] = 'w'; an UPDATE writes the file back.
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;

namespace ADODB
{
	public enum CursorTypeEnum { adOpenStatic = 3 }

	public enum LockTypeEnum { adLockReadOnly = 1 }

	public class ConnectionClass
	{
		internal const string Literal = "'((?:[^']|'')*)'";
		private string sDataSource;
		private DataSet dsData;

		public void Open(string ConnectionString, string UserID, string Password, int Options)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = ConnectionString;
			sDataSource = (string)builder["Data Source"];
			DataSet data = new DataSet();
			data.ReadXml(sDataSource);
			dsData = data;
		}

		public void Execute(string CommandText, out object RecordsAffected, int Options)
		{
			Match m = Regex.Match(CommandText, @"^UPDATE \[(\w+)\] SET \[(\w+)\] = " + Literal + @" WHERE \[(\w+)\] = " + Literal + "$");
			if (!m.Success)
				throw new NotSupportedException("Statement not supported: " + CommandText);
			DataRow[] rows = Select(m.Groups[1].Value, m.Groups[4].Value, m.Groups[5].Value);
			foreach (DataRow row in rows)
				row[m.Groups[2].Value] = m.Groups[3].Value.Replace("''", "'");
			dsData.WriteXml(sDataSource);
			RecordsAffected = rows.Length;
		}

		internal DataRow[] Select(string sTable, string sColumn, string sValue)
		{
			if (dsData == null)
				throw new InvalidOperationException("The connection is closed.");
			DataTable table = dsData.Tables[sTable];
			if (table == null)
				throw new InvalidOperationException("The table '" + sTable + "' was not found.");
			string sFind = sValue.Replace("''", "'");
			return table.Rows.Cast<DataRow>().Where(row => row[sColumn] as string == sFind).ToArray();
		}

		public void Close()
		{
			dsData = null;
		}
	}

	public class RecordsetClass
	{
		private DataRow[] rows;

		public int RecordCount
		{
			get
			{
				if (rows == null)
					throw new InvalidOperationException("The recordset is closed.");
				return rows.Length;
			}
		}

		public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
		{
			Match m = Regex.Match((string)Source, @"^SELECT \* FROM \[(\w+)\] WHERE \[(\w+)\] = " + ConnectionClass.Literal + "$");
			if (!m.Success)
				throw new NotSupportedException("Statement not supported: " + Source);
			rows = ((ConnectionClass)ActiveConnection).Select(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value);
		}

		public void Close()
		{
			rows = null;
		}
	}
}
