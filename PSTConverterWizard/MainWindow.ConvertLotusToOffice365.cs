/*
 * Migrates Lotus Notes source files found under a source directory into an Exchange or Office 365
 * mailbox through the Aspose EWS client, handling one file per loop pass. It first builds a target
 * root folder name from the chosen destination name and the source directory's leaf name. For each
 * file it may switch to the mailbox mapped to the file's top-level user folder, turn the file's
 * relative path into a folder path, classify the file as mail, calendar, event or contact data,
 * and find or create the matching Exchange folder. It then hands the file to ReadFolderStructure,
 * passing the current path, user folder and type flags through shared fields. After the loop it
 * logs a summary, raises OnConversionCompleted, shows message boxes and opens the log in Notepad
 * if the log file exists.
 */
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
        /// Reads its inputs from form controls and from fields set elsewhere: strSourceDirectory,
        /// srcMboxFiles, Client, objMailboxInfo and the option checkboxes. Each file has its own
        /// handlers, so one bad file does not end the run. Any exception that escapes them reaches
        /// the outer catch.
        /// </summary>
        private void ConvertLotusToOffice365()
        {
            try
            {
                // The destination name typed or picked in cbxMain is the base of the target folder
                // name.
                string strTopFolderFullNameWithFolders = cbxMain.Text;
                
                string strSourceFolderName = string.Empty;
                // Takes the leaf name of the source directory. For C:\Data\Notes, iLastSlash is 7
                // and strSourceFolderName becomes Notes. With no backslash in the path it stays
                // empty.
                int iLastSlash = strSourceDirectory.LastIndexOf('\\');
                if (iLastSlash != -1)
                {
                    strSourceFolderName = strSourceDirectory.Substring(iLastSlash + 1);
                }
                
                // For destination Archive and source C:\Data\Notes the folder name becomes
                // Archive_Notes. A source path without a backslash gives Archive_ with a bare
                // trailing underscore.
                strTopFolderFullNameWithFolders = strTopFolderFullNameWithFolders + "_" + strSourceFolderName;

                // Kept in a field because it is the prefix of every target path built outside
                // account mode, further down in this method.
                m_strRequestedExportFolder = strTopFolderFullNameWithFolders;

                // The length of the source directory, used to cut each file path down to the part
                // below it. This assumes each file path starts with the directory followed by one
                // separator.
                int nSourceLen = strSourceDirectory.Length;

                // Without the folder-per-mailbox option, one root folder is prepared once for the
                // whole run in the mailbox already resolved. With delegate access the mailbox root
                // itself is used and no new folder is created.
                if (!chkMailbox.Checked)
                {
                    string strRootDirectoryUri = objMailboxInfo.RootUri;

                    // In account mode the mailbox root itself is the parent. Otherwise a folder
                    // with the built name is looked up under the root and is created only when the
                    // lookup finds nothing.
                    if (chkMigrateAccounts.Checked)
                    {
                        sourceFolderItem = Client.GetFolderInfo(strRootDirectoryUri);
                    }
                    else
                    {
                        // FolderExists returns the folder through its out parameter. A null there
                        // means the folder is missing, so it is created once here and reused for
                        // every file in the run.
                        Client.FolderExists(strRootDirectoryUri, strTopFolderFullNameWithFolders, out sourceFolderItem);
                        if (sourceFolderItem == null)
                            sourceFolderItem = Client.CreateFolder(strRootDirectoryUri, strTopFolderFullNameWithFolders);
                    }
                }

                // Hold the mailbox and user folder most recently switched to. The mapping is
                // logged only when the mailbox changes between consecutive files, and the user
                // folder is handed on to ReadFolderStructure.
                string sLocCurrentsourceUserFolder = string.Empty;
                string sLocCurrentUserToresolve = string.Empty;

                // One pass per source file. Each entry in srcMboxFiles is used as a full path
                // lying below strSourceDirectory.
                for (int nFileIndex = 0; nFileIndex < srcMboxFiles.Count; nFileIndex++)
                {                   
                    // Per-file mailbox switching happens only when the folder-per-mailbox option
                    // is on and a source-to-mailbox mapping is loaded. In every other case the
                    // files go to the mailbox resolved before the loop.
                    if (chkMailbox.Checked)
                    {
                        if (blnMapSourceToMailboxes)
                        {
                            try
                            {
                                string strMailboxAddress = string.Empty;
                                string strUserFolder = srcMboxFiles[nFileIndex];
                                strUserFolder = strUserFolder.Substring((strSourceDirectory.Length) + 1);
                                int iSlash = strUserFolder.IndexOf('\\');
                                if (iSlash != -1)
                                {
                                    strUserFolder = strUserFolder.Substring(0, iSlash);
                                }

                                // An empty first segment, as with a doubled separator after the
                                // source directory, skips the file. The continue moves on to the
                                // next file, so nothing of this one is copied and it is not
                                // counted as failed.
                                if (strUserFolder == "")
                                {
                                    continue;
                                }

                                // lstDestinationMailboxes and lstSourceFolders are parallel lists, so index lp links a
                                // source folder to its mailbox. The match ignores case, and the
                                // first match wins.
                                for (int lp = 0; lp < lstSourceFolders.Count; lp++)
                                {
                                    // An index past the end of lstDestinationMailboxes throws, and
                                    // the empty catch swallows it. The search then simply moves on
                                    // to the next source folder.
                                    try
                                    {
                                        string strSourceFolder = lstSourceFolders[lp];

                                        if (strUserFolder.ToLower().Equals(strSourceFolder.ToLower()))
                                        {
                                            strMailboxAddress = lstDestinationMailboxes[lp];
                                            break;
                                        }
                                    }
                                    catch { }
                                }

                                // sNoUserFound marks a source folder that has no mailbox assigned,
                                // so its files are skipped. When no entry matched at all,
                                // strMailboxAddress stays empty and processing still continues.
                                if (strMailboxAddress == sNoUserFound)
                                {
                                    continue;
                                }

                                try
                                {
                                    try
                                    {
                                        // A failed impersonation is ignored and leaves
                                        // strEWSCurrentUserToResolve unchanged. A failure in
                                        // GetMailboxInfo below instead reaches the catch that
                                        // skips the file.
                                        Client.ImpersonateUser(ItemChoice.SmtpAddress, strMailboxAddress);
                                        strEWSCurrentUserToResolve = strMailboxAddress;
                                    }
                                    catch (Exception)
                                    {

                                    }
                                    // objMailboxInfo is a shared field. Replacing it here changes
                                    // which mailbox every later folder lookup uses, both for this
                                    // file and for the files that follow, until the next switch.
                                    objMailboxInfo = Client.GetMailboxInfo(strMailboxAddress);

                                    // Logs the pairing of user folder and mailbox only when the
                                    // mailbox differs from the previous file's, and remembers both
                                    // values. An empty address is remembered but not logged.
                                    if (strMailboxAddress != sLocCurrentUserToresolve)
                                    {
                                        if (strMailboxAddress.Length > 0)
                                        {
                                            try
                                            {
                                                string strLog = string.Empty;
                                                strLog = mig072 + m4165 + strUserFolder;
                                                WriteToLog(strLog);

                                                strLog = mig073 + m4165 + strMailboxAddress;
                                                WriteToLog(strLog);
                                            }
                                            catch { }
                                        }
                                        sLocCurrentUserToresolve = strMailboxAddress;
                                        sLocCurrentsourceUserFolder = strUserFolder;
                                    }
                                }
                                catch
                                {
                                    // If resolving the mailbox throws, the file is skipped without
                                    // being copied and without being reported as failed.
                                    continue;
                                }

                                // Repeats the root-folder preparation done before the loop, this
                                // time against the newly resolved mailbox, so each mapped mailbox
                                // gets its own root target.
                                string strRootDirectoryUri = objMailboxInfo.RootUri;

                                if (chkMigrateAccounts.Checked)
                                {
                                    sourceFolderItem = Client.GetFolderInfo(strRootDirectoryUri);
                                }
                                else
                                {
                                    Client.FolderExists(strRootDirectoryUri, strTopFolderFullNameWithFolders, out sourceFolderItem);
                                    if (sourceFolderItem == null)
                                    {                                              
                                        sourceFolderItem = Client.CreateFolder(strRootDirectoryUri, strTopFolderFullNameWithFolders);
                                    }
                                }
                            }
                            catch { }
                        }
                    }

                    try
                    {    
                        // The stop flag is checked once per file, after any mailbox switch for
                        // that file. A stop request therefore ends the loop between files and
                        // never in the middle of a copy.
                        if (blStopJob)
                        {
                            break;
                        }

                        string strWholeStartingParentPath = string.Empty;
                        string locFolderName = string.Empty;

                        // Type flags for the current file. CheckFileRawLevel may set any of them,
                        // and the extension check in the segment walk can later set the email or
                        // date flag.
                        bool blFolderIsDate = false;
                        bool blFolderIsEmail = false;
                        bool blFolderIsContact = false;
                        bool blFolderIsEvent = false;

                        try
                        {
                            // The path relative to the source directory, for example
                            // userA\mail.nsf.
                            locFolderName=srcMboxFiles[nFileIndex].Substring((nSourceLen+1));

                            string strCheck=srcMboxFiles[nFileIndex];

                            // The checks run on the full path in lower case. personal.nsf is
                            // flagged as email and names.nsf as date without reading the file. Any
                            // other .nsf file is classified by CheckFileRawLevel, which sets the
                            // flags through ref parameters.
                            if (strCheck.ToLower().EndsWith("personal.nsf"))
                                blFolderIsEmail = true;
                            else if (strCheck.ToLower().EndsWith("names.nsf"))
                                blFolderIsDate = true;
                            else if (strCheck.ToLower().EndsWith(".nsf", StringComparison.CurrentCulture))
                            {
                                CheckFileRawLevel("", strCheck, ref blFolderIsEmail, ref blFolderIsDate, ref blFolderIsEvent, ref blFolderIsContact);

                                // In a subfolder the file name is always dropped, and a typed
                                // folder name is appended only when a flag is set. userA\mail.nsf
                                // flagged as email becomes userA followed by sMailFolderName; with
                                // no flag it becomes just userA. At top level the name is replaced
                                // only when a flag is set.
                                int iLeafSlash = locFolderName.LastIndexOf('\\');
                                if (iLeafSlash != -1)
                                {
                                    locFolderName = locFolderName.Substring(0, iLeafSlash);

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

                            // Once the relative path is longer than five characters, every
                            // occurrence of m58 is removed from it.
                            if (locFolderName.Length > 5)
                            {
                                locFolderName = locFolderName.Replace(m58, String.Empty);
                            }
                        }
                        catch
                        {
                            // Any failure, such as a file path shorter than the source directory,
                            // empties the relative name. strWholeStartingParentPath then ends up
                            // empty, because the walk appends nothing.
                            locFolderName = string.Empty;
                        }
                        
                        // Counts the directory segments already processed. The count matters only
                        // in account mode, where the first two segments get special handling.
                        int nSegmentIndex = 0;
                        // The walk runs only when the source directory contains a backslash.
                        // Otherwise the target path stays empty for every file.
                        int iSourceSlash = strSourceDirectory.LastIndexOf('\\');
                        if (iSourceSlash != -1)
                        {
                            while (true)
                            {
                                // Each pass peels off the segment before the first backslash and
                                // appends it to strWholeStartingParentPath. The last segment,
                                // which has no backslash, is handled in the else branch, and that
                                // branch ends the loop.
                                int iSegmentEnd = locFolderName.IndexOf('\\');
                                if (iSegmentEnd != -1)
                                {    
                                    string strSegment = locFolderName.Substring(0, iSegmentEnd);

                                    // A segment longer than five characters whose last five
                                    // characters equal m58 has m58 removed. Replace removes every
                                    // occurrence, not only the one at the end.
                                    if (strSegment.Length > 5)
                                    {
                                        string strSegmentTail = strSegment.Substring(strSegment.Length - 5, 5);
                                        if (strSegmentTail == m58)
                                            strSegment = strSegment.Replace(m58, String.Empty);
                                    }

                                    string strTranslatedSegment = string.Empty;

                                    // With the special-folder option on, TranslateFolderName may
                                    // return a replacement name; an empty result keeps the
                                    // segment. Because the segment is passed by ref, the call can
                                    // also change strSegment directly.
                                    if (chkFixSplFolders.Checked)
                                    { 
                                        strTranslatedSegment = TranslateFolderName(ref strSegment);
                                    }

                                    if (strTranslatedSegment.Length > 0)
                                        strSegment = strTranslatedSegment;

                                    // In account mode the first segment, which is the user folder
                                    // that picked the mailbox, is dropped. A second segment equal
                                    // to m822 is dropped as well. Both can only sit at the start,
                                    // so the joined path never begins with a separator.
                                    if (nSegmentIndex == 0 && chkMigrateAccounts.Checked)
                                    {
                                        strSegment = string.Empty;
                                    }
                                    else if (nSegmentIndex == 1 && chkMigrateAccounts.Checked)
                                    {
                                        if (strSegment == m822)
                                        {
                                            strSegment = string.Empty;
                                        }
                                    }

                                    if (strWholeStartingParentPath.Length == 0)
                                    {
                                        strWholeStartingParentPath = strWholeStartingParentPath + strSegment;                                        
                                    }
                                    else
                                    {
                                        strWholeStartingParentPath = strWholeStartingParentPath + '\\' + strSegment;
                                    }

                                    // Cuts the consumed segment and its backslash, so the next
                                    // IndexOf finds the following segment.
                                    locFolderName = locFolderName.Remove(0, iSegmentEnd + 1);
                                }
                                else
                                {
                                    // The final segment is kept only if it ends in one of the
                                    // listed extensions, or if the file is flagged as email, date
                                    // or contact. A file flagged only as an event, or one with an
                                    // unknown name, contributes no final segment.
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

                                        // The extension can also set a flag. The first six
                                        // extensions mark email; .cfg, .ind and .box mark date.
                                        // .ja2, .nrt and typed folder names leave the flags as
                                        // they were.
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
                                // Reached only after a directory segment was consumed, because the
                                // final segment breaks out of the loop first.
                                nSegmentIndex++;
                            }
                        }

                        // These shared fields carry this file's path, user folder and type to
                        // ReadFolderStructure. They are overwritten for every file, so they
                        // describe only the file currently being processed.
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
                            // A working copy that the marker-stripping branches below edit.
                            // strWholeStartingParentPath keeps the full path, both for matching
                            // and for ReadFolderStructure.
                            string strTargetFolderPath = strWholeStartingParentPath;

                            if (chkMigrateAccounts.Checked)
                            {
                                // Local copies of the default folder names, so that translation
                                // never changes the shared values. Only the inbox, deleted items,
                                // drafts and sent branches match on these possibly translated
                                // names.
                                string sLocDeletedItemsName = sDeletedItemsFolderName;
                                string sLocInboxName = sInboxFolderName;
                                string sLocOutboxName = sOutboxFolderName;
                                string sLocDraftsName = sDraftsFolderName;
                                string sLocSentItemsName = sSentItemsFolderName;
                                string sLocCalendarSuffix = ".cfg";
                                string sLocMailSuffix = ".nsf";

                                if (chkFixSplFolders.Checked)
                                {
                                    TranslateDefaultFolderNames(ref sLocDeletedItemsName, ref sLocInboxName, ref sLocOutboxName, ref sLocDraftsName, ref sLocSentItemsName, ref sLocCalendarSuffix, ref sLocMailSuffix);
                                }

                                try
                                {
                                    // Account mode maps each file to one of the mailbox's
                                    // well-known folders, and the first match in this chain wins.
                                    // First, ends-with checks on the lowercased path reuse the
                                    // folder itself. Next come the type flags: date goes to
                                    // Calendar and email to Contacts. Last, marker substrings
                                    // create a subfolder under the matching well-known folder.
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
                                    else if (strTargetFolderPath.IndexOf(m5620, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Removes six characters where m5621 first appears, then
                                        // every remaining occurrence of it. What is left, with
                                        // backslashes turned into slashes, is the subfolder path
                                        // under Notes.
                                        int iIndex = strTargetFolderPath.IndexOf(m5621, StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, 6);
                                        }
                                        strTargetFolderPath = strTargetFolderPath.Replace(m5621, String.Empty);

                                        // Backslashes become forward slashes in the path handed to
                                        // the client, which splits folders on slashes here.
                                        string strEwsPath = strTargetFolderPath.Replace(@"\", "/");

                                        // FolderExists followed by CreateFolder acts as
                                        // find-or-create. An existing subfolder is reused, so
                                        // processing several files that map to the same path fills
                                        // one folder.
                                        Client.FolderExists(objMailboxInfo.NotesUri, strEwsPath, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.NotesUri, strEwsPath);
                                    }
                                    else if (strTargetFolderPath.IndexOf(sTasksFolderMarker, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Same stripping as the Notes branch: six characters at
                                        // the first sTasksFolderPrefix, then its remaining
                                        // occurrences, leaving the subfolder path under Tasks.
                                        int iIndex = strTargetFolderPath.IndexOf(sTasksFolderPrefix, StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, 6);
                                        }

                                        strTargetFolderPath = strTargetFolderPath.Replace(sTasksFolderPrefix, String.Empty);

                                        string strEwsPath = strTargetFolderPath.Replace(@"\", "/");

                                        Client.FolderExists(objMailboxInfo.TasksUri, strEwsPath, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.TasksUri, strEwsPath);
                                    }
                                    else if ((strTargetFolderPath.IndexOf(m5622, StringComparison.OrdinalIgnoreCase) != -1) || (strTargetFolderPath.IndexOf(sLocInboxName + "\\", StringComparison.OrdinalIgnoreCase) != -1))
                                    {
                                        // The localized inbox name and its backslash are removed
                                        // by length; for Inbox that is 5 + 1 = 6 characters. Then
                                        // six characters go at the first m5622, and every
                                        // sInboxFolderPrefix occurrence is removed.
                                        int iIndex = strTargetFolderPath.IndexOf(sLocInboxName + "\\", StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, sLocInboxName.Length + 1);
                                        }

                                        iIndex = strTargetFolderPath.IndexOf(m5622, StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, 6);
                                        }
                                        strTargetFolderPath = strTargetFolderPath.Replace(sInboxFolderPrefix, String.Empty);

                                        string strEwsPath = strTargetFolderPath.Replace(@"\", "/");

                                        Client.FolderExists(objMailboxInfo.InboxUri, strEwsPath, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.InboxUri, strEwsPath);
                                    }
                                    else if ((strTargetFolderPath.IndexOf(sDeletedFolderMarker, StringComparison.OrdinalIgnoreCase) != -1) || (strTargetFolderPath.IndexOf(sLocDeletedItemsName + "\\", StringComparison.OrdinalIgnoreCase) != -1))
                                    {
                                        // sLocDeletedItemsName.Length + 1 covers the name and its
                                        // trailing backslash. Then 14 characters go at
                                        // sDeletedFolderMarker, and every m5625 occurrence is
                                        // removed.
                                        int iIndex = strTargetFolderPath.IndexOf(sLocDeletedItemsName + "\\", StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, sLocDeletedItemsName.Length + 1);
                                        }

                                        iIndex = strTargetFolderPath.IndexOf(sDeletedFolderMarker, StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, 14);
                                        }

                                        strTargetFolderPath = strTargetFolderPath.Replace(m5625, String.Empty);

                                        string strEwsPath = strTargetFolderPath.Replace(@"\", "/");

                                        Client.FolderExists(objMailboxInfo.DeletedItemsUri, strEwsPath, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.DeletedItemsUri, strEwsPath);
                                    }
                                    else if ((strTargetFolderPath.IndexOf(m5627, StringComparison.OrdinalIgnoreCase) != -1) || (strTargetFolderPath.IndexOf(sLocDraftsName + "\\", StringComparison.OrdinalIgnoreCase) != -1))
                                    {
                                        // Removes the localized drafts name with its backslash,
                                        // then seven characters at m5627, then every m5628
                                        // occurrence. The result is created under Drafts.
                                        int iIndex = strTargetFolderPath.IndexOf(sLocDraftsName + "\\", StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, sLocDraftsName.Length + 1);
                                        }

                                        iIndex = strTargetFolderPath.IndexOf(m5627, StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, 7);
                                        }
                                        strTargetFolderPath = strTargetFolderPath.Replace(m5628, String.Empty);

                                        string strEwsPath = strTargetFolderPath.Replace(@"\", "/");

                                        Client.FolderExists(objMailboxInfo.DraftsUri, strEwsPath, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.DraftsUri, strEwsPath);
                                    }
                                    else if ((strTargetFolderPath.IndexOf(m5629, StringComparison.OrdinalIgnoreCase) != -1) || (strTargetFolderPath.IndexOf(sSentFolderMarker, StringComparison.OrdinalIgnoreCase) != -1) || (strTargetFolderPath.IndexOf(sLocSentItemsName + "\\", StringComparison.OrdinalIgnoreCase) != -1))
                                    {
                                        // Any of three forms selects Sent Items. Each is stripped
                                        // in turn: the localized name with its backslash, 11
                                        // characters at m5629, five at sSentFolderMarker, then
                                        // every m5630 occurrence.
                                        int iIndex = strTargetFolderPath.IndexOf(sLocSentItemsName + "\\", StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, sLocSentItemsName.Length + 1);
                                        }

                                        iIndex = strTargetFolderPath.IndexOf(m5629, StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, 11);
                                        }

                                        iIndex = strTargetFolderPath.IndexOf(sSentFolderMarker, StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, 5);
                                        }

                                        strTargetFolderPath = strTargetFolderPath.Replace(m5630, String.Empty);

                                        string strEwsPath = strTargetFolderPath.Replace(@"\", "/");

                                        Client.FolderExists(objMailboxInfo.SentItemsUri, strEwsPath, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.SentItemsUri, strEwsPath);
                                    }
                                    else if (strTargetFolderPath.IndexOf(m5631, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Removes seven characters where m5631 first appears, then
                                        // every m5632 occurrence. The rest is created under
                                        // Outbox.
                                        int iIndex = strTargetFolderPath.IndexOf(m5631, StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, 7);
                                        }

                                        strTargetFolderPath = strTargetFolderPath.Replace(m5632, String.Empty);

                                        string strEwsPath = strTargetFolderPath.Replace(@"\", "/");

                                        Client.FolderExists(objMailboxInfo.OutboxUri, strEwsPath, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.OutboxUri, strEwsPath);
                                    }
                                    else if (strTargetFolderPath.IndexOf(m5633, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Removes eight characters at the first m5633, then every
                                        // m5634 occurrence. The rest is created under Journal.
                                        int iIndex = strTargetFolderPath.IndexOf(m5633, StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, 8);
                                        }

                                        strTargetFolderPath = strTargetFolderPath.Replace(m5634, String.Empty);

                                        string strEwsPath = strTargetFolderPath.Replace(@"\", "/");

                                        Client.FolderExists(objMailboxInfo.JournalUri, strEwsPath, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.JournalUri, strEwsPath);
                                    }
                                    else if (strTargetFolderPath.IndexOf(m5635, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Removes twelve characters at the first m5635, then every
                                        // m5636 occurrence. The rest is created under the junk
                                        // mail folder.
                                        int iIndex = strTargetFolderPath.IndexOf(m5635, StringComparison.OrdinalIgnoreCase);
                                        if (iIndex != -1)
                                        {
                                            strTargetFolderPath = strTargetFolderPath.Remove(iIndex, 12);
                                        }
                                        strTargetFolderPath = strTargetFolderPath.Replace(m5636, String.Empty);

                                        string strEwsPath = strTargetFolderPath.Replace(@"\", "/");

                                        Client.FolderExists(objMailboxInfo.JunkeMailsUri, strEwsPath, out objTargetFolderInfo);
                                        if (objTargetFolderInfo == null)
                                            objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.JunkeMailsUri, strEwsPath);
                                    }
                                    else
                                    {
                                        // Any unmatched path is created under the mailbox root
                                        // with its own structure. If that throws, the file goes
                                        // instead to one fixed folder, m5637, under the root.
                                        string strEwsPath = strTargetFolderPath.Replace(@"\", "/");
                                        try
                                        {
                                            Client.FolderExists(objMailboxInfo.RootUri, strEwsPath, out objTargetFolderInfo);
                                            if (objTargetFolderInfo == null)
                                                objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.RootUri, strEwsPath);
                                        }
                                        catch (Exception)
                                        {
                                            Client.FolderExists(objMailboxInfo.RootUri, m5637, out objTargetFolderInfo);
                                            if (objTargetFolderInfo == null)
                                                objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.RootUri, m5637);
                                        }
                                    }
                                }
                                catch { }
                            }
                            else
                            {
                                // Outside account mode every target sits below the run's root
                                // folder name, and m5638 is removed from the joined path. For
                                // Archive_Notes and userA\Contacts the path is
                                // Archive_Notes/userA/Contacts, placed under the mailbox's
                                // Contacts folder.
                                if (blFolderIsEmail)
                                {
                                    string strEwsPath = strTargetFolderPath.Replace(@"\", "/");
                                    string strPathWithEmailHierarchy = m_strRequestedExportFolder + "/" + strEwsPath;
                                    strPathWithEmailHierarchy = strPathWithEmailHierarchy.Replace(m5638, String.Empty);

                                    // Slash separation is switched off only around the contact and
                                    // calendar lookups, and is restored right after them.
                                    Client.UseSlashAsFolderSeparator = false;

                                    Client.FolderExists(objMailboxInfo.ContactsUri, strPathWithEmailHierarchy, out objTargetFolderInfo);
                                    if (objTargetFolderInfo == null)
                                        objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.ContactsUri, strPathWithEmailHierarchy, ExchangeFolderType.IPFContact);
                                    
                                    Client.UseSlashAsFolderSeparator = true;
                                }
                                else if (blFolderIsDate)
                                {
                                    string strEwsPath = strTargetFolderPath.Replace(@"\", "/");
                                    string strPathWithEmailHierarchy = m_strRequestedExportFolder + "/" + strEwsPath;
                                    strPathWithEmailHierarchy = strPathWithEmailHierarchy.Replace(m5638, String.Empty);

                                    Client.UseSlashAsFolderSeparator = false;

                                    Client.FolderExists(objMailboxInfo.CalendarUri, strPathWithEmailHierarchy, out objTargetFolderInfo);
                                    // Created as an appointment folder so that its items land in a
                                    // calendar.
                                    if (objTargetFolderInfo == null)
                                        objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.CalendarUri, strPathWithEmailHierarchy, ExchangeFolderType.IPFAppointment);

                                    Client.UseSlashAsFolderSeparator = true;
                                }
                                else
                                {
                                    // Every other type is found or created under the mailbox root
                                    // as a plain folder.
                                    string strEwsPath = strTargetFolderPath.Replace(@"\", "/");
                                    string strPathWithEmailHierarchy = m_strRequestedExportFolder + "/" + strEwsPath;
                                    strPathWithEmailHierarchy = strPathWithEmailHierarchy.Replace(m5638, String.Empty);

                                    Client.FolderExists(objMailboxInfo.RootUri, strPathWithEmailHierarchy, out objTargetFolderInfo);
                                    if (objTargetFolderInfo == null)
                                        objTargetFolderInfo = Client.CreateFolder(objMailboxInfo.RootUri, strPathWithEmailHierarchy);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A call that fails leaves slash separation on for the next file.
                            Client.UseSlashAsFolderSeparator = true;
                            // The error is logged together with the file path, but the file is not
                            // passed to ReportFailedFile here.
                            WriteToLog(srcMboxFiles[nFileIndex] + ": " + ex.Message);
                        }

                        // The copy runs even when resolving the target failed, in which case it
                        // receives the empty default folder object, logs the file as skipped and
                        // counts it as failed.
                        ReadFolderStructure(nFileIndex, 11, null, null, null, strWholeStartingParentPath,
                                srcMboxFiles[nFileIndex], string.Empty, null, null, null, objTargetFolderInfo);
                    }
                    catch (Exception ex)
                    {
                        // Errors outside the target lookup, including any from
                        // ReadFolderStructure, go to ReportFailedFile, and the loop moves on to
                        // the next file.
                        ReportFailedFile(srcMboxFiles[nFileIndex] + ": " + ex.Message);
                    }
                }

                // The summary text depends on whether the run was stopped or ran through every
                // file.
                string strSummary;

                if (blStopJob)
                    strSummary = m678;
                else
                    strSummary = m677;

                // In account mode no destination name is shown, because items went into each
                // mailbox's own folders.
                string strDestFolderPath = cbxMain.Text.Trim();

                if (chkMigrateAccounts.Checked)
                    strDestFolderPath = string.Empty;

                strSummary = strSummary + System.Environment.NewLine + mig076 + m4186 + strDestFolderPath;
                // FailedFilesNotice supplies text that is appended to the summary.
                strSummary += FailedFilesNotice();

                // A logging failure is swallowed, so completion is still raised and the summary is
                // still shown.
                try
                {        
                    string strDestinationLine = mig076 + m4186 + strDestFolderPath;
                    WriteToLog(strDestinationLine);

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

                // Raised before the summary box appears, so completion handling does not wait for
                // the user to close the box.
                OnConversionCompleted();

                System.Windows.Forms.DialogResult result;

                result = TopMostMessageBox.Show(strSummary, strTitle);

                // In trial mode a second box follows, and blFullTrialSaving chooses which notice
                // it shows.
                if (blnTrialMode)
                {
                    string strTrialNotice;
                    if (blFullTrialSaving)
                        strTrialNotice = sFullReportMessage;
                    else
                        strTrialNotice = sTrialReportMessage;

                    result = TopMostMessageBox.Show(strTrialNotice, strTitle);
                }

                // The log path is the installation path joined directly to mig080 with no
                // separator added.
                string strLogFile = strInstallationPath + mig080;

                if (File.Exists(strLogFile))
                {
                    // The log opens in Notepad only when the file exists.
                    System.Diagnostics.Process.Start("notepad.exe", strLogFile);
                }
            }
            catch (Exception e)
            {
                // An error that escapes the per-file handlers ends the whole run. Its message is
                // shown and OnConversionCompleted still runs, but no summary is logged or
                // displayed.
                MessageBox.Show(e.Message);
                OnConversionCompleted();
            }
        }
        }
}
