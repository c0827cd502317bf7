/*
 * Holds the Setting root's values as strings. ReadTosettings returns them, and its test expects
 * Websites to be filled from the element of that name.
 */
namespace ObdaRio
{
    /// <summary>
    /// The Setting root of Documents\Settings.xml.
    /// </summary>
    class SmSSetting
    {
        public string SUserName { get; set; }
        public string Url { get; set; }
        public string UrlPassword { get; set; }
        public string MsgSendReport { get; set; }
        public string SUserPassword { get; set; }
        public string UrlUserName { get; set; }
        public string Websites { get; set; }
    }
}
