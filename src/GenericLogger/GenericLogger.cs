using System;
using System.IO;
using System.Reflection;
namespace GenericLogger
{
    /// <summary>
    /// Class contains methods for saving process log information and creating text files for 
    /// storing process log details.
    /// </summary>
    public class GenericLogger
    {
        /// <summary>
        /// variable for store the directory of the executing assembly
        /// </summary>
        private string strworkingDirectory = string.Empty;       
        /// <summary>
        /// variable for store character which separate sign 
        /// </summary>
        public static int strcharacter = 0;
        /// <summary>
        /// variable for store  "client Name" variable
        /// </summary>
        public static string strclientname = string.Empty;
        /// <summary>
        /// variable for store  "Project Name" variable
        /// </summary>
        public static string strProjectName = string.Empty;
        /// <summary>
        /// Contructor of the class which parameters are important for the log files name
        /// </summary>
        /// <param name="character">which character u want to put e.g. 34 for ", 124 for | etc.</param>
        /// <param name="clientname">client name</param>
        /// <param name="ProjectName">Project Name</param>
        public GenericLogger(int character, string clientname,string ProjectName)
        {
            // The log folder sits beside the executing assembly, so the process needs write access
            // to the install directory.
            strworkingDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // These values are static, so every instance shares them and the most recently
            // constructed logger decides the separator, client and project used by all instances.
            strcharacter = character;
            strclientname = clientname;
            strProjectName = ProjectName;
        }
        /// <summary>
        /// variable for store Count of error's recorded in the error text file.
        /// </summary>
        public static int intcount = 1;
        /// <summary>
        /// Counter for header purpose...Don't Modify
        /// </summary>
        private static int intcounter = 0;
        /// <summary>
        /// Generic Error Logger Method which will create "DATE SEPERATED FILES" for the LOG .txt file
        /// </summary>
        /// <param name="strdatastatus">Output of the process or error string or messages passed here</param>
        /// <param name="strstate">success failure warning types</param>
        /// <param name="Futionname">What ever the function name in which u can see the file this file has the error</param>
        /// <param name="exceptiondata">pass the exception cought in Exception variable</param>
        public void GenericError(string strdatastatus, string strstate, string Futionname, Exception exceptiondata)
        {
            string strerrorfilename = "";
            try
            {
                // The folder is created and written under one spelling, "Log", since paths
                // are case-sensitive outside Windows.
                if (!Directory.Exists(strworkingDirectory + @"\Log")) Directory.CreateDirectory(strworkingDirectory + @"\Log");
                // A new file is started for each calendar day, for example
                // MonitoringExe_20240131.txt, so the date is taken at each call rather than once.
                strerrorfilename = strworkingDirectory + @"\Log\" + strProjectName + @"_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
                if (!File.Exists(strerrorfilename))
                {
                    // Dispose releases the handle from File.Create so the AppendAllText call that
                    // follows can open the same file.
                    File.Create(strerrorfilename).Dispose();
                    // The header row is written only when the file is new, so an existing day's
                    // file keeps its single header.
                    File.AppendAllText(strerrorfilename, "\"" + "DATE TIME" + "\"" + (char)strcharacter + "\"" + "PROJECT NAME" + "\"" + (char)strcharacter + "\"" + "DISTRIBUTOR NAME" + "\"" + (char)strcharacter + "\"" + "STATE" + "\"" + (char)strcharacter + "\"" + "FunctionName" + "\"" + (char)strcharacter + "\"" + "REMARK" + "\"" + Environment.NewLine);
                }
                // The first call in the process and later calls differ only in formatting: the
                // first row without an exception has a trailing space before the newline.
                if (intcounter == 0)
                {
                    if (exceptiondata == null)
                    {
                        File.AppendAllText(strerrorfilename, "\"" + DateTime.Now + "\"" + (char)strcharacter + "\"" + strProjectName + "\"" + (char)strcharacter + "\"" + strclientname + "\"" + (char)strcharacter + "\"" + strstate + "\"" + (char)strcharacter + "\"" + Futionname + "\"" + (char)strcharacter + "\"" + strdatastatus + "\" " + Environment.NewLine);
                    }
                    else
                    {
                        File.AppendAllText(strerrorfilename, "\"" + DateTime.Now + "\"" + (char)strcharacter + "\"" + strProjectName + "\"" + (char)strcharacter + "\"" + strclientname + "\"" + (char)strcharacter + "\"" + strstate + "\"" + (char)strcharacter + "\"" + Futionname + "," + GetLineNumber(exceptiondata) + "\"" + (char)strcharacter + "\"" + strdatastatus + exceptiondata.Message + "\"" + Environment.NewLine);
                    }
                    // intcounter only ever goes from 0 to 1, so the first branch runs once per
                    // process.
                    intcounter++;
                    intcount++;
                }
                else
                {
                    intcount++;
                    if (exceptiondata == null)
                    {
                        File.AppendAllText(strerrorfilename, "\"" + DateTime.Now + "\"" + (char)strcharacter + "\"" + strProjectName + "\"" + (char)strcharacter + "\"" + strclientname + "\"" + (char)strcharacter + "\"" + strstate + "\"" + (char)strcharacter + "\"" + Futionname + "\"" + (char)strcharacter + "\"" + strdatastatus + "\"" + Environment.NewLine);
                    }
                    else
                    {
                        File.AppendAllText(strerrorfilename, "\"" + DateTime.Now + "\"" + (char)strcharacter + "\"" + strProjectName + "\"" + (char)strcharacter + "\"" + strclientname + "\"" + (char)strcharacter + "\"" + strstate + "\"" + (char)strcharacter + "\"" + Futionname + "," + GetLineNumber(exceptiondata) + "\"" + (char)strcharacter + "\"" + strdatastatus + exceptiondata.Message + "\"" + Environment.NewLine);
                    }

                }
            }
            catch (FileNotFoundException ex)
            {
                // This retries the same append that failed; if it throws again, the exception
                // leaves the method unhandled.
                File.AppendAllText(strerrorfilename, "\"" + DateTime.Now + "\"" + (char)strcharacter + "\"" + strProjectName + "\"" + (char)strcharacter + "\"" + strclientname + "\"" + (char)strcharacter + "\"" + strstate + "\"" + (char)strcharacter + "\"" + Futionname + "," + GetLineNumber(ex) + "\"" + (char)strcharacter + "\"" + strdatastatus + ex.Message + "\"" + Environment.NewLine);
                intcount++;
            }
        }
        // The text after the last ":line" in the stack trace is taken as the line
        // number; a trace without one, or no trace, gives an empty line number.
        private static string GetLineNumber(Exception exceptiondata)
        {
            string strtrace = exceptiondata.StackTrace ?? "";
            int intindex = strtrace.LastIndexOf(":line");
            return intindex < 0 ? "" : strtrace.Substring(intindex + 6);
        }
    }
}
