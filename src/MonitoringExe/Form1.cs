/*
 * Runs one monitoring pass when the form loads and then closes the application. Process rows with
 * no end time and no SMS time are read from SQLite through ProcessDML. For each row, the contact
 * ids and SMS numbers are fetched from a web service. Alert rows past their estimated end time go
 * to ProgramIsRunning, which queues an SMS and posts an alert. Every other row posts its stored
 * message as a JSON notification. Both paths stamp the row's SMS time through objProcessEntity and
 * executeUpdateNonQuerySMS. The fields strmassage, objProcessEntity and pendingSMS are reused from
 * row to row, so each step overwrites what the previous row left in them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Configuration;
using ObdaRio;
using MonitoringProcess;
using System.Windows.Forms.VisualStyles;
using System.Globalization;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;
using System.IO;

namespace MonitoringExe
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Payload posted to the notification URL. Json.NET serializes each public property under
        /// its own name, so renaming a property changes the JSON keys the service receives.
        /// </summary>
        public class classJson
        {
            public string Project { get; set; }
            public string ContactId { get; set; }
            public string Client { get; set; }
            public string MessageType { get; set; }
            public string MessageTitle { get; set; }
            public string MessageDetails { get; set; }
            public string MessageDate { get; set; }
        }

        /// <summary>
        /// Holds the result of the most recent ProgramIsRunning call. It is only assigned for Alert
        /// rows that have an SMS contact.
        /// </summary>
        bool status = false;
        string strrawfolderpath = string.Empty;
        /// <summary>
        /// Shared message buffer. Form1_Load fills it from the row's Message column, and
        /// ProgramIsRunning rebuilds it from the log file, so its value depends on which method ran
        /// last.
        /// </summary>
        string strmassage = string.Empty;
        string strObdaRioPath = string.Empty;
        string tmpLine = string.Empty;
        /// <summary>
        /// Table that ReWriteFile reads and updates by row index and column position. Columns 0, 1,
        /// 9 and 10 are compared there.
        /// </summary>
        string strCopystrrawfolderpath = string.Empty; DataTable dtProcMonitoringdetails = new DataTable();
        ImportXmlData importXmlData = new ImportXmlData();
        PendingSMS pendingSMS = new PendingSMS();
        /// <summary>
        /// The number 37 is cast to a char and written as the separator between fields of every log
        /// line. The second argument is the client name written into each line. The third argument
        /// names the daily log file.
        /// </summary>
        GenericLogger.GenericLogger genLog = new GenericLogger.GenericLogger(37, "TORVOLOR", "MonitoringExe");

        string strClient = "";
        string strProject = "";
        string strAPIUrlContactDetails = "";
        string strContactsIdsForNotification = "";

        ProcessDML objProcessDML = new ProcessDML();
        /// <summary>
        /// One entity instance is reused for every update. Properties a caller does not set keep
        /// the values from the previous update.
        /// </summary>
        ProcessEntity objProcessEntity = new ProcessEntity();
        /// <summary>
        /// Read at the start of Form1_Load; every ProcessDML call depends on it being set first.
        /// </summary>
        string strSQLiteConn = string.Empty;
        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            string contactForSMS = "";
            try
            {
                // If the key is missing, ToString throws. The catch below then logs the failure,
                // and neither the loop nor Application.Exit runs.
                strSQLiteConn = ConfigurationSettings.AppSettings["SQLiteConnectionString"].ToString();


                genLog.GenericError("Start Process ", "Info", "Form Load(,)", null);
                genLog.GenericError("Monitoring started ", "Info", "Form Load(,)", null);
                // Only rows whose endtime and smstime are both empty strings are returned.
                // Stamping SMSTime later therefore removes a row from future queries.
                DataTable dtOpenProcesses = objProcessDML.getProcessDataTable(strSQLiteConn, " endtime='' and smstime='' ");
                string strSMSTime = "";
                strrawfolderpath = "";
                strObdaRioPath = ConfigurationSettings.AppSettings["obdariopath"];
                strAPIUrlContactDetails = System.Configuration.ConfigurationSettings.AppSettings["APIUrlContactDetails"];

                // A null or empty result skips the loop and goes straight to Application.Exit.
                if (dtOpenProcesses != null && dtOpenProcesses.Rows.Count > 0)
                {
                    for (int i = 0; i < dtOpenProcesses.Rows.Count; i++)
                    {
                        // Re-checks both columns. DBNull converts to an empty string, so null
                        // values also pass this test.
                        if (string.IsNullOrEmpty(dtOpenProcesses.Rows[i]["EndTime"].ToString()) && string.IsNullOrEmpty(dtOpenProcesses.Rows[i]["SMSTime"].ToString()))
                        {

                            strClient = dtOpenProcesses.Rows[i]["ClientAlias"].ToString();
                            strProject = dtOpenProcesses.Rows[i]["Project"].ToString();

                            // Only the part before the first underscore is sent to the contact
                            // service. For example, "ABC_Daily" becomes "ABC".
                            if (strProject.Contains("_"))
                            {
                                strProject = strProject.Substring(0, strProject.IndexOf("_"));
                            }

                            DataTable dt = new DataTable();
                            DataSet ds = new DataSet();

                            // The query asks for contacts flagged for errors and SMS but not
                            // email. It is rebuilt and requested once for every open row.
                            string StrQueryStringParametersuser = strAPIUrlContactDetails;
                            StrQueryStringParametersuser += "?ERPCode=" + strClient;
                            StrQueryStringParametersuser += "&Project=" + strProject;
                            StrQueryStringParametersuser += "&IsError=" + "True";
                            StrQueryStringParametersuser += "&Sms=" + "True";
                            StrQueryStringParametersuser += "&Email=" + "False";

                            HttpWebRequest client = (HttpWebRequest)WebRequest.Create(StrQueryStringParametersuser);
                            client.Referer = StrQueryStringParametersuser;
                            // The call is synchronous. An HTTP error status throws a WebException,
                            // and the outer catch ends the whole pass.
                            HttpWebResponse response = (HttpWebResponse)client.GetResponse();
                            using (var reader = new StreamReader(response.GetResponseStream()))
                            {
                                string content = reader.ReadToEnd();
                                ds = JsonConvert.DeserializeObject<DataSet>(content);

                                // The service must return a JSON DataSet whose first table's first
                                // row holds the contact ids in column 0 and the SMS numbers in
                                // column 1; an empty table means no contacts.
                                dt = ds.Tables[0];
                                strContactsIdsForNotification = dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : "";
                                contactForSMS = dt.Rows.Count > 0 ? dt.Rows[0][1].ToString() : "";
                            }


                            //Messagetype Alert
                            if (dtOpenProcesses.Rows[i]["MessageType"].ToString().Equals("Alert"))
                            {
                                // The text is parsed with the current culture, so the stored
                                // format must match it. Rows whose estimated time has not passed
                                // are left without an SMS time and still match the filter.
                                DateTime dtEstimatedTime = Convert.ToDateTime(dtOpenProcesses.Rows[i]["EstimatedEndTime"].ToString());
                                if (dtEstimatedTime < DateTime.Now)
                                {
                                    // The SMS path runs only when a number was returned. Either
                                    // way, one of the two log lines below is written.
                                    if (!string.IsNullOrEmpty(contactForSMS))
                                        status = ProgramIsRunning(dtOpenProcesses.Rows[i]["ExeName"].ToString(), dtOpenProcesses.Rows[i]["LogFilePath"].ToString(), contactForSMS, dtOpenProcesses.Rows[i]["ClientAlias"].ToString(), dtEstimatedTime.ToString("dd/MMM/yyyy hh:mm tt", CultureInfo.InvariantCulture), strContactsIdsForNotification, i, dtOpenProcesses.Rows[i]["Date"].ToString(), dtOpenProcesses.Rows[i]["StartTime"].ToString(), dtOpenProcesses.Rows[i]["MessageType"].ToString(), dtOpenProcesses.Rows[i]["Project"].ToString());
                                    if (contactForSMS.Equals(""))
                                    {
                                        genLog.GenericError(" ContactsForSMS Blank ", "Error", "Form1_Load()", null);
                                    }
                                    else
                                    {
                                        genLog.GenericError(" SMS Alert Sent to " + contactForSMS, "Info", "Form1_Load()", null);
                                    }
                                }

                            }

                            //Message Type Process
                            else
                            {
                                // Non-Alert rows are notified unconditionally, without checking
                                // the estimated time or the process.
                                string strClientAlias = dtOpenProcesses.Rows[i]["ClientAlias"].ToString();
                                string exename = dtOpenProcesses.Rows[i]["ExeName"].ToString();
                                if (exename.Contains("_"))
                                {
                                    // The process name is cut at the first underscore. For
                                    // example, "backup_Nightly" becomes "backup" in the title.
                                    exename = exename.Substring(0, exename.IndexOf("_"));
                                }
                                string strMessageType = dtOpenProcesses.Rows[i]["MessageType"].ToString();
                                // strmassage is a field; ProgramIsRunning starts it afresh for
                                // each alert.
                                strmassage = dtOpenProcesses.Rows[i]["Message"].ToString();


                                
                                classJson objClass = new classJson();
                                objClass.Project = strProject;
                                objClass.ContactId = strContactsIdsForNotification;
                                objClass.Client = strClientAlias;
                                objClass.MessageType = strMessageType;

                                // A "~" separates title from details. For example, "Load
                                // failed~Timeout" gives the title exename + " Load failed" and the
                                // details "Timeout". Without "~", the whole message becomes both.
                                if (strmassage.Contains("~"))
                                {
                                    objClass.MessageTitle = exename + " " + strmassage.Substring(0, strmassage.IndexOf("~"));
                                    objClass.MessageDetails = strmassage.Substring(strmassage.IndexOf("~") + 1);
                                }
                                else
                                {
                                    objClass.MessageTitle = exename + " " + strmassage;
                                    objClass.MessageDetails = strmassage;
                                }
                                objClass.MessageDate = DateTime.Now.ToString("dd/MMM/yyyy");

                                string strJson = JsonConvert.SerializeObject(objClass);



                                // The SMS time is stamped after the post whatever its outcome,
                                // because PostJsonToGivenUrl catches its own failures.
                                PostJsonToGivenUrl(System.Configuration.ConfigurationSettings.AppSettings["APIUrlNotification"], strJson, strMessageType);
                                strSMSTime = DateTime.Now.ToString("dd/MMM/yyyy hh:mm tt", CultureInfo.InvariantCulture);

                                objProcessEntity.ClientAlias = strClientAlias;
                                objProcessEntity.ExeName = dtOpenProcesses.Rows[i]["ExeName"].ToString();
                                objProcessEntity.SMSTime = strSMSTime;
                                objProcessEntity.Date = dtOpenProcesses.Rows[i]["Date"].ToString();
                                objProcessEntity.StartTime = dtOpenProcesses.Rows[i]["StartTime"].ToString();
                                objProcessEntity.EndTime = dtOpenProcesses.Rows[i]["EndTime"].ToString();
                                objProcessEntity.EstimatedEndTime = dtOpenProcesses.Rows[i]["EstimatedEndTime"].ToString();
                                objProcessEntity.MessageType = dtOpenProcesses.Rows[i]["MessageType"].ToString();
                                objProcessEntity.Project = dtOpenProcesses.Rows[i]["Project"].ToString();
                                // Writing SMSTime means this row no longer matches the query's
                                // smstime='' filter.
                                objProcessDML.executeUpdateNonQuerySMS(strSQLiteConn, objProcessEntity);
                                genLog.GenericError(strClientAlias + " : " + exename + " " + strmassage, "Running", "Form Load(,)", null);
                            }


                        }

                    }
                }
                // Closes the form after one pass, so each launch processes the open rows once.
                System.Windows.Forms.Application.Exit();
            }
            catch (Exception excp)
            {
                // Any failure in the loop abandons the remaining rows and skips Application.Exit.
                genLog.GenericError("Process Failed ", "Error", "Form1_Load(,)", excp);
            }
        }

        /// <summary>
        /// Builds a DataTable from a quoted CSV file. The first non-empty line supplies the column
        /// names, and each later line becomes one row. It returns null when reading or parsing
        /// fails.
        /// </summary>
        public DataTable GetDataFromCSVfile(string path)
        {
            DataTable CSVFileTable = null;
            try
            {
                string Delimiter = "\"";
                DataTable _DataTable = new DataTable();
                string _Line = null;
                int RowNumber = 0;
                try
                {
                    using (StreamReader oStreamReader = File.OpenText(path))
                    {
                        while ((_Line = oStreamReader.ReadLine()) != null)
                        {
                            // The first split is used only to test for a non-empty result, so an
                            // empty line is skipped.
                            var items = _Line.Split(new[] { Delimiter + "," + Delimiter }, StringSplitOptions.RemoveEmptyEntries);
                            if (items.Length > 0)
                            {
                                if (RowNumber == 0)
                                {
                                    // The header is split on a plain comma, so quotes around names
                                    // stay in the column names. For example, "A","B" yields
                                    // columns "A" and "B" with their quote marks. RowNumber ends
                                    // up equal to the number of columns.
                                    foreach (var k in _Line.Split(','))
                                    {
                                        _DataTable.Columns.Add(k);
                                        RowNumber++;
                                    }
                                }
                                else
                                {
                                    // The outer quotes are removed and the line is split on ","
                                    // with quotes, so a field that contains a comma stays whole; a
                                    // row with more fields than headers throws, and the read then
                                    // returns no table.
                                    _Line = _Line.Substring(1, _Line.Length - 2);
                                    items = _Line.Split(new[] { Delimiter + "," + Delimiter }, StringSplitOptions.None);
                                    DataRow _DataRow = _DataTable.NewRow();
                                    _DataRow.ItemArray = items;
                                    _DataTable.Rows.Add(_DataRow);
                                    RowNumber++;

                                }
                            }

                        }
                        oStreamReader.Close();
                    }
                }
                catch (Exception excp)
                {
                    // Parse and read errors, including a one-character data line that Substring
                    // cannot trim, return null here.
                    genLog.GenericError("Process Failed ", "Error", "GetDataFromCSVfile()", excp);
                    return null;
                }
                _DataTable.AcceptChanges();
                CSVFileTable = _DataTable;
            }
            catch (Exception excep)
            {
                // Catches failures after the read, such as AcceptChanges; CSVFileTable is then
                // still null.
                genLog.GenericError("Process Failed ", "Error", "GetDataFromCSVfile()", excep);
            }
            return CSVFileTable;
        }

        /// <summary>
        /// Handles an overdue Alert row. It reads the last log lines, queues an SMS through
        /// importXmlData, stamps the row's SMS time, and posts an Alert notification. It returns
        /// false when the log file does not exist.
        /// </summary>
        private bool ProgramIsRunning(string exename, string logfilepath, string strMobileNo, string strClientAlias, string strEstimatedTime, string strContactsIdsForNotification, int row, string strDate, string strStartTime, string strMsgType, string strProject)
        {
            string strProcessName = exename.ToLower();
            bool IsProcessRunning = false;
            string strExeLabel = strProcessName;
            string strProjectLabel = strProject;

            // The exe name is split at the first underscore into a process name and a label. For
            // example, "Backup_Nightly" gives "Backup" and "Nightly". Without an underscore, both
            // are the lower-cased name.
            if (exename.Contains("_"))
            {
                strProcessName = exename.Substring(0, exename.IndexOf("_"));
            }
            if (exename.Contains("_"))
            {
                strExeLabel = exename.Substring(exename.IndexOf("_") + 1);
            }

            // The label is the part of the project after the first underscore, or the whole
            // project if there is none.
            if (strProject.Contains("_"))
            {
                strProjectLabel = strProject.Substring(strProject.IndexOf("_") + 1);
            }
            try
            {
                Process.GetProcessesByName(strProcessName);
                IsProcessRunning = true;

                if (File.Exists(logfilepath))
                {
                    string[] alltext = File.ReadAllLines(logfilepath);
                    strmassage = string.Empty;
                    // Only the last two lines are read, or fewer if the file is shorter.
                    for (int i = Math.Max(0, alltext.Length - 2); i < alltext.Length; i++)
                    {
                        string strsubtext = alltext[i];
                        // Only the text between the first and second " : " is kept. For example,
                        // "10:00 : Step 2 ### done" contributes "Step 2 ### done", which becomes
                        // "Step 2 done" after the replace.
                        string[] strout = strsubtext.Split(new string[] { " : " }, StringSplitOptions.None);
                        if (strout.Length > 1)
                            strmassage = strmassage + strout[1] + ",";
                    }
                    // This removes the trailing comma; when no line has a " : " the status is empty
                    // and the alert is sent without one.
                    strmassage = (strmassage.Length > 0 ? strmassage.Remove(strmassage.Length - 1) : strmassage).Replace(" ### ", " ");

                    // The shared pendingSMS object is overwritten on each call. ID is always "1",
                    // and Flag and PendingFlag are set as strings.
                    pendingSMS.ID = "1";
                    pendingSMS.MobileNo = strMobileNo;
                    strmassage = strProjectLabel + "," + strExeLabel + ": Alert. Est: " + strEstimatedTime + "; Curr Stat." + strmassage;
                    // The cap is on the text before the client alias is added, so the final SMS is
                    // the alias, a dash and up to 100 characters.
                    if (strmassage.Length > 100) strmassage = strmassage.Substring(0, 100);
                    pendingSMS.Message = strClientAlias + "-" + strmassage;
                    pendingSMS.Flag = "FALSE";
                    pendingSMS.Date = DateTime.Now.ToString("yyyy-MM-dd");
                    // Both the scheduler and expiry stamps use the pattern "MMMM dd yyyy hh:mm tt"
                    // for the current time, formatted with the current culture.
                    pendingSMS.SchedulerDt = String.Format("{0:MMMM dd yyyy}", DateTime.Now) + " " + String.Format("{0:hh:mm tt}", DateTime.Now);
                    pendingSMS.PendingFlag = "TRUE";
                    pendingSMS.ExpiryDate = String.Format("{0:MMMM dd yyyy}", DateTime.Now) + " " + String.Format("{0:hh:mm tt}", DateTime.Now);
                    // The SMS is queued before the SQLite update. If the update throws, the SMS is
                    // still queued, and the row stays unstamped.
                    importXmlData.insertSMSXmlNode(strObdaRioPath, pendingSMS);
                    string strSMSTime = DateTime.Now.ToString("dd/MMM/yyyy hh:mm tt", CultureInfo.InvariantCulture);


                    objProcessEntity.ClientAlias = strClientAlias;
                    objProcessEntity.ExeName = exename;
                    objProcessEntity.SMSTime = strSMSTime;
                    objProcessEntity.Date = strDate;
                    objProcessEntity.StartTime = strStartTime;
                    objProcessEntity.EstimatedEndTime = strEstimatedTime;
                    objProcessEntity.MessageType = strMsgType;
                    objProcessEntity.Project = strProject;

                    // Stamps SMSTime so the row drops out of the next query.
                    objProcessDML.executeUpdateNonQuerySMS(strSQLiteConn, objProcessEntity);

                    classJson objClass = new classJson();
                    // The notification project is cut before the first underscore, matching the
                    // value used for the contact lookup.
                    objClass.Project = strProject.Contains("_") ? strProject.Substring(0, strProject.IndexOf("_")) : strProject;
                    objClass.ContactId = strContactsIdsForNotification;
                    objClass.Client = strClientAlias;
                    objClass.MessageType = "Alert";
                    objClass.MessageTitle = strProcessName + " Alert";
                    objClass.MessageDetails = strmassage;
                    objClass.MessageDate = DateTime.Now.ToString("dd/MMM/yyyy");
                    string strJson = JsonConvert.SerializeObject(objClass);

                    // The details reuse the truncated SMS text, and the title is the process name
                    // followed by " Alert".
                    PostJsonToGivenUrl(System.Configuration.ConfigurationSettings.AppSettings["APIUrlNotification"], strJson, "Alert");
                    genLog.GenericError(strClientAlias + " : " + exename + " is running over Estimated time " + strEstimatedTime, "Running", "Form Load(,)", null);
                }
                else
                {
                    // With no log file, nothing is sent and the row stays unstamped.
                    IsProcessRunning = false;
                }
            }
            catch (Exception excp)
            {
                genLog.GenericError("Process Failed ", "Error", "ProgramIsRunning(,,,)", excp);
            }
            return IsProcessRunning;
        }


        /// <summary>
        /// Stamps the current time into column 10 of the row at index row in
        /// dtProcMonitoringdetails. It then updates SQLite, but only when that row's client and exe
        /// names match and columns 9 and 10 are empty.
        /// </summary>
        public void ReWriteFile(string filepath, string strexename, string strClientAlias, int row)
        {
            try
            {
                for (int j = 0; j < dtProcMonitoringdetails.Rows.Count; j++)
                {
                    // Only the row at the given index is examined; other indexes are passed over.
                    if (j == row)
                    {
                        if (dtProcMonitoringdetails.Rows[j][0].ToString() == strClientAlias && dtProcMonitoringdetails.Rows[j][1].ToString() == strexename && string.IsNullOrEmpty(dtProcMonitoringdetails.Rows[j][9].ToString()) && string.IsNullOrEmpty(dtProcMonitoringdetails.Rows[j][10].ToString()))
                        {
                            string strSMSTime = DateTime.Now.ToString("dd/MMM/yyyy hh:mm tt", CultureInfo.InvariantCulture);
                            dtProcMonitoringdetails.Rows[j][10] = strSMSTime;

                            // Only three properties are set. The rest of objProcessEntity keeps
                            // whatever values the last update left.
                            objProcessEntity.ClientAlias = strClientAlias;
                            objProcessEntity.ExeName = strexename;
                            objProcessEntity.SMSTime = strSMSTime;
                            objProcessDML.executeUpdateNonQuerySMS(strSQLiteConn, objProcessEntity);
                        }
                    }


                }
            }
            catch (Exception excp)
            {
                genLog.GenericError("Process Failed ", "Error", "ReWriteFile(,,)", excp);
            }
        }

        /// <summary>
        /// Posts the text of jsonObject as UTF-8 JSON. It returns the response's reason phrase, or
        /// an empty string when the post throws.
        /// </summary>
        private string PostJsonToGivenUrl(string url, object jsonObject, string strMessageType)
        {
            string strResult = string.Empty;
            try
            {
                using (var client = new HttpClient())
                {
                    genLog.GenericError("JSon = " + jsonObject.ToString(), strMessageType, "PostJsonToGivenUrl()", null);
                    var content = new StringContent(jsonObject.ToString(), System.Text.Encoding.UTF8, "application/json");
                    // .Result blocks the calling thread until the response arrives. An HTTP error
                    // status does not throw here.
                    HttpResponseMessage result = client.PostAsync(url, content).Result;
                    // Only the reason phrase is kept, so a failed status is visible just in its
                    // text and in the log line below.
                    strResult = result.ReasonPhrase.ToString();
                    genLog.GenericError("ResultOfPost = " + result.ReasonPhrase.ToString(), strMessageType, "PostJsonToGivenUrl()", null);
                }
            }
            catch (Exception er)
            {
                genLog.GenericError("Exception = " + er.Message, "Error", "PostJsonToGivenUrl()", er);
            }
            return strResult;
        }

    }
}
