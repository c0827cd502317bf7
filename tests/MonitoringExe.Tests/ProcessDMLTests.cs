/*
 * Helpers and tests for ProcessDML against a real SQLite file. CreateDatabase rebuilds test.db
 * from ProcessMonitoring.sql and inserts positional rows built by Row. SMSTimes reads every row
 * back through getProcessDataTable. Form1Tests imports these helpers, so both classes build and
 * read the same file. The tests check that a caller's where clause filters open rows and that the
 * SMS update touches only the run whose key columns match.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using MonitoringProcess;
using Xunit;

namespace MonitoringExe.Tests
{
    public class ProcessDMLTests
    {
        /// <summary>
        /// A row of ProcessMonitoring in its column order, for client TORVOLOR, run 2026-12-13 08:00.
        /// </summary>
        internal static string[] Row(string exeName, string project, string logFilePath, string estimatedEndTime, string messageType, string message, string endTime = "", string startTime = "08:00", string smsTime = "")
        {
            // Values follow the table's column order, with EndTime at index 9 and SMSTime at index
            // 10, as the insert below names no columns.
            return new[] { "TORVOLOR", exeName, project, logFilePath, "2026-12-13", startTime, estimatedEndTime, messageType, message, endTime, smsTime };
        }

        /// <summary>
        /// Creates a database from the shipped schema with the given rows; returns its connection string.
        /// </summary>
        internal static string CreateDatabase(params string[][] rows)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "test.db");
            // Deleting first gives every call an empty database built from the schema alone.
            File.Delete(path);
            string connection = "Data Source=" + path + ";Version=3;";
            using (SqliteConnection con = new SqliteConnection(connection))
            {
                con.Open();
                // The whole schema script runs as one command.
                using (SqliteCommand cmd = new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProcessMonitoring.sql")), con))
                {
                    cmd.ExecuteNonQuery();
                }
                foreach (string[] row in rows)
                {
                    // An insert with no column list needs exactly eleven values in schema order,
                    // bound as @0 to @10.
                    using (SqliteCommand cmd = new SqliteCommand("insert into ProcessMonitoring values (@0,@1,@2,@3,@4,@5,@6,@7,@8,@9,@10)", con))
                    {
                        for (int i = 0; i < row.Length; i++) cmd.Parameters.AddWithValue("@" + i, row[i]);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            return connection;
        }

        /// <summary>
        /// The SMSTime of every row, in the order the rows were inserted.
        /// </summary>
        internal static string[] SMSTimes(string connection)
        {
            // getProcessDataTable appends its argument after "where", so "1=1 order by rowid"
            // returns all rows in insert order.
            return new ProcessDML().getProcessDataTable(connection, " 1=1 order by rowid ").Rows.Cast<DataRow>().Select(r => r["SMSTime"].ToString()).ToArray();
        }

        [Fact]
        public void GivenWhereClauseReturnsOnlyOpenRows()
        {
            string connection = CreateDatabase(
                Row("Open_Daily", "Sales", "", "", "Process", "Done"),
                Row("Ended_Daily", "Sales", "", "", "Process", "Done", endTime: "09:00"),
                Row("Stamped_Daily", "Sales", "", "", "Alert", "", smsTime: "13/Dec/2026 09:00 AM"));

            // Ended_Daily has an EndTime and Stamped_Daily an SMSTime, so only Open_Daily is left.
            DataTable dt = new ProcessDML().getProcessDataTable(connection, " endtime='' and smstime='' ");

            Assert.Equal("Open_Daily", Assert.Single(dt.Rows.Cast<DataRow>())["ExeName"]);
            // Form1.ReWriteFile reads EndTime and SMSTime by index.
            Assert.Equal("EndTime", dt.Columns[9].ColumnName);
            Assert.Equal("SMSTime", dt.Columns[10].ColumnName);
        }

        [Fact]
        public void UpdateStampsOnlyTheMatchingRow()
        {
            // The second row differs only in StartTime and estimate, the third only in Project, so
            // each key column is tested.
            string connection = CreateDatabase(
                Row("Import_Daily", "Sales_North", "", "2026-12-13 09:00", "Alert", ""),
                Row("Import_Daily", "Sales_North", "", "2026-12-13 11:00", "Alert", "", startTime: "10:00"),
                Row("Import_Daily", "Sales_South", "", "2026-12-13 09:00", "Alert", ""));

            // As ProgramIsRunning hands it on: EstimatedEndTime reformatted, EndTime not set.
            int changed = new ProcessDML().executeUpdateNonQuerySMS(connection, new ProcessEntity { ClientAlias = "TORVOLOR", ExeName = "Import_Daily", Project = "Sales_North", MessageType = "Alert", Date = "2026-12-13", StartTime = "08:00", EstimatedEndTime = "13/Dec/2026 09:00 AM", SMSTime = "13/Dec/2026 09:30 AM" });

            // One row changes, because StartTime and Project exclude the other two; the
            // reformatted EstimatedEndTime is not part of the match.
            Assert.Equal(1, changed);
            Assert.Equal(new[] { "13/Dec/2026 09:30 AM", "", "" }, SMSTimes(connection));
        }
    }
}
