/*
 * Carries one pending mail as string properties with no logic of its own, so dates, flags and
 * address lists are neither parsed nor checked here.
 */
namespace ObdaRio
{
    /// <summary>
    /// One Mail element of a Documents\PendingMail\*.xml file; FilePathName is the file it came from.
    /// </summary>
    class PendingMail
    {
        public string ID { get; set; }
        /// <summary>
        /// Held as raw text, like SentOn, so any code comparing it with a time must parse it first.
        /// </summary>
        public string ScheduledDateTime { get; set; }
        public string MailFrom { get; set; }
        public string MailTo { get; set; }
        public string MailCC { get; set; }
        public string MailBCC { get; set; }
        public string MailBodyFormat { get; set; }
        public string MailImportance { get; set; }
        public string MailSubjet { get; set; }
        public string MailBody { get; set; }
        public string MailAs { get; set; }
        public string MailAttachmentsPath { get; set; }
        public string SentOn { get; set; }
        public string ZipAttachement { get; set; }
        public string FilePathName { get; set; }
    }
}
