using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;

namespace PSTConverterWizard
{
    public partial class MainWindow
    {
        public delegate void Add(TreeNode treeNodes, string strSource, int iImage, int yImage);

        List<string> srcMboxFiles = new List<string>();
        List<string> tvFileArray = new List<string>();
        Thread thdProcess;
        int fileCount;
        int nFailedFiles;
        bool boolUSB = false;
        bool blFullTrialSaving = false;
        // No licence exists in this source, so the product runs as its trial; nothing sets this false.
        bool blnTrialMode = true;
        string strInstallationPath = string.Empty;
        TreeNode tvNewTreeView;

        IEWSClient Client;
        ExchangeMailboxInfo objMailboxInfo;
        ExchangeFolderInfo sourceFolderItem;
        string m_strRequestedExportFolder = string.Empty;
        List<string> lstSourceFolders = new List<string>();
        List<string> lstDestinationMailboxes = new List<string>();
        bool blnMapSourceToMailboxes = false;
        string strEWSCurrentUserToResolve = string.Empty;
        string curCmprsMboxFileName = string.Empty;
        string strCurrentParentFolderPath = string.Empty;
        string strCurrentFolderPath = string.Empty;
        string strCurrentSourceUserFolder = string.Empty;
        bool blCurrentFolderIsDate, blCurrentFolderIsContact, blCurrentFolderIsEvent, blCurrentFolderIsEmail;

        SautinSoft.UseOffice objWordHelper;

        /// <summary>A message box owned by a top-most form, so it shows above the window even from the worker thread.</summary>
        public static class TopMostMessageBox
        {
            public static DialogResult Show(string strMessage, string strTitle)
            {
                using (Form topmostForm = new Form())
                {
                    topmostForm.Size = new System.Drawing.Size(1, 1);
                    topmostForm.StartPosition = FormStartPosition.Manual;
                    topmostForm.ShowInTaskbar = false;
                    topmostForm.TopMost = true;
                    topmostForm.Show();
                    return MessageBox.Show(topmostForm, strMessage, strTitle);
                }
            }
        }

        private bool CheckPrerequisites()
        {
            strInstallationPath = Application.StartupPath;
            return Directory.Exists(strInstallationPath);
        }

        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }

        private void btnSourceFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog fbdSourceFolder = new FolderBrowserDialog())
            {
                if (fbdSourceFolder.ShowDialog(this) != DialogResult.OK)
                    return;
                strSourceDirectory = fbdSourceFolder.SelectedPath;
            }
            blProcessTextBoxStringOfProfiles = false;
            new Thread(FillTree) { IsBackground = true }.Start();
        }

        private void btnSourceFiles_Click(object sender, EventArgs e)
        {
            if (opdOpenPSTFile.ShowDialog(this) != DialogResult.OK)
                return;
            blProcessTextBoxStringOfProfiles = true;
            new Thread(FillTree) { IsBackground = true }.Start();
        }

        private void btnAddAccount_Click(object sender, EventArgs e)
        {
            new Thread(AddNodesToSelectedDirectories) { IsBackground = true }.Start();
        }

        /// <summary>Appends a line to log.txt in the program's folder.</summary>
        private void WriteToLog(string strLine)
        {
            File.AppendAllText(strInstallationPath + "\\log.txt", strLine + Environment.NewLine);
        }

        /// <summary>Counts a source file that could not be converted and records why in the log and this run's error log.</summary>
        private void ReportFailedFile(string strError)
        {
            nFailedFiles++;
            WriteToLog(strError);
            if (strSpoolPath.Length > 0)
                File.AppendAllText(strSpoolPath, strError + Environment.NewLine);
        }

        /// <summary>The line a summary ends with when source files of this run could not be converted.</summary>
        private string FailedFilesNotice()
        {
            return nFailedFiles == 0 ? string.Empty : Environment.NewLine + nFailedFiles + " source files could not be converted, see the log.";
        }

        /// <summary>Creates this run's error log and shows the viewer that Done opens it with.</summary>
        private void CreateLogFiles()
        {
            strSpoolPath = strInstallationPath + "\\ErrorLog_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".txt";
            File.AppendAllText(strSpoolPath, string.Empty);
            string strViewer = string.Empty;
            foreach (string strDir in Environment.GetEnvironmentVariable("PATH").Split(Path.PathSeparator))
            {
                if (strDir.Length > 0 && File.Exists(Path.Combine(strDir, "notepad.exe")))
                {
                    strViewer = Path.Combine(strDir, "notepad.exe");
                    break;
                }
            }
            lblCommonErrorLogger.Invoke(new MethodInvoker(() => lblCommonErrorLogger.Text = strViewer));
        }

        /// <summary>Re-enables the window after a conversion; the worker thread is then gone.</summary>
        private void OnConversionCompleted()
        {
            this.Invoke(new MethodInvoker(() =>
            {
                btnConvert.Enabled = true;
                lstConversion.Enabled = true;
            }));
            thdProcess = null;
        }

        private string GetParentFolder(string strPath)
        {
            int iSlash = strPath.LastIndexOfAny(new[] { '\\', '/' });
            return iSlash > 0 ? strPath.Substring(0, iSlash) : strPath;
        }

        private void DeleteFolder(string strPath)
        {
            if (Directory.Exists(strPath))
                Directory.Delete(strPath, true);
        }

        private void FMove(string strSource, string strDestination)
        {
            if (Directory.Exists(strSource))
                Directory.Move(strSource, strDestination);
        }

        /// <summary>Copies the program's log into strFile.</summary>
        private void CopyLogFile(string strFolder, string strFile)
        {
            string strLog = strInstallationPath + "\\log.txt";
            if (File.Exists(strLog))
                File.Copy(strLog, strFile, true);
        }

        /// <summary>Shows the step number of the job.</summary>
        private void ShowJobStep(int iStep)
        {
            lblJobDescription.Invoke(new MethodInvoker(() => lblJobDescription.Text = iStep.ToString()));
        }

        /// <summary>Unfolds folded lines: a line break followed by a space or a tab joins the next line to this one.</summary>
        private void UnfoldLines(ref string strText)
        {
            strText = strText.Replace("\r\n ", "").Replace("\r\n\t", "").Replace("\n ", "").Replace("\n\t", "");
        }

        // The folder-name translation tables are not in this source: no name is translated.
        private string TranslateFolderName(ref string strFolderName)
        {
            return string.Empty;
        }

        private void TranslateDefaultFolderNames(ref string strDeletedItems, ref string strInbox, ref string strOutbox, ref string strDrafts, ref string strSentItems, ref string strCalendar, ref string strContacts)
        {
        }
    }
}
