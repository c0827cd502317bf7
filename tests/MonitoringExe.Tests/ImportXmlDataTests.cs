/*
 * Exercises ImportXmlData's XML queues under Documents. The SMS queue is a single file that is
 * inserted into, read, updated and deleted from by ID. Mail is spread over one file per queue
 * under PendingMail, and each read item records its source file. Sent mail and settings are read
 * from fixed files, and these tests expect empty lists when those files are absent.
 */
using System;
using System.IO;
using System.Linq;
using ObdaRio;
using Xunit;

namespace MonitoringExe.Tests
{
    public class ImportXmlDataTests
    {
        static readonly string Documents = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documents");
        /// <summary>
        /// Child order of the Mail element written for MailSent.xml.
        /// </summary>
        static readonly string[] MailFields = { "ID", "ScheduledDateTime", "MailFrom", "MailTo", "MailCC", "MailBCC", "MailBodyFormat", "MailImportance", "MailSubjet", "MailBody", "MailAs", "MailAttachmentsPath", "SentOn", "ZipAttachement" };

        /// <summary>
        /// An element whose children each hold their own name as text.
        /// </summary>
        static string Element(string name, params string[] children)
        {
            // Because each child's text is its own name, every property read back should equal its
            // field name.
            return "<" + name + ">" + string.Concat(children.Select(c => "<" + c + ">" + c + "</" + c + ">")) + "</" + name + ">";
        }

        static PendingSMS Sms(string id, string message)
        {
            // Only ID and Message vary between SMS items, so the assertions can tell them apart by
            // those fields.
            return new PendingSMS { ID = id, MobileNo = "9800000001", Message = message, Flag = "FALSE", Date = "2026-12-13", SchedulerDt = "December 13 2026 09:00 AM", PendingFlag = "TRUE", ExpiryDate = "December 13 2026 09:00 AM" };
        }

        static PendingMail Mail(string id, string subject)
        {
            return new PendingMail { ID = id, ScheduledDateTime = "2026-12-13 09:00", MailFrom = "monitor@localhost", MailTo = "ops@localhost", MailCC = "", MailBCC = "", MailBodyFormat = "HTML", MailImportance = "High", MailSubjet = subject, MailBody = "Body", MailAs = "", MailAttachmentsPath = "", SentOn = "", ZipAttachement = "N" };
        }

        [Fact]
        public void SmsQueueInsertReadUpdateAndDeleteById()
        {
            string queue = Path.Combine(Documents, "PendingSMS.xml");
            // Resets the queue to an empty root so the reads see only this test's inserts.
            File.WriteAllText(queue, "<PendingSMS></PendingSMS>");
            ImportXmlData xml = new ImportXmlData();

            Assert.True(xml.insertSMSXmlNode(queue, Sms("1", "Import late")));
            Assert.True(xml.insertSMSXmlNode(queue, Sms("2", "Export late")));
            Assert.Equal(new[] { "Import late", "Export late" }, xml.ReadToPendingSMS().Select(s => s.Message));

            // Update and delete name the queue "PendingSMS" rather than its path, yet still change
            // the file that insert wrote. The update is expected to replace Message and keep
            // SchedulerDt.
            Assert.True(xml.updateSMSXmlNode("PendingSMS", Sms("1", "Import done")));
            // Deletion is matched on ID, so the empty message does not matter.
            Assert.True(xml.deleteSMSXmlNode("PendingSMS", Sms("2", "")));

            PendingSMS left = Assert.Single(xml.ReadToPendingSMS());
            Assert.Equal("1", left.ID);
            Assert.Equal("Import done", left.Message);
            Assert.Equal("December 13 2026 09:00 AM", left.SchedulerDt);
        }

        [Fact]
        public void MailQueueReadsEveryPendingMailFileAndUpdatesAndDeletes()
        {
            string folder = Path.Combine(Documents, "PendingMail");
            // A fresh folder holds only the two queue files made here.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "First.xml"), "<PendingMail></PendingMail>");
            File.WriteAllText(Path.Combine(folder, "Second.xml"), "<PendingMail></PendingMail>");
            ImportXmlData xml = new ImportXmlData();

            // Mail queues are named by their path under Documents, without the .xml extension.
            Assert.True(xml.insertXmlNode(@"PendingMail\First", Mail("1", "Daily import")));
            Assert.True(xml.insertXmlNode(@"PendingMail\Second", Mail("2", "Daily export")));
            // Sorted by ID because the order of files across the folder is not asserted.
            PendingMail[] mails = xml.ReadToPendingXml().OrderBy(m => m.ID).ToArray();
            Assert.Equal(new[] { "Daily import", "Daily export" }, mails.Select(m => m.MailSubjet));
            Assert.EndsWith(@"PendingMail\First.xml", mails[0].FilePathName);

            Assert.True(xml.updateXmlNode(@"PendingMail\First", Mail("1", "Daily import, again")));
            // Delete takes the full FilePathName from the read item, unlike the update above.
            Assert.True(xml.deleteXmlNode(mails[1].FilePathName, mails[1]));

            PendingMail left = Assert.Single(xml.ReadToPendingXml());
            Assert.Equal("Daily import, again", left.MailSubjet);
            Assert.Equal("ops@localhost", left.MailTo);
        }

        [Fact]
        public void SentMailAndSettingsReadFromTheirFilesAndMissingFilesGiveEmptyLists()
        {
            string sent = Path.Combine(Documents, "MailSent.xml");
            string settings = Path.Combine(Documents, "Settings.xml");
            // Each child holds its own name, so one mail and one setting should come back.
            File.WriteAllText(sent, Element("Mail", MailFields));
            File.WriteAllText(settings, Element("Setting", "SUserName", "Url", "UrlPassword", "MsgSendReport", "SUserPassword", "UrlUserName", "Websites"));
            ImportXmlData xml = new ImportXmlData();

            Assert.Equal("MailSubjet", Assert.Single(xml.ReadToSentMailXml()).MailSubjet);
            Assert.Equal("Websites", Assert.Single(xml.ReadTosettings()).Websites);

            File.Delete(sent);
            File.Delete(settings);
            // Missing files are expected to give empty lists rather than exceptions.
            Assert.Empty(xml.ReadToSentMailXml());
            Assert.Empty(xml.ReadTosettings());
        }
    }
}
