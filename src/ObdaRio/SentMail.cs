/*
 * Holds one sent mail as plain strings, one per child of the Mail root. ReadToSentMailXml returns
 * these objects, and its test expects MailSubjet to be filled from the element of that name.
 */
namespace ObdaRio
{
    /// <summary>
    /// The Mail root of Documents\MailSent.xml.
    /// </summary>
    class SentMail
    {
        public string ID { get; set; }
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
    }
}
