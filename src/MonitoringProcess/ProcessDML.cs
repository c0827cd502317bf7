using System.Data;
using Mono.Data.Sqlite;

namespace MonitoringProcess
{
    /// <summary>
    /// Reads and stamps the rows of the ProcessMonitoring table (schema: ProcessMonitoring.sql).
    /// Errors are left to the caller, whose catch logs them.
    /// </summary>
    public class ProcessDML
    {
        /// <summary>
        /// Returns the rows that match strWhere, a condition the caller writes, such as
        /// " endtime='' and smstime='' ".
        /// </summary>
        public DataTable getProcessDataTable(string strConnection, string strWhere)
        {
            DataTable dt = new DataTable();
            using (SqliteConnection con = new SqliteConnection(strConnection))
            using (SqliteDataAdapter da = new SqliteDataAdapter("select * from ProcessMonitoring where " + strWhere, con))
            {
                da.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// Writes SMSTime on the row of the run. The run is matched on the values that the callers
        /// copy unchanged from the row; EstimatedEndTime and EndTime may be reformatted or stale.
        /// </summary>
        public int executeUpdateNonQuerySMS(string strConnection, ProcessEntity objEntity)
        {
            using (SqliteConnection con = new SqliteConnection(strConnection))
            using (SqliteCommand cmd = new SqliteCommand("update ProcessMonitoring set SMSTime=@SMSTime where ClientAlias=@ClientAlias and ExeName=@ExeName and Project=@Project and MessageType=@MessageType and Date=@Date and StartTime=@StartTime", con))
            {
                cmd.Parameters.AddWithValue("@SMSTime", objEntity.SMSTime);
                cmd.Parameters.AddWithValue("@ClientAlias", objEntity.ClientAlias);
                cmd.Parameters.AddWithValue("@ExeName", objEntity.ExeName);
                cmd.Parameters.AddWithValue("@Project", objEntity.Project);
                cmd.Parameters.AddWithValue("@MessageType", objEntity.MessageType);
                cmd.Parameters.AddWithValue("@Date", objEntity.Date);
                cmd.Parameters.AddWithValue("@StartTime", objEntity.StartTime);
                con.Open();
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
