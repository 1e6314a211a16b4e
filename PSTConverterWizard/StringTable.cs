/*
 * Supplies the message texts that the window reads. UmtKit.m_Unicode is one shared StringTable,
 * whose indexer and GetStr turn a numeric key into text. SmarterMailMigrator_64 and oP give named
 * string constants. The MainWindow part adds string fields that the other parts of the window
 * read.
 */
namespace PSTConverterWizard
{
    // The product's string table is not in this source. So that the code builds, every accessor and
    // string field of the table below holds its own key or name as text, and nothing else.

    public static class UmtKit
    {
        /// <summary>
        /// Static readonly: created once, when UmtKit is first used, and shared by every reader.
        /// </summary>
        public static readonly StringTable m_Unicode = new StringTable();
    }

    public class StringTable
    {
        /// <summary>
        /// Any int is accepted and nothing throws; e.g. GetStr(4165) gives "4165" and GetStr(0)
        /// gives "0".
        /// </summary>
        public string GetStr(int iKey)
        {
            return iKey.ToString();
        }

        /// <summary>
        /// The indexer only forwards to GetStr, so strMessages[822] and strMessages.GetStr(822)
        /// give the same text.
        /// </summary>
        public string this[int iKey]
        {
            get { return GetStr(iKey); }
        }
    }

    /// <summary>
    /// Only the keys listed here exist, and they are not consecutive; a strTEXT_ name not listed
    /// fails at build time rather than giving a missing text at run time.
    /// </summary>
    public static class SmarterMailMigrator_64
    {
        public const string strTEXT_0 = "strTEXT_0";
        public const string strTEXT_1 = "strTEXT_1";
        public const string strTEXT_2 = "strTEXT_2";
        public const string strTEXT_4 = "strTEXT_4";
        public const string strTEXT_5 = "strTEXT_5";
        public const string strTEXT_6 = "strTEXT_6";
        public const string strTEXT_7 = "strTEXT_7";
        public const string strTEXT_8 = "strTEXT_8";
        public const string strTEXT_9 = "strTEXT_9";
        public const string strTEXT_10 = "strTEXT_10";
        public const string strTEXT_20 = "strTEXT_20";
        public const string strTEXT_26 = "strTEXT_26";
        public const string strTEXT_27 = "strTEXT_27";
    }

    /// <summary>
    /// As above, a name not listed here is a build error.
    /// </summary>
    public static class oP
    {
        public const string msgDone = "msgDone";
        public const string msgPST = "msgPST";
        public const string msgSBUP = "msgSBUP";
        public const string msgSDLP = "msgSDLP";
        public const string msgSNLP = "msgSNLP";
        public const string msgSPLP = "msgSPLP";
        public const string msgSTOP = "msgSTOP";
        public const string ssADV = "ssADV";
        public const string ssLOGCREA = "ssLOGCREA";
        public const string ssLOGERR = "ssLOGERR";
        public const string strResulFile = "strResulFile";
    }

    public partial class MainWindow
    {
        /// <summary>
        /// Points at the shared table and does not copy it, so every MainWindow reads
        /// UmtKit.m_Unicode.
        /// </summary>
        StringTable strMessages = UmtKit.m_Unicode;

        /// <summary>
        /// These are instance fields, unlike the constants above, so each window has its own values
        /// and code can assign new text to them.
        /// </summary>
        string m58 = "m58";
        string m5620 = "m5620";
        string m5621 = "m5621";
        string m5622 = "m5622";
        string m5625 = "m5625";
        string m5627 = "m5627";
        string m5628 = "m5628";
        string m5629 = "m5629";
        string m5630 = "m5630";
        string m5631 = "m5631";
        string m5632 = "m5632";
        string m5633 = "m5633";
        string m5634 = "m5634";
        string m5635 = "m5635";
        string m5636 = "m5636";
        string m5637 = "m5637";
        string m5638 = "m5638";
        string m4165 = "m4165";
        string m4186 = "m4186";
        string m677 = "m677";
        string m678 = "m678";
        string m822 = "m822";
        string mig072 = "mig072";
        string mig073 = "mig073";
        string mig076 = "mig076";
        string mig077 = "mig077";
        string mig078 = "mig078";
        string mig080 = "mig080";
        string sInboxFolderName = "sInboxFolderName";
        string sDeletedItemsFolderName = "sDeletedItemsFolderName";
        string sDraftsFolderName = "sDraftsFolderName";
        string sSentItemsFolderName = "sSentItemsFolderName";
        string sSentMailFolderName = "sSentMailFolderName";
        string sOutboxFolderName = "sOutboxFolderName";
        string sJournalFolderName = "sJournalFolderName";
        string sMailFolderName = "sMailFolderName";
        string sCalendarFolderName = "sCalendarFolderName";
        string sEventFolderName = "sEventFolderName";
        string sContactFolderName = "sContactFolderName";
        string sInboxFolderPrefix = "sInboxFolderPrefix";
        string sTasksFolderPrefix = "sTasksFolderPrefix";
        string sTasksFolderMarker = "sTasksFolderMarker";
        string sSentFolderMarker = "sSentFolderMarker";
        string sDeletedFolderMarker = "sDeletedFolderMarker";
        string sNoUserFound = "sNoUserFound";
        string sFullReportMessage = "sFullReportMessage";
        string sTrialReportMessage = "sTrialReportMessage";
        string curCmprsMailBox = "curCmprsMailBox";
        string strTitle = "strTitle";
    }
}
