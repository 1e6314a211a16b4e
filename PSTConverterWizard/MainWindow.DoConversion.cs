/*
 * Converts each source mailbox file listed in srcMboxFiles into output under the folder typed in
 * txtOutputFolder, with one pass per file. For each file it builds a destination folder from the
 * source directory's last segment plus the file's relative subfolders, creating directories as it
 * goes. It then hands the file to ReadFolderStructure. The shared blStopJob flag can end the loop
 * between files. After the loop the two methods write log entries, raise OnConversionCompleted,
 * show a summary and an optional trial notice, and open the output location in Explorer.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace PSTConverterWizard
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Converts every file in srcMboxFiles, passing mode value 18 to ReadFolderStructure, and
        /// reports to the file system output. A failure inside one file's pass goes to
        /// ReportFailedFile and the loop moves on to the next file. Errors in the summary and
        /// launch steps fall to the outer catch, which shows them in a message box.
        /// </summary>
        private void DoConversion()
        {
            try
            {
                string strSrcMsg = "";
                // Length of the source root, used later to cut each file's path down to its part
                // below the root. Example: "C:\Data\Mail" gives 12, so
                // "C:\Data\Mail\Work\Inbox.mbox" becomes "Work\Inbox.mbox".
                int len = this.strSourceDirectory.Length;
                // blStopJob is read only at the top of each pass, so a stop request takes effect
                // between files, not during a ReadFolderStructure call.
                for (int i = 0; i < srcMboxFiles.Count;i++)
                {
                    try
                    {
                        if (this.blStopJob == true)
                            break;

                        string strFolderName = "";
                        // File name without its extension, e.g. "C:\Data\Mail\Inbox.mbox" gives
                        // "Inbox"; a path with no backslash leaves it empty.
                        int iPos = srcMboxFiles[i].LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            strFolderName = srcMboxFiles[i].Substring(iPos + 1);
                            iPos = strFolderName.LastIndexOf('.');
                            if (iPos != -1)
                                strFolderName = strFolderName.Substring(0, iPos);
                        }

                        //Selected Directory and Selected Parent SubFolders of Source Directory
                        string strDestinationFolder = "";
                        string strChildDestinationFolder = "";
                        // The top destination folder takes the last segment of the source
                        // directory, so source "C:\Data\Mail" with output "D:\Out" gives
                        // "D:\Out\Mail". A source path with no backslash writes straight into the
                        // output folder.
                        iPos = this.strSourceDirectory.LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            //Adding selected parent name to Destination Path.
                            strChildDestinationFolder = this.strSourceDirectory.Substring(iPos + 1);
                            strDestinationFolder = strChildDestinationFolder;

                            try
                            {
                                //Adding source folder name to destination path.
                                strDestinationFolder = this.txtOutputFolder.Text + '\\' + strDestinationFolder;
                                // A trailing ".client" is dropped from the folder name, so
                                // "D:\Out\Profile.client" becomes "D:\Out\Profile". Replace
                                // removes every occurrence of that text in the path, not only the
                                // suffix.
                                if (strDestinationFolder.Length > 7)
                                {
                                    String lastSevenChars = strDestinationFolder.Substring(strDestinationFolder.Length - 7, 7);
                                    if (lastSevenChars == ".client")
                                        strDestinationFolder = strDestinationFolder.Replace(".client", "");
                                }
                                // If creating the folder fails, the empty catch swallows the error
                                // and the pass continues with the composed path anyway.
                                if (Directory.Exists(strDestinationFolder) == false)
                                {
                                    Directory.CreateDirectory(strDestinationFolder);
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                            strDestinationFolder = this.txtOutputFolder.Text;

                        string strSubFolder = "";
                        bool blIsInbox = false;
                        bool blIsDeleteditems = false;
                        bool blIsSent = false;
                        bool blIsDrafts = false;
                        try
                        {
                            // This assumes the file path starts with the source directory plus a
                            // separator. If the path is shorter, Substring throws, strSubFolder
                            // stays empty, no flag is set, and the extension checks below are
                            // skipped.
                            strSubFolder = srcMboxFiles[i].Substring(len + 1);//xx..xx\FolderName.mbox

                            string strSourceFile = srcMboxFiles[i];
                            // The extension picks the folder kind: ".eml" sets the inbox flag and
                            // ".msg" sets the deleted-items flag. For ".mbox" the flags are handed
                            // by ref to CheckFileRawLevel, which may set any of the four.
                            if (strSourceFile.ToLower().EndsWith(".eml") == true)
                                blIsInbox = true;
                            else if (strSourceFile.ToLower().EndsWith(".msg") == true)
                                blIsDeleteditems = true;
                            else if (strSourceFile.ToLower().EndsWith(".mbox", StringComparison.CurrentCulture) == true)
                            {
                                // CheckFileRawLevel receives the file path and fills the four
                                // flags used by the renaming branches below.
                                CheckFileRawLevel("", strSourceFile, ref blIsInbox, ref blIsDeleteditems, ref blIsDrafts, ref blIsSent);
                                iPos = strSubFolder.LastIndexOf('\\');
                                if (iPos != -1)
                                {
                                    // The file's own name is swapped for a standard one, checked
                                    // in the order Inbox, Trash, Drafts, Sent Items. If no flag is
                                    // set, only the parent part remains. For example,
                                    // "Work\Other.mbox" becomes "Work", and the leaf check below
                                    // then appends nothing, so the file lands in the top
                                    // destination folder.
                                    strSubFolder = strSubFolder.Substring(0, iPos);
                                    if (blIsInbox)
                                        strSubFolder = strSubFolder + @"\Inbox.mbox";
                                    else if (blIsDeleteditems)
                                        strSubFolder = strSubFolder + @"\Trash.mbox";
                                    else if (blIsDrafts)
                                        strSubFolder = strSubFolder + @"\Drafts.mbox";
                                    else if (blIsSent)
                                        strSubFolder = strSubFolder + @"\Sent Items.mbox";
                                }
                                else
                                {
                                    // For a file directly under the source root, the same order
                                    // applies. With no flag set, its original name such as
                                    // "Other.mbox" is kept.
                                    if (blIsInbox)
                                        strSubFolder = @"Inbox.mbox";
                                    else if (blIsDeleteditems)
                                        strSubFolder = @"Trash.mbox";
                                    else if (blIsDrafts)
                                        strSubFolder = @"Drafts.mbox";
                                    else if (blIsSent)
                                        strSubFolder = @"Sent Items.mbox";
                                }
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            // The length guard keeps Substring from going negative. Names of four
                            // characters or fewer keep any ".mbox" text. A ".pst" ending is
                            // matched case-insensitively, then every ".mbox" is removed, e.g.
                            // "Work\Inbox.mbox" becomes "Work\Inbox".
                            if (strSubFolder.Length > 4)
                            {
                                String lastFourChars = strSubFolder.Substring(strSubFolder.Length - 4, 4);
                                if (lastFourChars.IndexOf(".pst", 0, StringComparison.OrdinalIgnoreCase) != -1)
                                    strSubFolder = strSubFolder.Replace(".pst", "");
                                strSubFolder = strSubFolder.Replace(".mbox", "");
                            }
                        }
                        catch
                        {
                            // On any failure the subfolder is cleared, so the file goes into the
                            // top destination folder.
                            strSubFolder = string.Empty;
                        }

                        // The relative hierarchy is rebuilt only when the source directory
                        // contains a backslash. This mirrors the choice made for the top folder
                        // above.
                        iPos = this.strSourceDirectory.LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            // Consumes strSubFolder one backslash-separated segment at a time and
                            // appends each segment to strDestinationFolder. Both branches append;
                            // the Exists check only avoids a redundant CreateDirectory. Failures
                            // here are not caught locally and reach the per-file catch.
                            while (true)
                            {
                                iPos = strSubFolder.IndexOf('\\');//Parent Path
                                if (iPos != -1)
                                {
                                    //aaa\Calender.mbox
                                    string childSubFolder = strSubFolder.Substring(0, iPos);

                                    if (Directory.Exists(strDestinationFolder + '\\' + childSubFolder) == false)
                                    {
                                        strDestinationFolder = strDestinationFolder + '\\' + childSubFolder;
                                        Directory.CreateDirectory(strDestinationFolder);
                                    }
                                    else
                                        strDestinationFolder = strDestinationFolder + '\\' + childSubFolder;
                                    // Drops the consumed segment and its separator, e.g.
                                    // "Work\Inbox" becomes "Inbox", so the next round sees the
                                    // leaf.
                                    strSubFolder = strSubFolder.Remove(0, iPos + 1);
                                }
                                else
                                {
                                    // The double negative reads: append the leaf only if its
                                    // lowercase name ends with one of the listed mailbox names, or
                                    // the inbox, deleted or sent flag is set. Example: "Inbox"
                                    // ends with "inbox" and is appended, giving
                                    // "D:\Out\Mail\Work\Inbox". A leaf like "Notes" with no flags
                                    // adds nothing.
                                    if (!(strSubFolder.ToLower().EndsWith("inbox") == false &&
                                       strSubFolder.ToLower().EndsWith("trash") == false &&
                                       strSubFolder.ToLower().EndsWith("deleteditems") == false &&
                                       strSubFolder.ToLower().EndsWith("deleted items") == false &&
                                       strSubFolder.ToLower().EndsWith("sent") == false &&
                                       strSubFolder.ToLower().EndsWith("sent_") == false &&
                                       strSubFolder.ToLower().EndsWith("sent_items") == false &&
                                       strSubFolder.ToLower().EndsWith("sent items") == false &&
                                       strSubFolder.ToLower().EndsWith("draft") == false &&
                                       strSubFolder.ToLower().EndsWith("drafts") == false &&
                                       blIsInbox == false && blIsDeleteditems == false && blIsSent == false))
                                    {
                                        strChildDestinationFolder = strSubFolder;
                                        if (Directory.Exists(strDestinationFolder + '\\' + strChildDestinationFolder) == false)
                                        {
                                            strDestinationFolder = strDestinationFolder + '\\' + strChildDestinationFolder;
                                            Directory.CreateDirectory(strDestinationFolder);
                                        }
                                        else
                                            strDestinationFolder = strDestinationFolder + '\\' + strChildDestinationFolder;
                                    }
                                    // The leaf is always the last segment, so the loop ends here
                                    // whether or not it was appended.
                                    break;
                                }
                            }
                        }

                        // ReadFolderStructure gets the file index, mode value 18, the destination
                        // folder built above and the source path. All other arguments are null or
                        // empty.
                        ReadFolderStructure(i, 18, null, null, null, strDestinationFolder, srcMboxFiles[i], "", null, null, null, null);
                    }
                    catch (Exception ex)
                    {
                        // The failing path and the exception message are recorded, and the loop
                        // carries on with the next file.
                        ReportFailedFile(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                // The heading is the same whether or not the job was stopped. The summary always
                // says it completed successfully and then names the output folder.
                if (this.blStopJob == true)
                    strSrcMsg = "Messages Conversion from Source File to File System" + Environment.NewLine;
                else
                    strSrcMsg = "Messages Conversion from Source File to File System" + Environment.NewLine;

                strSrcMsg += " Successfully completed." + Environment.NewLine +
                " Created EML file can be found at" + " - " + "'" + this.txtOutputFolder.Text.Trim();
                // Text from FailedFilesNotice is appended to the summary after the output folder
                // path.
                strSrcMsg += FailedFilesNotice();

                try
                {
                    // Three log calls in order: the output folder prefixed with "\ProjectDir\",
                    // then ".exe" if the job was stopped or ".pst.ost" if it ran to the end. Any
                    // logging error is swallowed so the summary still shows.
                    string strSourceParentFile = @"\ProjectDir\" + this.txtOutputFolder.Text.Trim();
                    WriteToLog(strSourceParentFile);
                    if (this.blStopJob == true)
                    {
                        WriteToLog(".exe");
                    }
                    else
                    {
                        WriteToLog(".pst.ost");
                    }
                }
                catch
                {
                }

                // The output folder text is read before OnConversionCompleted runs, so the later
                // Explorer launch uses the value as it stood at this point.
                string strOutDir = this.txtOutputFolder.Text;
                OnConversionCompleted();

                // The summary box comes first, then the trial notice. blFullTrialSaving picks
                // which of the two notice texts is shown.
                MainWindow.TopMostMessageBox.Show(strSrcMsg, this.strTitle);

                if (this.blnTrialMode == true)
                {
                    if (blFullTrialSaving == true)
                        strSrcMsg = "User can save maximum " + "100" + " Messages in this Trial Version of the Product.";
                    else
                        strSrcMsg = "User can convert maximum " + "10" + " Messages to PST/OST in this Demo Version of the Product";
                    DialogResult dia1 = PSTConverterWizard.MainWindow.TopMostMessageBox.Show(strSrcMsg, this.strTitle);
                }

                // If a helper executable is present in the installation folder, its path is passed
                // to explorer.exe.
                string strLaunchPath = this.strInstallationPath + @"\PDFPatch.exe";
                if (File.Exists(strLaunchPath))
                {
                    Process.Start("explorer.exe", strLaunchPath);
                }

                // The output folder opens in Explorer only if it exists at this point.
                if (Directory.Exists(strOutDir))
                {
                    Process.Start("explorer.exe", strOutDir);
                }
                try
                {
                    string FilePath = this.txtOutputFolder.Text.Trim();
                    // GetParentFolder's result for the trimmed output path is started directly.
                    // Any exception, such as an unusable path, is ignored.
                    System.Diagnostics.Process.Start(GetParentFolder(FilePath));
                }
                catch
                {
                }
            }
            catch (Exception oe)
            {
                // Catches errors outside the per-file handling, such as in the summary, logging or
                // launch steps, and shows only the message.
                MessageBox.Show(oe.Message);
            }
        }

        /// <summary>
        /// Follows the same per-file steps as DoConversion, but passes mode value 19 to
        /// ReadFolderStructure and words its summary for Mbox output. Destination layout, stop
        /// handling, failure reporting, logging and Explorer launches behave as they do there.
        /// </summary>
        private void DoConversion1()
        {
            try
            {
                string strSrcMsg = "";
                int len = this.strSourceDirectory.Length;
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {
                        // Checked before any work on a file, so a file that is already in progress
                        // finishes before the stop is seen.
                        if (this.blStopJob == true)
                            break;

                        string strFolderName = "";
                        int iPos = srcMboxFiles[i].LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            strFolderName = srcMboxFiles[i].Substring(iPos + 1);
                            iPos = strFolderName.LastIndexOf('.');
                            if (iPos != -1)
                                strFolderName = strFolderName.Substring(0, iPos);
                        }

                        //Selected Directory and Selected Parent SubFolders of Source Directory
                        string strDestinationFolder = "";
                        string strChildDestinationFolder = "";
                        // As in DoConversion, source "C:\Data\Mail" with output "D:\Out" yields
                        // the top folder "D:\Out\Mail". A trailing ".client" is stripped below.
                        iPos = this.strSourceDirectory.LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            //Adding selected parent name to Destination Path.
                            strChildDestinationFolder = this.strSourceDirectory.Substring(iPos + 1);
                            strDestinationFolder = strChildDestinationFolder;

                            try
                            {
                                //Adding source folder name to destination path.
                                strDestinationFolder = this.txtOutputFolder.Text + '\\' + strDestinationFolder;
                                if (strDestinationFolder.Length > 7)
                                {
                                    String lastSevenChars = strDestinationFolder.Substring(strDestinationFolder.Length - 7, 7);
                                    if (lastSevenChars == ".client")
                                        strDestinationFolder = strDestinationFolder.Replace(".client", "");
                                }
                                if (Directory.Exists(strDestinationFolder) == false)
                                {
                                    Directory.CreateDirectory(strDestinationFolder);
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                            strDestinationFolder = this.txtOutputFolder.Text;

                        string strSubFolder = "";
                        bool blIsInbox = false;
                        bool blIsDeleteditems = false;
                        bool blIsSent = false;
                        bool blIsDrafts = false;
                        try
                        {
                            // Strips the source root and its separator from the file path. A path
                            // not longer than the root makes this throw, which leaves the
                            // subfolder empty.
                            strSubFolder = srcMboxFiles[i].Substring(len + 1);//xx..xx\FolderName.mbox

                            string strSourceFile = srcMboxFiles[i];
                            if (strSourceFile.ToLower().EndsWith(".eml") == true)
                                blIsInbox = true;
                            else if (strSourceFile.ToLower().EndsWith(".msg") == true)
                                blIsDeleteditems = true;
                            else if (strSourceFile.ToLower().EndsWith(".mbox", StringComparison.CurrentCulture) == true)
                            {
                                // The four flags start false for each file. Only this call or the
                                // extension checks above can set them.
                                CheckFileRawLevel("", strSourceFile, ref blIsInbox, ref blIsDeleteditems, ref blIsDrafts, ref blIsSent);
                                iPos = strSubFolder.LastIndexOf('\\');
                                if (iPos != -1)
                                {
                                    // The parent part is kept and the standard name chosen by flag
                                    // order is appended. No flag leaves just the parent.
                                    strSubFolder = strSubFolder.Substring(0, iPos);
                                    if (blIsInbox)
                                        strSubFolder = strSubFolder + @"\Inbox.mbox";
                                    else if (blIsDeleteditems)
                                        strSubFolder = strSubFolder + @"\Trash.mbox";
                                    else if (blIsDrafts)
                                        strSubFolder = strSubFolder + @"\Drafts.mbox";
                                    else if (blIsSent)
                                        strSubFolder = strSubFolder + @"\Sent Items.mbox";
                                }
                                else
                                {
                                    if (blIsInbox)
                                        strSubFolder = @"Inbox.mbox";
                                    else if (blIsDeleteditems)
                                        strSubFolder = @"Trash.mbox";
                                    else if (blIsDrafts)
                                        strSubFolder = @"Drafts.mbox";
                                    else if (blIsSent)
                                        strSubFolder = @"Sent Items.mbox";
                                }
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            // Example: "Archive\Sent Items.mbox" becomes "Archive\Sent Items"
                            // after the ".mbox" removal.
                            if (strSubFolder.Length > 4)
                            {
                                String lastFourChars = strSubFolder.Substring(strSubFolder.Length - 4, 4);
                                if (lastFourChars.IndexOf(".pst", 0, StringComparison.OrdinalIgnoreCase) != -1)
                                    strSubFolder = strSubFolder.Replace(".pst", "");
                                strSubFolder = strSubFolder.Replace(".mbox", "");
                            }
                        }
                        catch
                        {
                            strSubFolder = string.Empty;
                        }

                        iPos = this.strSourceDirectory.LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            // Example: "Archive\Sent Items" first appends "Archive". The leaf
                            // "Sent Items" then ends with "sent items", so it is appended too,
                            // giving "...\Mail\Archive\Sent Items".
                            while (true)
                            {
                                iPos = strSubFolder.IndexOf('\\');//Parent Path
                                if (iPos != -1)
                                {
                                    //aaa\Calender.mbox
                                    string childSubFolder = strSubFolder.Substring(0, iPos);

                                    if (Directory.Exists(strDestinationFolder + '\\' + childSubFolder) == false)
                                    {
                                        strDestinationFolder = strDestinationFolder + '\\' + childSubFolder;
                                        Directory.CreateDirectory(strDestinationFolder);
                                    }
                                    else
                                        strDestinationFolder = strDestinationFolder + '\\' + childSubFolder;
                                    strSubFolder = strSubFolder.Remove(0, iPos + 1);
                                }
                                else
                                {
                                    // The Drafts flag is not in the flag list. A Drafts leaf is
                                    // still appended because its name ends with "drafts".
                                    if (!(strSubFolder.ToLower().EndsWith("inbox") == false &&
                                       strSubFolder.ToLower().EndsWith("trash") == false &&
                                       strSubFolder.ToLower().EndsWith("deleteditems") == false &&
                                       strSubFolder.ToLower().EndsWith("deleted items") == false &&
                                       strSubFolder.ToLower().EndsWith("sent") == false &&
                                       strSubFolder.ToLower().EndsWith("sent_") == false &&
                                       strSubFolder.ToLower().EndsWith("sent_items") == false &&
                                       strSubFolder.ToLower().EndsWith("sent items") == false &&
                                       strSubFolder.ToLower().EndsWith("draft") == false &&
                                       strSubFolder.ToLower().EndsWith("drafts") == false &&
                                       blIsInbox == false && blIsDeleteditems == false && blIsSent == false))
                                    {
                                        strChildDestinationFolder = strSubFolder;
                                        if (Directory.Exists(strDestinationFolder + '\\' + strChildDestinationFolder) == false)
                                        {
                                            strDestinationFolder = strDestinationFolder + '\\' + strChildDestinationFolder;
                                            Directory.CreateDirectory(strDestinationFolder);
                                        }
                                        else
                                            strDestinationFolder = strDestinationFolder + '\\' + strChildDestinationFolder;
                                    }
                                    break;
                                }
                            }
                        }

                        // Same call as in DoConversion except for mode value 19.
                        ReadFolderStructure(i, 19, null, null, null, strDestinationFolder, srcMboxFiles[i], "", null, null, null, null);
                    }
                    catch (Exception ex)
                    {
                        // Per-file failures are collected for the notice appended to the summary
                        // below.
                        ReportFailedFile(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                if (this.blStopJob == true)
                    strSrcMsg = "Messages Conversion from Source File to Mbox" + Environment.NewLine;
                else
                    strSrcMsg = "Messages Conversion from Source File to Mbox" + Environment.NewLine;

                strSrcMsg += " Successfully completed." + Environment.NewLine +
                " Created Mbox file can be found at" + " - " + "'" + this.txtOutputFolder.Text.Trim();
                // Appends FailedFilesNotice text after the "Mbox" summary.
                strSrcMsg += FailedFilesNotice();

                // Logging mirrors DoConversion: the prefixed output path, then a suffix chosen by
                // blStopJob, with errors ignored.
                try
                {
                    string strSourceParentFile = @"\ProjectDir\" + this.txtOutputFolder.Text.Trim();
                    WriteToLog(strSourceParentFile);
                    if (this.blStopJob == true)
                    {
                        WriteToLog(".exe");
                    }
                    else
                    {
                        WriteToLog(".pst.ost");
                    }
                }
                catch
                {
                }

                string strOutDir = this.txtOutputFolder.Text;
                OnConversionCompleted();

                MainWindow.TopMostMessageBox.Show(strSrcMsg, this.strTitle);

                // Shown only in trial mode, after the summary has been dismissed or displayed.
                if (this.blnTrialMode == true)
                {
                    if (blFullTrialSaving == true)
                        strSrcMsg = "User can save maximum " + "100" + " Messages in this Trial Version of the Product.";
                    else
                        strSrcMsg = "User can convert maximum " + "10" + " Messages to PST/OST in this Demo Version of the Product";
                    DialogResult dia1 = PSTConverterWizard.MainWindow.TopMostMessageBox.Show(strSrcMsg, this.strTitle);
                }

                string strLaunchPath = this.strInstallationPath + @"\PDFPatch.exe";
                if (File.Exists(strLaunchPath))
                {
                    Process.Start("explorer.exe", strLaunchPath);
                }

                // Opens the captured output folder if it still exists.
                if (Directory.Exists(strOutDir))
                    Process.Start("explorer.exe", strOutDir);

                try
                {
                    string FilePath = this.txtOutputFolder.Text.Trim();
                    // The parent of the output folder is started as a process. Failures are
                    // swallowed because this is the last step.
                    System.Diagnostics.Process.Start(GetParentFolder(FilePath));
                }
                catch
                {
                }
            }
            catch (Exception oe)
            {
                MessageBox.Show(oe.Message);
            }
        }
    }
}
