/*
 * Runs Form1's load pass end to end against real files and HTTP. The first use of any static field
 * writes a contacts file and starts the contact and notification service on port 5081. Each pass
 * test builds a SQLite database with the ProcessDMLTests helpers, and RunPass points a config at
 * it and shows Form1 in a fresh AppDomain. Assertions then read back the SMSTime stamps, the
 * queued SMS, the posted notifications and the day's log.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using ObdaRio;
using Xunit;
using static MonitoringExe.Tests.ProcessDMLTests;

namespace MonitoringExe.Tests
{
    public class Form1Tests
    {
        static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string Queue = Path.Combine(Folder, "Documents", "PendingSMS.xml");
        static readonly string Log = Path.Combine(Folder, "Log", "MonitoringExe_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
        /// <summary>
        /// Static initializers run in textual order, so Folder is already set when this starts the
        /// service; the field keeps the path the service appends posts to.
        /// </summary>
        static readonly string Notifications = StartContactNotificationService();

        /// <summary>
        /// Starts the stand-in web services (stubs/) on port 5081 with this test's contacts.
        /// </summary>
        static string StartContactNotificationService()
        {
            string contacts = Path.Combine(Folder, "test-contacts.csv");
            string notifications = Path.Combine(Folder, "test-notifications.txt");
            // Contact 101 matches project Sales and has a mobile; contact 201 matches Stock with
            // an empty mobile, which the service drops from Mobiles, so a Stock run finds a
            // contact but no number.
            File.WriteAllLines(contacts, new[]
            {
                "ERPCode,Project,ContactId,Mobile,IsError,Sms,Email",
                "TORVOLOR,Sales,101,9800000001,True,True,False",
                "TORVOLOR,Stock,201,,True,True,False",
            });
            // Main loops forever, and a background thread lets the test process exit while it
            // still runs.
            new Thread(() => ContactNotificationService.Program.Main(new[] { "5081", contacts, notifications })) { IsBackground = true }.Start();
            // Polls up to 50 times, 100 ms apart, until a TCP connect succeeds; if none does, the
            // loop just ends and the tests fail at their assertions.
            for (int i = 0; i < 50; i++)
            {
                try { new TcpClient("localhost", 5081).Close(); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            return notifications;
        }

        /// <summary>
        /// Loads Form1 as the program does, in an application domain of its own whose settings
        /// point at the test database, the SMS queue and the stand-in services.
        /// </summary>
        static void RunPass(string connection, string contactDetailsUrl)
        {
            // Each pass starts from an empty queue, no notifications file and no log, so the
            // assertions see only this pass's output.
            File.WriteAllText(Queue, "<PendingSMS></PendingSMS>");
            File.Delete(Notifications);
            if (File.Exists(Log)) File.Delete(Log);
            string config = Path.Combine(Folder, "pass.config");
            File.WriteAllText(config, "<configuration><appSettings>"
                + "<add key=\"SQLiteConnectionString\" value=\"" + connection + "\" />"
                + "<add key=\"obdariopath\" value=\"" + Queue + "\" />"
                + "<add key=\"APIUrlContactDetails\" value=\"" + contactDetailsUrl + "\" />"
                + "<add key=\"APIUrlNotification\" value=\"http://localhost:5081/Notification\" />"
                + "</appSettings></configuration>");
            // A domain of its own makes Form1 read this config file instead of the test host's,
            // and unloading it in finally drops it even when the pass throws.
            AppDomain domain = AppDomain.CreateDomain("MonitoringExe", null, new AppDomainSetup { ApplicationBase = Folder, ConfigurationFile = config });
            try { domain.DoCallBack(LoadForm); }
            finally { AppDomain.Unload(domain); }
        }

        /// <summary>
        /// Static and capturing nothing, so DoCallBack can run it in the other domain; Show raises
        /// Load, where the pass runs.
        /// </summary>
        static void LoadForm()
        {
            using (Form1 form = new Form1()) form.Show();
        }

        static string WriteLines(string name, params string[] lines)
        {
            string path = Path.Combine(Folder, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void PassAlertsOverdueRunsNotifiesProcessRowsAndStampsThem()
        {
            string past = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm");
            string ahead = DateTime.Now.AddHours(2).ToString("yyyy-MM-dd HH:mm");
            string importLog = WriteLines("import.log", "Import started", "Import : 10 rows read", "Import : 4 rows written");
            string exportLog = WriteLines("export.log", "Export : 2 files sent");
            string plainLog = WriteLines("plain.log", "Started", "Working");
            // By index: Stores has no contact; Upload is a Process row; Import and Export are an
            // hour overdue; Backup is due in two hours; Stock's contact has no mobile; Purge's log
            // is missing; Archive has ended; Reindex is overdue with a log that yields an empty
            // status.
            string connection = CreateDatabase(
                Row("Stocktake_Daily", "Stores", importLog, past, "Alert", ""),
                Row("Upload_Daily", "Sales_North", "", "", "Process", "Done~5 files"),
                Row("Import_Daily", "Sales_North", importLog, past, "Alert", ""),
                Row("Export_Daily", "Sales_North", exportLog, past, "Alert", ""),
                Row("Backup_Daily", "Sales_North", importLog, ahead, "Alert", ""),
                Row("Count_Daily", "Stock", importLog, past, "Alert", ""),
                Row("Purge_Daily", "Sales_North", Path.Combine(Folder, "missing.log"), past, "Alert", ""),
                Row("Archive_Daily", "Sales_North", "", "", "Process", "Done~1 file", endTime: "09:00"),
                Row("Reindex_Daily", "Sales_North", plainLog, past, "Alert", ""));

            RunPass(connection, "http://localhost:5081/ContactDetails");

            // Only Upload, Import, Export and Reindex get stamped; every skipped row keeps an
            // empty SMSTime.
            Assert.Equal(new[] { false, true, true, true, false, false, false, false, true }, SMSTimes(connection).Select(t => t != ""));
            PendingSMS[] sms = new ImportXmlData().ReadToPendingSMS().ToArray();
            Assert.Equal(3, sms.Length);
            Assert.All(sms, s => Assert.Equal("9800000001", s.MobileNo));
            Assert.StartsWith("TORVOLOR-North,Daily: Alert. Est: ", sms[0].Message);
            // The status is expected to be the text after the colon of the two "Import : " lines,
            // comma-joined, without the "Import started" line.
            Assert.EndsWith("; Curr Stat.10 rows read,4 rows written", sms[0].Message);
            Assert.EndsWith("; Curr Stat.2 files sent", sms[1].Message);
            Assert.EndsWith("; Curr Stat.", sms[2].Message);
            string[] posted = File.ReadAllLines(Notifications);
            // Four posts, in row order: the Process row, then one for each stamped Alert row.
            Assert.Equal(4, posted.Length);
            Assert.Contains("\"ContactId\":\"101\",\"Client\":\"TORVOLOR\",\"MessageType\":\"Process\",\"MessageTitle\":\"Upload Done\",\"MessageDetails\":\"5 files\"", posted[0]);
            Assert.Contains("\"MessageType\":\"Alert\",\"MessageTitle\":\"Import Alert\"", posted[1]);
            // MessageDetails drops the client prefix that the SMS text carries and shows the
            // estimate in 12-hour form, so 14:30 reads 02:30 PM.
            Assert.Contains("\"MessageTitle\":\"Export Alert\",\"MessageDetails\":\"North,Daily: Alert. Est: " + DateTime.Parse(past).ToString("dd/MMM/yyyy hh:mm tt", System.Globalization.CultureInfo.InvariantCulture) + "; Curr Stat.2 files sent\"", posted[2]);
            // Logged for the Stock run, whose only contact has no mobile.
            Assert.Contains("\" ContactsForSMS Blank \"", File.ReadAllText(Log));
        }

        [Fact]
        public void PassWithContactServiceUnreachableLogsFailureAndStampsNothing()
        {
            string connection = CreateDatabase(Row("Upload_Daily", "Sales_North", "", "", "Process", "Done~5 files"));

            // Nothing listens on port 5089, so the contact lookup fails.
            RunPass(connection, "http://localhost:5089/ContactDetails");

            Assert.Equal(new[] { "" }, SMSTimes(connection));
            // The failure is expected as an Error entry naming Form1_Load, with no row stamped.
            Assert.Contains("\"Error\"%\"Form1_Load(,),", File.ReadAllText(Log));
        }

        [Fact]
        public void CsvFileReadsHeaderAndQuotedRowsKeepingCommasInFields()
        {
            string path = WriteLines("runs.csv", "\"ClientAlias\",\"ExeName\"", "\"TORVOLOR\",\"Import, Daily\"", "\"ACME\",\"Export\"");

            DataTable dt;
            // Constructing the form without showing it raises no Load, so no pass runs.
            using (Form1 form = new Form1()) dt = form.GetDataFromCSVfile(path);

            // Header names keep their quotes, while data fields lose theirs and keep their inner
            // commas.
            Assert.Equal(new[] { "\"ClientAlias\"", "\"ExeName\"" }, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "TORVOLOR", "Import, Daily" }, dt.Rows[0].ItemArray);
            Assert.Equal(new object[] { "ACME", "Export" }, dt.Rows[1].ItemArray);
        }
    }
}
