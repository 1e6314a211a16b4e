/*
 * Runs conversion routines on mbox input prepared through WindowHarness and checks the files
 * written under out. The Word routines write one .doc per message, and cmdDone_Click writes the
 * collected error log as a .csv sheet and a .doc.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class WordTests
    {
        [Theory]
        [InlineData("StartConversionWithWord", "Mail/sub/box {0}.doc")]
        [InlineData("ArchiveFolderData", "Mail/sub/box.mbox/box {0}.doc")]
        [InlineData("ArchiveJournalingFolderData", "Mail/sub/box.mbox/box {0}.doc")]
        public void WordRoutineWritesEachMessageAsADocument(string routine, string pattern)
        {
            using (var h = new WindowHarness())
            {
                // One nested mbox holding two messages; the archive routines keep the box.mbox
                // folder in the output path, while StartConversionWithWord drops it.
                h.Prepare(h.AddMbox("sub\\box.mbox", 2));
                h.Convert(routine, 1);
                Assert.Equal(new[] { string.Format(pattern, 1), string.Format(pattern, 2) }, h.FilesBelow("out"));
                // Message bodies are written inside a pre element, so the .doc holds HTML text.
                Assert.StartsWith("<pre>Body of message 2", File.ReadAllText(Path.Combine(h.Folder, "out", string.Format(pattern, 2))));
            }
        }

        [Fact]
        public void DoneShowsTheErrorLogThenWritesItAsSheetAndDocument()
        {
            using (var h = new WindowHarness())
            {
                h.OnWorker(() => h.Call("CreateLogFiles"));
                Assert.EndsWith("/stubs/bin/notepad.exe", h.OnUi(() => h.Control<Label>("lblCommonErrorLogger").Text));
                // This mbox is never created, so DoConversion logs it as skipped and the log has
                // an entry to write.
                h.Prepare(h.SourceDir + "\\missing.mbox");
                h.RunRoutine("DoConversion");

                h.OnUi(() => h.Call("cmdDone_Click", null, System.EventArgs.Empty));
                string spool = (string)h.Get("strSpoolPath");
                // Both log copies take the spool path with only its extension changed, and the
                // .doc wraps each entry in a p element.
                Assert.Contains("missing.mbox: skipped", File.ReadAllText(Path.ChangeExtension(spool, ".csv")));
                Assert.Contains("<p>" + h.SourceDir + "\\missing.mbox: skipped", File.ReadAllText(Path.ChangeExtension(spool, ".doc")));
            }
        }
    }
}
