// Stand-in for Aspose.Email.Storage (Aspose.Email needs a paid licence): a PST folder's record, and
// mbox (mboxrd) reading and writing handed to MimeKit.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email.Storage.Pst
{
    public class FolderInfo
    {
        readonly string fullPath;

        public FolderInfo(string containerClass, string fullPath)
        {
            ContainerClass = containerClass;
            this.fullPath = fullPath;
        }

        public string ContainerClass { get; private set; }

        public string RetrieveFullPath() { return fullPath; }
    }
}

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageReader : IDisposable
    {
        readonly Stream stream;
        readonly MimeParser parser;

        public MboxrdStorageReader(string path)
        {
            stream = File.OpenRead(path);
            parser = new MimeParser(stream, MimeFormat.Mbox);
        }

        /// <summary>The next message of the mailbox, or null at its end.</summary>
        public MailMessage ReadNextMessage()
        {
            if (parser.IsEndOfStream)
                return null;
            MimeMessage message = parser.ParseMessage();
            return new MailMessage(message);
        }

        public void Dispose() { stream.Dispose(); }
    }

    public class MboxrdStorageWriter : IDisposable
    {
        static readonly Regex FromLine = new Regex("^(>*From )", RegexOptions.Multiline);
        readonly StreamWriter writer;

        /// <summary>Opens the mailbox file, adding to it when it exists.</summary>
        public MboxrdStorageWriter(string path)
        {
            writer = new StreamWriter(path, true, new UTF8Encoding(false)) { NewLine = "\n" };
        }

        /// <summary>Writes the message behind a "From " separator line, quoting its own From lines mboxrd-style.</summary>
        public void WriteMessage(MailMessage message)
        {
            string text;
            using (var buffer = new MemoryStream())
            {
                message.Mime.WriteTo(buffer);
                text = Encoding.UTF8.GetString(buffer.ToArray()).Replace("\r\n", "\n");
            }
            writer.WriteLine("From MAILER-DAEMON " + DateTime.UtcNow.ToString("ddd MMM dd HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture));
            writer.Write(FromLine.Replace(text, ">$1"));
            writer.WriteLine();
            writer.WriteLine();
        }

        public void Dispose() { writer.Dispose(); }
    }
}
