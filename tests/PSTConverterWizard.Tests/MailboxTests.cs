using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Clients.Exchange;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class MailboxTests
    {
        static WindowHarness Mailbox()
        {
            var h = new WindowHarness();
            // The setting names the stand-in store relative to the folder the program works in.
            Directory.SetCurrentDirectory(h.Folder);
            h.Prepare(h.AddMbox("sub\\box.mbox", 2));
            h.OnUi(() => h.Control<ComboBox>("cbxMain").Text = "Target");
            return h;
        }

        [Theory]
        [InlineData("ConvertLotusToOffice365", "Target_Mail/sub")]
        [InlineData("CreateMboxStructure", "Target20644Mail20644sub")]
        public void MailboxRoutineAppendsTheMessagesToTheMailbox(string routine, string folder)
        {
            using (var h = Mailbox())
            {
                h.Convert(routine, 1);
                string mailbox = "ExchangeStore/user@example.com/";
                Assert.Equal(new[] { mailbox + folder + "/1.eml", mailbox + folder + "/2.eml" }, h.FilesBelow("").Where(f => f.StartsWith("ExchangeStore")));
                Assert.Contains("Subject: Message 2", File.ReadAllText(Path.Combine(h.Folder, mailbox + folder + "/2.eml")));
            }
        }

        [Fact]
        public void SecondRunReusesTheFolderThatExists()
        {
            using (var h = Mailbox())
            {
                h.Convert("CreateMboxStructure", 1);
                h.Convert("CreateMboxStructure", 1);
                string folder = "ExchangeStore/user@example.com/Target20644Mail20644sub/";
                Assert.Equal(new[] { 1, 2, 3, 4 }.Select(n => folder + n + ".eml"), h.FilesBelow("").Where(f => f.StartsWith("ExchangeStore")));
            }
        }

        [Fact]
        public void TargetWithoutUriIsLoggedAndSkipped()
        {
            using (var h = Mailbox())
            {
                h.Call("ReadFolderStructure", 0, 23, null, null, null, "Inbox", h.SourceDir + "\\sub\\box.mbox", "", null, null, null, new ExchangeFolderInfo());
                Assert.Contains("box.mbox: skipped after 0 messages", File.ReadAllText(Path.Combine(h.Folder, "log.txt")));
            }
        }
    }
}
