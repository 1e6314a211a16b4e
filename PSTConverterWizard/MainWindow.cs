/*
 * Holds part of the wizard's main form: disposal, the Stop button, a link handler, load-time setup
 * and the building and reading of the folder tree. AddNodesToSelectedDirectories builds a tree for
 * the chosen account and adds it to treeView1 on the UI thread. CheckNodeStructure walks that tree
 * recursively and turns every checked node into a path string, using the shared tvFileArray list
 * and the boolUSB flag to decide how each path is formed. The Stop handler pauses the worker
 * thread thdProcess while a warning is shown, or, when no thread exists, offers to call
 * btnConvert_Click again with a lowered fileCount.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace PSTConverterWizard
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Disposes the designer's components container only on an explicit dispose, then lets the
        /// base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void NumericUpDown1_ValueChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// With a worker present, the thread is paused for as long as the warning box stays open
        /// and resumed once it is closed, so nothing advances while the user reads it.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            if (thdProcess != null)
            {
                if (thdProcess != null)
                {
                    if (thdProcess.IsAlive) thdProcess.Suspend();
                }
                string strMsg = strMessages[3640];
                MessageBox.Show(strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                if (thdProcess != null)
                {
                    if (thdProcess.IsAlive) thdProcess.Resume();
                }
            }
            else
            {
                // No worker thread exists, so a Yes/No question is asked instead; on Yes,
                // fileCount is lowered by one before being passed to the btnConvert_Click
                // overload.
                string strMsg1 = strMessages[6676];
                MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                DialogResult result = MessageBox.Show(strMsg1, strTitle, buttons, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    fileCount--;
                    btnConvert_Click(fileCount);
                }
            }
        } // end Stop Click

        private void documentationLink_LinkClicked(object sender, EventArgs e)
        {
            // The strMessages[1082] entry is handed to Process.Start as the target to open.
            Process.Start(new ProcessStartInfo(strMessages[1082]));
        }

        private void AddNodesToSelectedDirectories()
        {
            // The root node takes the machine name with image index 0, and the account node uses
            // index 2 for both its normal and selected images.
            tvNewTreeView = new TreeNode(Environment.MachineName, 0, 0);
            TreeNode tmpNode = null;

            tmpNode = new TreeNode(cmbAccount.Text, 2, 2);
            tmpNode.Tag = cmbAccount.Text;
            tmpNode.Text = cmbAccount.Text;

            // The account node gets a single child whose text is strMessages[3150].
            tmpNode.Nodes.Add(strMessages[3150]);

            tvNewTreeView.Nodes.Add(tmpNode); // Add this one to main node

            // Invoke marshals the add onto the UI thread, so this method can be called from a
            // worker thread.
            this.Invoke(new MethodInvoker(() => treeView1.Nodes.Add(tvNewTreeView)));
        }

        /// <summary>
        /// Returns the paths of every checked node in the subtree, in depth-first order, parent
        /// before its descendants.
        /// </summary>
        private List<string> CheckNodeStructure(TreeNodeCollection Nodes)
        {
            List<string> arrNode = new List<string>();
            if (Nodes != null)
            {
                foreach (TreeNode tnNode in Nodes)
                {
                    if (tnNode.Checked)
                    {
                        FileAttributes attrFile = FileAttributes.Normal;
                        string strFilename;

                        if (!boolUSB)
                        {
                            // tvFileArray is a shared field, so it is reset for each checked node;
                            // it is filled leaf first and then each ancestor up to the root.
                            tvFileArray.Clear();

                            tvFileArray.Add(tnNode.Tag.ToString());

                            // get file path since it's not on USB
                            TreeNode pnNode = tnNode.Parent;
                            while (pnNode != null)
                            {
                                tvFileArray.Add(pnNode.Tag.ToString());
                                pnNode = pnNode.Parent;
                            }

                            strFilename = string.Empty;
                            bool boolIsMail = false, boolIsTasks = false, boolIsContacts = false, boolIsCal = false;
                            // Walks from the root down to the leaf; for tags M, A, B (B the leaf)
                            // the list is [B, A, M], giving M + sep + A + sep + B, with sep being
                            // strMessages[1590].
                            for (int i = tvFileArray.Count - 1; i >= 0; i--)
                            {
                                string name = tvFileArray[i];

                                // The four special node names count only on the leaf (i == 0); a
                                // matching segment's tag is appended and marks the path as an item
                                // folder.
                                if (tnNode.Name == strMessages[3570] && i == 0)
                                {
                                    strFilename += name;
                                    boolIsMail = true;
                                }
                                else if (tnNode.Name == strMessages[3587] && i == 0)
                                {
                                    strFilename += name;
                                    boolIsTasks = true;
                                }
                                else if (tnNode.Name == strMessages[3604] && i == 0)
                                {
                                    strFilename += name;
                                    boolIsContacts = true;
                                }
                                else if (tnNode.Name == strMessages[3615] && i == 0)
                                {
                                    strFilename += name;
                                    boolIsCal = true;
                                }
                                else if (name.ToLower().EndsWith(strMessages[3595], StringComparison.CurrentCulture))
                                {
                                    strFilename = strFilename + name + strMessages[3649];
                                    boolIsMail = true;
                                }
                                else if (name.ToLower().EndsWith(strMessages[3630], StringComparison.CurrentCulture))
                                {
                                    strFilename = strFilename + name + strMessages[3649];
                                    boolIsTasks = true;
                                }
                                else
                                    strFilename += name;

                                if (i != 0)
                                    strFilename += strMessages[1590];// Add slash after root

                                string machineName = Environment.MachineName + strMessages[1590];
                                // Once the accumulated path starts with the machine name plus
                                // strMessages[1590], that prefix is stripped, so the result is
                                // relative to the machine node.
                                strFilename = strFilename.Replace(machineName, "");
                            }

                            // Without an item-folder match, the path is rebuilt while checking the
                            // disk: when prefix + name is not an existing directory but prefix +
                            // strMessages[2533] is, the segment is placed under that directory
                            // instead.
                            if (!boolIsMail && !boolIsTasks && !boolIsContacts && !boolIsCal)
                            {
                                string strPath1 = string.Empty;
                                strFilename = string.Empty;
                                for (int i = tvFileArray.Count - 1; i >= 0; i--)
                                {
                                    string name = tvFileArray[i];
                                    strPath1 = strFilename;
                                    strFilename += name;
                                    if (!Directory.Exists(strFilename))
                                    {
                                        string strNewPath = strPath1 + strMessages[2533];
                                        if (Directory.Exists(strNewPath))
                                        {
                                            strFilename = strNewPath + strMessages[1590] + name;
                                        }
                                    }
                                    if (i != 0)
                                        strFilename += strMessages[1590];// Add slash after root

                                    string machineName = Environment.MachineName + strMessages[1590];
                                    strFilename = strFilename.Replace(machineName, "");
                                }

                                // Attributes are read only for an existing directory; otherwise
                                // attrFile stays Normal.
                                if (Directory.Exists(strFilename))
                                    attrFile = File.GetAttributes(strFilename);
                            }
                        }
                        else
                        {
                            string machineName = Environment.MachineName + strMessages[1590];
                            // In USB mode the node's FullPath is used directly, minus the
                            // machine-name prefix.
                            strFilename = tnNode.FullPath.Replace(machineName, "");
                            attrFile = File.GetAttributes(strFilename);
                        }

                        if (boolUSB)
                        {
                            // In USB mode only entries that are not directories are collected.
                            if ((attrFile & FileAttributes.Directory) != FileAttributes.Directory)
                            {
                                arrNode.Add(strFilename);
                            }
                        }
                        else
                        {
                            // The path is kept as is if it ends with strMessages[1608] or
                            // strMessages[1639], or if the node has one of the four special names.
                            if (!(!strFilename.ToLower().EndsWith(strMessages[1608]) && !strFilename.ToLower().EndsWith(strMessages[1639]) && tnNode.Name != strMessages[3570] && tnNode.Name != strMessages[3587] && tnNode.Name != strMessages[3604] && tnNode.Name != strMessages[3615]))
                            {
                                arrNode.Add(strFilename);
                            }
                            else if ((attrFile & FileAttributes.Directory) == FileAttributes.Directory)
                            {
                                // Directories not caught above get strMessages[1590] appended.
                                arrNode.Add(strFilename + strMessages[1590]);
                            }
                        }
                    }

                    // Recursion runs for every node, checked or not, so checked children under an
                    // unchecked parent are still collected.
                    arrNode.AddRange(CheckNodeStructure(tnNode.Nodes));
                }
            }
            return arrNode;
        }

        public static void BypassCertificateError()
        {
            // Adds ValidateServerCertificate to the process-wide ServicePointManager callback, so
            // it affects every HTTPS request made through that stack; each call adds the handler
            // once more.
            ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;
        }

        private void MainWindow_Load(object sender, EventArgs e)
        {
            // Prerequisites are checked before the interface is set up, and the certificate
            // callback is registered last.
            CheckPrerequisites();
            InitializeInterface();
            BypassCertificateError();
        }
    } // end MainWindow
} // end PSTConverterWizard
