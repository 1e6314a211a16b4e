/*
 * Tests of the window's three readers of vCard-style text. Each call reads the next block from the
 * shared StreamReader and returns its item, raising found by one per block read. When no block is
 * left, the call returns null and sets eof. The second argument is passed as 0, 1 and 2 in turn.
 */
using System;
using System.IO;
using System.Text;
using Aspose.Email.Calendar;
using Aspose.Email.Mapi;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class VcfReaderTests
    {
        /// <summary>
        /// "|" stands for CRLF, so each test text fits on one line.
        /// </summary>
        static StreamReader Stream(string text)
        {
            return new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text.Replace("|", "\r\n"))));
        }

        [Fact]
        public void NoteReaderReturnsEachNoteThenEndOfFile()
        {
            using (var h = new WindowHarness())
            {
                // In a note, NAME carries the creation date and EMAIL the subject, while BODY runs
                // on over the following lines until END:VNOTE.
                var reader = Stream("BEGIN:VNOTE|NAME:2010-03-15 08:30:45|EMAIL;TYPE=INTERNET:Shopping|BODY:milk|eggs|END:VNOTE|" +
                                    "BEGIN:VNOTE|BODY:Call Bob|tomorrow|END:VNOTE|");
                int found = 0;
                bool eof = false;
                var first = h.Window.CreateNoteVcfFile(reader, 0, ref found, ref eof);
                Assert.Equal("Shopping", first.Subject);
                // Body lines are joined with \n, not the CRLF they were read with.
                Assert.Equal("milk\neggs", first.Body);
                Assert.Equal(new DateTime(2010, 3, 15, 8, 30, 45), first.CreationDate);

                // A note without a name takes the first line of its body as its title.
                var second = h.Window.CreateNoteVcfFile(reader, 1, ref found, ref eof);
                Assert.Equal("Call Bob", second.Subject);
                Assert.Equal(DateTime.Today, second.CreationDate);
                // eof stays false after the last note; only the next call, finding no block,
                // returns null and sets it.
                Assert.False(eof);

                Assert.Null(h.Window.CreateNoteVcfFile(reader, 2, ref found, ref eof));
                Assert.True(eof);
                Assert.Equal(2, found);
            }
        }

        [Fact]
        public void TaskReaderReturnsEachTaskWithItsDatesThenEndOfFile()
        {
            using (var h = new WindowHarness())
            {
                // SUMMARY gives the subject, DTSTART the start, DTEND the due date and AGENT the
                // owner; the second task has no dates.
                var reader = Stream("BEGIN:VCALENDAR|SUMMARY:Write report|DTSTART:2011-04-01 09:00:00|DTEND:2011-04-02 17:30:00|AGENT:alice@example.com|END:VCALENDAR|" +
                                    "BEGIN:VCALENDAR|SUMMARY:Send it|END:VCALENDAR|");
                int found = 0;
                bool eof = false;
                var first = h.Window.CreateTaskVcfFile(reader, 0, ref found, ref eof);
                Assert.Equal("Write report", first.Subject);
                Assert.Equal(new DateTime(2011, 4, 1, 9, 0, 0), first.StartDate);
                Assert.Equal(new DateTime(2011, 4, 2, 17, 30, 0), first.DueDate);
                Assert.Equal("alice@example.com", first.Users.Owner);

                var second = h.Window.CreateTaskVcfFile(reader, 1, ref found, ref eof);
                Assert.Equal("Send it", second.Subject);
                // A missing DTSTART gives today's date.
                Assert.Equal(DateTime.Today, second.StartDate);

                Assert.Null(h.Window.CreateTaskVcfFile(reader, 2, ref found, ref eof));
                Assert.True(eof);
                Assert.Equal(2, found);
            }
        }

        [Fact]
        public void CalendarReaderReturnsEachEventUnfoldedThenEndOfFile()
        {
            using (var h = new WindowHarness())
            {
                // The continuation line "  sync" is unfolded onto "Weekly" with one of its two
                // leading spaces dropped, giving "Weekly sync".
                var reader = Stream("BEGIN:VCALENDAR|BEGIN:VEVENT|DTSTART:20120510T100000|DTEND:20120510T113000|SUMMARY:Team meeting|" +
                                    "LOCATION:Room 1|DESCRIPTION:Weekly|  sync|END:VEVENT|END:VCALENDAR|" +
                                    "BEGIN:VCALENDAR|BEGIN:VEVENT|DTSTART:20120511|SUMMARY:Holiday|END:VEVENT|END:VCALENDAR|");
                int found = 0;
                bool eof = false;
                Appointment appointment = null;
                // The parsed Appointment is also handed back through the last argument.
                MapiCalendar first = h.Window.CreateCalendarVcfFile("", reader, 0, ref found, ref eof, ref appointment);
                Assert.Equal("Team meeting", first.Subject);
                Assert.Equal("Room 1", first.Location);
                Assert.Equal("Weekly sync", first.Body);
                Assert.Equal(new DateTime(2012, 5, 10, 10, 0, 0), first.StartDate);
                Assert.Equal(new DateTime(2012, 5, 10, 11, 30, 0), first.EndDate);
                Assert.Equal("Team meeting", appointment.Summary);

                // A date-only DTSTART, 20120511, is accepted.
                Assert.Equal("Holiday", h.Window.CreateCalendarVcfFile("", reader, 1, ref found, ref eof, ref appointment).Subject);
                Assert.Null(h.Window.CreateCalendarVcfFile("", reader, 2, ref found, ref eof, ref appointment));
                Assert.True(eof);
                Assert.Equal(2, found);
            }
        }

        [Fact]
        public void CalendarBlockThatDoesNotParseGivesNullAndCountsTheItem()
        {
            using (var h = new WindowHarness())
            {
                // A block with no DTSTART and one whose DTSTART is written with dashes each give
                // null. found still counts both, and eof stays false after the first, so a caller
                // can go on to the next block.
                var reader = Stream("BEGIN:VCALENDAR|BEGIN:VEVENT|SUMMARY:No start|END:VEVENT|END:VCALENDAR|" +
                                    "BEGIN:VCALENDAR|BEGIN:VEVENT|DTSTART:2012-05-10|END:VEVENT|END:VCALENDAR|");
                int found = 0;
                bool eof = false;
                Appointment appointment = null;
                Assert.Null(h.Window.CreateCalendarVcfFile("", reader, 0, ref found, ref eof, ref appointment));
                Assert.False(eof);
                Assert.Equal(1, found);
                Assert.Null(h.Window.CreateCalendarVcfFile("", reader, 1, ref found, ref eof, ref appointment));
                Assert.Equal(2, found);
            }
        }
    }
}
