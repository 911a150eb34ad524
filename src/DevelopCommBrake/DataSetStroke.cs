/*
 * Holds rowing-stroke records in a single table, tStroke, which the constructor creates once and
 * exposes through the tStroke property. Callers get a detached typed row from NewtStrokeRow, fill
 * it through the row properties, then attach it with AddtStrokeRow. The two row-factory overrides
 * make every row the table creates a tStrokeRow. Each row property reads and writes its column by
 * name.
 */
using System;
using System.Data;

namespace DevelopCommBrake
{
    /// <summary>
    /// Typed DataSet behind the stroke grid: one table tStroke, a row per rowing stroke.
    /// </summary>
    public class DataSetStroke : DataSet
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so references taken from tStroke
        /// stay valid for the life of the DataSet.
        /// </summary>
        private tStrokeDataTable tabletStroke;

        public DataSetStroke()
        {
            DataSetName = "DataSetStroke";
            tabletStroke = new tStrokeDataTable();
            Tables.Add(tabletStroke);
        }

        public tStrokeDataTable tStroke
        {
            get { return tabletStroke; }
        }

        public class tStrokeDataTable : DataTable
        {
            public tStrokeDataTable()
                : base("tStroke")
            {
                // Nine int columns, then the string column pulseText. The row properties index
                // these exact names, so renaming a column means changing its property string too.
                foreach (string name in new string[] { "strokeNumber", "SPM", "PAvg", "PMax", "Length_mm", "RPMavg", "Distance", "BrakeLevel", "pulseCount" })
                    Columns.Add(name, typeof(int));
                Columns.Add("pulseText", typeof(string));
            }

            public int Count
            {
                get { return Rows.Count; }
            }

            public tStrokeRow NewtStrokeRow()
            {
                // The cast only succeeds because NewRowFromBuilder below builds tStrokeRow. The
                // returned row is detached and Count ignores it until AddtStrokeRow is called.
                return (tStrokeRow)NewRow();
            }

            public void AddtStrokeRow(tStrokeRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(tStrokeRow);
            }

            /// <summary>
            /// Paired with GetRowType so that NewRow, and rows built during loading, are
            /// tStrokeRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new tStrokeRow(builder);
            }
        }

        public class tStrokeRow : DataRow
        {
            internal tStrokeRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// A new row holds DBNull in each column, so a getter throws on its cast until that
            /// column has been assigned.
            /// </summary>
            public int strokeNumber { get { return (int)this["strokeNumber"]; } set { this["strokeNumber"] = value; } }
            public int SPM { get { return (int)this["SPM"]; } set { this["SPM"] = value; } }
            public int PAvg { get { return (int)this["PAvg"]; } set { this["PAvg"] = value; } }
            public int PMax { get { return (int)this["PMax"]; } set { this["PMax"] = value; } }
            public int Length_mm { get { return (int)this["Length_mm"]; } set { this["Length_mm"] = value; } }
            public int RPMavg { get { return (int)this["RPMavg"]; } set { this["RPMavg"] = value; } }
            public int Distance { get { return (int)this["Distance"]; } set { this["Distance"] = value; } }
            public int BrakeLevel { get { return (int)this["BrakeLevel"]; } set { this["BrakeLevel"] = value; } }
            public int pulseCount { get { return (int)this["pulseCount"]; } set { this["pulseCount"] = value; } }
            public string pulseText { get { return (string)this["pulseText"]; } set { this["pulseText"] = value; } }
        }
    }
}
