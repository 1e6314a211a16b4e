/*
 * Converts a set of source files found under strSourceDirectory into folders on an Exchange
 * mailbox reached through Client, then hands each file to ReadFolderStructure together with its
 * destination folder. Before the per-file loop, a base folder name is built and, unless chkMailbox
 * is checked, the destination root is set up. Inside the loop, an optional mapping step
 * impersonates a mailbox and replaces objMailboxInfo, whose folder URIs every later lookup uses. A
 * destination path is then derived from the file's relative path and resolved to an existing or
 * new Exchange folder. After the loop, summary and log lines are written, OnConversionCompleted
 * runs, and message boxes are shown.
 */
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using System;
using System.IO;
using System.Windows.Forms;

namespace PSTConverterWizard
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Checkbox state picks the mode: chkMailbox with blnMapSourceToMailboxes maps top-level
        /// source folders to mailboxes, chkMigrateAccounts sends files to a mailbox's well-known
        /// folders, and otherwise files go under a folder named after the combo box text. blStopJob
        /// is polled once per file, so a stop request takes effect between files.
        /// </summary>
        private void CreateMboxStructure()
        {
            // Any exception that escapes the inner handlers lands in the final catch, which still
            // calls OnConversionCompleted, so completion is signalled on both the normal and the
            // failing path.
            try
            {
                // The base name is the combo box text joined to the last segment of the source
                // directory by lookup string 20644. Example: strSourceDirectory "C:\Data\Export"
                // gives lastIndex 7 and strDomainName "Export". With no backslash the domain part
                // stays empty and the name ends with the joining string.
                String strFolderName = cbxMain.Text;
                String strDomainName = String.Empty;
                int lastIndex = strSourceDirectory.LastIndexOf('\\');
                if (lastIndex != -1)
                {
                    strDomainName = strSourceDirectory.Substring(lastIndex + 1);
                }

                strFolderName = strFolderName + UmtKit.m_Unicode.GetStr(20644) + strDomainName;

                // m_strRequestedExportFolder keeps this combined name, and the non-account branch
                // below prefixes it to every destination folder name.
                m_strRequestedExportFolder = strFolderName;
                // Each file path is cut after nCommonLength + 1 characters to get its relative
                // path, which relies on every entry of srcMboxFiles starting with
                // strSourceDirectory and one separator character.
                int nCommonLength = strSourceDirectory.Length;

                //---- Create the Root folder
                if (chkMailbox.Checked == false)
                {
                    // With account migration the mailbox root itself is the target. Otherwise a
                    // folder named strFolderName under the root is looked up and created only when
                    // FolderExists returns null through its out parameter, so a repeated run
                    // reuses the folder.
                    if (chkMigrateAccounts.Checked == true)
                    {
                        sourceFolderItem = Client.GetFolderInfo(objMailboxInfo.RootUri);
                    }
                    else
                    {
                        Client.FolderExists(objMailboxInfo.RootUri, strFolderName, out sourceFolderItem);
                        if (sourceFolderItem == null)
                            sourceFolderItem = Client.CreateFolder(objMailboxInfo.RootUri, strFolderName);
                    }
                }

                //----- Create all the children for all root Mbox file
                string currentMailBox = string.Empty;
                // currentMailBox records the last mailbox for which mapping lines were logged, so
                // the log gets one pair of lines per switch of mailbox and not one pair per file.
                string userFolder = string.Empty;
                string mailboxAddress = string.Empty;

                // Each pass runs the optional mailbox switch, the stop check, path derivation,
                // folder resolution and the copy, in that order. A failure in one file is reported
                // and the loop moves on to the next index.
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (chkMailbox.Checked == true)
                    {
                        // Mapping needs both chkMailbox and blnMapSourceToMailboxes. With
                        // chkMailbox checked and mapping off, no root folder is prepared at all
                        // and objMailboxInfo keeps its previous value.
                        if (blnMapSourceToMailboxes == true)
                        {
                            try
                            {
                                mailboxAddress = string.Empty;
                                userFolder = srcMboxFiles[i];
                                userFolder = userFolder.Substring(strSourceDirectory.Length + 1);
                                int index = userFolder.IndexOf('\\');
                                if (index != -1)
                                {
                                    userFolder = userFolder.Substring(0, index);
                                }

                                // An empty segment skips the file completely, including
                                // ReadFolderStructure, so it is neither copied nor reported as
                                // failed.
                                if (userFolder == "")
                                    continue;

                                // Names are matched case-insensitively, and the first match wins.
                                // If nothing matches, mailboxAddress stays empty and the comparison
                                // below decides whether the file is processed.
                                for (int j = 0; j < lstSourceFolders.Count; j++)
                                {
                                    // The per-entry try lets an index that is out of range in
                                    // lstDestinationMailboxes, or a null entry that makes ToLower
                                    // throw, be passed over while the search goes on.
                                    try
                                    {
                                        string sourceFolder = lstSourceFolders[j];
                                        if (userFolder.ToLower().Equals(sourceFolder.ToLower()))
                                        {
                                            // Entries are paired by position, so
                                            // lstSourceFolders[j] is mapped to
                                            // lstDestinationMailboxes[j] and the two lists have to
                                            // stay in the same order.
                                            mailboxAddress = lstDestinationMailboxes[j];
                                            break;
                                        }
                                    }
                                    catch { }
                                }

                                // Whether the file goes on is decided by comparing mailboxAddress
                                // with lookup string 7479; when they are equal, the else branch
                                // skips the file before anything is created or copied.
                                if (mailboxAddress != UmtKit.m_Unicode.GetStr(7479))
                                {
                                    try
                                    {
                                        try
                                        {
                                            // A failed impersonation is ignored and GetMailboxInfo
                                            // still runs for the same address; only if that call
                                            // throws does the catch below skip the file.
                                            Client.ImpersonateUser(ItemChoice.SmtpAddress, mailboxAddress);
                                        }
                                        catch (Exception ex)
                                        {

                                        }

                                        // objMailboxInfo is replaced here, and every folder URI
                                        // used for this file and for later files comes from it
                                        // until the next mapped file changes it again.
                                        objMailboxInfo = Client.GetMailboxInfo(mailboxAddress);

                                        // On a change of address, two log lines are written when
                                        // the address is not empty: one naming the source segment
                                        // and one naming the mailbox, each built from two lookup
                                        // strings. Log failures are swallowed so they cannot stop
                                        // the mapping.
                                        if (mailboxAddress != currentMailBox)
                                        {
                                            if (mailboxAddress.Length > 0)
                                            {
                                                try
                                                {
                                                    string strLog = string.Empty;
                                                    strLog = UmtKit.m_Unicode.GetStr(24477) + UmtKit.m_Unicode.GetStr(17146) + userFolder;
                                                    WriteToLog(strLog);
                                                    strLog = UmtKit.m_Unicode.GetStr(26533) + UmtKit.m_Unicode.GetStr(17146) + mailboxAddress;
                                                    WriteToLog(strLog);
                                                }
                                                catch { }
                                            }
                                            // currentMailBox is updated even for an empty address,
                                            // so several files in a row with the same empty result
                                            // do not repeat this block.
                                            currentMailBox = mailboxAddress;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any failure while switching mailboxes skips this file
                                        // and leaves the loop on the next index.
                                        continue;
                                    }

                                }
                                else
                                {
                                    continue;
                                }

                                // The root setup from before the loop is repeated for the mapped
                                // mailbox on every mapped file; FolderExists lets the second and
                                // later files find the folder that the first one created. A
                                // failure here is swallowed by the catch below, and the file is
                                // still processed.
                                if (chkMigrateAccounts.Checked == true)
                                {
                                    sourceFolderItem = Client.GetFolderInfo(objMailboxInfo.RootUri);
                                }
                                else
                                {
                                    Client.FolderExists(objMailboxInfo.RootUri, strFolderName, out sourceFolderItem);
                                    if (sourceFolderItem == null)
                                        sourceFolderItem = Client.CreateFolder(objMailboxInfo.RootUri, strFolderName);
                                }
                            }
                            catch { }
                        }
                    }

                    try
                    {
                        // The stop flag is read once per file before any work for that file, so a
                        // file that has already started runs to the end; the break leads straight
                        // to the summary, which then uses the stopped texts.
                        if (blStopJob == true)
                        {
                            break;
                        }

                        // These values are reset for every file; the four type flags are set by
                        // the suffix tests, by CheckFileRawLevel or by the last-segment tests, and
                        // they steer the folder choice further down.
                        string folderName = string.Empty;
                        string targetPath = string.Empty;
                        string relativePath = string.Empty;

                        bool isContactRecord = false;
                        bool isCalendarRecord = false;
                        bool isMailRecord = false;
                        bool isNotesRecord = false;

                        try
                        {
                            // relativePath becomes the path relative to the source directory. It is
                            // then rewritten into a backslash-separated destination path.
                            relativePath = srcMboxFiles[i].Substring(nCommonLength + 1);
                            // Types are detected from the case-insensitive ending of the full
                            // path: endings 7608 and 7639 mark contacts and calendar directly, and
                            // only ending 23315 triggers the content check through
                            // CheckFileRawLevel.
                            string fileFolderPathToCheck = srcMboxFiles[i];
                            if (fileFolderPathToCheck.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(7608)))
                                isContactRecord = true;
                            else if (fileFolderPathToCheck.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(7639)))
                                isCalendarRecord = true;
                            else if (fileFolderPathToCheck.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23315), StringComparison.CurrentCulture) == true)
                            {
                                // CheckFileRawLevel receives the flags by reference and can set
                                // any of them; its first argument is an empty string here.
                                CheckFileRawLevel("", fileFolderPathToCheck, ref isContactRecord, ref isCalendarRecord, ref isNotesRecord, ref isMailRecord);
                                // For files checked by content, the file name is replaced by a
                                // type name: the parent path, lookup string 7075, then the name
                                // for the first flag set, in the order contact, calendar, notes,
                                // mail. Example: "a\b\x" with the contact flag becomes "a\b" +
                                // s7075 + s7486. With no flag set, only the parent path "a\b" is
                                // left.
                                int leafIndex = relativePath.LastIndexOf('\\');
                                if (leafIndex != -1)
                                {
                                    relativePath = relativePath.Substring(0, leafIndex);
                                    if (isContactRecord == true)
                                        relativePath = relativePath + UmtKit.m_Unicode.GetStr(7075) + UmtKit.m_Unicode.GetStr(7486);
                                    else if (isCalendarRecord == true)
                                        relativePath = relativePath + UmtKit.m_Unicode.GetStr(7075) + UmtKit.m_Unicode.GetStr(7503);
                                    else if (isNotesRecord == true)
                                        relativePath = relativePath + UmtKit.m_Unicode.GetStr(7075) + UmtKit.m_Unicode.GetStr(7531);
                                    else if (isMailRecord == true)
                                        relativePath = relativePath + UmtKit.m_Unicode.GetStr(7075) + UmtKit.m_Unicode.GetStr(7520);
                                }
                                else
                                {
                                    // A file with no directory part gets just the type name as its
                                    // relative path; if no flag is set, the file name stays
                                    // unchanged.
                                    if (isContactRecord == true)
                                        relativePath = UmtKit.m_Unicode.GetStr(7486);
                                    else if (isCalendarRecord == true)
                                        relativePath = UmtKit.m_Unicode.GetStr(7503);
                                    else if (isNotesRecord == true)
                                        relativePath = UmtKit.m_Unicode.GetStr(7531);
                                    else if (isMailRecord == true)
                                        relativePath = UmtKit.m_Unicode.GetStr(7520);
                                }
                            }
                            // Replace removes every occurrence of string 23304 anywhere in the
                            // path, while the per-segment test in the loop below removes it only
                            // when a segment ends with it.
                            if (relativePath.Length > 5) //--- To check if it is even big enough to cut
                            {
                                relativePath = relativePath.Replace(UmtKit.m_Unicode.GetStr(23304), "");
                            }
                        }
                        catch
                        {
                            // Any failure here, such as a path shorter than nCommonLength + 1 or
                            // an exception from CheckFileRawLevel, empties relativePath; the loop
                            // below then goes straight to the last-segment branch, which adds
                            // nothing unless a type flag is already set.
                            relativePath = string.Empty;
                        }

                        // segmentIndex counts path segments consumed so far. Segment 0 and, when it
                        // matches a fixed name, segment 1 are dropped when migrating accounts, so
                        // the mailbox and account level do not reappear as folders.
                        int segmentIndex = 0;
                        // This tests the source directory only to decide whether to split at all.
                        // Inside the loop the same variable tracks backslashes in relativePath, and
                        // the loop ends on the last segment via break.
                        int lastindex = strSourceDirectory.LastIndexOf('\\');
                        if (lastindex != -1)
                        {
                            // The condition is tested again only after a successful split, because
                            // the branch for the last segment ends with break.
                            while (lastindex != -1)
                            {
                                // Example trace for "A\B\C": the first pass takes "A" and leaves
                                // "B\C", the second takes "B" and leaves "C", and the third finds
                                // no backslash and handles "C" as the last segment. targetPath
                                // grows to "A\B", and with account migration the first segment is
                                // emptied, so it becomes just "B".
                                lastindex = relativePath.IndexOf('\\');
                                if (lastindex != -1)
                                {
                                    string segmentName = relativePath.Substring(0, lastindex);
                                    // The trim is tested on the last five characters only, but
                                    // when they match, Replace also removes any earlier occurrence
                                    // inside the same segment.
                                    if (segmentName.Length > 5)
                                    {
                                        string lastfivechars = segmentName.Substring((segmentName.Length - 5), 5);
                                        if (lastfivechars == UmtKit.m_Unicode.GetStr(23304))
                                            segmentName = segmentName.Replace(UmtKit.m_Unicode.GetStr(23304), "");
                                    }


                                    string translatedName = string.Empty;
                                    if (chkFixSplFolders.Checked == true)
                                    {
                                        // TranslateFolderName takes the segment by reference, so
                                        // it can change segmentName even when it returns an empty
                                        // string, and in that case the changed segmentName is
                                        // kept.
                                        translatedName = TranslateFolderName(ref segmentName);
                                    }
                                    if (translatedName.Length > 0)
                                        segmentName = translatedName;

                                    if (segmentIndex == 0 && chkMigrateAccounts.Checked == true)
                                    {
                                        segmentName = string.Empty;
                                    }
                                    else if (segmentIndex == 1 && chkMigrateAccounts.Checked == true)
                                    {
                                        if (segmentName == UmtKit.m_Unicode.GetStr(7599))
                                        {
                                            segmentName = string.Empty;
                                        }
                                    }
                                    // Segments are joined with single backslashes and without a
                                    // leading one; an emptied first segment leaves targetPath
                                    // empty, so the next segment also starts without a separator.
                                    if (targetPath.Length == 0)
                                    {
                                        targetPath = targetPath + segmentName;
                                    }
                                    else
                                    {
                                        targetPath = targetPath + '\\' + segmentName;
                                    }

                                    // Removing up to and including the backslash leaves the rest
                                    // of the path for the next pass.
                                    relativePath = relativePath.Remove(0, (lastindex + 1));
                                }
                                else
                                {
                                    // The last segment is appended only if it ends in a known
                                    // item-type suffix or a type was detected. Otherwise
                                    // targetPath holds the parent path alone.
                                    if (
                                        relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23337))
                                        || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23354))
                                        || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23373))
                                        || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23412))
                                        || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23453))
                                        || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23472))
                                        || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23491))
                                        || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23508))
                                        || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23529))
                                        || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23550))
                                        || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23561))
                                        || isContactRecord == true
                                        || isCalendarRecord == true
                                        || isMailRecord == true)
                                    {
                                        // folderName keeps the last segment. Suffix tests then set
                                        // the contact flag for the first six suffixes and the
                                        // calendar flag for the next three; suffixes 23550 and
                                        // 23561 set no flag and are matched again by the suffix
                                        // tests in the account branch.
                                        folderName = relativePath;
                                        if (targetPath.Length == 0)
                                        {
                                            targetPath = targetPath + folderName;
                                        }
                                        else
                                        {
                                            targetPath = targetPath + '\\' + folderName;
                                        }

                                        if (relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23337))
                                            || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23354))
                                            || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23373))
                                            || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23412))
                                            || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23453))
                                            || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23472)))
                                        {
                                            isContactRecord = true;
                                        }
                                        else if (relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23491))
                                            || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23508))
                                            || relativePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23529)))
                                        {
                                            isCalendarRecord = true;
                                        }
                                    }

                                    // The loop ends here in every case, whether or not the last
                                    // segment was added to targetPath.
                                    break;
                                }
                                // Only segments that were consumed advance the counter, which is
                                // what makes index 0 and index 1 mean the first and second
                                // directory levels.
                                segmentIndex++;
                            }
                        }
                        // The computed path is stored in the shared field curCmprsMboxFileName
                        // before any folder lookup, so it is set even when the lookup later fails.
                        curCmprsMboxFileName = targetPath;

                        // This placeholder is replaced as soon as a FolderExists call assigns its
                        // out parameter, even when that value is null.
                        ExchangeFolderInfo parentFolder = new ExchangeFolderInfo();
                        try
                        {
                            string folderNameToReplace = targetPath;
                            // In account mode, targetPath is matched to a well-known folder of the
                            // current mailbox, first by suffix, then by substring, and finally
                            // falls back to a folder under the mailbox root.
                            if (chkMigrateAccounts.Checked == true)
                            {
                                // These names start as lookup strings and may be rewritten by
                                // TranslateDefaultFolderNames when chkFixSplFolders is checked.
                                string deletedItemsName = UmtKit.m_Unicode.GetStr(25895);
                                string inboxName = UmtKit.m_Unicode.GetStr(22961);
                                string outboxName = UmtKit.m_Unicode.GetStr(25922);
                                string draftsName = UmtKit.m_Unicode.GetStr(25935);
                                string sentItemsName = UmtKit.m_Unicode.GetStr(25948);
                                string calendarName = UmtKit.m_Unicode.GetStr(23491);
                                string contactsName = UmtKit.m_Unicode.GetStr(23337);
                                if (chkFixSplFolders.Checked == true)
                                {
                                    TranslateDefaultFolderNames(ref deletedItemsName, ref inboxName, ref outboxName, ref draftsName, ref sentItemsName, ref calendarName, ref contactsName);
                                }

                                try
                                {
                                    // The first matching test wins, and a suffix match selects the
                                    // well-known folder itself without creating a subfolder. The
                                    // suffix tests use the untranslated lookup strings, and the
                                    // type flags are consulted only after all of them fail, so a
                                    // path with a notes suffix goes to Notes even if a type flag
                                    // is set.
                                    if (targetPath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23561)))
                                        parentFolder = Client.GetFolderInfo(objMailboxInfo.NotesUri);
                                    else if (targetPath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23550)))
                                        parentFolder = Client.GetFolderInfo(objMailboxInfo.TasksUri);
                                    else if (targetPath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(22961)))
                                        parentFolder = Client.GetFolderInfo(objMailboxInfo.InboxUri);
                                    else if (targetPath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(25895)))
                                        parentFolder = Client.GetFolderInfo(objMailboxInfo.DeletedItemsUri);
                                    else if (targetPath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(25935)))
                                        parentFolder = Client.GetFolderInfo(objMailboxInfo.DraftsUri);
                                    else if (targetPath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(25948)) || targetPath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(25969)))
                                        parentFolder = Client.GetFolderInfo(objMailboxInfo.SentItemsUri);
                                    else if (targetPath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(25922)))
                                        parentFolder = Client.GetFolderInfo(objMailboxInfo.OutboxUri);
                                    else if (targetPath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(25978)))
                                        parentFolder = Client.GetFolderInfo(objMailboxInfo.JournalUri);
                                    else if (isCalendarRecord == true)
                                        parentFolder = Client.GetFolderInfo(objMailboxInfo.CalendarUri);
                                    else if (isContactRecord == true)
                                        parentFolder = Client.GetFolderInfo(objMailboxInfo.ContactsUri);
                                    else if (folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(25993), StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // The branch is entered on string 25993, but the removal
                                        // position comes from a separate search for 26006: six
                                        // characters are dropped at its first match, any remaining
                                        // 26006 is removed, and 7075 is turned into 20644 to give
                                        // the subfolder name found or created under Notes.
                                        int idx = folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26006), StringComparison.OrdinalIgnoreCase);
                                        if (idx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(idx, 6);
                                        }
                                        folderNameToReplace = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(26006), "");
                                        string tempFolderName = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(7075), UmtKit.m_Unicode.GetStr(20644));
                                        Client.FolderExists(objMailboxInfo.NotesUri, tempFolderName, out parentFolder);
                                        if (parentFolder == null)
                                            parentFolder = Client.CreateFolder(objMailboxInfo.NotesUri, tempFolderName);
                                    }
                                    else if (folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26019), StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Same steps as the Notes branch, with 26019 as the
                                        // trigger and 26032 as the string removed, but under the
                                        // Tasks folder.
                                        int idx = folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26032), StringComparison.OrdinalIgnoreCase);
                                        if (idx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(idx, 6);
                                        }
                                        folderNameToReplace = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(26032), "");
                                        string tempFolderName = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(7075), UmtKit.m_Unicode.GetStr(20644));
                                        Client.FolderExists(objMailboxInfo.TasksUri, tempFolderName, out parentFolder);
                                        if (parentFolder == null)
                                            parentFolder = Client.CreateFolder(objMailboxInfo.TasksUri, tempFolderName);
                                    }
                                    else if (folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26045), StringComparison.OrdinalIgnoreCase) != -1 || folderNameToReplace.IndexOf(inboxName + UmtKit.m_Unicode.GetStr(7075), StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // The translated inbox name followed by 7075 is removed
                                        // first, inboxName.Length + 1 characters at its first
                                        // match, so a name of five characters drops six. Then six
                                        // characters go at the first 26045, every 26058 is
                                        // removed, and the rest becomes a subfolder of Inbox.
                                        int indx = folderNameToReplace.IndexOf(inboxName + UmtKit.m_Unicode.GetStr(7075), StringComparison.OrdinalIgnoreCase);
                                        if (indx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(indx, inboxName.Length + 1);
                                        }

                                        int idx = folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26045), StringComparison.OrdinalIgnoreCase);
                                        if (idx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(idx, 6);
                                        }
                                        folderNameToReplace = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(26058), "");
                                        string tempFolderName = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(7075), UmtKit.m_Unicode.GetStr(20644));
                                        Client.FolderExists(objMailboxInfo.InboxUri, tempFolderName, out parentFolder);
                                        if (parentFolder == null)
                                            parentFolder = Client.CreateFolder(objMailboxInfo.InboxUri, tempFolderName);
                                    }
                                    else if (folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26071), StringComparison.OrdinalIgnoreCase) != -1 || folderNameToReplace.IndexOf(deletedItemsName + UmtKit.m_Unicode.GetStr(7075), StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Same two-stage removal as the Inbox branch, using
                                        // deletedItemsName, fourteen characters at the first 26071
                                        // and a final removal of 26100, under Deleted Items.
                                        int indx = folderNameToReplace.IndexOf(deletedItemsName + UmtKit.m_Unicode.GetStr(7075), StringComparison.OrdinalIgnoreCase);
                                        if (indx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(indx, deletedItemsName.Length + 1);
                                        }

                                        int idx = folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26071), StringComparison.OrdinalIgnoreCase);
                                        if (idx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(idx, 14);
                                        }
                                        folderNameToReplace = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(26100), "");
                                        string tempFolderName = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(7075), UmtKit.m_Unicode.GetStr(20644));
                                        Client.FolderExists(objMailboxInfo.DeletedItemsUri, tempFolderName, out parentFolder);
                                        if (parentFolder == null)
                                            parentFolder = Client.CreateFolder(objMailboxInfo.DeletedItemsUri, tempFolderName);
                                    }
                                    else if (folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26129), StringComparison.OrdinalIgnoreCase) != -1 || folderNameToReplace.IndexOf(draftsName + UmtKit.m_Unicode.GetStr(7075), StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Same pattern with draftsName, seven characters at the
                                        // first 26129, then removal of 26144, under Drafts.
                                        int indx = folderNameToReplace.IndexOf(draftsName + UmtKit.m_Unicode.GetStr(7075), StringComparison.OrdinalIgnoreCase);
                                        if (indx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(indx, draftsName.Length + 1);
                                        }

                                        int idx = folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26129), StringComparison.OrdinalIgnoreCase);
                                        if (idx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(idx, 7);
                                        }
                                        folderNameToReplace = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(26144), "");
                                        string tempFolderName = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(7075), UmtKit.m_Unicode.GetStr(20644));
                                        Client.FolderExists(objMailboxInfo.DraftsUri, tempFolderName, out parentFolder);
                                        if (parentFolder == null)
                                            parentFolder = Client.CreateFolder(objMailboxInfo.DraftsUri, tempFolderName);
                                    }
                                    else if (folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26159), StringComparison.OrdinalIgnoreCase) != -1 ||
                                                folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26182), StringComparison.OrdinalIgnoreCase) != -1 ||
                                                    folderNameToReplace.IndexOf(sentItemsName + UmtKit.m_Unicode.GetStr(7075), StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Three triggers lead here; after the sentItemsName prefix
                                        // is removed, eleven characters go at the first 26159 and
                                        // five at the first 26182, searched in that order on the
                                        // shortened string, before 26193 is removed and the folder
                                        // is made under Sent Items.
                                        int indx = folderNameToReplace.IndexOf(sentItemsName + UmtKit.m_Unicode.GetStr(7075), StringComparison.OrdinalIgnoreCase);
                                        if (indx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(indx, sentItemsName.Length + 1);
                                        }

                                        int idx = folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26159), StringComparison.OrdinalIgnoreCase);
                                        if (idx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(idx, 11);
                                        }
                                        idx = folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26182), StringComparison.OrdinalIgnoreCase);
                                        if (idx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(idx, 5);
                                        }
                                        folderNameToReplace = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(26193), "");
                                        string tempFolderName = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(7075), UmtKit.m_Unicode.GetStr(20644));
                                        Client.FolderExists(objMailboxInfo.SentItemsUri, tempFolderName, out parentFolder);
                                        if (parentFolder == null)
                                            parentFolder = Client.CreateFolder(objMailboxInfo.SentItemsUri, tempFolderName);
                                    }
                                    else if (folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26216), StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Here the trigger and the first removal use the same
                                        // string 26216, seven characters, followed by removal of
                                        // 26231, under Outbox.
                                        int idx = folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26216), StringComparison.OrdinalIgnoreCase);
                                        if (idx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(idx, 7);
                                        }
                                        folderNameToReplace = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(26231), "");
                                        string tempFolderName = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(7075), UmtKit.m_Unicode.GetStr(20644));
                                        Client.FolderExists(objMailboxInfo.OutboxUri, tempFolderName, out parentFolder);
                                        if (parentFolder == null)
                                            parentFolder = Client.CreateFolder(objMailboxInfo.OutboxUri, tempFolderName);
                                    }
                                    else if (folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26246), StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Journal uses eight characters at the first 26246, then
                                        // removal of 26263.
                                        int idx = folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26246), StringComparison.OrdinalIgnoreCase);
                                        if (idx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(idx, 8);
                                        }
                                        folderNameToReplace = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(26263), "");
                                        string tempFolderName = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(7075), UmtKit.m_Unicode.GetStr(20644));
                                        Client.FolderExists(objMailboxInfo.JournalUri, tempFolderName, out parentFolder);
                                        if (parentFolder == null)
                                            parentFolder = Client.CreateFolder(objMailboxInfo.JournalUri, tempFolderName);
                                    }
                                    else if (folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26280), StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // This branch uses the mailbox's JunkeMailsUri, with
                                        // twelve characters removed at the first 26280 and then
                                        // 26305.
                                        int idx = folderNameToReplace.IndexOf(UmtKit.m_Unicode.GetStr(26280), StringComparison.OrdinalIgnoreCase);
                                        if (idx != -1)
                                        {
                                            folderNameToReplace = folderNameToReplace.Remove(idx, 12);
                                        }
                                        folderNameToReplace = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(26305), "");
                                        string tempFolderName = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(7075), UmtKit.m_Unicode.GetStr(20644));
                                        Client.FolderExists(objMailboxInfo.JunkeMailsUri, tempFolderName, out parentFolder);
                                        if (parentFolder == null)
                                            parentFolder = Client.CreateFolder(objMailboxInfo.JunkeMailsUri, tempFolderName);
                                    }
                                    else
                                    {
                                        // Paths matching no well-known folder become a folder
                                        // under the mailbox root, with 7075 turned into 20644.
                                        string tempFolderName = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(7075), UmtKit.m_Unicode.GetStr(20644));
                                        try
                                        {
                                            Client.FolderExists(objMailboxInfo.RootUri, tempFolderName, out parentFolder);
                                            if (parentFolder == null)
                                                parentFolder = Client.CreateFolder(objMailboxInfo.RootUri, tempFolderName);
                                        }
                                        catch (Exception ex)
                                        {
                                            // If that fails, the folder named by curCmprsMailBox,
                                            // a field this method does not set, is used or created
                                            // under the root; a failure here too is swallowed by
                                            // the empty catch below and is not logged.
                                            Client.FolderExists(objMailboxInfo.RootUri, curCmprsMailBox, out parentFolder);
                                            if (parentFolder == null)
                                                parentFolder = Client.CreateFolder(objMailboxInfo.RootUri, curCmprsMailBox);
                                        }
                                    }
                                }
                                catch
                                {

                                }
                            }
                            else
                            {
                                // Outside account mode, each folder name is
                                // m_strRequestedExportFolder, then 20644, then targetPath with
                                // 7075 turned into 20644, and finally every 7565 removed. Example:
                                // "A" + s7075 + "B" becomes requested + s20644 + "A" + s20644 +
                                // "B".
                                if (isContactRecord == true)
                                {
                                    string tempFolderName = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(7075), UmtKit.m_Unicode.GetStr(20644));

                                    tempFolderName = m_strRequestedExportFolder + UmtKit.m_Unicode.GetStr(20644) + tempFolderName;
                                    tempFolderName = tempFolderName.Replace(UmtKit.m_Unicode.GetStr(7565), "");

                                    // Slash separators are turned off only for this call and
                                    // turned back on afterwards, or by the catch below when a
                                    // call throws.
                                    Client.UseSlashAsFolderSeparator = false;
                                    // As in the account branch, a folder that exists is reused.
                                    Client.FolderExists(objMailboxInfo.ContactsUri, tempFolderName, out parentFolder);
                                    if (parentFolder == null)
                                        parentFolder = Client.CreateFolder(objMailboxInfo.ContactsUri, tempFolderName, ExchangeFolderType.Contact);
                                    Client.UseSlashAsFolderSeparator = true;
                                }
                                else if (isCalendarRecord == true)
                                {
                                    // Calendar files follow the contact steps but use CalendarUri
                                    // and create the folder with the Appointment type.
                                    string tempFolderName = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(7075), UmtKit.m_Unicode.GetStr(20644));

                                    tempFolderName = m_strRequestedExportFolder + UmtKit.m_Unicode.GetStr(20644) + tempFolderName;
                                    tempFolderName = tempFolderName.Replace(UmtKit.m_Unicode.GetStr(7565), "");

                                    Client.UseSlashAsFolderSeparator = false;
                                    Client.FolderExists(objMailboxInfo.CalendarUri, tempFolderName, out parentFolder);
                                    if (parentFolder == null)
                                        parentFolder = Client.CreateFolder(objMailboxInfo.CalendarUri, tempFolderName, ExchangeFolderType.Appointment);
                                    Client.UseSlashAsFolderSeparator = true;
                                }
                                else
                                {
                                    // Everything else goes under the mailbox root with the default
                                    // folder type, and the separator setting is left as it is.
                                    string tempFolderName = folderNameToReplace.Replace(UmtKit.m_Unicode.GetStr(7075), UmtKit.m_Unicode.GetStr(20644));

                                    tempFolderName = m_strRequestedExportFolder + UmtKit.m_Unicode.GetStr(20644) + tempFolderName;
                                    tempFolderName = tempFolderName.Replace(UmtKit.m_Unicode.GetStr(7565), "");

                                    Client.FolderExists(objMailboxInfo.RootUri, tempFolderName, out parentFolder);
                                    if (parentFolder == null)
                                        parentFolder = Client.CreateFolder(objMailboxInfo.RootUri, tempFolderName);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A call that fails leaves slash separation on for the next file.
                            Client.UseSlashAsFolderSeparator = true;
                            // The error is logged with the file path, but ReportFailedFile is not
                            // called here; processing goes on to the copy below.
                            WriteToLog(srcMboxFiles[i] + ": " + ex.Message);
                        }

                        // The copy runs even when folder creation failed, with parentFolder still
                        // holding the empty placeholder or a null from FolderExists. It then logs
                        // the file as skipped and counts it as failed.
                        ReadFolderStructure(i, 23, null, null, null, targetPath, srcMboxFiles[i], "", null, null, null, parentFolder);
                    }

                    catch (Exception ex)
                    {
                        // Only exceptions thrown between the stop check and the end of
                        // ReadFolderStructure reach this point and are recorded through
                        // ReportFailedFile.
                        ReportFailedFile(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                // The summary text depends on whether the loop was stopped; the folder name and
                // FailedFilesNotice are then added to it.
                string strSummary;
                if (blStopJob == true)
                {
                    strSummary = UmtKit.m_Unicode.GetStr(23572);
                }
                else
                {
                    strSummary = UmtKit.m_Unicode.GetStr(23611);
                }

                // In account mode files go to a mailbox's own folders, so the summary and the log
                // name no destination folder.
                string strSelectedFolder = cbxMain.Text.Trim();
                if (chkMigrateAccounts.Checked == true)
                {
                    strSelectedFolder = string.Empty;
                }

                strSummary = strSummary + UmtKit.m_Unicode.GetStr(26584) + strSelectedFolder;
                strSummary += FailedFilesNotice();
                try
                {
                    // Logging failures are swallowed so the completion call and the message boxes
                    // still run.
                    string strDestinationLine = UmtKit.m_Unicode.GetStr(26720) + strSelectedFolder;
                    WriteToLog(strDestinationLine);
                    if (blStopJob == true)
                    {
                        WriteToLog(UmtKit.m_Unicode.GetStr(23786));
                    }
                    else
                    {
                        WriteToLog(UmtKit.m_Unicode.GetStr(23841));
                    }
                }
                catch
                {

                }

                // Completion is signalled before the blocking summary box appears.
                OnConversionCompleted();
                TopMostMessageBox.Show(strSummary, strTitle);

                // In trial mode a second box follows, and blFullTrialSaving chooses which of two
                // texts it shows.
                if (blnTrialMode == true)
                {
                    if (blFullTrialSaving == true)
                        strSummary = UmtKit.m_Unicode.GetStr(23926);
                    else
                        strSummary = UmtKit.m_Unicode.GetStr(24166);

                    TopMostMessageBox.Show(strSummary, strTitle);
                }
                // If the file at strInstallationPath plus string 4823 exists, Process.Start runs
                // the program named by string 24452 with that path as its argument. An exception
                // here reaches the outer catch, which calls OnConversionCompleted again.
                string strInstallationFileName = strInstallationPath + UmtKit.m_Unicode.GetStr(4823);
                if (File.Exists(strInstallationFileName))
                {
                    System.Diagnostics.Process.Start(UmtKit.m_Unicode.GetStr(24452), strInstallationFileName);
                }
            }
            catch (Exception ex)
            {
                // The error text is shown before completion is signalled, the reverse of the order
                // on the normal path.
                MessageBox.Show(ex.Message);
                OnConversionCompleted();
            }
        }
    }
}
