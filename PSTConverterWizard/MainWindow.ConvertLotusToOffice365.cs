using System;
using System.IO;
using System.Windows.Forms;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;

namespace PSTConverterWizard
{
    public partial class MainWindow : Form
        {
        /// <summary>
        /// Migrates every file in srcMboxFiles into the target mailbox, one file at a time. Each
        /// file's relative path is turned into a target folder path, the matching Exchange folder
        /// is found or created, and ReadFolderStructure copies the items. After the loop it logs
        /// and shows the result, then opens the log file.
        /// </summary>
        private void ConvertLotusToOffice365()
        {
            try
            {
                string strTopFolderFullNameWithFolders = cbxMain.Text.ToString();
                
                string rr = string.Empty;
                // The top-level folder name is the combo text, an underscore and the last segment
                // of the source directory. For example, "Archive" and "C:\data\Mail" give
                // "Archive_Mail". With no backslash in the source directory the name ends in a
                // bare underscore.
                int nupo = strSourceDirectory.ToString().LastIndexOf('\\');
                if (nupo != -1)
                {
                    rr = strSourceDirectory.ToString().Substring(nupo + 1);
                }
                
                strTopFolderFullNameWithFolders = strTopFolderFullNameWithFolders + ""+"_" + rr;

                m_strRequestedExportFolder = strTopFolderFullNameWithFolders;

                int nSourceLen = strSourceDirectory.Length;

                // Without the hierarchy option, one root folder is prepared once for the whole run
                // in the mailbox already resolved. With delegate access the mailbox root itself is
                // used and no new folder is created.
                if (!chkMailbox.Checked)
                {
                    IEWSClient ewsClient = Client;
                    string strRootDirectoryUri = objMailboxInfo.RootUri;

                    if (chkMigrateAccounts.Checked)
                    {
                        sourceFolderItem = ewsClient.GetFolderInfo(strRootDirectoryUri);
                    }
                    else
                    {
                        ewsClient.FolderExists(strRootDirectoryUri, strTopFolderFullNameWithFolders, out sourceFolderItem);
                        if (sourceFolderItem == null)
                            sourceFolderItem = ewsClient.CreateFolder(strRootDirectoryUri, strTopFolderFullNameWithFolders);
                    }
                }

                string sLocCurrentsourceUserFolder = string.Empty;
                string sLocCurrentUserToresolve = string.Empty;

                // The first-segment comparison further down depends on every path in srcMboxFiles
                // starting with strSourceDirectory followed by a separator.
                for (int nFileIndex = 0; nFileIndex < srcMboxFiles.Count; nFileIndex++)
                {                   
                    if (chkMailbox.Checked)
                    {
                        if (blnMapSourceToMailboxes)
                        {
                            try
                            {
                                string slocNamess = string.Empty;
                                string sscnO = srcMboxFiles[nFileIndex].ToString();
                                // The first path segment after the source directory names the user
                                // folder. For example, source "C:\src" and file
                                // "C:\src\alice\mail.nsf" give "alice".
                                sscnO = sscnO.Substring((strSourceDirectory.Length) + 1);
                                int opn = sscnO.IndexOf('\\');
                                if (opn != -1)
                                {
                                    sscnO = sscnO.Substring(0, opn);
                                }

                                // A file with an empty first segment cannot be matched to a user
                                // and is skipped.
                                if (sscnO == "")
                                {
                                    continue;
                                }

                                // lstDestinationMailboxes and lstSourceFolders are parallel lists, so index lp links a
                                // source folder to its mailbox. The match ignores case, and the
                                // first match wins.
                                for (int lp = 0; lp < lstSourceFolders.Count; lp++)
                                {
                                    try
                                    {
                                        string stcnN = lstSourceFolders[lp];

                                        if (sscnO.ToLower().Equals(stcnN.ToLower()))
                                        {
                                            slocNamess = lstDestinationMailboxes[lp];
                                            break;
                                        }
                                    }
                                    catch { }
                                }

                                // Only the explicit sNoUserFound marker skips the file here.
                                if (slocNamess == sNoUserFound)
                                {
                                    continue;
                                }

                                try
                                {
                                    // A failed impersonation is ignored on purpose. If
                                    // GetMailboxInfo then throws, the outer catch skips this file.
                                    try
                                    {
                                        Client.ImpersonateUser(ItemChoice.SmtpAddress, slocNamess);
                                        strEWSCurrentUserToResolve = slocNamess;
                                    }
                                    catch (Exception)
                                    {

                                    }
                                    objMailboxInfo = Client.GetMailboxInfo(slocNamess);

                                    string locUserSMTPid = slocNamess;

                                    // The user change is logged only when the user differs from
                                    // the previous file. Files of one user therefore log once,
                                    // provided they follow each other in srcMboxFiles.
                                    if (locUserSMTPid != sLocCurrentUserToresolve)
                                    {
                                        if (locUserSMTPid.Length > 0)
                                        {
                                            try
                                            {
                                                string StrLog = string.Empty;
                                                StrLog = mig072 + m4165 + sscnO;
                                                WriteToLog(StrLog);

                                                StrLog = mig073 + m4165 + locUserSMTPid;
                                                WriteToLog(StrLog);
                                            }
                                            catch { }
                                        }
                                        sLocCurrentUserToresolve = locUserSMTPid;
                                        sLocCurrentsourceUserFolder = sscnO;
                                    }
                                }
                                catch
                                {
                                    continue;
                                }

                                IEWSClient ewsClient = Client;
                                string strRootDirectoryUri = objMailboxInfo.RootUri;

                                if (chkMigrateAccounts.Checked)
                                {
                                    sourceFolderItem = ewsClient.GetFolderInfo(strRootDirectoryUri);
                                }
                                else
                                {
                                    // This runs for every file of a user. Looking the folder up
                                    // first keeps the top-level folder from being created again;
                                    // it is created only when the out value comes back null.
                                    bool blFolderStat = ewsClient.FolderExists(strRootDirectoryUri, strTopFolderFullNameWithFolders, out sourceFolderItem);
                                    if (sourceFolderItem == null)
                                    {                                              
                                        sourceFolderItem = ewsClient.CreateFolder(strRootDirectoryUri, strTopFolderFullNameWithFolders);
                                    }
                                }
                            }
                            catch { }
                        }
                    }

                    try
                    {    
                        // break ends the whole file loop, not only this file. The summary below
                        // still runs.
                        if (blStopJob)
                        {
                            break;
                        }

                        string strWholeStartingParentPath = string.Empty;
                        string locFolderName = string.Empty;

                        bool blFolderIsDate = false;
                        bool blFolderIsEmail = false;
                        bool blFolderIsContact = false;
                        bool blFolderIsEvent = false;

                        try
                        {
                            // This is the path relative to the source directory, without the
                            // leading separator. Later steps strip the user folder and split it
                            // into parent segments.
                            locFolderName=srcMboxFiles[nFileIndex].ToString().Substring((nSourceLen+1));

                            string strCheck=srcMboxFiles[nFileIndex].ToString();

                            if (strCheck.ToLower().EndsWith("personal.nsf"))
                                blFolderIsEmail = true;
                            else if (strCheck.ToLower().EndsWith("names.nsf"))
                                blFolderIsDate = true;
                            else if (strCheck.ToLower().EndsWith(".nsf", StringComparison.CurrentCulture))
                            {
                                string stfset=strCheck;
                                CheckFileRawLevel("", stfset, ref blFolderIsEmail, ref blFolderIsDate, ref blFolderIsEvent, ref blFolderIsContact);

                                int oppLock = locFolderName.LastIndexOf('\\');
                                if (oppLock != -1)
                                {
                                    locFolderName = locFolderName.Substring(0, oppLock);

                                    if (blFolderIsEmail)
                                        locFolderName = locFolderName + "\\" + sMailFolderName;
                                    else if (blFolderIsDate)
                                        locFolderName = locFolderName + "\\" + sCalendarFolderName;
                                    else if (blFolderIsEvent)
                                        locFolderName = locFolderName + "\\" + sEventFolderName;
                                    else if (blFolderIsContact)
                                        locFolderName = locFolderName + "\\" + sContactFolderName;
                                }
                                else
                                {
                                    if (blFolderIsEmail)
                                        locFolderName = sMailFolderName;
                                    else if (blFolderIsDate)
                                        locFolderName = sCalendarFolderName;
                                    else if (blFolderIsEvent)
                                        locFolderName = sEventFolderName;
                                    else if (blFolderIsContact)
                                        locFolderName = sContactFolderName;
                                }                              
                            }

                            // m58 is removed only from names longer than five characters, so short
                            // names stay unchanged.
                            if (locFolderName.Length > 5)
                            {
                                locFolderName = locFolderName.Replace(m58, String.Empty);
                            }
                        }
                        catch
                        {
                            locFolderName = string.Empty;
                        }
                        
                        int nodCount = 0;
                        // The segment walk runs only when the source directory contains a
                        // backslash. Otherwise strWholeStartingParentPath stays empty.
                        int lk = strSourceDirectory.ToString().LastIndexOf('\\');
                        if (lk != -1)
                        {
                            while (true)
                            {
                                // Every segment before the last backslash is a parent folder. The
                                // last segment is handled in the else branch, which ends the walk.
                                int optind = locFolderName.IndexOf('\\');
                                if (optind != -1)
                                {    
                                    string strSegment = locFolderName.Substring(0, optind);

                                    // m58 is stripped only when it is exactly the five-character
                                    // tail of the segment.
                                    if (strSegment.Length > 5)
                                    {
                                        string strSegmentTail = strSegment.Substring(strSegment.Length - 5, 5);
                                        if (strSegmentTail == m58)
                                            strSegment = strSegment.Replace(m58, String.Empty);
                                    }

                                    string strTranslatedSegment = string.Empty;

                                    if (chkFixSplFolders.Checked)
                                    { 
                                        strTranslatedSegment = TranslateFolderName(ref strSegment);
                                    }

                                    if (strTranslatedSegment.Length > 0)
                                        strSegment = strTranslatedSegment;

                                    // With delegate access the first segment, the user folder, is
                                    // dropped, and the second is dropped when it equals m822.
                                    // Because the joined path is still empty at that point, no
                                    // leading separator appears. For example, "alice\Inbox\x"
                                    // builds "Inbox".
                                    if (nodCount == 0 && chkMigrateAccounts.Checked)
                                    {
                                        strSegment = string.Empty;
                                    }
                                    else if (nodCount == 1 && chkMigrateAccounts.Checked)
                                    {
                                        if (strSegment == m822)
                                        {
                                            strSegment = string.Empty;
                                        }
                                    }

                                    // Segments are joined with backslashes. Empty segments added
                                    // after the first one still add a separator.
                                    if (strWholeStartingParentPath.Length == 0)
                                    {
                                        strWholeStartingParentPath = strWholeStartingParentPath + strSegment;                                        
                                    }
                                    else
                                    {
                                        strWholeStartingParentPath = strWholeStartingParentPath + '\\' + strSegment;
                                    }

                                    locFolderName = locFolderName.Remove(0, optind + 1);
                                }
                                else
                                {
                                    // The leaf name joins the path only when it has one of the
                                    // listed extensions or a type flag is already set. Otherwise
                                    // the path holds only the parent folders.
                                    if ((locFolderName.ToLower().EndsWith(".nsf")) || (locFolderName.ToLower().EndsWith(".nfn")) || (locFolderName.ToLower().EndsWith(".unn")) || (locFolderName.ToLower().EndsWith(".ncf")) || (locFolderName.ToLower().EndsWith(".pab")) || (locFolderName.ToLower().EndsWith(".dic")) || (locFolderName.ToLower().EndsWith(".cfg")) || (locFolderName.ToLower().EndsWith(".ind")) || (locFolderName.ToLower().EndsWith(".box")) || (locFolderName.ToLower().EndsWith(".ja2")) || (locFolderName.ToLower().EndsWith(".nrt")) || blFolderIsEmail || blFolderIsDate || blFolderIsContact)
                                    {
                                        if (strWholeStartingParentPath.Length == 0)
                                        {
                                            strWholeStartingParentPath += locFolderName;
                                        }
                                        else
                                        {
                                            strWholeStartingParentPath = strWholeStartingParentPath + '\\' + locFolderName;
                                        }

                                        // The extension of the leaf sets the type flag: mail-like
                                        // extensions set the email flag, and .cfg, .ind and .box
                                        // set the date flag.
                                        if ((locFolderName.ToLower().EndsWith(".nsf")) || (locFolderName.ToLower().EndsWith(".nfn"))
                                        || (locFolderName.ToLower().EndsWith(".unn")) || (locFolderName.ToLower().EndsWith(".ncf"))
                                        || (locFolderName.ToLower().EndsWith(".pab")) || (locFolderName.ToLower().EndsWith(".dic")))
                                        {
                                            blFolderIsEmail = true;
                                        }
                                        else if (locFolderName.ToLower().EndsWith(".cfg") || locFolderName.ToLower().EndsWith(".ind")
                                            || locFolderName.ToLower().EndsWith(".box"))
                                        {
                                            blFolderIsDate = true;
                                        }
                                    }
                                    break;
                                }
                                nodCount++;
                            }
                        }

                        // The resolved path and type flags for this file are kept in fields before
                        // the target folder is resolved.
                        strCurrentParentFolderPath = strWholeStartingParentPath;
                        // This starts as an empty object rather than null, so ReadFolderStructure
                        // still gets a value when every lookup below fails and its exception is
                        // caught.
                        ExchangeFolderInfo objTargetFolderInfo = new ExchangeFolderInfo();
                        strCurrentFolderPath = strWholeStartingParentPath;
                        strCurrentSourceUserFolder = sLocCurrentsourceUserFolder;
                        blCurrentFolderIsDate = blFolderIsDate;
                        blCurrentFolderIsContact = blFolderIsContact;
                        blCurrentFolderIsEvent = blFolderIsEvent;
                        blCurrentFolderIsEmail = blFolderIsEmail;

                        try
                        {
                            string strUserInformationBoxx = strWholeStartingParentPath;

                            // With delegate access, items go into the mailbox's own well-known
                            // folders instead of under a new top-level folder.
                            if (chkMigrateAccounts.Checked)
                            {
                                string sLocDeletedItemsName = sDeletedItemsFolderName;
                                string sLocInboxName = sInboxFolderName;
                                string sLocOutboxName = sOutboxFolderName;
                                string sLocDraftsName = sDraftsFolderName;
                                string sLocSentItemsName = sSentItemsFolderName;
                                string sLocCalendarSuffix = ".cfg";
                                string sLocMailSuffix = ".nsf";

                                // Translation may change these local names. The standard-folder
                                // checks just below use the untranslated fields; the subfolder
                                // checks further down use the local names.
                                if (chkFixSplFolders.Checked)
                                {
                                    TranslateDefaultFolderNames(ref sLocDeletedItemsName, ref sLocInboxName, ref sLocOutboxName, ref sLocDraftsName, ref sLocSentItemsName, ref sLocCalendarSuffix, ref sLocMailSuffix);
                                }

                                try
                                {
                                    // The first match wins, so order matters. The .nrt and .ja2
                                    // extensions are tested before folder names, and the path is
                                    // lowercased before EndsWith, so the name fields are compared
                                    // against lowercase text.
                                    if (strWholeStartingParentPath.ToLower().EndsWith(".nrt"))
                                        objTargetFolderInfo = Client.GetFolderInfo(objMailboxInfo.NotesUri);
                                    else if (strWholeStartingParentPath.ToLower().EndsWith(".ja2"))
                                        objTargetFolderInfo = Client.GetFolderInfo(objMailboxInfo.TasksUri);
                                    else if (strWholeStartingParentPath.ToLower().EndsWith(sInboxFolderName))
                                        objTargetFolderInfo = Client.GetFolderInfo(objMailboxInfo.InboxUri);
                                    else if (strWholeStartingParentPath.ToLower().EndsWith(sDeletedItemsFolderName))
                                        objTargetFolderInfo = Client.GetFolderInfo(objMailboxInfo.DeletedItemsUri);
                                    else if (strWholeStartingParentPath.ToLower().EndsWith(sDraftsFolderName))
                                        objTargetFolderInfo = Client.GetFolderInfo(objMailboxInfo.DraftsUri);
                                    else if (strWholeStartingParentPath.ToLower().EndsWith(sSentItemsFolderName) || strWholeStartingParentPath.ToLower().EndsWith(sSentMailFolderName))
                                        objTargetFolderInfo = Client.GetFolderInfo(objMailboxInfo.SentItemsUri);
                                    else if (strWholeStartingParentPath.ToLower().EndsWith(sOutboxFolderName))
                                        objTargetFolderInfo = Client.GetFolderInfo(objMailboxInfo.OutboxUri);
                                    else if (strWholeStartingParentPath.ToLower().EndsWith(sJournalFolderName))
                                        objTargetFolderInfo = Client.GetFolderInfo(objMailboxInfo.JournalUri);
                                    else if (blFolderIsDate)
                                        objTargetFolderInfo = Client.GetFolderInfo(objMailboxInfo.CalendarUri);
                                    else if (blFolderIsEmail)
                                        objTargetFolderInfo = Client.GetFolderInfo(objMailboxInfo.ContactsUri);
                                    else if (strUserInformationBoxx.IndexOf(m5620, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // The marker text and the fixed count of characters
                                        // removed must agree. Changing one without the other
                                        // leaves stray characters in the folder name.
                                        int nyodTay = strUserInformationBoxx.IndexOf(m5621, StringComparison.OrdinalIgnoreCase);
                                        if (nyodTay != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodTay, 6);
                                        }
                                        strUserInformationBoxx = strUserInformationBoxx.Replace(m5621, String.Empty);

                                        // Folder paths passed to EWS use forward slashes as
                                        // separators.
                                        string slknamkd = strUserInformationBoxx.Replace(@"\", "/");

                                        // Each standard-folder branch finds or creates the
                                        // subfolder under that standard folder. A path that
                                        // already exists is reused rather than duplicated.
                                        bool blFolderStat = Client.FolderExists(objMailboxInfo.NotesUri, slknamkd, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.NotesUri, slknamkd);
                                    }
                                    else if (strUserInformationBoxx.IndexOf(sTasksFolderMarker, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        int nyodTay = strUserInformationBoxx.IndexOf(sTasksFolderPrefix, StringComparison.OrdinalIgnoreCase);
                                        if (nyodTay != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodTay, 6);
                                        }

                                        strUserInformationBoxx = strUserInformationBoxx.Replace(sTasksFolderPrefix, String.Empty);

                                        string slknamkd = strUserInformationBoxx.Replace(@"\", "/");

                                        bool blFolderStat = Client.FolderExists(objMailboxInfo.TasksUri, slknamkd, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.TasksUri, slknamkd);
                                    }
                                    else if ((strUserInformationBoxx.IndexOf(m5622, StringComparison.OrdinalIgnoreCase) != -1) || (strUserInformationBoxx.IndexOf(sLocInboxName + "\\", StringComparison.OrdinalIgnoreCase) != -1))
                                    {
                                        // "<inbox name>\" is removed before the marker, so a
                                        // nested path keeps only the part below the inbox.
                                        int nyodpor = strUserInformationBoxx.IndexOf(sLocInboxName + "\\", StringComparison.OrdinalIgnoreCase);
                                        if (nyodpor != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodpor, sLocInboxName.Length + 1);
                                        }

                                        nyodpor = strUserInformationBoxx.IndexOf(m5622, StringComparison.OrdinalIgnoreCase);
                                        if (nyodpor != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodpor, 6);
                                        }
                                        strUserInformationBoxx = strUserInformationBoxx.Replace(sInboxFolderPrefix, String.Empty);

                                        string slknamkd = strUserInformationBoxx.Replace(@"\", "/");

                                        bool blFolderStat = Client.FolderExists(objMailboxInfo.InboxUri, slknamkd, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.InboxUri, slknamkd);
                                    }
                                    else if ((strUserInformationBoxx.IndexOf(sDeletedFolderMarker, StringComparison.OrdinalIgnoreCase) != -1) || (strUserInformationBoxx.IndexOf(sLocDeletedItemsName + "\\", StringComparison.OrdinalIgnoreCase) != -1))
                                    {
                                        int nyodpor = strUserInformationBoxx.IndexOf(sLocDeletedItemsName + "\\", StringComparison.OrdinalIgnoreCase);
                                        if (nyodpor != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodpor, sLocDeletedItemsName.Length + 1);
                                        }

                                        nyodpor = strUserInformationBoxx.IndexOf(sDeletedFolderMarker, StringComparison.OrdinalIgnoreCase);
                                        if (nyodpor != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodpor, 14);
                                        }

                                        strUserInformationBoxx = strUserInformationBoxx.Replace(m5625, String.Empty);

                                        string slknamkd = strUserInformationBoxx.Replace(@"\", "/");

                                        bool blFolderStat = Client.FolderExists(objMailboxInfo.DeletedItemsUri, slknamkd, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.DeletedItemsUri, slknamkd);
                                    }
                                    else if ((strUserInformationBoxx.IndexOf(m5627, StringComparison.OrdinalIgnoreCase) != -1) || (strUserInformationBoxx.IndexOf(sLocDraftsName + "\\", StringComparison.OrdinalIgnoreCase) != -1))
                                    {
                                        int nyodpor = strUserInformationBoxx.IndexOf(sLocDraftsName + "\\", StringComparison.OrdinalIgnoreCase);
                                        if (nyodpor != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodpor, sLocDraftsName.Length + 1);
                                        }

                                        nyodpor = strUserInformationBoxx.IndexOf(m5627, StringComparison.OrdinalIgnoreCase);
                                        if (nyodpor != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodpor, 7);
                                        }
                                        strUserInformationBoxx = strUserInformationBoxx.Replace(m5628, String.Empty);

                                        string slknamkd = strUserInformationBoxx.Replace(@"\", "/");

                                        bool blFolderStat = Client.FolderExists(objMailboxInfo.DraftsUri, slknamkd, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.DraftsUri, slknamkd);
                                    }
                                    else if ((strUserInformationBoxx.IndexOf(m5629, StringComparison.OrdinalIgnoreCase) != -1) || (strUserInformationBoxx.IndexOf(sSentFolderMarker, StringComparison.OrdinalIgnoreCase) != -1) || (strUserInformationBoxx.IndexOf(sLocSentItemsName + "\\", StringComparison.OrdinalIgnoreCase) != -1))
                                    {
                                        int nyodpor = strUserInformationBoxx.IndexOf(sLocSentItemsName + "\\", StringComparison.OrdinalIgnoreCase);
                                        if (nyodpor != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodpor, sLocSentItemsName.Length + 1);
                                        }

                                        nyodpor = strUserInformationBoxx.IndexOf(m5629, StringComparison.OrdinalIgnoreCase);
                                        if (nyodpor != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodpor, 11);
                                        }

                                        nyodpor = strUserInformationBoxx.IndexOf(sSentFolderMarker, StringComparison.OrdinalIgnoreCase);
                                        if (nyodpor != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodpor, 5);
                                        }

                                        strUserInformationBoxx = strUserInformationBoxx.Replace(m5630, String.Empty);

                                        string slknamkd = strUserInformationBoxx.Replace(@"\", "/");

                                        // The return value is not needed; a null out value alone
                                        // decides whether the folder is created.
                                        Client.FolderExists(objMailboxInfo.SentItemsUri, slknamkd, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.SentItemsUri, slknamkd);
                                    }
                                    else if (strUserInformationBoxx.IndexOf(m5631, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        int nyodpor = strUserInformationBoxx.IndexOf(m5631, StringComparison.OrdinalIgnoreCase);
                                        if (nyodpor != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodpor, 7);
                                        }

                                        strUserInformationBoxx = strUserInformationBoxx.Replace(m5632, String.Empty);

                                        string slknamkd = strUserInformationBoxx.Replace(@"\", "/");

                                        bool blFolderStat = Client.FolderExists(objMailboxInfo.OutboxUri, slknamkd, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.OutboxUri, slknamkd);
                                    }
                                    else if (strUserInformationBoxx.IndexOf(m5633, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        int nyodpor = strUserInformationBoxx.IndexOf(m5633, StringComparison.OrdinalIgnoreCase);
                                        if (nyodpor != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodpor, 8);
                                        }

                                        strUserInformationBoxx = strUserInformationBoxx.Replace(m5634, String.Empty);

                                        string slknamkd = strUserInformationBoxx.Replace(@"\", "/");

                                        bool blFolderStat = Client.FolderExists(objMailboxInfo.JournalUri, slknamkd, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.JournalUri, slknamkd);
                                    }
                                    else if (strUserInformationBoxx.IndexOf(m5635, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        int nyodpor = strUserInformationBoxx.IndexOf(m5635, StringComparison.OrdinalIgnoreCase);
                                        if (nyodpor != -1)
                                        {
                                            strUserInformationBoxx = strUserInformationBoxx.Remove(nyodpor, 12);
                                        }
                                        strUserInformationBoxx = strUserInformationBoxx.Replace(m5636, String.Empty);

                                        string slknamkd = strUserInformationBoxx.Replace(@"\", "/");

                                        bool blFolderStat = Client.FolderExists(objMailboxInfo.JunkeMailsUri, slknamkd, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.JunkeMailsUri, slknamkd);
                                    }
                                    else
                                    {
                                        // Unrecognised paths go under the mailbox root. If the
                                        // lookup or creation throws, everything falls back to the
                                        // single folder m5637.
                                        string slknamkd = strUserInformationBoxx.Replace(@"\", "/");
                                        try
                                        {
                                            Client.FolderExists(objMailboxInfo.RootUri, slknamkd, out objTargetFolderInfo);
                                            if (objTargetFolderInfo == null)
                                                objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.RootUri, slknamkd);
                                        }
                                        catch (Exception)
                                        {
                                            bool blFolderStat = Client.FolderExists(objMailboxInfo.RootUri, m5637, out objTargetFolderInfo);
                                            if (objTargetFolderInfo == null)
                                                objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.RootUri, m5637);
                                        }
                                    }
                                }
                                catch { }
                            }
                            else
                            {
                                // Without delegate access, every target sits below the top-level
                                // folder name. The contacts and calendar cases go under their
                                // standard folders with the matching folder class.
                                if (blFolderIsEmail)
                                {
                                    string slknamkd = strUserInformationBoxx.Replace(@"\", "/");
                                    string strPathWithEmailHIerarchy = m_strRequestedExportFolder + "/" + slknamkd;
                                    strPathWithEmailHIerarchy = strPathWithEmailHIerarchy.Replace(m5638, String.Empty);

                                    // With slash separation off, the whole path including its
                                    // slashes is passed as one folder name. The flag is switched
                                    // back on afterwards because later calls expect slash
                                    // separation.
                                    Client.UseSlashAsFolderSeparator = false;

                                    Client.FolderExists(objMailboxInfo.ContactsUri, strPathWithEmailHIerarchy, out objTargetFolderInfo);
                                    if (objTargetFolderInfo == null)
                                        objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.ContactsUri, strPathWithEmailHIerarchy, ExchangeFolderType.IPFContact);
                                    
                                    Client.UseSlashAsFolderSeparator = true;
                                }
                                else if (blFolderIsDate)
                                {
                                    string slknamkd = strUserInformationBoxx.Replace(@"\", "/");
                                    string strPathWithEmailHIerarchy = m_strRequestedExportFolder + "/" + slknamkd;
                                    strPathWithEmailHIerarchy = strPathWithEmailHIerarchy.Replace(m5638, String.Empty);

                                    Client.UseSlashAsFolderSeparator = false;

                                    Client.FolderExists(objMailboxInfo.CalendarUri, strPathWithEmailHIerarchy, out objTargetFolderInfo);
                                    if (objTargetFolderInfo == null)
                                        objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.CalendarUri, strPathWithEmailHIerarchy, ExchangeFolderType.IPFAppointment);

                                    Client.UseSlashAsFolderSeparator = true;
                                }
                                else
                                {
                                    string slknamkd = strUserInformationBoxx.Replace(@"\", "/");
                                    string strPathWithEmailHIerarchy = m_strRequestedExportFolder + "/" + slknamkd;
                                    strPathWithEmailHIerarchy = strPathWithEmailHIerarchy.Replace(m5638, String.Empty);

                                    // Here slash separation stays on, so the path creates nested
                                    // folders under the root.
                                    Client.FolderExists(objMailboxInfo.RootUri, strPathWithEmailHIerarchy, out objTargetFolderInfo);
                                    if (objTargetFolderInfo == null)
                                        objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.RootUri, strPathWithEmailHIerarchy);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A call that fails leaves slash separation on for the next file.
                            Client.UseSlashAsFolderSeparator = true;
                            WriteToLog(srcMboxFiles[nFileIndex] + ": " + ex.Message);
                        }

                        // The copy runs even when resolving the target failed, in which case it
                        // receives the empty default folder object, logs the file as skipped and
                        // counts it as failed.
                        ReadFolderStructure(nFileIndex, 11, null, null, null, strWholeStartingParentPath,
                                srcMboxFiles[nFileIndex].ToString(), string.Empty, null, null, null, objTargetFolderInfo);
                    }
                    catch (Exception ex)
                    {
                        ReportFailedFile(srcMboxFiles[nFileIndex] + ": " + ex.Message);
                    }
                }

                string prgsOText;

                if (blStopJob)
                    prgsOText = m678;
                else
                    prgsOText = m677;

                string txtDestFolderPath = cbxMain.Text.Trim();

                // With delegate access no destination folder name is reported, because items went
                // into the mailbox's own folders.
                if (chkMigrateAccounts.Checked)
                    txtDestFolderPath = string.Empty;

                // The message shown to the user ends with the same destination line that is
                // written to the log.
                prgsOText = prgsOText + System.Environment.NewLine + mig076 + m4186 + txtDestFolderPath;
                prgsOText += FailedFilesNotice();

                try
                {        
                    string str333 = mig076 + m4186 + txtDestFolderPath;
                    WriteToLog(str333);

                    if (blStopJob)
                    {
                        WriteToLog(mig077);
                    }
                    else
                    {
                        WriteToLog(mig078);
                    }
                }
                catch { }

                // Cleanup runs before the dialogs, so the work is finished while the message boxes
                // wait for the user.
                OnConversionCompleted();

                System.Windows.Forms.DialogResult result;

                result = TopMostMessageBox.Show(prgsOText, strTitle);

                // The report message depends on whether the run was a full or a trial save.
                if (blnTrialMode)
                {
                    string mulippm;
                    if (blFullTrialSaving)
                        mulippm = sFullReportMessage;
                    else
                        mulippm = sTrialReportMessage;

                    result = TopMostMessageBox.Show(mulippm, strTitle);
                }

                string e = strInstallationPath + mig080;

                // The log is opened only if the file exists at the installation path.
                if (File.Exists(e))
                {
                    System.Diagnostics.Process.Start("notepad.exe", e);
                }
            }
            catch (Exception e)
            {
                // Any failure outside the per-file handlers ends the run. The exception message is
                // shown and cleanup still runs.
                DialogResult resultt = MessageBox.Show(e.Message);
                OnConversionCompleted();
            }
        }
        }
}
