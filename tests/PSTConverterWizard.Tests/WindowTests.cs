/*
 * Tests the conversion window through WindowHarness. One test checks that the window opens visible
 * with twelve routines listed and ConvertFiles selected. The others write short text files and
 * pass them to CheckFileRawLevel, then read back which of its four flags it set. Each test
 * disposes its harness when its using block ends.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class WindowTests
    {
        [Fact]
        public void WindowStartsAndLoadsTheRoutines()
        {
            using (var h = new WindowHarness())
            {
                Assert.Equal(12, h.OnUi(() => h.Control<ListBox>("lstConversion").Items.Count));
                // ConvertFiles is the item selected once loading ends, so it is the routine chosen
                // by default.
                Assert.Equal("ConvertFiles", h.OnUi(() => h.Control<ListBox>("lstConversion").SelectedItem));
                Assert.True(h.OnUi(() => h.Window.Visible));
            }
        }

        /// <summary>The four flags CheckFileRawLevel sets for a file of the given text, in the order contacts, calendar, notes, tasks.</summary>
        static bool[] RawLevelFlags(WindowHarness h, string text)
        {
            string path = Path.Combine(h.Folder, "item.txt");
            File.WriteAllText(path, text);
            // Slot 0 stays empty and slot 1 carries the file path, while slots 2 to 5 start false
            // and are read back after Call, so the method's flags must be written into this same
            // array.
            object[] args = { "", path, false, false, false, false };
            h.Call("CheckFileRawLevel", args);
            return new[] { (bool)args[2], (bool)args[3], (bool)args[4], (bool)args[5] };
        }

        [Fact]
        public void CheckFileRawLevelSetsTheFlagOfEachMarker()
        {
            using (var h = new WindowHarness())
            {
                Assert.Equal(new[] { false, true, false, false }, RawLevelFlags(h, "x-ews-calendaritem: yes"));
                Assert.Equal(new[] { false, false, true, false }, RawLevelFlags(h, "BEGIN:VNOTE\r\nBODY:x"));
                // VERSION:3.0 on a later line still sets the contacts flag, unlike the BEGIN
                // markers.
                Assert.Equal(new[] { true, false, false, false }, RawLevelFlags(h, "header\r\nVERSION:3.0\r\n"));
                Assert.Equal(new[] { false, false, false, false }, RawLevelFlags(h, "Subject: plain mail\r\n\r\nno marker"));
            }
        }

        [Fact]
        public void CheckFileRawLevelLetsTheFirstMarkerWinAndNeedsTheStartOfTheFile()
        {
            using (var h = new WindowHarness())
            {
                // The x-ews markers are tested before the BEGIN markers, and BEGIN markers count only at offset 0.
                Assert.Equal(new[] { false, false, false, true }, RawLevelFlags(h, "x-ews-taskitem:\r\nBEGIN:VCARD"));
                // A single leading space is enough to stop BEGIN:VCARD from counting.
                Assert.Equal(new[] { false, false, false, false }, RawLevelFlags(h, " BEGIN:VCARD"));
                // VERSION:3.0 placed after 5000 characters is not found, so the marker is not
                // searched for across the whole file.
                Assert.Equal(new[] { false, false, false, false }, RawLevelFlags(h, new string('a', 5000) + "VERSION:3.0"));
            }
        }
    }
}
