/*
 * Stores pending mail, sent mail, settings and pending SMS records in XML files under a Documents
 * folder beside the running assembly. It turns each record element into a PendingMail, SentMail,
 * SmSSetting or PendingSMS object, and writes changes back to disk. Readers select record elements
 * by fixed XPath and copy a child element's text into the matching property only when that text is
 * non-empty; they return whatever list was built, even when an exception cuts the read short.
 * Writers load a whole file, change it in memory and save it back, matching records by the text of
 * their ID or SMSID child; each returns a bool and swallows every exception. Element names,
 * including the spellings MailSubjet and ZipAttachement, are shared between writers and readers,
 * so a rename must be made on both sides. Four of the six writers turn a bare name into
 * Documents\<name>.xml, but deleteXmlNode and insertSMSXmlNode load the path exactly as passed.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace ObdaRio
{
    /// <summary>
    /// Holds no state: every method recomputes the Documents folder from the assembly location and
    /// loads its file afresh, so no two calls share a loaded document.
    /// </summary>
    class ImportXmlData
    {
        /// <summary>
        /// Collects mail from every .xml file in Documents\PendingMail rather than from one file,
        /// so each returned PendingMail carries the file it came from in FilePathName.
        /// </summary>
        public List<PendingMail> ReadToPendingXml()
        {
            // Created before the try so the catch can return the entries read before a failure;
            // for example, if the third Mail element lacks a MailCC child, SelectSingleNode
            // returns null, the InnerText access throws, and the caller receives the first two
            // entries.
            List<PendingMail> data = new List<PendingMail>();

            try
            {
                // The folder of the running program's assembly, not the current working directory,
                // anchors the paths in this class.
                string runningPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // With the assembly in D:\Run, fileName ends up as D:\Run\Documents\PendingMail\
                // with a trailing separator, so file names can be appended to it directly below.
                string fileName = Path.GetDirectoryName(runningPath);
                fileName = fileName + "\\Documents\\PendingMail\\";
                DirectoryInfo objDir = new DirectoryInfo(fileName);
                // If the folder is missing, GetFiles throws and the catch returns an empty list.
                FileInfo[] arrFiles = objDir.GetFiles("*.xml");

                if (arrFiles != null)
                {
                    foreach (var file in arrFiles)
                    {
                        // Rebuilds the full path from the folder string and the listed name; a
                        // file removed after the listing is skipped rather than loaded.
                        if (File.Exists(fileName + file.Name))
                        {
                            var docData = new XmlDocument();
                            // With no resolver, Load does not fetch external DTDs or entities that
                            // the file refers to.
                            docData.XmlResolver = null;
                            docData.Load(fileName + file.Name);
                            // Absolute path: only Mail elements directly under a root named
                            // PendingMail are read, so a file with any other root adds nothing.
                            XmlNodeList pendinMailNode = docData.SelectNodes("/PendingMail/Mail");
                            foreach (XmlNode fileNode in pendinMailNode)
                            {
                                PendingMail pm = new PendingMail();
                                // ID is copied unconditionally, unlike the fields below, so an
                                // empty ID element yields an empty string rather than the
                                // property's initial value.
                                pm.ID = fileNode.SelectSingleNode("ID").InnerText;
                                // Each optional field is assigned only when its text is non-empty,
                                // so an empty element leaves the property as a new PendingMail
                                // sets it; the child must still exist, since a missing one throws
                                // and ends the whole read.
                                if (fileNode.SelectSingleNode("ScheduledDateTime").InnerText != "")
                                {
                                    pm.ScheduledDateTime = fileNode.SelectSingleNode("ScheduledDateTime").InnerText;
                                }
                                if (fileNode.SelectSingleNode("MailFrom").InnerText != "")
                                {
                                    pm.MailFrom = fileNode.SelectSingleNode("MailFrom").InnerText;
                                }
                                if (fileNode.SelectSingleNode("MailTo").InnerText != "")
                                {
                                    pm.MailTo = fileNode.SelectSingleNode("MailTo").InnerText;
                                }

                                if (fileNode.SelectSingleNode("MailCC").InnerText != "")
                                {
                                    pm.MailCC = fileNode.SelectSingleNode("MailCC").InnerText;
                                }
                                if (fileNode.SelectSingleNode("MailBCC").InnerText != "")
                                {
                                    pm.MailBCC = fileNode.SelectSingleNode("MailBCC").InnerText;
                                }
                                if (fileNode.SelectSingleNode("MailBodyFormat").InnerText != "")
                                {
                                    pm.MailBodyFormat = fileNode.SelectSingleNode("MailBodyFormat").InnerText;
                                }
                                if (fileNode.SelectSingleNode("MailImportance").InnerText != "")
                                {
                                    pm.MailImportance = fileNode.SelectSingleNode("MailImportance").InnerText;
                                }
                                if (fileNode.SelectSingleNode("MailSubjet").InnerText != "")
                                {
                                    pm.MailSubjet = fileNode.SelectSingleNode("MailSubjet").InnerText;
                                }
                                if (fileNode.SelectSingleNode("MailBody").InnerText != "")
                                {
                                    pm.MailBody = fileNode.SelectSingleNode("MailBody").InnerText;
                                }

                                if (fileNode.SelectSingleNode("MailAs").InnerText != "")
                                {
                                    pm.MailAs = fileNode.SelectSingleNode("MailAs").InnerText;
                                }
                                if (fileNode.SelectSingleNode("MailAttachmentsPath").InnerText != "")
                                {
                                    pm.MailAttachmentsPath = fileNode.SelectSingleNode("MailAttachmentsPath").InnerText;
                                }
                                if (fileNode.SelectSingleNode("SentOn").InnerText != "")
                                {
                                    pm.SentOn = fileNode.SelectSingleNode("SentOn").InnerText;
                                }
                                if (fileNode.SelectSingleNode("ZipAttachement").InnerText != "")
                                {
                                    pm.ZipAttachement = fileNode.SelectSingleNode("ZipAttachement").InnerText;
                                }
                                // Stored per mail because several files are read; it is a full
                                // path, which is the form deleteXmlNode loads without change.
                                pm.FilePathName = (fileName + file.Name);
                                data.Add(pm);
                            }
                        }

                    }
                }
                // Reached after all files are read; a file with no Mail elements contributes
                // nothing.
                return data;


            }
            catch (Exception e)
            {
                // Returns every mail built before the exception, possibly none; the exception
                // itself is discarded.
                return data;
            }
        }
        /// <summary>
        /// Reads Documents\MailSent.xml; a missing file returns an empty list without raising an
        /// exception.
        /// </summary>
        public List<SentMail> ReadToSentMailXml()
        {
            string runningPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string fileName = Path.GetDirectoryName(runningPath);
            List<SentMail> data = new List<SentMail>();

            try
            {
                if (File.Exists(fileName + "\\Documents\\MailSent.xml"))
                {
                    var docData = new XmlDocument();
                    docData.XmlResolver = null;
                    docData.Load(fileName + "\\Documents\\MailSent.xml");
                    // The absolute path /Mail matches only a document element named Mail, so the
                    // list holds at most one SentMail, and child lookups are relative to that
                    // root.
                    XmlNodeList pendinMailNode = docData.SelectNodes("/Mail");
                    foreach (XmlNode fileNode in pendinMailNode)
                    {
                        SentMail sm = new SentMail();
                        sm.ID = fileNode.SelectSingleNode("ID").InnerText;
                        // Same rule as the pending reader: non-empty text is copied, empty text
                        // leaves the default, and a missing child throws.
                        if (fileNode.SelectSingleNode("ScheduledDateTime").InnerText != "")
                        {
                            sm.ScheduledDateTime = fileNode.SelectSingleNode("ScheduledDateTime").InnerText;
                        }
                        if (fileNode.SelectSingleNode("MailFrom").InnerText != "")
                        {
                            sm.MailFrom = fileNode.SelectSingleNode("MailFrom").InnerText;
                        }
                        if (fileNode.SelectSingleNode("MailTo").InnerText != "")
                        {
                            sm.MailTo = fileNode.SelectSingleNode("MailTo").InnerText;
                        }

                        if (fileNode.SelectSingleNode("MailCC").InnerText != "")
                        {
                            sm.MailCC = fileNode.SelectSingleNode("MailCC").InnerText;
                        }
                        if (fileNode.SelectSingleNode("MailBCC").InnerText != "")
                        {
                            sm.MailBCC = fileNode.SelectSingleNode("MailBCC").InnerText;
                        }
                        if (fileNode.SelectSingleNode("MailBodyFormat").InnerText != "")
                        {
                            sm.MailBodyFormat = fileNode.SelectSingleNode("MailBodyFormat").InnerText;
                        }
                        if (fileNode.SelectSingleNode("MailImportance").InnerText != "")
                        {
                            sm.MailImportance = fileNode.SelectSingleNode("MailImportance").InnerText;
                        }
                        if (fileNode.SelectSingleNode("MailSubjet").InnerText != "")
                        {
                            sm.MailSubjet = fileNode.SelectSingleNode("MailSubjet").InnerText;
                        }
                        if (fileNode.SelectSingleNode("MailBody").InnerText != "")
                        {
                            sm.MailBody = fileNode.SelectSingleNode("MailBody").InnerText;
                        }

                        if (fileNode.SelectSingleNode("MailAs").InnerText != "")
                        {
                            sm.MailAs = fileNode.SelectSingleNode("MailAs").InnerText;
                        }
                        if (fileNode.SelectSingleNode("MailAttachmentsPath").InnerText != "")
                        {
                            sm.MailAttachmentsPath = fileNode.SelectSingleNode("MailAttachmentsPath").InnerText;
                        }
                        if (fileNode.SelectSingleNode("SentOn").InnerText != "")
                        {
                            sm.SentOn = fileNode.SelectSingleNode("SentOn").InnerText;
                        }
                        if (fileNode.SelectSingleNode("ZipAttachement").InnerText != "")
                        {
                            sm.ZipAttachement = fileNode.SelectSingleNode("ZipAttachement").InnerText;
                        }

                        // Unlike the pending reader, no source path is recorded on the SentMail.
                        data.Add(sm);
                    }

                }

            }
            catch (Exception e)
            {

            }
            // Reached after both success and a swallowed exception, so an empty list can mean no
            // file, no matching root, or a malformed record.
            return data;
        }
        /// <summary>
        /// Reads Documents\Settings.xml into SmSSetting objects; the returned list is empty when
        /// the file is absent or cannot be read.
        /// </summary>
        public List<SmSSetting> ReadTosettings()
        {
            string runningPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string fileName = Path.GetDirectoryName(runningPath);
            List<SmSSetting> data = new List<SmSSetting>();

            try
            {
                if (File.Exists(fileName + "\\Documents\\Settings.xml"))
                {
                    var docData = new XmlDocument();
                    docData.XmlResolver = null;
                    docData.Load(fileName + "\\Documents\\Settings.xml");
                    // As in ReadToSentMailXml, /Setting matches only the root element, so at most
                    // one setting is returned.
                    XmlNodeList SettingNode = docData.SelectNodes("/Setting");
                    foreach (XmlNode fileNode in SettingNode)
                    {
                        SmSSetting sm = new SmSSetting();



                        // All seven children, both password elements included, are read as
                        // strings; each must be present, or the exception leaves the list empty
                        // because the single entry is never added.
                        if (fileNode.SelectSingleNode("SUserName").InnerText != "")
                        {
                            sm.SUserName = fileNode.SelectSingleNode("SUserName").InnerText;
                        }
                        if (fileNode.SelectSingleNode("Url").InnerText != "")
                        {
                            sm.Url = fileNode.SelectSingleNode("Url").InnerText;
                        }
                        if (fileNode.SelectSingleNode("UrlPassword").InnerText != "")
                        {
                            sm.UrlPassword = fileNode.SelectSingleNode("UrlPassword").InnerText;
                        }
                        if (fileNode.SelectSingleNode("MsgSendReport").InnerText != "")
                        {
                            sm.MsgSendReport = fileNode.SelectSingleNode("MsgSendReport").InnerText;
                        }

                        if (fileNode.SelectSingleNode("SUserPassword").InnerText != "")
                        {
                            sm.SUserPassword = fileNode.SelectSingleNode("SUserPassword").InnerText;
                        }
                        if (fileNode.SelectSingleNode("UrlUserName").InnerText != "")
                        {
                            sm.UrlUserName = fileNode.SelectSingleNode("UrlUserName").InnerText;
                        }


                        if (fileNode.SelectSingleNode("Websites").InnerText != "")
                        {
                            sm.Websites = fileNode.SelectSingleNode("Websites").InnerText;
                        }

                        data.Add(sm);
                    }

                }


            }
            catch (Exception e)
            {

            }
            return data;
        }
        /// <summary>
        /// Rewrites the Mail whose ID text equals createelement.ID in a file named by a bare name;
        /// returns true when at least one match was saved.
        /// </summary>
        public bool updateXmlNode(string path, PendingMail createelement)
        {
            string runningPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string fileName = Path.GetDirectoryName(runningPath);
            // A name of Queue becomes <assembly folder>\Documents\Queue.xml; a full path passed in
            // would end up nested under Documents.
            path = fileName + "\\Documents\\" + path + ".xml";
            // Stays false unless a matching Mail was found and saved.
            bool flag = false;
            try
            {
                // A missing file skips straight to returning false without an exception.
                if (File.Exists(path))
                {
                    var docData = new XmlDocument();
                    docData.XmlResolver = null;
                    docData.Load(path);
                    // The descendant axes match Mail elements at any depth under any PendingMail
                    // element, a looser match than the reader's /PendingMail/Mail.
                    XmlNodeList pendingMailNode = docData.SelectNodes("//PendingMail//Mail");

                    foreach (XmlElement pendingMail in pendingMailNode)
                    {
                        // Comparison is exact and case-sensitive, and the loop does not stop at
                        // the first hit, so every Mail with that ID is rewritten.
                        if (pendingMail.SelectSingleNode("ID").InnerText == createelement.ID)
                        {
                            pendingMail.SelectSingleNode("ID").InnerText = createelement.ID;
                            // All fourteen children are overwritten from createelement, so a field
                            // the caller left unset replaces what was stored; each child element
                            // must exist, or the lookup throws.
                            pendingMail.SelectSingleNode("ScheduledDateTime").InnerText = createelement.ScheduledDateTime;
                            pendingMail.SelectSingleNode("MailFrom").InnerText = createelement.MailFrom;
                            pendingMail.SelectSingleNode("MailTo").InnerText = createelement.MailTo;
                            pendingMail.SelectSingleNode("MailCC").InnerText = createelement.MailCC;
                            pendingMail.SelectSingleNode("MailBCC").InnerText = createelement.MailBCC;
                            pendingMail.SelectSingleNode("MailBodyFormat").InnerText = createelement.MailBodyFormat;
                            pendingMail.SelectSingleNode("MailImportance").InnerText = createelement.MailImportance;
                            pendingMail.SelectSingleNode("MailSubjet").InnerText = createelement.MailSubjet;
                            pendingMail.SelectSingleNode("MailBody").InnerText = createelement.MailBody;
                            pendingMail.SelectSingleNode("MailAs").InnerText = createelement.MailAs;
                            pendingMail.SelectSingleNode("MailAttachmentsPath").InnerText = createelement.MailAttachmentsPath;
                            pendingMail.SelectSingleNode("SentOn").InnerText = createelement.SentOn;
                            pendingMail.SelectSingleNode("ZipAttachement").InnerText = createelement.ZipAttachement;
                            // Saves once per matching Mail; if a later match throws, earlier saves
                            // stay on disk and flag may already be true.
                            docData.Save(path);
                            flag = true;

                        }

                    }


                }

            }

            catch (Exception e)
            {

            }
            return flag;

        }
        /// <summary>
        /// Unlike updateXmlNode, path is loaded as given, so it must be a full file path; a missing
        /// file throws inside the try and the method returns false.
        /// </summary>
        public bool deleteXmlNode(string path, PendingMail createelement)
        {
            bool flag = false;
            try
            {
                var docData = new XmlDocument();
                docData.XmlResolver = null;
                docData.Load(path);
                XmlNodeList pendingMailNode = docData.SelectNodes("//PendingMail//Mail");

                foreach (XmlElement pendingMail in pendingMailNode)
                {
                    if (pendingMail.SelectSingleNode("ID").InnerText == createelement.ID)
                    {
                        // Removes the element from whatever parent holds it, so every Mail with
                        // that ID is deleted, however deeply nested.
                        pendingMail.ParentNode.RemoveChild(pendingMail);

                    }
                }
                // The file is saved and true returned even when no ID matched, so true means the
                // document was rewritten, not that a mail was found.
                docData.Save(path);
                flag = true;
            }
            catch (Exception e)
            {

            }
            return flag;
        }
        /// <summary>
        /// Appends a new Mail under the root of Documents\&lt;path&gt;.xml; the file must already
        /// exist and parse, or Load throws and false is returned.
        /// </summary>
        public bool insertXmlNode(string path, PendingMail createelement)
        {

            bool flag = false;
            try
            {
                string runningPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                string fileName = Path.GetDirectoryName(runningPath);
                path = fileName + "\\Documents\\" + path + ".xml";
              

                var docData = new XmlDocument();
                docData.XmlResolver = null;
                docData.Load(path);
                XmlNode mailEle = docData.CreateNode(
                    XmlNodeType.Element, "Mail", null);

                // Element names must match those the readers and updateXmlNode select, including
                // the spellings MailSubjet and ZipAttachement, or the new mail cannot be read
                // back.
                XmlNode idEle = docData.CreateElement("ID");
                idEle.InnerText = createelement.ID;

                XmlNode schedulerEle = docData.CreateElement("ScheduledDateTime");
                schedulerEle.InnerText = createelement.ScheduledDateTime;

                XmlNode formEle = docData.CreateElement("MailFrom");
                formEle.InnerText = createelement.MailFrom;

                XmlNode toEle = docData.CreateElement("MailTo");
                toEle.InnerText = createelement.MailTo;

                XmlNode ccEle = docData.CreateElement("MailCC");
                ccEle.InnerText = createelement.MailCC;

                XmlNode bccEle = docData.CreateElement("MailBCC");
                bccEle.InnerText = createelement.MailBCC;

                XmlNode formatEle = docData.CreateElement("MailBodyFormat");
                formatEle.InnerText = createelement.MailBodyFormat;

                XmlNode importanceEle = docData.CreateElement("MailImportance");
                importanceEle.InnerText = createelement.MailImportance;

                XmlNode subjectEle = docData.CreateElement("MailSubjet");
                subjectEle.InnerText = createelement.MailSubjet;

                XmlNode bodyEle = docData.CreateElement("MailBody");
                bodyEle.InnerText = createelement.MailBody;

                XmlNode mailAsEle = docData.CreateElement("MailAs");
                mailAsEle.InnerText = createelement.MailAs;

                XmlNode attachEle = docData.CreateElement("MailAttachmentsPath");
                attachEle.InnerText = createelement.MailAttachmentsPath;

                XmlNode sentEle = docData.CreateElement("SentOn");
                sentEle.InnerText = createelement.SentOn;

                XmlNode zipEle = docData.CreateElement("ZipAttachement");
                zipEle.InnerText = createelement.ZipAttachement;

                // Readers and the updater look children up by name, so this fixed order only
                // decides how the saved file looks.
                mailEle.AppendChild(idEle);
                mailEle.AppendChild(schedulerEle);
                mailEle.AppendChild(formEle);
                mailEle.AppendChild(toEle);
                mailEle.AppendChild(ccEle);
                mailEle.AppendChild(bccEle);
                mailEle.AppendChild(formatEle);
                mailEle.AppendChild(importanceEle);
                mailEle.AppendChild(subjectEle);
                mailEle.AppendChild(bodyEle);
                mailEle.AppendChild(mailAsEle);
                mailEle.AppendChild(attachEle);
                mailEle.AppendChild(sentEle);
                mailEle.AppendChild(zipEle);

                // Appended as the last child of the root with no check for an existing ID, so
                // inserting twice leaves two copies, which updateXmlNode and deleteXmlNode then
                // both act on.
                docData.DocumentElement.AppendChild(mailEle);
                docData.Save(path);

                flag = true;

            }
            catch (Exception e)
            {

            }
            return flag;
        }
        /// <summary>
        /// Reads Documents\PendingSMS.xml; only SMS elements directly under a PendingSMS root are
        /// read.
        /// </summary>
        public List<PendingSMS> ReadToPendingSMS()
        {
            string runningPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string fileName = Path.GetDirectoryName(runningPath);
            List<PendingSMS> data = new List<PendingSMS>();

            try
            {
                if (File.Exists(fileName + "\\Documents\\PendingSMS.xml"))
                {
                    var docData = new XmlDocument();
                    docData.XmlResolver = null;
                    docData.Load(fileName + "\\Documents\\PendingSMS.xml");
                    XmlNodeList pendingSMSNode = docData.SelectNodes("/PendingSMS/SMS");
                    foreach (XmlNode fileNode in pendingSMSNode)
                    {
                        PendingSMS sms = new PendingSMS();
                        // Here even the ID is conditional, unlike the mail reader, so an empty
                        // SMSID leaves ID at its initial value; element names map to differently
                        // named properties, for example MOBILE to MobileNo and SCHEDULERDATE to
                        // SchedulerDt.
                        if (fileNode.SelectSingleNode("SMSID").InnerText != "")
                        {
                            sms.ID = fileNode.SelectSingleNode("SMSID").InnerText;
                        }
                        if (fileNode.SelectSingleNode("MOBILE").InnerText != "")
                        {
                            sms.MobileNo = fileNode.SelectSingleNode("MOBILE").InnerText;
                        }
                        if (fileNode.SelectSingleNode("MSG").InnerText != "")
                        {
                            sms.Message = fileNode.SelectSingleNode("MSG").InnerText;
                        }

                        if (fileNode.SelectSingleNode("FLAG").InnerText != "")
                        {
                            sms.Flag = fileNode.SelectSingleNode("FLAG").InnerText;
                        }
                        if (fileNode.SelectSingleNode("DATE").InnerText != "")
                        {
                            sms.Date = fileNode.SelectSingleNode("DATE").InnerText;
                        }
                        if (fileNode.SelectSingleNode("SCHEDULERDATE").InnerText != "")
                        {
                            sms.SchedulerDt = fileNode.SelectSingleNode("SCHEDULERDATE").InnerText;
                        }
                        if (fileNode.SelectSingleNode("PENDINGFLAG").InnerText != "")
                        {
                            sms.PendingFlag = fileNode.SelectSingleNode("PENDINGFLAG").InnerText;
                        }

                        if (fileNode.SelectSingleNode("EXPIRYDATE").InnerText != "")
                        {
                            sms.ExpiryDate = fileNode.SelectSingleNode("EXPIRYDATE").InnerText;
                        }
                        data.Add(sms);
                    }

                }


            }
            catch (Exception e)
            {

            }
            // As in the other readers, a missing child element ends the read, and only the SMS
            // entries built before it are returned.
            return data;
        }
        /// <summary>
        /// Rewrites every SMS whose SMSID text equals createelement.ID in
        /// Documents\&lt;path&gt;.xml, saving after each match; with no existence check, a missing
        /// file throws, is caught, and false is returned.
        /// </summary>
        public bool updateSMSXmlNode(string path, PendingSMS createelement)
        {
            string runningPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string fileName = Path.GetDirectoryName(runningPath);
            path = fileName + "\\Documents\\" + path + ".xml";
            bool flag = false;
            try
            {

                var docData = new XmlDocument();
                docData.XmlResolver = null;
                docData.Load(path);
                // Descendant match, looser than the reader's /PendingSMS/SMS.
                XmlNodeList pendingSMSNode = docData.SelectNodes("//PendingSMS//SMS");

                foreach (XmlElement pendingSMS in pendingSMSNode)
                {
                    if (pendingSMS.SelectSingleNode("SMSID").InnerText == createelement.ID)
                    {
                        pendingSMS.SelectSingleNode("SMSID").InnerText = createelement.ID;
                        // All eight children are overwritten from createelement, so unset fields
                        // there replace the stored text.
                        pendingSMS.SelectSingleNode("MOBILE").InnerText = createelement.MobileNo;
                        pendingSMS.SelectSingleNode("MSG").InnerText = createelement.Message;
                        pendingSMS.SelectSingleNode("FLAG").InnerText = createelement.Flag;
                        pendingSMS.SelectSingleNode("DATE").InnerText = createelement.Date;
                        pendingSMS.SelectSingleNode("SCHEDULERDATE").InnerText = createelement.SchedulerDt;
                        pendingSMS.SelectSingleNode("PENDINGFLAG").InnerText = createelement.PendingFlag;
                        pendingSMS.SelectSingleNode("EXPIRYDATE").InnerText = createelement.ExpiryDate;
                        docData.Save(path);
                        flag = true;

                    }

                }

            }

            catch (Exception e)
            {

            }
            return flag;

        }
        /// <summary>
        /// Builds the Documents\&lt;path&gt;.xml path itself, unlike deleteXmlNode, which takes a
        /// full path.
        /// </summary>
        public bool deleteSMSXmlNode(string path, PendingSMS createelement)
        {
            string runningPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string fileName = Path.GetDirectoryName(runningPath);
            path = fileName + "\\Documents\\" + path + ".xml";
            bool flag = false;
            try
            {
                var docData = new XmlDocument();
                docData.XmlResolver = null;
                docData.Load(path);
                XmlNodeList pendingSMSNode = docData.SelectNodes("//PendingSMS//SMS");

                foreach (XmlElement pendingSMS in pendingSMSNode)
                {
                    if (pendingSMS.SelectSingleNode("SMSID").InnerText == createelement.ID)
                    {
                        pendingSMS.ParentNode.RemoveChild(pendingSMS);

                    }
                }
                // Saved and true returned even when no SMSID matched.
                docData.Save(path);
                flag = true;
            }
            catch (Exception e)
            {

            }
            return flag;
        }
        /// <summary>
        /// path is loaded exactly as given, unlike insertXmlNode, which turns a bare name into a
        /// file under Documents.
        /// </summary>
        public bool insertSMSXmlNode(string path, PendingSMS createelement)
        {

            // As with insertXmlNode, the file must exist and parse, and no duplicate SMSID check
            // is made, so a repeat adds another SMS.
            bool flag = false;
            try
            {
                var docData = new XmlDocument();
                docData.XmlResolver = null;
                docData.Load(path);
                XmlNode smsEle = docData.CreateNode(
                    XmlNodeType.Element, "SMS", null);

                // Names must match ReadToPendingSMS and updateSMSXmlNode exactly, since those look
                // children up by these upper-case names.
                XmlNode idEle = docData.CreateElement("SMSID");
                idEle.InnerText = createelement.ID;

                XmlNode mobileEle = docData.CreateElement("MOBILE");
                mobileEle.InnerText = createelement.MobileNo;

                XmlNode msgEle = docData.CreateElement("MSG");
                msgEle.InnerText = createelement.Message;

                XmlNode flageEle = docData.CreateElement("FLAG");
                flageEle.InnerText = createelement.Flag;

                XmlNode dateEle = docData.CreateElement("DATE");
                dateEle.InnerText = createelement.Date;

                XmlNode scheduleDateEle = docData.CreateElement("SCHEDULERDATE");
                scheduleDateEle.InnerText = createelement.SchedulerDt;

                XmlNode pendinFlagEle = docData.CreateElement("PENDINGFLAG");
                pendinFlagEle.InnerText = createelement.PendingFlag;

                XmlNode expiryDateEle = docData.CreateElement("EXPIRYDATE");
                expiryDateEle.InnerText = createelement.ExpiryDate;

                smsEle.AppendChild(idEle);
                smsEle.AppendChild(mobileEle);
                smsEle.AppendChild(msgEle);
                smsEle.AppendChild(flageEle);
                smsEle.AppendChild(dateEle);
                smsEle.AppendChild(scheduleDateEle);
                smsEle.AppendChild(pendinFlagEle);
                smsEle.AppendChild(expiryDateEle);

                // Appended under whatever the root element is, without checking that it is
                // PendingSMS; under another root the reader's /PendingSMS/SMS would not see it.
                docData.DocumentElement.AppendChild(smsEle);
                docData.Save(path);

                flag = true;

            }
            catch (Exception e)
            {

            }
            return flag;
        }
    }
}
