/*
 * Tests of the conversion routines over mbox sources, checking the files written below out,
 * log.txt and the message boxes the harness answers. RunRoutine calls a routine straight on a
 * worker thread. Convert instead starts it through btnConvert_Click with a file count and then
 * waits for the job thread.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class RoutineTests
    {
        /// <summary>
        /// One three-message mbox at sub\box.mbox gives a different layout per routine.
        /// ConvertFiles and ConvertPec2SM make a folder named after the mbox file, DoConversion
        /// drops the sub folder, and the others keep it.
        /// </summary>
        [Theory]
        [InlineData("ConvertFiles", "Mail/sub/box.mbox/box {0}.eml")]
        [InlineData("ConvertPec2SM", "Mail/sub/box.mbox/box {0}.eml")]
        [InlineData("DoConversion", "Mail/box {0}.eml")]
        [InlineData("MigrateSourceFilesByType", "49385Mail/sub/box {0}.eml")]
        [InlineData("MigrateSourceFiles", "Mail/sub/box {0}.eml")]
        [InlineData("StartConversion", "Mail/sub/box {0}.eml")]
        public void RoutineWritesEachMessageAsEml(string routine, string pattern)
        {
            using (var h = new WindowHarness())
            {
                h.Prepare(h.AddMbox("sub\\box.mbox", 3));
                h.RunRoutine(routine);
                Assert.Equal(new[] { 1, 2, 3 }.Select(n => string.Format(pattern, n)), h.FilesBelow("out"));
                Assert.Contains("Subject: Message 2", File.ReadAllText(Path.Combine(h.Folder, "out", string.Format(pattern, 2))));
                // A message box titled "strTitle" was shown and closed by the harness.
                Assert.Contains("strTitle", h.MessageBoxTitles);
            }
        }

        [Fact]
        public void DoConversion1WritesOneMboxPerSourceFile()
        {
            using (var h = new WindowHarness())
            {
                h.Prepare(h.AddMbox("sub\\box.mbox", 3));
                h.RunRoutine("DoConversion1");
                Assert.Equal(new[] { "Mail/box.mbox" }, h.FilesBelow("out"));
                string mbox = File.ReadAllText(Path.Combine(h.Folder, "out", "Mail", "box.mbox"));
                // Header lines read "From:" and the writer quotes body lines starting "From " with
                // ">", so the lines starting "From " are only the separators: one per message,
                // here 3.
                Assert.Equal(3, mbox.Split('\n').Count(line => line.StartsWith("From ")));
                Assert.Contains("Subject: Message 3", mbox);
            }
        }

        /// <summary>
        /// With twelve messages, the default run writes only 10; with blFullTrialSaving set, all 12
        /// are written.
        /// </summary>
        [Fact]
        public void TrialWritesTenMessagesOfAFileAndAHundredWhenFullTrialSaving()
        {
            using (var h = new WindowHarness())
            {
                h.Prepare(h.AddMbox("sub\\box.mbox", 12));
                h.RunRoutine("StartConversion");
                Assert.Equal(10, h.FilesBelow("out").Length);

                // The folder is removed so that the second run's files are not counted together
                // with the first run's 10.
                Directory.Delete(Path.Combine(h.Folder, "out"), true);
                h.Set("blFullTrialSaving", true);
                h.RunRoutine("StartConversion");
                Assert.Equal(12, h.FilesBelow("out").Length);
            }
        }

        [Fact]
        public void FileThatFailsIsLoggedAndCountedInTheSummary()
        {
            using (var h = new WindowHarness())
            {
                // The missing source comes first; the run goes on to good.mbox, logs the failure
                // and counts it in the closing summary.
                h.Prepare(h.SourceDir + "\\missing.mbox", h.AddMbox("good.mbox", 2));
                h.Convert("MigrateSourceFiles", 2);
                Assert.Equal(new[] { "Mail/good 1.eml", "Mail/good 2.eml" }, h.FilesBelow("out"));
                Assert.Contains("missing.mbox: skipped", File.ReadAllText(Path.Combine(h.Folder, "log.txt")));
                Assert.Contains(h.MessageBoxTexts, text => text.EndsWith("1 source files could not be converted, see the log."));

                // A file stands where StartConversion must make the subfolder, so the routine's own code fails.
                h.MessageBoxTexts.Clear();
                Directory.Delete(Path.Combine(h.Folder, "out"), true);
                h.Prepare(h.AddMbox("sub\\box.mbox", 1));
                // A plain file named sub under out\Mail takes the place of the subfolder that
                // box.mbox needs.
                Directory.CreateDirectory(Path.Combine(h.Folder, "out", "Mail"));
                File.WriteAllText(Path.Combine(h.Folder, "out", "Mail", "sub"), "");
                h.Convert("StartConversion", 1);
                Assert.Contains("box.mbox: ", File.ReadAllText(Path.Combine(h.Folder, "log.txt")));
                Assert.Contains(h.MessageBoxTexts, text => text.EndsWith("1 source files could not be converted, see the log."));
            }
        }

        [Fact]
        public void ConvertRunsTheChosenRoutineOnTheFirstFilesOnly()
        {
            using (var h = new WindowHarness())
            {
                h.Prepare(h.AddMbox("a.mbox", 1), h.AddMbox("b.mbox", 1));
                h.Convert("DoConversion1", 1);
                // After WaitForJob the job has cleared thdProcess, only the first of the two files
                // has been converted, and btnConvert is enabled again.
                Assert.Null(h.Get("thdProcess"));
                Assert.Equal(new[] { "Mail/a.mbox" }, h.FilesBelow("out"));
                Assert.True(h.OnUi(() => h.Control<Button>("btnConvert").Enabled));
            }
        }

        [Fact]
        public void StopWithNoJobRunningConvertsAgainWithOneFileFewerWhenAnsweredYes()
        {
            using (var h = new WindowHarness())
            {
                h.Prepare(h.AddMbox("a.mbox", 1), h.AddMbox("b.mbox", 1));
                // Both files are prepared with fileCount 2. btnStop is clicked from a worker
                // thread so that the harness's polling loop can answer the modal question with
                // Yes.
                h.Set("fileCount", 2);
                h.OnUi(() => h.Control<ListBox>("lstConversion").SelectedItem = "DoConversion1");
                h.Answer = DialogResult.Yes;
                h.OnWorker(() => h.OnUi(() => h.Control<Button>("btnStop").PerformClick()));
                h.WaitForJob();
                // The Yes answer starts a new conversion with fileCount cut to 1, so only a.mbox
                // is written.
                Assert.Equal(1, h.Get("fileCount"));
                Assert.Equal(new[] { "Mail/a.mbox" }, h.FilesBelow("out"));
            }
        }
    }
}
