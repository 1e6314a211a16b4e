// Stand-in for Aspose.Email's Exchange Web Services client (Aspose.Email needs a paid licence, and
// no Exchange server is here). The "server" is a local folder named by the URL: each mailbox is a
// subfolder of it, each mail folder a directory, each appended message an .eml file.
using System;
using System.IO;

namespace Aspose.Email.Clients.Exchange
{
    public enum ExchangeFolderType { Contact, Appointment, IPFContact, IPFAppointment }

    public class ExchangeFolderInfo
    {
        public string Uri { get; set; }
        public string DisplayName { get; set; }
    }

    public class ExchangeMailboxInfo
    {
        internal ExchangeMailboxInfo(string root)
        {
            RootUri = root;
            InboxUri = Path.Combine(root, "Inbox");
            DeletedItemsUri = Path.Combine(root, "Deleted Items");
            DraftsUri = Path.Combine(root, "Drafts");
            SentItemsUri = Path.Combine(root, "Sent Items");
            OutboxUri = Path.Combine(root, "Outbox");
            JournalUri = Path.Combine(root, "Journal");
            CalendarUri = Path.Combine(root, "Calendar");
            ContactsUri = Path.Combine(root, "Contacts");
            NotesUri = Path.Combine(root, "Notes");
            TasksUri = Path.Combine(root, "Tasks");
            JunkeMailsUri = Path.Combine(root, "Junk Email");
        }

        public string RootUri { get; private set; }
        public string InboxUri { get; private set; }
        public string DeletedItemsUri { get; private set; }
        public string DraftsUri { get; private set; }
        public string SentItemsUri { get; private set; }
        public string OutboxUri { get; private set; }
        public string JournalUri { get; private set; }
        public string CalendarUri { get; private set; }
        public string ContactsUri { get; private set; }
        public string NotesUri { get; private set; }
        public string TasksUri { get; private set; }
        public string JunkeMailsUri { get; private set; }
    }
}

namespace Aspose.Email.Clients.Exchange.WebService
{
    public enum ItemChoice { SmtpAddress }

    public interface IEWSClient
    {
        bool UseSlashAsFolderSeparator { get; set; }
        ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress);
        ExchangeFolderInfo GetFolderInfo(string folderUri);
        ExchangeFolderInfo CreateFolder(string parentUri, string folderName);
        ExchangeFolderInfo CreateFolder(string parentUri, string folderName, ExchangeFolderType folderType);
        bool FolderExists(string parentUri, string folderName, out ExchangeFolderInfo folderInfo);
        void ImpersonateUser(ItemChoice itemChoice, string address);
        string AppendMessage(string folderUri, MailMessage message);
    }

    public static class EWSClient
    {
        /// <summary>Connects to the store in the folder that the URL names; user and password are not checked here.</summary>
        public static IEWSClient GetEWSClient(string url, string userName, string password)
        {
            Directory.CreateDirectory(url);
            return new FolderStoreClient(Path.GetFullPath(url), userName);
        }
    }

    class FolderStoreClient : IEWSClient
    {
        readonly string storeRoot;
        string userAddress;

        internal FolderStoreClient(string storeRoot, string userAddress)
        {
            this.storeRoot = storeRoot;
            this.userAddress = userAddress;
            UseSlashAsFolderSeparator = true;
        }

        public bool UseSlashAsFolderSeparator { get; set; }

        public ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress)
        {
            if (string.IsNullOrEmpty(mailboxAddress))
                mailboxAddress = userAddress;
            string root = Path.Combine(storeRoot, mailboxAddress);
            Directory.CreateDirectory(root);
            return new ExchangeMailboxInfo(root);
        }

        public ExchangeFolderInfo GetFolderInfo(string folderUri)
        {
            // Unlike an Exchange server, which gives an error for a folder that does not exist,
            // this stub creates the directory, so any URI yields folder info.
            Directory.CreateDirectory(folderUri);
            return new ExchangeFolderInfo { Uri = folderUri, DisplayName = Path.GetFileName(folderUri) };
        }

        /// <summary>The folder's path: nested on "/" while UseSlashAsFolderSeparator is set, else one folder whose name keeps the slashes (stored as %2F).</summary>
        string FolderPath(string parentUri, string folderName)
        {
            if (UseSlashAsFolderSeparator)
                return Path.Combine(parentUri, folderName.Replace('/', Path.DirectorySeparatorChar).Trim(Path.DirectorySeparatorChar));
            return Path.Combine(parentUri, folderName.Replace("/", "%2F"));
        }

        /// <summary>Creates the folder; like the server, it refuses a folder that exists already.</summary>
        public ExchangeFolderInfo CreateFolder(string parentUri, string folderName)
        {
            string path = FolderPath(parentUri, folderName);
            if (Directory.Exists(path))
                throw new InvalidOperationException("A folder with the same name already exists: " + path);
            return GetFolderInfo(path);
        }

        public ExchangeFolderInfo CreateFolder(string parentUri, string folderName, ExchangeFolderType folderType)
        {
            // The folder type is ignored, so every folder is a plain directory, whereas
            // Aspose.Email creates a folder of the requested type, such as a contacts or calendar
            // folder.
            return CreateFolder(parentUri, folderName);
        }

        public bool FolderExists(string parentUri, string folderName, out ExchangeFolderInfo folderInfo)
        {
            string path = FolderPath(parentUri, folderName);
            folderInfo = Directory.Exists(path) ? GetFolderInfo(path) : null;
            return folderInfo != null;
        }

        public void ImpersonateUser(ItemChoice itemChoice, string address)
        {
            userAddress = address;
        }

        /// <summary>Stores the message as the next numbered .eml file of the folder and returns its path.</summary>
        public string AppendMessage(string folderUri, MailMessage message)
        {
            if (!Directory.Exists(folderUri))
                throw new DirectoryNotFoundException("No such folder in the mailbox: " + folderUri);
            // The returned value is a file path, where Aspose.Email returns the URI of the item
            // created on the server.
            string path = Path.Combine(folderUri, (Directory.GetFiles(folderUri, "*.eml").Length + 1) + ".eml");
            message.Save(path);
            return path;
        }
    }
}
