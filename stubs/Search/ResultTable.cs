// Stands in for SharePoint Server 2007 search: the results of a query, one table per result type, read as an IDataReader.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Microsoft.Office.Server.Search.Query
{
    public partial class ResultTableCollection
    {
        readonly Dictionary<ResultType, ResultTable> tables = new Dictionary<ResultType, ResultTable>();

        // the found items make the relevant results; the farm holds no best bets or refinements, so those tables are empty
        internal ResultTableCollection(ResultType types, IList<string> columns, IEnumerable<SearchDocument> relevant)
        {
            foreach (ResultType type in Enum.GetValues(typeof(ResultType)))
                if ((types & type) != 0)
                    tables[type] = new ResultTable(columns, type == ResultType.RelevantResults ? relevant : Enumerable.Empty<SearchDocument>());
        }

        public ResultTable this[ResultType type] => tables[type];
    }

    public partial class ResultTable : IDataReader
    {
        readonly DataTableReader reader;

        internal ResultTable(IList<string> columns, IEnumerable<SearchDocument> documents)
        {
            DataTable table = new DataTable();
            // Every column is typed string here, so GetDateTime or GetInt64 on a date or number
            // column throws InvalidCastException. SharePoint's result tables carry typed values
            // for such properties.
            foreach (string column in columns) table.Columns.Add(column, typeof(string));
            foreach (SearchDocument document in documents)
                table.Rows.Add(columns.Select(column => (object)document.Value(column) ?? DBNull.Value).ToArray());
            reader = table.CreateDataReader();
        }

        public object this[int i] => reader[i];
        public object this[string name] => reader[name];
        public int Depth => reader.Depth;
        public bool IsClosed => reader.IsClosed;
        public int RecordsAffected => reader.RecordsAffected;
        public int FieldCount => reader.FieldCount;
        public void Close() => reader.Close();
        public void Dispose() => reader.Dispose();
        public DataTable GetSchemaTable() => reader.GetSchemaTable();
        public bool NextResult() => reader.NextResult();
        public bool Read() => reader.Read();
        public bool GetBoolean(int i) => reader.GetBoolean(i);
        public byte GetByte(int i) => reader.GetByte(i);
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length) => reader.GetBytes(i, fieldOffset, buffer, bufferOffset, length);
        public char GetChar(int i) => reader.GetChar(i);
        public long GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length) => reader.GetChars(i, fieldOffset, buffer, bufferOffset, length);
        public IDataReader GetData(int i) => ((IDataRecord)reader).GetData(i);
        public string GetDataTypeName(int i) => reader.GetDataTypeName(i);
        public DateTime GetDateTime(int i) => reader.GetDateTime(i);
        public decimal GetDecimal(int i) => reader.GetDecimal(i);
        public double GetDouble(int i) => reader.GetDouble(i);
        public Type GetFieldType(int i) => reader.GetFieldType(i);
        public float GetFloat(int i) => reader.GetFloat(i);
        public Guid GetGuid(int i) => reader.GetGuid(i);
        public short GetInt16(int i) => reader.GetInt16(i);
        public int GetInt32(int i) => reader.GetInt32(i);
        public long GetInt64(int i) => reader.GetInt64(i);
        public string GetName(int i) => reader.GetName(i);
        public int GetOrdinal(string name) => reader.GetOrdinal(name);
        public string GetString(int i) => reader.GetString(i);
        public object GetValue(int i) => reader.GetValue(i);
        public int GetValues(object[] values) => reader.GetValues(values);
        public bool IsDBNull(int i) => reader.IsDBNull(i);
    }
}
