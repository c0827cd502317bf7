namespace ObdaRio
{
    /// <summary>
    /// One SMS element of PendingSMS.xml; ImportXmlData maps ID to SMSID, MobileNo to MOBILE,
    /// Message to MSG and SchedulerDt to SCHEDULERDATE.
    /// </summary>
    class PendingSMS
    {
        public string ID { get; set; }
        public string MobileNo { get; set; }
        public string Message { get; set; }
        public string Flag { get; set; }
        public string Date { get; set; }
        public string SchedulerDt { get; set; }
        public string PendingFlag { get; set; }
        public string ExpiryDate { get; set; }
    }
}
