using System.Windows.Forms;

namespace PSTConverterWizard
{
    public partial class MainWindow
    {
        private System.ComponentModel.IContainer components = null;

        private TextBox txtOutputFolder;
        private ComboBox cbxMain;
        private ComboBox cmbAccount;
        private CheckBox chkMailbox;
        private CheckBox chkMigrateAccounts;
        private CheckBox chkFixSplFolders;
        private NumericUpDown NumericUpDown1;
        private Button btnStop;
        private Button cmdDone;
        private Button cmdDisplayErrorLog;
        private LinkLabel documentationLink;
        private Label lblCommonErrorLogger;
        private Button btnConvert;
        private ListBox lstConversion;
        private Button btnSourceFolder;
        private Button btnSourceFiles;
        private Button btnAddAccount;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeView1 = new TreeView();
            this.lblJobDescription = new Label();
            this.txtOutputFolder = new TextBox();
            this.cbxMain = new ComboBox();
            this.cmbAccount = new ComboBox();
            this.chkMailbox = new CheckBox();
            this.chkMigrateAccounts = new CheckBox();
            this.chkFixSplFolders = new CheckBox();
            this.chkNDB = new CheckBox();
            this.cmdSelectPST = new Button();
            this.txtPSTFileName = new TextBox();
            this.opdOpenPSTFile = new OpenFileDialog();
            this.NumericUpDown1 = new NumericUpDown();
            this.btnStop = new Button();
            this.cmdDone = new Button();
            this.cmdDisplayErrorLog = new Button();
            this.documentationLink = new LinkLabel();
            this.lblCommonErrorLogger = new Label();
            this.btnConvert = new Button();
            this.lstConversion = new ListBox();
            this.btnSourceFolder = new Button();
            this.btnSourceFiles = new Button();
            this.btnAddAccount = new Button();

            this.treeView1.CheckBoxes = true;
            this.treeView1.SetBounds(12, 12, 300, 420);
            this.btnSourceFolder.Text = "Source folder...";
            this.btnSourceFolder.SetBounds(12, 440, 145, 25);
            this.btnSourceFolder.Click += new System.EventHandler(this.btnSourceFolder_Click);
            this.btnSourceFiles.Text = "Source files...";
            this.btnSourceFiles.SetBounds(167, 440, 145, 25);
            this.btnSourceFiles.Click += new System.EventHandler(this.btnSourceFiles_Click);
            this.opdOpenPSTFile.Multiselect = true;

            this.lstConversion.SetBounds(325, 12, 300, 160);
            this.txtOutputFolder.SetBounds(325, 180, 300, 23);
            this.cbxMain.SetBounds(325, 210, 300, 23);
            this.cmbAccount.SetBounds(325, 240, 220, 23);
            this.btnAddAccount.Text = "Add";
            this.btnAddAccount.SetBounds(550, 240, 75, 25);
            this.btnAddAccount.Click += new System.EventHandler(this.btnAddAccount_Click);
            this.chkMailbox.Text = "Folder per mailbox";
            this.chkMailbox.SetBounds(325, 270, 300, 22);
            this.chkMigrateAccounts.Text = "Into the mailbox's own folders";
            this.chkMigrateAccounts.SetBounds(325, 295, 300, 22);
            this.chkFixSplFolders.Text = "Translate folder names";
            this.chkFixSplFolders.SetBounds(325, 320, 300, 22);
            this.chkNDB.Text = "NDB";
            this.chkNDB.SetBounds(325, 345, 60, 22);
            this.txtPSTFileName.SetBounds(390, 345, 160, 23);
            this.cmdSelectPST.Text = "...";
            this.cmdSelectPST.SetBounds(555, 345, 70, 25);
            this.cmdSelectPST.Click += new System.EventHandler(this.cmdSelectPST_Click);
            this.NumericUpDown1.SetBounds(325, 375, 60, 23);
            this.NumericUpDown1.ValueChanged += new System.EventHandler(this.NumericUpDown1_ValueChanged);
            this.lblJobDescription.SetBounds(325, 405, 300, 22);
            this.lblCommonErrorLogger.SetBounds(325, 430, 300, 22);

            this.btnConvert.Text = "Convert";
            this.btnConvert.SetBounds(325, 470, 70, 25);
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            this.btnStop.Text = "Stop";
            this.btnStop.SetBounds(400, 470, 70, 25);
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            this.cmdDone.Text = "Done";
            this.cmdDone.SetBounds(475, 470, 70, 25);
            this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
            this.cmdDisplayErrorLog.Text = "Help";
            this.cmdDisplayErrorLog.SetBounds(550, 470, 75, 25);
            this.cmdDisplayErrorLog.Click += new System.EventHandler(this.cmdDisplayErrorLog_Click);
            this.documentationLink.Text = "Documentation";
            this.documentationLink.SetBounds(12, 475, 200, 22);
            this.documentationLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.documentationLink_LinkClicked);

            this.ClientSize = new System.Drawing.Size(640, 510);
            this.Controls.AddRange(new Control[] {
                this.treeView1, this.btnSourceFolder, this.btnSourceFiles, this.lstConversion, this.txtOutputFolder,
                this.cbxMain, this.cmbAccount, this.btnAddAccount, this.chkMailbox, this.chkMigrateAccounts,
                this.chkFixSplFolders, this.chkNDB, this.txtPSTFileName, this.cmdSelectPST, this.NumericUpDown1,
                this.lblJobDescription, this.lblCommonErrorLogger, this.btnConvert, this.btnStop, this.cmdDone,
                this.cmdDisplayErrorLog, this.documentationLink });
            this.Text = "PSTConverterWizard";
            this.Load += new System.EventHandler(this.MainWindow_Load);
        }
    }
}
