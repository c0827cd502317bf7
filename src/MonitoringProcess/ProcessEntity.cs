namespace MonitoringProcess
{
    /// <summary>
    /// One row of the ProcessMonitoring table, as Form1 hands it to ProcessDML.
    /// </summary>
    public class ProcessEntity
    {
        public string ClientAlias { get; set; }
        public string ExeName { get; set; }
        public string SMSTime { get; set; }
        public string Date { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string EstimatedEndTime { get; set; }
        public string MessageType { get; set; }
        public string Project { get; set; }
    }
}
