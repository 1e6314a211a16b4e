/*
 * Tests of the routines that write each message as a numbered .eml into a mailbox below the
 * ExchangeStore folder of the working directory. Mailbox() moves the working directory into the
 * test folder, which the harness's Dispose restores. It also prepares a two-message mbox at
 * sub\box.mbox and names the target "Target" in cbxMain. Only paths under ExchangeStore are
 * compared.
 */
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

        /// <summary>
        /// For the same source, each routine builds its folder name differently: "Target_Mail/sub"
        /// against "Target20644Mail20644sub".
        /// </summary>
        [Theory]
        [InlineData("ConvertLotusToOffice365", "Target_Mail/sub")]
        [InlineData("CreateMboxStructure", "Target20644Mail20644sub")]
        public void MailboxRoutineAppendsTheMessagesToTheMailbox(string routine, string folder)
        {
            using (var h = Mailbox())
            {
                h.Convert(routine, 1);
                string mailbox = "ExchangeStore/user@example.com/";
                // Messages are numbered from 1 in source order, so two messages give 1.eml and
                // 2.eml.
                Assert.Equal(new[] { mailbox + folder + "/1.eml", mailbox + folder + "/2.eml" }, h.FilesBelow("").Where(f => f.StartsWith("ExchangeStore")));
                Assert.Contains("Subject: Message 2", File.ReadAllText(Path.Combine(h.Folder, mailbox + folder + "/2.eml")));
            }
        }

        /// <summary>
        /// Each run converts x.nsf (one message) and then box.mbox (two). Existing folders are
        /// reused and the numbering carries on, so two runs give 1 to 2 in the first folder and 1
        /// to 4 in the second.
        /// </summary>
        [Theory]
        [InlineData("CreateMboxStructure", "Target20644Mail20644/", "Target20644Mail20644sub/")]
        [InlineData("ConvertLotusToOffice365", "Contacts/Target_Mail%2Fx.nsf/", "Target_Mail/sub/")]
        public void SecondRunReusesTheFoldersThatExist(string routine, string first, string second)
        {
            using (var h = Mailbox())
            {
                // The .nsf file's folder is made with slash separation off; the mbox file's folder after it with it on.
                h.Prepare(h.AddMbox("x.nsf", 1), h.SourceDir + "\\sub\\box.mbox");
                h.Convert(routine, 2);
                h.Convert(routine, 2);
                string mailbox = "ExchangeStore/user@example.com/";
                // Both sides are sorted with the same default ordering, so the expected list may
                // be written in any order.
                Assert.Equal(new[] { first + "1.eml", first + "2.eml", second + "1.eml", second + "2.eml", second + "3.eml", second + "4.eml" }
                    .Select(f => mailbox + f).OrderBy(f => f), h.FilesBelow("").Where(f => f.StartsWith("ExchangeStore")));
            }
        }

        /// <summary>
        /// The X-EWS-CalendarItem header of this plain header file sends its message below
        /// Calendar, into a folder that joins the target and the source path with %2F.
        /// </summary>
        [Fact]
        public void NsfFileThatTheRawCheckFindsACalendarInGoesToTheCalendar()
        {
            using (var h = Mailbox())
            {
                string file = Path.Combine(h.Folder, "Mail", "sub", "cal.nsf");
                File.WriteAllText(file, "X-EWS-CalendarItem: 1\r\nFrom: a@example.com\r\nSubject: Meeting\r\n\r\nAgenda\r\n");
                h.Prepare(h.SourceDir + "\\sub\\cal.nsf");
                h.Convert("ConvertLotusToOffice365", 1);
                Assert.Equal(new[] { "ExchangeStore/user@example.com/Calendar/Target_Mail%2Fsub%2FsCalendarFolderName/1.eml" },
                    h.FilesBelow("").Where(f => f.StartsWith("ExchangeStore")));
            }
        }

        [Fact]
        public void TargetWithoutUriIsLoggedAndSkipped()
        {
            using (var h = Mailbox())
            {
                // The routine is called directly with a newly built ExchangeFolderInfo as its
                // target; the test passes only if the call logs the file and returns rather than
                // throwing.
                h.Call("ReadFolderStructure", 0, 23, null, null, null, "Inbox", h.SourceDir + "\\sub\\box.mbox", "", null, null, null, new ExchangeFolderInfo());
                Assert.Contains("box.mbox: skipped after 0 messages", File.ReadAllText(Path.Combine(h.Folder, "log.txt")));
            }
        }
    }
}
