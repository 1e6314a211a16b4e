/*
 * Tests of the source tree the window builds. Describe renders a node as text:image:tag, with its
 * children sorted by text in brackets, and Tree joins treeView1's top-level nodes, read on the UI
 * thread. FillTree and AddNodesToSelectedDirectories run on a worker thread, the click handler
 * runs on the UI thread, and AddNode fills a node collection outside the view.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class TreeTests
    {
        /// <summary>
        /// A null Tag adds nothing, so a node with text 3150, no image and no tag reads "3150:-1:".
        /// </summary>
        static string Describe(TreeNode node)
        {
            return node.Text + ":" + node.ImageIndex + ":" + node.Tag + (node.Nodes.Count == 0 ? "" : "[" + string.Join(",", node.Nodes.Cast<TreeNode>().OrderBy(n => n.Text).Select(Describe)) + "]");
        }

        static string Tree(WindowHarness h)
        {
            return h.OnUi(() => string.Join(",", h.Control<TreeView>("treeView1").Nodes.Cast<TreeNode>().Select(Describe)));
        }

        [Fact]
        public void FillTreeShowsTheSourceFolderAndCreatesTheErrorLog()
        {
            using (var h = new WindowHarness())
            {
                string mail = Path.Combine(h.Folder, "Mail");
                // Of the .ntf entries, other.ntf, which is neither empty nor BEGIN:VCALENDAR, gets
                // no node. The empty bobmail and personal files get images 2 and 3, and plain.ntf
                // shows as Personal Account tagged with its file name. The archive.ntf folder
                // becomes a node with image 6 that holds usermail, and node texts drop the .ntf
                // extension.
                Directory.CreateDirectory(Path.Combine(mail, "archive.ntf"));
                File.WriteAllText(Path.Combine(mail, "bobmail.ntf"), "");
                File.WriteAllText(Path.Combine(mail, "personal.ntf"), "");
                File.WriteAllText(Path.Combine(mail, "plain.ntf"), "BEGIN:VCALENDAR");
                File.WriteAllText(Path.Combine(mail, "other.ntf"), "no marker");
                File.WriteAllText(Path.Combine(mail, "archive.ntf", "usermail.ntf"), "");
                h.Set("strSourceDirectory", mail);
                h.OnWorker(() => h.Call("FillTree"));

                string machine = Environment.MachineName;
                // The folder node's name is cut at the last backslash, which a path of this system has none of.
                Assert.Equal(machine + ":21:" + machine + "[" + mail + ":0:" + mail + "[:6:[usermail:2:usermail],bobmail:2:bobmail,personal:3:personal,Personal Account:2:plain.ntf]]",
                    Tree(h));
                // FillTree also creates the file named by strSpoolPath.
                Assert.True(File.Exists((string)h.Get("strSpoolPath")));
            }
        }

        [Fact]
        public void FillTreeOfPickedFilesTagsEachFileNode()
        {
            using (var h = new WindowHarness())
            {
                // Setting FileDialog's private fileNames field gives the dialog two picked files
                // without showing it; neither file exists on disk.
                var dialog = (OpenFileDialog)h.Get("opdOpenPSTFile");
                typeof(FileDialog).GetField("fileNames", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(dialog, new[] { h.SourceDir + "\\a.nsf", h.SourceDir + "\\b.nsf" });
                // With blProcessTextBoxStringOfProfiles set, FillTree lists the picked files below
                // their folder, each with image 19 and its name as tag.
                h.Set("blProcessTextBoxStringOfProfiles", true);
                h.OnWorker(() => h.Call("FillTree"));

                string machine = Environment.MachineName;
                Assert.Equal(machine + ":21:" + machine + "[" + h.SourceDir + ":0:" + h.SourceDir + "[a.nsf:19:a.nsf,b.nsf:19:b.nsf]]", Tree(h));
                // The first picked file's folder becomes strSourceDirectory, and that file becomes
                // strFindFile.
                Assert.Equal(h.SourceDir, h.Get("strSourceDirectory"));
                Assert.Equal(h.SourceDir + "\\a.nsf", h.Get("strFindFile"));
            }
        }

        [Fact]
        public void AddAccountAddsTheAccountBelowTheMachine()
        {
            using (var h = new WindowHarness())
            {
                h.OnUi(() => h.Control<ComboBox>("cmbAccount").Text = "bob");
                h.OnWorker(() => h.Call("AddNodesToSelectedDirectories"));
                string machine = Environment.MachineName;
                // Here the machine node gets image 0 and no tag, unlike in FillTree. The bob node
                // gets image 2 and one child with text 3150 and no image.
                Assert.Equal(machine + ":0:[bob:2:bob[3150:-1:]]", Tree(h));
            }
        }

        [Fact]
        public void SelectPstPicksTheParentFolderOrANewDesktopFolder()
        {
            using (var h = new WindowHarness())
            {
                h.Set("strSourceDirectory", "C:\\data\\Mail");
                // With chkNDB checked, the name box gets the parent of strSourceDirectory and the
                // select button is turned off. The handler runs on the UI thread because it
                // touches controls.
                h.OnUi(() => { h.Control<CheckBox>("chkNDB").Checked = true; h.Call("cmdSelectPST_Click", null, EventArgs.Empty); });
                Assert.Equal("C:\\data", h.OnUi(() => h.Control<TextBox>("txtPSTFileName").Text));
                Assert.False(h.OnUi(() => h.Control<Button>("cmdSelectPST").Enabled));

                // With chkNDB unchecked, a new name below the desktop starting LotusNotes_PST_ is
                // offered and the button is turned back on.
                h.OnUi(() => { h.Control<CheckBox>("chkNDB").Checked = false; h.Call("cmdSelectPST_Click", null, EventArgs.Empty); });
                Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\LotusNotes_PST_", h.OnUi(() => h.Control<TextBox>("txtPSTFileName").Text));
                Assert.True(h.OnUi(() => h.Control<Button>("cmdSelectPST").Enabled));
            }
        }

        [Fact]
        public void AddNodePicksTheImageOfTheFolderClassAndRecordsTheFolder()
        {
            using (var h = new WindowHarness())
            {
                var nodes = new TreeNode("root").Nodes;
                h.Call("AddNode", "Contacts", nodes, "Contacts", new Aspose.Email.Storage.Pst.FolderInfo("IPF.Contact.Business", "\\Top\\Contacts"));
                h.Call("AddNode", "Calendar", nodes, "Calendar", new Aspose.Email.Storage.Pst.FolderInfo("IPF.Appointment", "\\Top\\Calendar"));
                h.Call("AddNode", "Tasks", nodes, "Tasks", new Aspose.Email.Storage.Pst.FolderInfo("IPF.Task", "\\Top\\Tasks"));
                // The container class picks the image: IPF.Contact.Business gives 3,
                // IPF.Appointment gives 2, and IPF.Task gives none (-1).
                Assert.Equal(new[] { 3, 2, -1 }, nodes.Cast<TreeNode>().Select(n => n.ImageIndex));
                var records = ((System.Collections.IEnumerable)h.Get("lstFolderInfo")).Cast<FolderInfoClass>();
                // Each call also records, in call order, the folder name in lstFolderInfo, with
                // the FolderInfo's full path as Parent.
                Assert.Equal(new[] { "Contacts=\\Top\\Contacts", "Calendar=\\Top\\Calendar", "Tasks=\\Top\\Tasks" }, records.Select(r => r.FolderName + "=" + r.Parent));
            }
        }
    }
}
