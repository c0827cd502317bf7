// Stand-in for the contact-details and notification web services that MonitoringExe calls,
// which can't be had here. It listens on localhost at the port given as its first argument.
//   GET  /ContactDetails?ERPCode=&Project=&IsError=&Sms=&Email=  answers a JSON DataSet of one row:
//        the ids and the mobile numbers, comma-joined, of the contacts in the contacts file whose
//        ERPCode and Project match and whose flags are True wherever the query asks True; of no
//        rows where no contact does.
//   POST /Notification  appends the posted body as one line to the notifications file, 200 OK.
// Arguments: port [contacts file, default contacts.csv beside it] [notifications file, default
// notifications.txt beside it].
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace ContactNotificationService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string contactsFile = args.Length > 1 ? args[1] : Path.Combine(dir, "contacts.csv");
            string notificationsFile = args.Length > 2 ? args[2] : Path.Combine(dir, "notifications.txt");
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + int.Parse(args[0]) + "/");
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string answer = "";
                try
                {
                    if (context.Request.HttpMethod == "POST")
                    {
                        using (StreamReader reader = new StreamReader(context.Request.InputStream))
                        {
                            File.AppendAllText(notificationsFile, reader.ReadToEnd().Replace("\r", "").Replace("\n", " ") + Environment.NewLine);
                        }
                    }
                    else
                    {
                        var query = context.Request.QueryString;
                        // ERPCode,Project,ContactId,Mobile,IsError,Sms,Email
                        var contacts = File.ReadAllLines(contactsFile).Skip(1).Select(line => line.Split(','))
                            .Where(c => c[0] == query["ERPCode"] && c[1] == query["Project"]
                                && Asked(query["IsError"], c[4]) && Asked(query["Sms"], c[5]) && Asked(query["Email"], c[6]))
                            .ToList();
                        answer = JsonConvert.SerializeObject(new
                        {
                            Table = contacts.Count == 0 ? new object[0] : new object[]
                            {
                                new
                                {
                                    ContactIds = string.Join(",", contacts.Select(c => c[2])),
                                    Mobiles = string.Join(",", contacts.Select(c => c[3]).Where(m => m != ""))
                                }
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 500;
                    answer = ex.Message;
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// A contact passes a flag of the query unless the query asks True and the contact's is not.
        /// </summary>
        static bool Asked(string queryFlag, string contactFlag)
        {
            return !string.Equals(queryFlag, "True", StringComparison.OrdinalIgnoreCase) || string.Equals(contactFlag, "True", StringComparison.OrdinalIgnoreCase);
        }
    }
}
