/*
 * Shows Notes template files (.ntf) and their folders as nodes in treeView1, either by walking a
 * source directory or by listing files picked in a dialog, and holds the wizard's button handlers.
 * FillTree adds a machine root and a source-directory child, then either recurses through
 * IterateThroughTreeForNSFS or adds one node per picked file, and finally calls CreateLogFiles.
 * Every node is added by marshalling AddTreeNode through treeView1.Invoke, and the new node comes
 * back through tnLastAdded. blStopJob can end the directory walk between subfolders. AddNode
 * builds nodes from Aspose.Email PST folder info and records each one in lstFolderInfo.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;

#pragma warning disable CS0168

namespace PSTConverterWizard
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Root directory that is scanned; in picked-files mode FillTree overwrites it with the
        /// folder of the first picked file.
        /// </summary>
        public string strSourceDirectory;
        /// <summary>
        /// Handoff between AddTreeNode and its callers; it holds only the node from the latest
        /// call.
        /// </summary>
        TreeNode tnLastAdded;

        private Button cmdSelectPST;
        private TextBox txtPSTFileName;
        private TreeView treeView1;
        private CheckBox chkNDB;
        /// <summary>
        /// Its FileNames list drives FillTree when blProcessTextBoxStringOfProfiles is true, and
        /// FillTree later sets its FileName to the first pick.
        /// </summary>
        private OpenFileDialog opdOpenPSTFile;
        private Label lblJobDescription;
        
        /// <summary>
        /// When true, AddTreeNode gives children of level-1 nodes image 22 instead of the image
        /// passed in.
        /// </summary>
        bool blVerbose = false;
        /// <summary>
        /// Set by FillTree to the first picked file name.
        /// </summary>
        string strFindFile = "";
        /// <summary>
        /// Appended to by AddNode, one record per node it adds.
        /// </summary>
        List<FolderInfoClass> lstFolderInfo = new List<FolderInfoClass>();
        /// <summary>
        /// Chooses FillTree's mode: false walks strSourceDirectory, true lists the files picked in
        /// opdOpenPSTFile.
        /// </summary>
        bool blProcessTextBoxStringOfProfiles = false;
        /// <summary>
        /// Reset to empty whenever a new destination is chosen in cmdSelectPST_Click.
        /// </summary>
        string strFolderWasProcessed = "";
        /// <summary>
        /// Checked before each subfolder in IterateThroughTreeForNSFS; setting it stops the walk at
        /// the next subfolder, not in the middle of one.
        /// </summary>
        bool blStopJob = false;
        /// <summary>
        /// Passed, quoted, as the single argument to the error-log program in cmdDone_Click.
        /// </summary>
        string strSpoolPath = "";

        /// <summary>
        /// Fills the destination box only while chkNDB is visible; when it is hidden, a click
        /// changes nothing.
        /// </summary>
        private void cmdSelectPST_Click(System.Object sender, System.EventArgs e)
        {
            if (chkNDB.Visible == true)
            {
                if (chkNDB.Checked == true)
                {
                    // Checked: the destination is the parent of the source directory, e.g.
                    // C:\Data\Mail gives C:\Data; with no backslash the whole source path is used.
                    int intSlash = strSourceDirectory.LastIndexOf('\\');
                    if (intSlash != -1)
                    {
                        txtPSTFileName.Text = strSourceDirectory.Substring(0, intSlash);
                    }
                    else
                        txtPSTFileName.Text = strSourceDirectory;
                    strFolderWasProcessed = "";
                    // The button is disabled in this mode because the destination is derived, not
                    // chosen.
                    cmdSelectPST.Enabled = false;
                }
                else
                {
                    DateTime dtNow = System.DateTime.Now;
                    // The timestamp uses dashes and an underscore instead of colons and spaces, so
                    // it is valid in a folder name and each click gives a new name down to the
                    // second.
                    string strDate = dtNow.ToString("yyyy-MM-dd_HH-mm-ss");
                    string strDestPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    strDestPath = strDestPath + @"\LotusNotes_PST_" + strDate;
                    txtPSTFileName.Text = strDestPath;
                    strFolderWasProcessed = "";
                    // Unchecked: the destination is a new timestamped folder name on the current
                    // user's desktop, and the button stays enabled.
                    cmdSelectPST.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Does nothing unless the path shown in lblCommonErrorLogger names an existing file.
        /// </summary>
        private void cmdDone_Click(System.Object sender, System.EventArgs e)
        {
            if (File.Exists(lblCommonErrorLogger.Text) == true)
            {
                // The spool path is wrapped in quotes so that a path containing spaces reaches the
                // program as one argument.
                Process processCommonErrorLog = Process.Start(lblCommonErrorLogger.Text, "\"" + strSpoolPath + "\"");
                processCommonErrorLog.WaitForExit();

                // The reports are built only after the error-log program has exited, because
                // WaitForExit blocks until then.
                CreateExcel();
                CreateWord();
            }
        }

        private void cmdDisplayErrorLog_Click(System.Object sender, System.EventArgs e)
        {
            // Hands a web address to the shell, which opens it with the default handler.
            Process.Start(new ProcessStartInfo("https://docs.vendor.example/projects/database-export/database-export-final-documentation-2019/"));
        }

        /// <summary>
        /// The first call on an empty tree ignores treeNodes and adds a root; FillTree depends on
        /// this when it passes null for the machine node.
        /// </summary>
        public void AddTreeNode(System.Windows.Forms.TreeNode treeNodes, string strSource, int iImage, int yImage)
        {
            // AddTreeNode is called through treeView1.Invoke, so it runs on the tree's UI thread.
            // Invoke waits for it to finish, which means callers can read tnLastAdded right after
            // the call and get the node that was just added.
            lblJobDescription.Text = strSource + " AdminFolders=";

            // The empty-tree branch also selects and focuses the new root, so the first node is
            // highlighted as soon as it appears.
            if (treeView1.Nodes.Count == 0)
            {
                tnLastAdded = treeView1.Nodes.Add(strSource, strSource, iImage, yImage);
                treeView1.SelectedNode = treeView1.Nodes[0];
                treeView1.Focus();
            }
            else      
            {
                if (blVerbose == true)
                {
                    if (treeNodes.Level == 1)
                    {
                        tnLastAdded = treeNodes.Nodes.Add(strSource, strSource, 22, 22);
                    }
                    else
                    {
                        tnLastAdded = treeNodes.Nodes.Add(strSource, strSource, iImage, yImage);
                    }
                }
                else
                {
                    tnLastAdded = treeNodes.Nodes.Add(strSource, strSource, iImage, yImage);
                }
            }
        }

        /// <summary>
        /// Recursive: files in strNode become leaf nodes under parentNode, then each matching
        /// subfolder gets a node and, if it holds .ntf files, is walked with that node as parent.
        /// </summary>
        private void IterateThroughTreeForNSFS(string strNode, TreeNode parentNode)
        {
            try
            {
                try
                {
                    // Any failure while listing or adding files is swallowed here, so the
                    // subfolder pass below still runs for this level.
                    string[] directoryEntries = Directory.GetFiles(strNode, "*.ntf", SearchOption.TopDirectoryOnly);
                    int intFile = 0;
                    while (intFile < directoryEntries.Length)
                    {
                        string strFileName = new FileInfo(directoryEntries[intFile]).Name;
                        // The name is lower-cased before each test, and "personal.ntf" is tested
                        // before "mail.ntf"; for example "mymail.ntf" takes the mail branch with
                        // image 2.
                        if (strFileName.ToLower().EndsWith("personal.ntf", StringComparison.CurrentCulture) == true)
                        {
                            // The match above guarantees at least 12 characters, so taking the
                            // last four cannot go out of range.
                            string strExt = strFileName.Substring(strFileName.Length - 4, 4);
                            if (strExt.IndexOf(".ntf", 0, StringComparison.OrdinalIgnoreCase) != -1)
                                strFileName = strFileName.Replace(".ntf", "");
                            treeView1.Invoke(new Add(AddTreeNode), new object[] { parentNode, strFileName, 3, 3 });
                            // tnLastAdded was set by AddTreeNode during the synchronous Invoke, so
                            // this tags the node that was just added.
                            tnLastAdded.Tag = strFileName;
                        }
                        else if (strFileName.ToLower().EndsWith("mail.ntf", StringComparison.CurrentCulture) == true)
                        {
                            // The "mail.ntf" match guarantees at least 8 characters, so the
                            // four-character slice is always in range.
                            string strExt = strFileName.Substring(strFileName.Length - 4, 4);
                            if (strExt.IndexOf(".ntf", 0, StringComparison.OrdinalIgnoreCase) != -1)
                                strFileName = strFileName.Replace(".ntf", "");
                            treeView1.Invoke(new Add(AddTreeNode), new object[] { parentNode, strFileName, 2, 2 });
                            tnLastAdded.Tag = strFileName;
                        }
                        else if (strFileName.ToLower().EndsWith(".ntf", StringComparison.CurrentCulture) == true)
                        {
                            bool blOnlyDisplayPersonalNSFs = false;
                            bool blOnlyDisplayMailNSFs = false;
                            bool blOnlyDisplayMailAndPersonalNSFs = false;
                            bool blOnlyDisplayUserOfflinePersonalAndMailNSFs = false;

                            // CheckFileRawLevel sets the four flags by reference; the first true
                            // flag in the order below decides the label and image, and if none is
                            // true no node is added.
                            CheckFileRawLevel(strNode, directoryEntries[intFile], ref blOnlyDisplayPersonalNSFs,
                                                ref blOnlyDisplayMailNSFs, ref blOnlyDisplayMailAndPersonalNSFs, ref blOnlyDisplayUserOfflinePersonalAndMailNSFs);

                            if (blOnlyDisplayMailNSFs == true)
                            {
                                treeView1.Invoke(new Add(AddTreeNode), new object[] { parentNode, "Personal Account", 2, 2 });
                                // The label is a fixed account name, but the tag keeps the file
                                // name with its extension.
                                tnLastAdded.Tag = strFileName;
                            }
                            else if (blOnlyDisplayPersonalNSFs == true)
                            {
                                treeView1.Invoke(new Add(AddTreeNode), new object[] { parentNode, "Personal Account", 3, 3 });
                                tnLastAdded.Tag = strFileName;
                            }
                            else if (blOnlyDisplayUserOfflinePersonalAndMailNSFs == true)
                            {
                                treeView1.Invoke(new Add(AddTreeNode), new object[] { parentNode, "Local Account", 18, 18 });
                                tnLastAdded.Tag = strFileName;
                            }
                            else if (blOnlyDisplayMailAndPersonalNSFs == true)
                            {
                                treeView1.Invoke(new Add(AddTreeNode), new object[] { parentNode, "Local Account", 13, 13 });
                                tnLastAdded.Tag = strFileName;
                            }
                        }
                        intFile = intFile + 1;
                    }
                }
                catch
                {
                }

                string strSubFolder = string.Empty;
                // Any exception from this listing or from the loop below, other than the guarded
                // GetFiles, reaches the outer catch and ends this level silently.
                string[] subdirectoryEntries = Directory.GetDirectories(strNode, "*.ntf", SearchOption.TopDirectoryOnly);
                int intFolder = 0;
                while (intFolder < subdirectoryEntries.Length)
                {
                    // The stop flag is read once per subfolder, so a folder that is already being
                    // walked is finished first.
                    if (blStopJob == true)
                        break;

                    strSubFolder = subdirectoryEntries[intFolder];
                    string strFolder = string.Empty;
                    int intSlash1 = strSubFolder.LastIndexOf('\\');
                    if (intSlash1 != -1)
                    {
                        strFolder = strSubFolder.Substring(intSlash1 + 1);
                    }

                    // Starts empty so that a failed listing leaves a zero-length array rather than
                    // null.
                    string[] subFiles = new string[0];
                    bool blFoundNTFs = false;
                    try
                    {
                        // The recursive listing only decides whether the folder is shown and
                        // walked; the walk itself goes one level at a time.
                        subFiles = Directory.GetFiles(strSubFolder, "*.ntf", SearchOption.AllDirectories);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // A folder below cannot be read, so this one is walked level by level,
                        // which passes over the folders that cannot be read and keeps their siblings.
                        blFoundNTFs = true;
                    }
                    // blFoundNTFs is set on the first name that ends in ".ntf" in any case.
                    foreach (string file in subFiles)
                    {
                        if (file.ToLower().EndsWith(".ntf") == true)
                        {
                            blFoundNTFs = true;
                            break;
                        }
                    }

                    // A folder is skipped only when the listing returned names but none ends in
                    // ".ntf"; folders with no matches at all are still shown, as leaves without
                    // recursion.
                    if (subFiles.Length == 0 || blFoundNTFs == true)
                    {
                        // The default image is 6; the first matching substring below replaces it,
                        // so e.g. "Catalog Archive" gets 3 because the first test matches.
                        int iImage = 6;
                        if (strFolder.ToLower().Trim().Contains(@"ldc") == true || strFolder.ToLower().Trim().Contains(@"local address book") == true
                            || strFolder.ToLower().Trim().Contains(@"directory cache") == true || strFolder.ToLower().Trim().Contains(@"webdata/config") == true
                                || strFolder.ToLower().Trim().Contains(@"domcfg") == true || strFolder.ToLower().Trim().Contains(@"catalog") == true
                                    || strFolder.ToLower().Trim().Contains(@"catalog.nsf") == true)
                        {
                            iImage = 3;
                        }
                        else if (strFolder.ToLower().Trim().Contains(@"names.ntf") == true || strFolder.ToLower().Trim().Contains(@"directory/names") == true
                                    || strFolder.ToLower().EndsWith(@"pubnames") == true)
                        {
                            iImage = 2;
                        }
                        else if (strFolder.ToLower().Trim().Contains(@"directory\db2") == true)
                        {
                            iImage = 4;
                        }
                        else if (strFolder.ToLower().Trim().Contains(@"webdata") == true)
                        {
                            iImage = 5;
                        }
                        else if (strFolder.ToLower().Trim().Contains(@" - users") == true)
                        {
                            iImage = 8;
                        }
                        else if (strFolder.ToLower().Trim().Contains(@"dpdlog.ntf") == true || strFolder.ToLower().Trim().Contains(@"statrep.ntf") == true)
                        {
                            iImage = 17;
                        }
                        else if (strFolder.ToLower().Trim().Contains(@"doladmin") == true)
                        {
                            iImage = 13;
                        }
                        else if (strFolder.ToLower().Trim().Contains(@"notes certifier") == true)
                        {
                            iImage = 18;
                        }

                        // Only folders that will be walked lose a trailing ".ntf!", e.g.
                        // "archive.ntf!" becomes "archive"; the length test keeps the
                        // five-character slice in range.
                        if (blFoundNTFs == true && strFolder.Length > 5)
                        {
                            string strExt = strFolder.Substring(strFolder.Length - 5, 5);
                            if (strExt == ".ntf!")
                                strFolder = strFolder.Replace(".ntf!", "");
                        }

                        // A folder named "Users" in any case gets no node of its own, and its
                        // contents are attached directly to the current parent.
                        TreeNode tnFolder = parentNode;
                        if (String.Equals(strFolder, @"Users", StringComparison.OrdinalIgnoreCase) == false)
                        {
                            treeView1.Invoke(new Add(AddTreeNode), new object[] { parentNode, strFolder, iImage, iImage });
                            tnFolder = tnLastAdded;
                            tnFolder.Tag = strFolder;
                        }

                        // Recursion passes the folder's own node, or the parent for "Users", so
                        // the tree depth follows the directory depth.
                        if (blFoundNTFs == true)
                            IterateThroughTreeForNSFS(strSubFolder, tnFolder);
                    }

                    intFolder = intFolder + 1;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Both modes build the same machine and source-directory roots before adding children; any
        /// exception ends the fill silently, leaving the nodes already added.
        /// </summary>
        public void FillTree()
        {
            try
            {

            // The tree always gets a machine node at the root with the source directory below it.
            // Each AddTreeNode call replaces tnLastAdded, so it is copied out right away before the
            // next call changes it.
            TreeNode tnParent;

            // Directory mode walks the whole source tree and writes the log files once the walk
            // returns.
            if (blProcessTextBoxStringOfProfiles == false)
            {
                treeView1.Invoke(new Add(AddTreeNode), new object[] { null, Environment.MachineName, 21, 21 });
                tnParent = tnLastAdded;
                tnParent.Tag = Environment.MachineName;
                treeView1.Invoke(new Add(AddTreeNode), new object[] { tnParent, strSourceDirectory, 0, 0 });
                tnParent = tnLastAdded;
                tnParent.Tag = strSourceDirectory;

                IterateThroughTreeForNSFS(strSourceDirectory, tnParent);
                CreateLogFiles();
            }
            else
            {
                string strFileName = "";
                // Picked-files mode adds only the chosen files and does not scan folders; an empty
                // selection adds no nodes and skips CreateLogFiles.
                string[] FileNames = opdOpenPSTFile.FileNames;  
                if (FileNames.Length > 0)
                {
                    string strPath = "";
                    string strFolder;
                    int intSlash1;
                    int intFileName = 0;
                    int intFileNames = FileNames.Length;
                    // The first picked file decides the source directory and the parent node;
                    // every picked file is listed under that one node, whatever folder it came
                    // from.
                    intSlash1 = FileNames[0].LastIndexOf('\\');
                    if (intSlash1 != -1)
                    {
                        strPath = FileNames[0].Substring(0, intSlash1 + 1);
                        // strSourceDirectory drops the trailing backslash, e.g. C:\Mail\a.ntf
                        // gives C:\Mail.
                        strSourceDirectory = FileNames[0].Substring(0, intSlash1);

                        treeView1.Invoke(new Add(AddTreeNode), new object[] { null, Environment.MachineName, 21, 21 });
                        tnParent = tnLastAdded;
                        tnParent.Tag = Environment.MachineName;

                        treeView1.Invoke(new Add(AddTreeNode), new object[] { tnParent, strSourceDirectory, 0, 0 });
                        tnParent = tnLastAdded;
                        tnParent.Tag = strSourceDirectory;

                        // If the first name has no backslash, this block is skipped entirely: no
                        // nodes are added, but the lines after it still run.
                        while (intFileName < intFileNames)
                        {
                            strFileName = FileNames[intFileName];
                            strFolder = "";
                            intSlash1 = strFileName.LastIndexOf('\\');
                            if (intSlash1 != -1)
                            {
                                strFolder = strFileName.Substring(intSlash1 + 1);
                            }
                            // Same ".ntf!" trim as the directory walk, e.g. "box.ntf!" becomes
                            // "box"; names of five characters or fewer are kept as they are.
                            if (strFolder.Length > 5)
                            {
                                string strExt1 = strFolder.Substring(strFolder.Length - 5, 5);
                                if (strExt1 == ".ntf!")
                                    strFolder = strFolder.Replace(".ntf!", "");
                            }

                            // Picked files get image 19, and 20 when selected.
                            treeView1.Invoke(new Add(AddTreeNode), new object[] { tnParent, strFolder, 19, 20 });
                            tnLastAdded.Tag = strFolder;

                            intFileName = intFileName + 1;
                        }
                    }

                    // The dialog is left pointing at the first pick, and strFindFile copies it
                    // before the log files are created.
                    opdOpenPSTFile.FileName = FileNames[0];
                    strFindFile = opdOpenPSTFile.FileName;
                    CreateLogFiles();
                }
            }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends one node to nodes, with ParentFolder as key and value as text, picks its icon
        /// from the name or the folder's container class, and records the folder in lstFolderInfo.
        /// </summary>
        public void AddNode(string ParentFolder, TreeNodeCollection nodes, string value, Aspose.Email.Storage.Pst.FolderInfo folderInfo)
        {
            try
            {
                // An empty name adds nothing and records nothing.
                if (value.Length > 0)
                {
                    nodes.Add(ParentFolder, value);

                    // Add appends, so nodes[nodes.Count - 1] is the node just created; a container
                    // class that starts with "IPF.Contact" also gets image 3.
                    if (value.ToLower().Trim().Contains(@"ldc") == true || folderInfo.ContainerClass.IndexOf("IPF.Contact", 0) == 0)
                    {
                        nodes[nodes.Count - 1].ImageIndex = 3;
                    }
                    else if (value.ToLower().Trim().Contains(@"directory\db2") == true)
                    {
                        nodes[nodes.Count - 1].ImageIndex = 4;
                    }
                    else if (value.ToLower().Trim().Contains(@"webdata") == true)
                    {
                        nodes[nodes.Count - 1].ImageIndex = 5;
                    }
                    else if (value.ToLower().Trim().Contains(@" - users") == true)
                    {
                        nodes[nodes.Count - 1].ImageIndex = 8;
                    }
                    else if (value.ToLower().Trim().Contains(@"names.ntf") == true || folderInfo.ContainerClass == "IPF.Appointment")
                    {
                        nodes[nodes.Count - 1].ImageIndex = 2;
                    }
                    else if (value.ToLower().Trim().Contains(@"dpdlog.ntf") == true)
                    {
                        nodes[nodes.Count - 1].ImageIndex = 17;
                    }
                    else if (value.ToLower().Trim().Contains(@"log.ntf") == true)
                    {
                        // Reached only for names with "log.ntf" but not "dpdlog.ntf", because that
                        // test comes first; e.g. "dpdlog.ntf" gets 17 and "statlog.ntf" gets 14.
                        nodes[nodes.Count - 1].ImageIndex = 14;
                    }
                    else if (value.ToLower().Trim().Contains(@"notes certifier") == true)
                    {
                        nodes[nodes.Count - 1].ImageIndex = 18;
                    }
                    else if (value.ToLower().Trim().Contains(@"domcfg.nsf") == true)
                    {
                        nodes[nodes.Count - 1].ImageIndex = 9;
                    }
                    else if (value.ToLower().Trim().Contains(@"doladmin") == true)
                    {
                        nodes[nodes.Count - 1].ImageIndex = 13;
                    }
                    else if (value.ToLower().Trim().Contains(@"activityreports") == true)
                    {
                        // Only ImageIndex is set here, so the selected image stays at the tree's
                        // default.
                        nodes[nodes.Count - 1].ImageIndex = 6;
                    }

                    // If anything above throws after nodes.Add, the node stays in the tree but no
                    // record is appended.
                    FolderInfoClass aNewRecord = new FolderInfoClass();
                    aNewRecord.FolderName = value;
                    // Parent holds the folder's full path from RetrieveFullPath.
                    aNewRecord.Parent = folderInfo.RetrieveFullPath();
                    lstFolderInfo.Add(aNewRecord);
                }
            }
            catch
            {
            }
        }
    }  
}
