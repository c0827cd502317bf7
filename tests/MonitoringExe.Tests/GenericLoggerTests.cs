/*
 * Checks GenericLogger's per-day file: once today's file is deleted, three GenericError calls must
 * give one header line and then one quoted, pipe-separated row for each call.
 */
using System;
using System.IO;
using Xunit;

namespace MonitoringExe.Tests
{
    public class GenericLoggerTests
    {
        [Fact]
        public void LogFileGetsOneHeaderThenARowACall()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "LoggerTest_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            if (File.Exists(file)) File.Delete(file);
            // The third argument names the file and fills PROJECT NAME; the second fills
            // DISTRIBUTOR NAME.
            GenericLogger.GenericLogger log = new GenericLogger.GenericLogger(124, "ACME", "LoggerTest");

            log.GenericError("Copied", "Info", "Copy()", null);
            try { throw new InvalidOperationException("disk full"); }
            catch (Exception ex) { log.GenericError("Failed: ", "Error", "Save()", ex); }
            log.GenericError("Done", "Info", "Copy()", null);

            string[] lines = File.ReadAllLines(file);
            Assert.Equal(4, lines.Length);
            Assert.Equal("\"DATE TIME\"|\"PROJECT NAME\"|\"DISTRIBUTOR NAME\"|\"STATE\"|\"FunctionName\"|\"REMARK\"", lines[0]);
            Assert.EndsWith("\"|\"LoggerTest\"|\"ACME\"|\"Info\"|\"Copy()\"|\"Copied\"", lines[1].TrimEnd());
            Assert.Contains("\"|\"LoggerTest\"|\"ACME\"|\"Error\"|\"Save(),", lines[2]);
            Assert.EndsWith("|\"Failed: disk full\"", lines[2]);
            Assert.EndsWith("|\"Info\"|\"Copy()\"|\"Done\"", lines[3]);
        }
    }
}
