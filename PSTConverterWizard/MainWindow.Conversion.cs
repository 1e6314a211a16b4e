/*
 * Starts the conversion routine picked in lstConversion, and writes the messages of one source
 * file in the form a mode asks for. InitializeInterface lists the routines by method name, so the
 * list index picks the routine. btnConvert_Click gathers the files of the checked tree nodes into
 * srcMboxFiles and trims that list to a count. For the two Exchange routines it opens an EWS
 * client from the app settings, then runs the routine on a background thread with Convert and the
 * list disabled. ReadFolderStructure counts failures through ReportFailedFile. CreateExcel and
 * CreateWord turn this run's error log at strSpoolPath into a CSV or a Word file.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Storage.Mbox;

namespace PSTConverterWizard
{
    public partial class MainWindow
    {
        /// <summary>
        /// The routines in list order: lstConversion shows their method names at the same indexes,
        /// so the selected index picks the routine to run.
        /// </summary>
        ThreadStart[] conversionRoutines;

        /// <summary>Fills the list of conversion routines and sets the controls' first state.</summary>
        private void InitializeInterface()
        {
            // The order here is the order of the list; btnConvert_Click also recognizes two of
            // these routines by method name, so renaming ConvertLotusToOffice365 or
            // CreateMboxStructure stops it from getting an Exchange client.
            conversionRoutines = new ThreadStart[] {
                ConvertFiles, ConvertPec2SM, DoConversion, DoConversion1, MigrateSourceFilesByType, MigrateSourceFiles,
                StartConversion, StartConversionWithWord, ArchiveFolderData, ArchiveJournalingFolderData,
                ConvertLotusToOffice365, CreateMboxStructure };
            foreach (ThreadStart routine in conversionRoutines)
                lstConversion.Items.Add(routine.Method.Name);
            // The first routine stays chosen until the user picks another.
            lstConversion.SelectedIndex = 0;
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            // fileCount keeps the number of files found before any trimming.
            srcMboxFiles = CheckNodeStructure(treeView1.Nodes);
            fileCount = srcMboxFiles.Count;
            // Passing the full count keeps every file, since the overload removes entries only
            // when given a smaller count.
            btnConvert_Click(fileCount);
        }

        /// <summary>Runs the chosen routine on the first iFileCount source files, on a background thread.</summary>
        private void btnConvert_Click(int iFileCount)
        {
            // A negative count is treated as 0 and empties the list; e.g. with 5 files and
            // iFileCount 3, RemoveRange(3, 2) drops the fourth and fifth file.
            int nKeep = Math.Max(iFileCount, 0);
            if (nKeep < srcMboxFiles.Count)
                srcMboxFiles.RemoveRange(nKeep, srcMboxFiles.Count - nKeep);
            ThreadStart routine = conversionRoutines[lstConversion.SelectedIndex];
            // Only these two routines get an Exchange connection; if it fails, the message is
            // shown and the method returns before any worker starts, with the buttons still
            // enabled.
            if (routine.Method.Name == "ConvertLotusToOffice365" || routine.Method.Name == "CreateMboxStructure")
            {
                try
                {
                    string strUser = ConfigurationManager.AppSettings["ExchangeUser"];
                    Client = EWSClient.GetEWSClient(ConfigurationManager.AppSettings["ExchangeUrl"], strUser, ConfigurationManager.AppSettings["ExchangePassword"]);
                    objMailboxInfo = Client.GetMailboxInfo(strUser);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
            }
            // Reset for each run so that FailedFilesNotice counts only this run's files;
            // OnConversionCompleted re-enables the two controls.
            nFailedFiles = 0;
            btnConvert.Enabled = false;
            lstConversion.Enabled = false;
            thdProcess = new Thread(routine) { IsBackground = true };
            thdProcess.Start();
        }

        /// <summary>
        /// Writes the messages of one source file (an mbox when it starts with "From ", else one MIME
        /// message) by mode: 11 and 23 into the Exchange folder objTargetFolder, 19 into one .mbox file,
        /// 7, 8 and 20 as Word documents, every other mode as .eml files. The trial writes at most 10
        /// messages of a file (100 with blFullTrialSaving). A file that cannot be read is logged and skipped.
        /// </summary>
        private void ReadFolderStructure(int nIndex, int nMode, object objSourceStore, object objSourceFolder, object objTargetStore,
            string strDestination, string strSourceFile, string strFolderPath, object objReserved1, object objReserved2, object objReserved3,
            ExchangeFolderInfo objTargetFolder)
        {
            int nLimit = blnTrialMode ? (blFullTrialSaving ? 100 : 10) : int.MaxValue;
            // Takes the name after the last slash or backslash and drops its extension:
            // C:\mail\inbox.mbx gives inbox, while .profile keeps its whole name because a dot at
            // index 0 is not taken as an extension.
            string strName = strSourceFile.Substring(strSourceFile.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            if (strName.LastIndexOf('.') > 0)
                strName = strName.Substring(0, strName.LastIndexOf('.'));
            int nWritten = 0;
            try
            {
                // Checked before the file is opened, so an Exchange mode without a folder is
                // reported as a failed file with 0 messages written.
                if ((nMode == 11 || nMode == 23) && (objTargetFolder == null || objTargetFolder.Uri == null))
                    throw new DirectoryNotFoundException("No target folder in the mailbox for " + strDestination);

                // Only 5 bytes are read, to compare with the mbox separator; a shorter file leaves
                // the rest zero and so is loaded as a MIME message.
                byte[] bytesStart = new byte[5];
                using (FileStream fs = File.OpenRead(strSourceFile))
                    fs.Read(bytesStart, 0, 5);

                MboxrdStorageReader objReader = null;
                MboxrdStorageWriter objWriter = null;
                try
                {
                    MailMessage objMessage;
                    if (Encoding.ASCII.GetString(bytesStart) == "From ")
                    {
                        objReader = new MboxrdStorageReader(strSourceFile);
                        objMessage = objReader.ReadNextMessage();
                    }
                    else
                        objMessage = MailMessage.Load(strSourceFile);

                    // A single MIME message passes through this loop once, because without a
                    // reader the next message is null.
                    while (objMessage != null && nWritten < nLimit)
                    {
                        nWritten++;
                        // Numbered from 1, e.g. inbox 1, then inbox 2; the mode adds .eml or .doc.
                        string strTarget = strDestination + "\\" + strName + " " + nWritten;
                        if (nMode == 11 || nMode == 23)
                            Client.AppendMessage(objTargetFolder.Uri, objMessage);
                        else if (nMode == 19)
                        {
                            // The writer opens on the first message, so one .mbox holds every
                            // message of the source, and a source without messages creates none.
                            if (objWriter == null)
                                objWriter = new MboxrdStorageWriter(strDestination + "\\" + strName + ".mbox");
                            objWriter.WriteMessage(objMessage);
                        }
                        else if (nMode == 7 || nMode == 8 || nMode == 20)
                        {
                            // Plain text is HTML-encoded and wrapped in pre, so that its line
                            // breaks survive the conversion.
                            ConvertHtmlToWord(objMessage.HtmlBody ?? "<pre>" + WebUtility.HtmlEncode(objMessage.Body ?? string.Empty) + "</pre>", strTarget + ".doc");
                        }
                        else
                            objMessage.Save(strTarget + ".eml");

                        objMessage = objReader == null ? null : objReader.ReadNextMessage();
                    }
                }
                finally
                {
                    // Disposing here closes the source and the .mbox even when a write throws,
                    // before the outer catch reports the file.
                    if (objReader != null)
                        objReader.Dispose();
                    if (objWriter != null)
                        objWriter.Dispose();
                }
                WriteToLog(strSourceFile + ": " + nWritten + " messages written to " + strDestination);
            }
            catch (Exception ex)
            {
                // Messages written before the failure stay where they are; nWritten says how many.
                ReportFailedFile(strSourceFile + ": skipped after " + nWritten + " messages, " + ex.Message);
            }
        }

        /// <summary>Writes the lines of this run's error log as a CSV sheet beside it.</summary>
        private bool CreateExcel()
        {
            try
            {
                StringBuilder sbSheet = new StringBuilder();
                // Each log line becomes one quoted cell with its quotes doubled, e.g. say "hi"
                // becomes "say ""hi""".
                foreach (string strLine in File.ReadAllLines(strSpoolPath))
                    sbSheet.AppendLine("\"" + strLine.Replace("\"", "\"\"") + "\"");
                File.WriteAllText(Path.ChangeExtension(strSpoolPath, ".csv"), sbSheet.ToString());
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Writes the lines of this run's error log as a Word document beside it.</summary>
        private bool CreateWord()
        {
            try
            {
                // Created once and kept, so that ConvertHtmlToWord, which needs objWordHelper
                // already set, can reuse it later.
                if (objWordHelper == null)
                    objWordHelper = new SautinSoft.UseOffice();
                StringBuilder sbHtml = new StringBuilder("<html><body>");
                foreach (string strLine in File.ReadAllLines(strSpoolPath))
                    sbHtml.Append("<p>" + WebUtility.HtmlEncode(strLine) + "</p>");
                sbHtml.Append("</body></html>");
                // ConvertFile returns 0 on success, so any other code becomes false.
                return ConvertHtmlToWord(sbHtml.ToString(), Path.ChangeExtension(strSpoolPath, ".doc")) == 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Converts the HTML into a Word document through objWordHelper; 0 on success.</summary>
        private int ConvertHtmlToWord(string strHtml, string strDocPath)
        {
            // The helper converts from a file, so the HTML goes to a temporary file first.
            string strHtmlFile = Path.GetTempFileName();
            File.WriteAllText(strHtmlFile, strHtml);
            int iResult = objWordHelper.ConvertFile(strHtmlFile, strDocPath, SautinSoft.UseOffice.eDirection.HTML_to_DOC);
            File.Delete(strHtmlFile);
            return iResult;
        }
    }
}
