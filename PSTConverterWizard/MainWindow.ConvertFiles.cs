/*
 * Converts each file listed in srcMboxFiles by building an output folder chain that mirrors the
 * file's place below strSourceDirectory, then handing the file and that folder to
 * ReadFolderStructure. ConvertFiles and ConvertPec2SM run the same steps. They differ in the mode
 * number they pass and in where a ReadFolderStructure failure is caught. Both read shared form
 * state: the file list, the source directory, the output text box and the blStopJob flag, which is
 * checked before each file. Per-file failures go to ReportFailedFile and are later added to the
 * completion message through FailedFilesNotice. After the loop each method writes log lines, calls
 * OnConversionCompleted, shows the result message and opens explorer windows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using System.Security.Principal;

using System.IO;


using Microsoft.Identity.Client;



using Aspose.Email;

namespace PSTConverterWizard
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Each file in srcMboxFiles gets its own output folder that mirrors its place under
        /// strSourceDirectory. That folder is built below the output path held in
        /// txtOutputFolder.Text, and each file goes to ReadFolderStructure with
        /// mode 16. A failure on one file is logged and counted so the rest still run. Once the loop ends,
        /// the summary, log, message boxes and explorer windows follow.
        /// </summary>
        private void ConvertFiles()
        {
            // Anything thrown outside the per-file try, including in the summary, logging and
            // explorer steps, ends the method with a plain message box that shows the exception
            // text.
            try
            {
                string strRelativePath = string.Empty;
                // This length is used below to cut the source prefix and one separator off each
                // file path, so each listed file must start with strSourceDirectory followed by
                // exactly one separator.
                int lenSource = strSourceDirectory.Length;

                for (int index = 0; index < srcMboxFiles.Count; index++)
                {
                    try
                    {
                        // The stop flag is read only here, at the start of each file, so a stop
                        // request takes effect between files and a file already inside
                        // ReadFolderStructure runs to its end.
                        if (blStopJob)
                        {
                            break;
                        }

                        string strMboxFinalDest = string.Empty;

                        int iPos = this.srcMboxFiles[index].LastIndexOf('\\');

                        if (iPos != -1)
                        {
                            strMboxFinalDest = this.srcMboxFiles[index].Substring(iPos + 1);
                            iPos = strMboxFinalDest.LastIndexOf('.');
                            if (iPos != -1)
                                strMboxFinalDest = strMboxFinalDest.Substring(0, iPos);
                        }

                        string strImmediateDest = string.Empty;
                        string strWholeSourceDest = string.Empty;

                        // The base destination is the last segment of strSourceDirectory joined to
                        // the output folder text: source "D:\Mail\Inbox" with output "E:\Out"
                        // gives "E:\Out\Inbox". A source path with no backslash takes the else
                        // branch and uses the output folder itself.
                        iPos = strSourceDirectory.LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            strWholeSourceDest = strSourceDirectory.Substring(iPos + 1);
                            strImmediateDest = strWholeSourceDest;

                            // Any exception from the join or from CreateDirectory is swallowed,
                            // and the loop goes on with whatever value strImmediateDest holds at
                            // that point.
                            try
                            {
                                strImmediateDest = txtOutputFolder.Text + "\\" + strImmediateDest;

                                // When the joined path ends with the five characters made of two
                                // backslashes and "aur", Replace removes each occurrence of that
                                // sequence in the path, not only the trailing one.
                                if (strImmediateDest.Length > 5)
                                {
                                    string strLast = strImmediateDest.Substring(strImmediateDest.Length - 5, 5);
                                    if (strLast == "\\\\aur")
                                        strImmediateDest = strImmediateDest.Replace("\\\\aur", "");

                                }

                                if (!Directory.Exists(strImmediateDest))
                                {
                                    Directory.CreateDirectory(strImmediateDest);
                                }

                            }
                            catch { }
                        }
                        else
                        {
                            strImmediateDest = txtOutputFolder.Text;
                        }

                        string strFileStructure = string.Empty;

                        bool blDBX = false;
                        bool blNSF = false;
                        bool blPRC = false;
                        bool blOST = false;

                        try
                        {
                            // Strips the source prefix and its separator, so
                            // "D:\Mail\Inbox\A\b.pst" becomes "A\b.pst". If the file path is
                            // shorter than that prefix, Substring throws, the catch below swallows
                            // it, and strFileStructure stays empty.
                            strFileStructure = this.srcMboxFiles[index].Substring(lenSource + 1);

                            string strValidationMbox = this.srcMboxFiles[index];

                            // The path is lowercased before each test, so the extension match
                            // ignores case. ".ost" and ".nsf" set their flag from the extension
                            // alone and keep their file name; only ".dbx" goes through
                            // CheckFileRawLevel.
                            if (strValidationMbox.ToLower().EndsWith(".ost"))
                                blOST = true;
                            else if (strValidationMbox.ToLower().EndsWith(".nsf"))
                                blNSF = true;
                            else if (strValidationMbox.ToLower().EndsWith(".dbx", StringComparison.CurrentCulture))
                            {
                                // The four flags go in by reference, so the branch below tests
                                // whatever flags CheckFileRawLevel leaves set.
                                CheckFileRawLevel("", strValidationMbox, ref blOST, ref blNSF, ref blPRC, ref blDBX);



                                // The .dbx file name is replaced by one oP value chosen by the
                                // first flag set, in the order OST, NSF, PRC, DBX. For example,
                                // "A\b.dbx" with only blDBX set becomes "A\" plus oP.msgSDLP. With
                                // no flag set, "A\b.dbx" shrinks to "A", while a bare "b.dbx"
                                // stays as it is.
                                iPos = strFileStructure.LastIndexOf('\\');
                                if (iPos != -1)
                                {
                                    strFileStructure = strFileStructure.Substring(0, iPos);


                                    if (blOST)
                                        strFileStructure = strFileStructure + "\\" + oP.msgSTOP;
                                    else if (blNSF)
                                        strFileStructure = strFileStructure + "\\" + oP.msgSNLP;
                                    else if (blPRC)
                                        strFileStructure = strFileStructure + "\\" + oP.msgSPLP;
                                    else if (blDBX)
                                        strFileStructure = strFileStructure + "\\" + oP.msgSDLP;

                                }
                                else
                                {
                                    if (blOST)
                                        strFileStructure = oP.msgSTOP;
                                    else if (blNSF)
                                        strFileStructure = oP.msgSNLP;
                                    else if (blPRC)
                                        strFileStructure = oP.msgSPLP;
                                    else if (blDBX)
                                        strFileStructure = oP.msgSDLP;
                                }
                            }
                        }
                        catch { }

                        try
                        {
                            // Both clean-ups run only on strings longer than four characters. The
                            // .pst test looks at the last four characters, ignoring case. Replace
                            // itself matches case exactly and removes every occurrence of
                            // oP.msgPST anywhere in the string.
                            if (strFileStructure.Length > 4)
                            {
                                string strLast = strFileStructure.Substring(strFileStructure.Length - 4, 4);
                                if (strLast.IndexOf(".pst", 0, StringComparison.OrdinalIgnoreCase) != -1)
                                    strFileStructure = strFileStructure.Replace(oP.msgPST, "");

                                // The prefix is removed wherever it occurs, so the folder built
                                // for such a file carries the name without it.
                                strFileStructure = strFileStructure.Replace("Office 365 Backup - ", "");
                            }
                        }
                        catch
                        {
                            // A failure here drops the whole relative path, so no segment folders
                            // are built unless a format flag is set.
                            strFileStructure = string.Empty;
                        }

                        // This peels the relative path one backslash at a time. Each leading
                        // segment becomes a subfolder under strImmediateDest, which grows as it
                        // goes. "A\B\c.eml" creates "A", then "A\B", and then "A\B\c.eml" as a
                        // folder.
                        iPos = strSourceDirectory.LastIndexOf('\\');
                        // Peeling runs only when strSourceDirectory contains a backslash, which
                        // matches the branch that built the base destination; otherwise the file
                        // goes straight into the output folder.
                        if (iPos != -1)
                        {
                            do
                            {
                                iPos = strFileStructure.IndexOf('\\');
                                if (iPos != -1)
                                {
                                    string strSegment = strFileStructure.Substring(0, iPos);

                                    // Both branches append the segment to strImmediateDest; the
                                    // Exists test only decides whether CreateDirectory runs.
                                    if (!Directory.Exists(strImmediateDest + '\\' + strSegment))
                                    {
                                        strImmediateDest = strImmediateDest + '\\' + strSegment;

                                        Directory.CreateDirectory(strImmediateDest); //createFolder
                                    }
                                    else
                                        strImmediateDest = strImmediateDest + '\\' + strSegment;

                                    // Removes the segment and its backslash, so the next pass sees
                                    // the remainder. The loop ends on the pass that finds no
                                    // backslash.
                                    strFileStructure = strFileStructure.Remove(0, iPos + 1);
                                }
                                else
                                {
                                    // The last segment becomes a folder only if it ends with one
                                    // of these extensions or the OST, NSF or DBX flag is set;
                                    // blPRC is not tested. For example, "A\notes.txt" leaves
                                    // strImmediateDest at "...\A" and no folder is made for the
                                    // file itself.
                                    if (strFileStructure.ToLower().EndsWith(".pst")
                                        || strFileStructure.ToLower().EndsWith(".eml")
                                        || strFileStructure.ToLower().EndsWith(".emlx")
                                        || strFileStructure.ToLower().EndsWith(".msg")
                                        || strFileStructure.ToLower().EndsWith(".ost", StringComparison.CurrentCulture)
                                        || strFileStructure.ToLower().EndsWith(".mbx", StringComparison.CurrentCulture)
                                        || strFileStructure.ToLower().EndsWith(".mbox")
                                        || strFileStructure.ToLower().EndsWith(".nsf")
                                        || strFileStructure.ToLower().EndsWith(".dbx")
                                        || strFileStructure.ToLower().EndsWith(".practit")
                                        || strFileStructure.ToLower().EndsWith(".oft")
                                        || blOST || blNSF || blDBX)
                                    {
                                        string strSegment = strFileStructure;

                                        if (!Directory.Exists(strImmediateDest + '\\' + strSegment))
                                        {
                                            strImmediateDest = strImmediateDest + '\\' + strSegment;

                                            Directory.CreateDirectory(strImmediateDest); //createFolder
                                        }
                                        else
                                            strImmediateDest = strImmediateDest + '\\' + strSegment;
                                    }
                                }
                            }
                            while (iPos != -1);
                        }

                        // The finished folder chain and the original file path are the only
                        // per-file values passed; the remaining arguments are constants.
                        ReadFolderStructure(index, 16, null, null, null, strImmediateDest, this.srcMboxFiles[index], "", null, null, null, null);
                    }
                    catch (Exception ex)
                    {
                        // A throw from any step for this file, including ReadFolderStructure, is
                        // recorded with the file path and message, and the loop moves on to the
                        // next file.
                        ReportFailedFile(srcMboxFiles[index] + ": " + ex.Message);
                    }
                }

                string msgDone = string.Empty;
                // A stopped run gets oP.msgDone alone, while a run that reached the end also gets
                // oP.ssADV. The trimmed output path and the failed-file notice are appended in
                // both cases.
                if (blStopJob)
                    msgDone = oP.msgDone;
                else
                    msgDone = oP.msgDone + oP.ssADV;

                msgDone += oP.msgSBUP + txtOutputFolder.Text.Trim();
                msgDone += FailedFilesNotice();

                try
                {
                    string resultText = oP.strResulFile + txtOutputFolder.Text.Trim();
                    // Logging follows the same split: ssLOGCREA when stopped, ssLOGERR otherwise.
                    // A logging failure is swallowed so the message and explorer steps still run.
                    WriteToLog(resultText);

                    if (blStopJob)
                        WriteToLog(oP.ssLOGCREA);
                    else
                        WriteToLog(oP.ssLOGERR);


                }
                catch
                {

                }

                // The untrimmed output text is read before OnConversionCompleted runs, and this
                // copy is the one the explorer check below uses.
                string strOutDir = txtOutputFolder.Text;
                OnConversionCompleted();

                DialogResult result = TopMostMessageBox.Show(msgDone, strTitle);

                if (blnTrialMode)
                {
                    if (blFullTrialSaving)
                        msgDone = "";
                    else
                        msgDone = "";

                    result = TopMostMessageBox.Show(msgDone, strTitle);
                }

                // The installer path is joined with a forward slash; if that file exists, explorer
                // is started with it as the argument.
                string strInstallerPath = strInstallationPath + @"/SSInstall.exe";

                if (File.Exists(strInstallerPath))
                {
                    Process.Start("explorer.exe", strInstallerPath);
                }
                // Explorer opens the output folder only if the untrimmed path exists as a
                // directory.
                if (Directory.Exists(strOutDir))
                {
                    Process.Start("explorer.exe", strOutDir);
                }

                try
                {
                    // The parent folder is started directly through the shell, and any failure is
                    // swallowed so it cannot reach the outer catch.
                    Process.Start(GetParentFolder(txtOutputFolder.Text.Trim()));

                }
                catch
                {

                }

            }
            catch (Exception e)
            {
                // This error is shown to the user only; it is not written to the log or passed to
                // ReportFailedFile.
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Same steps as ConvertFiles, except ReadFolderStructure is called with mode 17 inside its own
        /// try. The same path rules and examples apply.
        /// </summary>
        private void ConvertPec2SM()
        {
            // The same outer guard as in ConvertFiles: an error in the summary or explorer steps
            // ends the method with the exception text in a message box.
            try
            {
                string strRelativePath = string.Empty;
                // Worked trace: source "D:\Mail", output "E:\Out", file "D:\Mail\X\y.mbox". The
                // base is "E:\Out\Mail", the relative path is "X\y.mbox", and the folders
                // "E:\Out\Mail\X" and "E:\Out\Mail\X\y.mbox" are created in turn.
                int lenSource = strSourceDirectory.Length;

                for (int index = 0; index < srcMboxFiles.Count; index++)
                {
                    try
                    {
                        // As in ConvertFiles, a stop request is honoured only between files.
                        if (blStopJob)
                        {
                            break;
                        }

                        string strMboxFinalDest = string.Empty;

                        int iPos = this.srcMboxFiles[index].LastIndexOf('\\');

                        if (iPos != -1)
                        {
                            strMboxFinalDest = this.srcMboxFiles[index].Substring(iPos + 1);
                            iPos = strMboxFinalDest.LastIndexOf('.');
                            if (iPos != -1)
                                strMboxFinalDest = strMboxFinalDest.Substring(0, iPos);
                        }

                        string strImmediateDest = string.Empty;
                        string strWholeSourceDest = string.Empty;

                        // A source with no backslash, such as "Mail", makes the output folder
                        // itself the destination, and the peeling loop below is skipped too.
                        iPos = strSourceDirectory.LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            strWholeSourceDest = strSourceDirectory.Substring(iPos + 1);
                            strImmediateDest = strWholeSourceDest;

                            try
                            {
                                strImmediateDest = txtOutputFolder.Text + "\\" + strImmediateDest;

                                if (strImmediateDest.Length > 5)
                                {
                                    string strLast = strImmediateDest.Substring(strImmediateDest.Length - 5, 5);
                                    if (strLast == "\\\\aur")
                                        strImmediateDest = strImmediateDest.Replace("\\\\aur", "");

                                }

                                if (!Directory.Exists(strImmediateDest))
                                {
                                    Directory.CreateDirectory(strImmediateDest);
                                }

                            }
                            catch { }
                        }
                        else
                        {
                            strImmediateDest = txtOutputFolder.Text;
                        }

                        string strFileStructure = string.Empty;

                        bool blDBX = false;
                        bool blNSF = false;
                        bool blPRC = false;
                        bool blOST = false;

                        try
                        {
                            // The prefix cut depends on each listed file starting with
                            // strSourceDirectory plus one separator; a shorter path leaves
                            // strFileStructure empty.
                            strFileStructure = this.srcMboxFiles[index].Substring(lenSource + 1);

                            string strValidationMbox = this.srcMboxFiles[index];

                            if (strValidationMbox.ToLower().EndsWith(".ost"))
                                blOST = true;
                            else if (strValidationMbox.ToLower().EndsWith(".nsf"))
                                blNSF = true;
                            else if (strValidationMbox.ToLower().EndsWith(".dbx", StringComparison.CurrentCulture))
                            {
                                // The flags set here decide both the oP value that replaces the
                                // .dbx name and whether the last segment is kept as a folder.
                                CheckFileRawLevel("", strValidationMbox, ref blOST, ref blNSF, ref blPRC, ref blDBX);

                                iPos = strFileStructure.LastIndexOf('\\');
                                if (iPos != -1)
                                {
                                    strFileStructure = strFileStructure.Substring(0, iPos);


                                    if (blOST)
                                        strFileStructure = strFileStructure + "\\" + oP.msgSTOP;
                                    else if (blNSF)
                                        strFileStructure = strFileStructure + "\\" + oP.msgSNLP;
                                    else if (blPRC)
                                        strFileStructure = strFileStructure + "\\" + oP.msgSPLP;
                                    else if (blDBX)
                                        strFileStructure = strFileStructure + "\\" + oP.msgSDLP;

                                }
                                else
                                {
                                    if (blOST)
                                        strFileStructure = oP.msgSTOP;
                                    else if (blNSF)
                                        strFileStructure = oP.msgSNLP;
                                    else if (blPRC)
                                        strFileStructure = oP.msgSPLP;
                                    else if (blDBX)
                                        strFileStructure = oP.msgSDLP;
                                }
                            }
                        }
                        catch { }

                        try
                        {
                            // Strings of four characters or fewer skip both clean-ups and keep
                            // their text unchanged.
                            if (strFileStructure.Length > 4)
                            {
                                string strLast = strFileStructure.Substring(strFileStructure.Length - 4, 4);
                                if (strLast.IndexOf(".pst", 0, StringComparison.OrdinalIgnoreCase) != -1)
                                    strFileStructure = strFileStructure.Replace(oP.msgPST, "");

                                strFileStructure = strFileStructure.Replace("Office 365 Backup - ", "");
                            }
                        }
                        catch
                        {
                            strFileStructure = string.Empty;
                        }

                        // The same backslash test as for the base destination gates the peeling
                        // loop.
                        iPos = strSourceDirectory.LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            do
                            {
                                iPos = strFileStructure.IndexOf('\\');
                                if (iPos != -1)
                                {
                                    string strSegment = strFileStructure.Substring(0, iPos);

                                    if (!Directory.Exists(strImmediateDest + '\\' + strSegment))
                                    {
                                        strImmediateDest = strImmediateDest + '\\' + strSegment;

                                        Directory.CreateDirectory(strImmediateDest); //createFolder
                                    }
                                    else
                                        strImmediateDest = strImmediateDest + '\\' + strSegment;

                                    strFileStructure = strFileStructure.Remove(0, iPos + 1);
                                }
                                else
                                {
                                    // A last segment with an unlisted extension and no OST, NSF or
                                    // DBX flag leaves strImmediateDest at its parent folder.
                                    if (strFileStructure.ToLower().EndsWith(".pst")
                                        || strFileStructure.ToLower().EndsWith(".eml")
                                        || strFileStructure.ToLower().EndsWith(".emlx")
                                        || strFileStructure.ToLower().EndsWith(".msg")
                                        || strFileStructure.ToLower().EndsWith(".ost", StringComparison.CurrentCulture)
                                        || strFileStructure.ToLower().EndsWith(".mbx", StringComparison.CurrentCulture)
                                        || strFileStructure.ToLower().EndsWith(".mbox")
                                        || strFileStructure.ToLower().EndsWith(".nsf")
                                        || strFileStructure.ToLower().EndsWith(".dbx")
                                        || strFileStructure.ToLower().EndsWith(".practit")
                                        || strFileStructure.ToLower().EndsWith(".oft")
                                        || blOST || blNSF || blDBX)
                                    {
                                        string strSegment = strFileStructure;

                                        if (!Directory.Exists(strImmediateDest + '\\' + strSegment))
                                        {
                                            strImmediateDest = strImmediateDest + '\\' + strSegment;

                                            Directory.CreateDirectory(strImmediateDest); //createFolder
                                        }
                                        else
                                            strImmediateDest = strImmediateDest + '\\' + strSegment;
                                    }
                                }
                            }
                            while (iPos != -1);
                        }

                        try
                        {
                            // This inner try catches ReadFolderStructure failures, so the outer
                            // catch only sees failures from path building. In both cases each
                            // failing file is reported once.
                            ReadFolderStructure(index, 17, null, null, null, strImmediateDest, this.srcMboxFiles[index], "", null, null, null, null);

                        }
                        catch (Exception ex)
                        {
                            ReportFailedFile(srcMboxFiles[index] + ": " + ex.Message);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reached for errors in path building and folder creation, which lie
                        // outside the inner try.
                        ReportFailedFile(srcMboxFiles[index] + ": " + ex.Message);
                    }
                }

                string msgDone = string.Empty;
                // The completion message is built the same way as in ConvertFiles, including the
                // failed-file notice.
                if (blStopJob)
                    msgDone = oP.msgDone;
                else
                    msgDone = oP.msgDone + oP.ssADV;

                msgDone += oP.msgSBUP + txtOutputFolder.Text.Trim();
                msgDone += FailedFilesNotice();

                // A logging failure is swallowed so the remaining steps still run.
                try
                {
                    string resultText = oP.strResulFile + txtOutputFolder.Text.Trim();
                    WriteToLog(resultText);

                    if (blStopJob)
                        WriteToLog(oP.ssLOGCREA);
                    else
                        WriteToLog(oP.ssLOGERR);


                }
                catch
                {

                }
                // The untrimmed text is captured before OnConversionCompleted runs and is later
                // used for the explorer check.
                string strOutDir = txtOutputFolder.Text;
                OnConversionCompleted();

                DialogResult result = TopMostMessageBox.Show(msgDone, strTitle);

                if (blnTrialMode)
                {
                    if (blFullTrialSaving)
                        msgDone = "";
                    else
                        msgDone = "";

                    result = TopMostMessageBox.Show(msgDone, strTitle);
                }

                // The forward-slash join and the existence check match ConvertFiles.
                string strInstallerPath = strInstallationPath + @"/SSInstall.exe";

                if (File.Exists(strInstallerPath))
                {
                    Process.Start("explorer.exe", strInstallerPath);
                }
                if (Directory.Exists(strOutDir))
                {
                    Process.Start("explorer.exe", strOutDir);
                }

                try
                {
                    // Failures from starting the parent folder are swallowed here as well.
                    Process.Start(GetParentFolder(txtOutputFolder.Text.Trim()));

                }
                catch
                {

                }

            }
            catch (Exception e)
            {
                // This shows only the exception message; the error is not logged.
                MessageBox.Show(e.Message);
            }
        }
    }
}
