/*
 * Reads vNote and vCalendar text from a StreamReader, one entry per call, and turns each entry
 * into an Aspose MAPI item: a MapiNote, a MapiTask or a MapiCalendar. The note and task readers
 * skip lines until a BEGIN marker and collect known fields into locals. Each returns the finished
 * item as soon as its END line arrives, adding one to the caller's iTotalItemsFound. The reader's
 * position is the only state kept between calls, so the caller keeps passing the same open reader
 * until blEOF comes back true. The calendar reader gathers the raw entry text and has Aspose parse
 * it from a temporary .ics file. A helper packs a DateTime into the eight-byte FILETIME layout.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Collections.Generic;
using Aspose.Email;
using Aspose.Email.Calendar;
using Aspose.Email.Mapi;

namespace PSTConverterWizard
{
    public partial class MainWindow : System.Windows.Forms.Form
    {

        //Function for generating MapiNote(Notes) object for vCard file
        public MapiNote CreateNoteVcfFile(StreamReader fpRead, int iItemNo, ref int iTotalItemsFound, ref bool blEOF)
        {
            // Each call reads forward from the reader's current position and returns at most one
            // note, so notes come out in file order. All field locals below start fresh on every
            // call.
            try
            {
                MapiNote objNote = null;
                string strVobjectData = String.Empty;
                if (fpRead != null)
                {
                    // blBeginEntryFound gates the field table below, so lines read before the
                    // first BEGIN:VN line in this call are discarded. blIsNoteItem is set only on
                    // END:VNOTE, which returns at once.
                    bool blBeginEntryFound = false;
                    bool blIsNoteItem = false;

                    // Both dates start as today at midnight and keep that value unless a matching
                    // date row parses without error.
                    DateTime objDate = DateTime.Today;
                    DateTime objRevDate = DateTime.Today;

                    string strVNoteUID = String.Empty;
                    string strVNoteNAME = String.Empty;
                    string strVNoteRole = String.Empty;
                    string strVNoteBody = String.Empty;

                    // Set by a BODY: line that does not mention QUOTED-PRINTABLE. It makes each
                    // later line part of the body until a line containing END:VNOTE.
                    bool blInBodyTag = false;

                    int iPos = -1;
                    int iKeyPos = -1;

                    while ((strVobjectData = fpRead.ReadLine()) != null)
                    {
                        try
                        {

                            strVobjectData = strVobjectData.Replace(Environment.NewLine, "");

                            // blStopJob is checked after every read. Stopping breaks out to the
                            // Close below and reports end of file, so a half-read note is dropped.
                            if (this.blStopJob == true)
                            {
                                break;
                            }

                            // Only the first eight characters are compared with BEGIN:VN, so
                            // BEGIN:VNOTE opens an entry. A line shorter than eight characters is
                            // compared whole and can never match.
                            string strItemKey = String.Empty;
                            if (strVobjectData.Length >= 8)
                                strItemKey = strVobjectData.Substring(0, 8);
                            else
                                strItemKey = strVobjectData.Substring(0, strVobjectData.Length);

                            // BEGIN:VNOTE
                            try
                            {
                                if (String.Equals(strItemKey, "BEGIN:VN", StringComparison.CurrentCultureIgnoreCase) == true)
                                {
                                    // A new BEGIN clears the name, body and body flag. If a second
                                    // BEGIN arrives before END, the first entry's name and body
                                    // are lost, but dates already parsed remain.
                                    blBeginEntryFound = true;

                                    blIsNoteItem = false;
                                    blInBodyTag = false;

                                    strVNoteNAME =
                                    strVNoteBody =
                                    string.Empty;

                                    strItemKey = strVobjectData;

                                    // A UID is taken only when the BEGIN line itself holds both
                                    // UID: and END:VNOTE. Removing iKeyPos + 10 characters drops
                                    // the four characters of UID: plus the six after them. The
                                    // kept text then stops one character before END:VNOTE.
                                    iKeyPos = strItemKey.IndexOf("UID:", 0);

                                    if (iKeyPos != -1)
                                    {
                                        strItemKey = strItemKey.Remove(0, iKeyPos + 10);

                                        iKeyPos = strItemKey.IndexOf("END:VNOTE", 0);

                                        if (iKeyPos != -1)
                                        {
                                            // If END:VNOTE starts the remaining text, the length
                                            // is -1 and Substring throws. The empty catch then
                                            // leaves strVNoteUID unchanged.
                                            strItemKey = strItemKey.Substring(0, iKeyPos - 1);

                                            // Double quotes are replaced with the NUL character
                                            // rather than removed, so the length of the text stays
                                            // the same.
                                            strItemKey = strItemKey.Replace('\"', '\0');

                                            strVNoteUID = strItemKey; /* Unique ID for Note item */
                                        }
                                    }

                                }
                            }
                            catch
                            {

                            }

                            // END:VNOTE
                            try
                            {
                                // Only a line that is exactly END:VNOTE, ignoring case, finishes
                                // the note. A line that merely contains it is only trimmed by the
                                // body branch below.
                                if (String.Equals(strVobjectData, "END:VNOTE", StringComparison.CurrentCultureIgnoreCase) == true)
                                {
                                    blIsNoteItem = true;

                                    // With no name row, the name is the body's first line. For
                                    // example, a body "Buy milk\nCall back" gives the name "Buy
                                    // milk", and a one-line body gives the whole body.
                                    if (strVNoteNAME.Length == 0)
                                    {
                                        iPos = strVNoteBody.IndexOf("\n");

                                        if (iPos != -1)
                                        {
                                            strVNoteNAME = strVNoteBody.Substring(0, iPos);
                                        }
                                        else
                                        {
                                            strVNoteNAME = strVNoteBody;
                                        }
                                    }

                                    objNote = new MapiNote(strVNoteNAME, strVNoteBody);
                                    // objDate comes from a NAME: row run through the date parser
                                    // below, or stays today if no such row parsed.
                                    objNote.CreationDate = objDate;

                                    iTotalItemsFound += 1;
                                    // Returning here leaves the reader on the line after
                                    // END:VNOTE, ready for the next call. blEOF is not touched, so
                                    // the caller's value stands.
                                    return objNote;
                                }
                            }
                            catch
                            {
                            }

                            // This branch runs before the field table, so the BODY: line itself is
                            // not appended twice. Body lines still pass through the table, though,
                            // so a continuation line starting with one of its keys is also read as
                            // that field.
                            if (blInBodyTag == true)
                            {
                                //Add Line feed
                                if (strVNoteBody.Length > 0)
                                    strVNoteBody = strVNoteBody + "\n";

                                // A line that contains END:VNOTE but is not exactly it ends the
                                // body. Only the text more than three characters before the marker
                                // is kept. If the marker starts within the first three characters,
                                // Substring throws and the line is dropped. The note is still
                                // returned only on a later exact END:VNOTE line.
                                if (strVobjectData.IndexOf("END:VNOTE", 0) != -1)
                                {
                                    blInBodyTag = false;
                                    iPos = strVobjectData.IndexOf("END:VNOTE", 0);
                                    string strBodyPart = strVobjectData.Substring(0, iPos - 3);
                                    strVNoteBody += strBodyPart;
                                }
                                else
                                    strVNoteBody += strVobjectData;
                            }

                            // The field table is consulted only after a BEGIN line in this call
                            // and before the END line returns.
                            if (blBeginEntryFound == true && blIsNoteItem == false)
                            {
                                // Each row pairs a key that must start the line with an alternate
                                // text. On a match, both texts are deleted from anywhere in the
                                // line and what remains is the value. Rows 0 and 1 go to the date
                                // parser, row 2 sets the note name, and row 4 starts the body.
                                string[][] ctArray = {
                                                       new[] {"NAME:","BEGIN:VNOTE"},
                                                       new[] {"STREET-ADDRESS;TYPE=HOME:","STREET-ADDRESS;TYPE=WORK:"},
                                                       new[] {"EMAIL;TYPE=INTERNET:","EMAIL;TYPE=INTERNET:"},
                                                       new[] {"AGENT:",""},
                                                       new[] {"BODY:","BODY;ENCODING=QUOTED-PRINTABLE:"}
                                                     };

                                // Must equal the number of rows in ctArray, or rows are skipped or
                                // indexing throws.
                                int iLength = 5;

                                for (int i = 0; i < iLength; i++)
                                {
                                    try
                                    {
                                        string strKey = ctArray[i][0];
                                        string strAltKey = ctArray[i][1];

                                        // Rows are tried in order, and the break after the switch
                                        // stops at the first match, so one line fills at most one
                                        // field.
                                        if (strVobjectData.IndexOf(strKey, 0) == 0)
                                        {
                                            // The untouched line is kept so the QUOTED-PRINTABLE
                                            // test below can see text that the replacements
                                            // remove.
                                            string strTempVobjectData = strVobjectData;

                                            // Replace removes every occurrence, so key text
                                            // repeated inside the value disappears too.
                                            strVobjectData = strVobjectData.Replace(strKey, "");
                                            strVobjectData = strVobjectData.Replace(strAltKey, "");
                                            strVobjectData = strVobjectData.Replace("\r", "");
                                            strVobjectData = strVobjectData.Replace("\n", "");

                                            switch (i)
                                            {
                                                case 2:
                                                    strVNoteNAME = strVobjectData;
                                                    break;
                                                case 3:
                                                    strVNoteRole = strVobjectData;
                                                    break;
                                                case 4:
                                                    strVNoteBody = strVobjectData;
                                                    // A BODY: line mentioning QUOTED-PRINTABLE anywhere
                                                    // keeps only its own value, and the lines after it
                                                    // are not collected.
                                                    if ((strTempVobjectData.IndexOf("QUOTED-PRINTABLE", 0) == -1))
                                                        blInBodyTag = true;
                                                    break;
                                                case 0:
                                                case 1:
                                                    string strYear = string.Empty;
                                                    string strDay = string.Empty;
                                                    string strHour = string.Empty;
                                                    string strMonth = string.Empty;
                                                    string strMinute = string.Empty;
                                                    string strSecond = string.Empty;
                                                    // The date parser reads a value shaped like
                                                    // year-month-day hour:minute:second, cutting off
                                                    // each part at its separator in turn. A part whose
                                                    // separator is missing stays empty and takes its
                                                    // default below.
                                                    string strDate = strVobjectData;

                                                    iPos = strDate.IndexOf('-', 0);
                                                    if (iPos != -1)
                                                    {
                                                        strYear = strDate.Substring(0, iPos);

                                                        // A year segment longer than four characters keeps
                                                        // only its last four, so ":1234" becomes "1234".
                                                        if (strYear.Length > 4)
                                                            strYear = strYear.Substring(strYear.Length - 4, 4);

                                                        strDate = strDate.Remove(0, iPos + 1);
                                                    }

                                                    iPos = strDate.IndexOf('-', 0);
                                                    if (iPos != -1)
                                                    {
                                                        strMonth = strDate.Substring(0, iPos);
                                                        strDate = strDate.Remove(0, iPos + 1);
                                                    }

                                                    iPos = strDate.IndexOf(' ', 0);
                                                    if (iPos != -1)
                                                    {
                                                        strDay = strDate.Substring(0, iPos);
                                                        strDate = strDate.Remove(0, iPos + 1);
                                                    }

                                                    iPos = strDate.IndexOf(':', 0);
                                                    if (iPos != -1)
                                                    {
                                                        strHour = strDate.Substring(0, iPos);
                                                        strDate = strDate.Remove(0, iPos + 1);
                                                    }

                                                    // With a second colon, the rest is the seconds, cut
                                                    // to two characters, so "30Z" gives 30. Without one,
                                                    // everything left becomes the minute. A value with
                                                    // no separators at all therefore lands wholly in the
                                                    // minute.
                                                    iPos = strDate.IndexOf(':', 0);
                                                    if (iPos != -1)
                                                    {
                                                        strMinute = strDate.Substring(0, iPos);
                                                        strDate = strDate.Remove(0, iPos + 1);
                                                        strSecond = strDate;
                                                        if (strSecond.Length > 2)
                                                            strSecond = strSecond.Substring(0, 2);
                                                    }
                                                    else
                                                        strMinute = strDate;

                                                    // Every empty part falls back to a fixed default:
                                                    // year 2005, month 12, day 31, and zero for the
                                                    // hour, minute and second.
                                                    if (strYear.Length <= 0)
                                                        strYear = "2005";

                                                    if (strMonth.Length <= 0)
                                                        strMonth = "12";

                                                    if (strDay.Length <= 0)
                                                        strDay = "31";

                                                    if (strMinute.Length <= 0)
                                                        strMinute = "00";

                                                    if (strHour.Length <= 0)
                                                        strHour = "00";

                                                    if (strSecond.Length <= 0)
                                                        strSecond = "00";

                                                    // Convert.ToInt32 throws on non-numeric text, and
                                                    // the DateTime constructor throws on out-of-range
                                                    // parts such as month 13. Either exception is caught
                                                    // by the row's empty catch, so the line is skipped
                                                    // and the date keeps its earlier value.
                                                    int iYr = Convert.ToInt32(strYear);
                                                    int iMon = Convert.ToInt32(strMonth);
                                                    int iDay = Convert.ToInt32(strDay);
                                                    int iHr = Convert.ToInt32(strHour);
                                                    int iMin = Convert.ToInt32(strMinute);
                                                    int iSec = Convert.ToInt32(strSecond);

                                                    DateTime objCurDate = new DateTime(iYr, iMon, iDay, iHr, iMin, iSec);

                                                    // Row 0 fills objDate, which becomes the note's
                                                    // CreationDate. Row 1 fills objRevDate.
                                                    if (i == 0)
                                                    {
                                                        objDate = objCurDate;
                                                    }
                                                    else
                                                    {
                                                        if (i == 1)
                                                        {
                                                            objRevDate = objCurDate;
                                                        }
                                                    }
                                                    break;
                                            }
                                            break;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                        }
                        catch
                        {
                        }
                    }
                    // Reached only when the stream runs out or a stop is requested, with no
                    // complete note left to return.
                    fpRead.Close();

                }
                // blEOF true with a null result tells the caller no more notes will come from this
                // reader.
                blEOF = true;
                return null;
            }
            catch
            {
                // An exception outside the per-line handlers also ends reading, but returns
                // without reaching Close.
                blEOF = true;
                return null;
            }
        }


        //Function for generating MapiTask(TasK) Object for vCard file
        public MapiTask CreateTaskVcfFile(StreamReader fpRead, int iItemNo, ref int iTotalItemsFound, ref bool blEOF)
        {
            // Each call returns at most one task. It is built from the lines between a BEGIN:VC
            // line and the next line starting with END:VC, and the reader is left positioned after
            // that line.
            try
            {
                MapiTask objTask = null;
                string strVobjectData = String.Empty;
                if (fpRead != null)
                {
                    // blIsCalendarItem is set only when the END line is found, which returns at
                    // once, so the field table runs for every line in between.
                    bool blBeginEntryFound = false;
                    bool blIsCalendarItem = false;

                    // objDate becomes the task's start and objRevDate its due date. Both start as
                    // today at midnight.
                    DateTime objDate = DateTime.Today;
                    DateTime objRevDate = DateTime.Today;

                    String strVCalClass = String.Empty;
                    String strVCalUID = String.Empty;
                    String strVCalSummary = String.Empty;
                    String strVCalAgent = String.Empty;

                    int iPos = -1;
                    int iKeyPos = -1;

                    while ((strVobjectData = fpRead.ReadLine()) != null)
                    {
                        try
                        {

                            strVobjectData = strVobjectData.Replace(Environment.NewLine, "");

                            // Stopping breaks out to the Close below and reports end of file,
                            // dropping any task that is half read.
                            if (this.blStopJob == true)
                            {
                                break;
                            }

                            string strItemKey = String.Empty;
                            if (strVobjectData.Length >= 8)
                                strItemKey = strVobjectData.Substring(0, 8);
                            else
                                strItemKey = strVobjectData.Substring(0, strVobjectData.Length);

                            // BEGIN:VCALENDAR
                            try
                            {
                                // A line opens an entry if its first eight characters are BEGIN:VC
                                // or if it contains BEGIN:VC anywhere, ignoring case either way.
                                if (String.Equals(strItemKey, "BEGIN:VC", StringComparison.CurrentCultureIgnoreCase) == true ||
                                     strVobjectData.IndexOf("BEGIN:VC", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    blBeginEntryFound = true;
                                    blIsCalendarItem = false;

                                    // Only the summary is cleared on a new BEGIN. The agent and
                                    // dates keep any values already read in this call.
                                    strVCalSummary = string.Empty;

                                    strItemKey = strVobjectData;

                                    // UID handling matches the note reader, with END:VC as the
                                    // closing marker. A failing Substring is swallowed, leaving
                                    // strVCalUID unchanged.
                                    iKeyPos = strItemKey.IndexOf("UID:", 0);

                                    if (iKeyPos != -1)
                                    {
                                        strItemKey = strItemKey.Remove(0, iKeyPos + 10);

                                        iKeyPos = strItemKey.IndexOf("END:VC", 0);

                                        if (iKeyPos != -1)
                                        {
                                            strItemKey = strItemKey.Substring(0, iKeyPos - 1);

                                            strItemKey = strItemKey.Replace('\"', '\0');

                                            strVCalUID = strItemKey;
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }

                            // END:VCALENDAR
                            try
                            {
                                // A line starting with "END:VC" (ignoring case), such as
                                // "END:VCALENDAR", closes an entry.
                                if (strVobjectData.StartsWith("END:VC", StringComparison.CurrentCultureIgnoreCase) == true)
                                {
                                    blIsCalendarItem = true;

                                    // objDate and objRevDate come from the DTSTART and DTEND rows.
                                    // Either one stays DateTime.Today if its row was absent or
                                    // failed to parse.
                                    objTask = new MapiTask(strVCalSummary, string.Empty, objDate, objRevDate);

                                    // Owner is the text after AGENT: on the last AGENT row, or
                                    // empty if there was none.
                                    objTask.Users.Owner = strVCalAgent;

                                    // The count rises only when a task is returned, and blEOF is
                                    // left as the caller set it.
                                    iTotalItemsFound += 1;

                                    return objTask;
                                }
                            }
                            catch
                            {
                            }

                            // The field table runs only after a BEGIN line has been seen in this
                            // call.
                            if (blBeginEntryFound == true && blIsCalendarItem == false)
                            {
                                // Row 0 feeds a class string, rows 1 and 2 feed the start and end
                                // dates, row 3 the summary, and row 4 the agent. On a match, the
                                // key and alternate text are deleted from the whole line.
                                string[][] ctArray = {
                                                       new[] {"NAME\x003a","CALSCALE\x003a"},
                                                       new[] {"DTSTART","DTSTART\x003a"},
                                                       new[] {"DTEND","DTEND\x003a"},
                                                       new[] {"SUMMARY:","BEGIN:VC"},
                                                       new[] {"AGENT:","AGENT:"}
                                                     };

                                // Must equal the number of rows in ctArray.
                                int iLength = 5;

                                for (int i = 0; i < iLength; i++)
                                {
                                    try
                                    {
                                        string strKey = ctArray[i][0];
                                        string strAltKey = ctArray[i][1];

                                        // Rows 1 and 2 match on "DTSTART" or "DTEND" without a
                                        // colon. The first Replace removes only the bare key, and
                                        // the second string is then a no-op.
                                        if (strVobjectData.IndexOf(strKey, 0) == 0)
                                        {
                                            strVobjectData = strVobjectData.Replace(strKey, "");
                                            strVobjectData = strVobjectData.Replace(strAltKey, "");
                                            strVobjectData = strVobjectData.Replace("\r", "");
                                            strVobjectData = strVobjectData.Replace("\n", "");

                                            switch (i)
                                            {
                                                // For SUMMARY:, the alternate text BEGIN:VC is also
                                                // deleted, so a summary carrying that text loses it.
                                                case 3:
                                                    strVCalSummary = strVobjectData;
                                                    break;
                                                case 4:
                                                    strVCalAgent = strVobjectData;
                                                    break;
                                                case 0:
                                                case 1:
                                                case 2:
                                                    string strYear = string.Empty;
                                                    string strDay = string.Empty;
                                                    string strHour = string.Empty;
                                                    string strMonth = string.Empty;
                                                    string strMinute = string.Empty;
                                                    string strSecond = string.Empty;
                                                    // The parser is the same one the note reader uses.
                                                    // For a DTSTART line the value still holds what
                                                    // followed the bare key, such as ":1234-…". The
                                                    // four-character year cut drops that leading colon.
                                                    // Any parameters before the colon leave a longer
                                                    // prefix, which the cut also trims as long as the
                                                    // year is the last four characters.
                                                    string strDate = strVobjectData;

                                                    iPos = strDate.IndexOf('-', 0);
                                                    if (iPos != -1)
                                                    {
                                                        strYear = strDate.Substring(0, iPos);

                                                        if (strYear.Length > 4)
                                                            strYear = strYear.Substring(strYear.Length - 4, 4);

                                                        strDate = strDate.Remove(0, iPos + 1);
                                                    }

                                                    iPos = strDate.IndexOf('-', 0);
                                                    if (iPos != -1)
                                                    {
                                                        strMonth = strDate.Substring(0, iPos);
                                                        strDate = strDate.Remove(0, iPos + 1);
                                                    }

                                                    iPos = strDate.IndexOf(' ', 0);
                                                    if (iPos != -1)
                                                    {
                                                        strDay = strDate.Substring(0, iPos);
                                                        strDate = strDate.Remove(0, iPos + 1);
                                                    }

                                                    iPos = strDate.IndexOf(':', 0);
                                                    if (iPos != -1)
                                                    {
                                                        strHour = strDate.Substring(0, iPos);
                                                        strDate = strDate.Remove(0, iPos + 1);
                                                    }

                                                    iPos = strDate.IndexOf(':', 0);
                                                    if (iPos != -1)
                                                    {
                                                        strMinute = strDate.Substring(0, iPos);
                                                        strDate = strDate.Remove(0, iPos + 1);
                                                        strSecond = strDate;
                                                        if (strSecond.Length > 2)
                                                            strSecond = strSecond.Substring(0, 2);
                                                    }
                                                    else
                                                        strMinute = strDate;

                                                    // The defaults for missing parts are the same as in
                                                    // the note reader.
                                                    if (strYear.Length <= 0)
                                                        strYear = "2005";

                                                    if (strMonth.Length <= 0)
                                                        strMonth = "12";

                                                    if (strDay.Length <= 0)
                                                        strDay = "31";

                                                    if (strMinute.Length <= 0)
                                                        strMinute = "00";

                                                    if (strHour.Length <= 0)
                                                        strHour = "00";

                                                    if (strSecond.Length <= 0)
                                                        strSecond = "00";

                                                    // A non-numeric or out-of-range part throws here and
                                                    // the row's catch skips the line. This is how a
                                                    // DTSTART or DTEND in another layout leaves the date
                                                    // at today.
                                                    int iYr = Convert.ToInt32(strYear);
                                                    int iMon = Convert.ToInt32(strMonth);
                                                    int iDay = Convert.ToInt32(strDay);
                                                    int iHr = Convert.ToInt32(strHour);
                                                    int iMin = Convert.ToInt32(strMinute);
                                                    int iSec = Convert.ToInt32(strSecond);

                                                    DateTime objCurDate = new DateTime(iYr, iMon, iDay, iHr, iMin, iSec);

                                                    // The class text is built from the value after key
                                                    // removal, not from the parsed date. Every T and Z
                                                    // is deleted, and each semicolon becomes a space.
                                                    string strDateText = strVobjectData;
                                                    strDateText = strDateText.Replace("T", "");
                                                    strDateText = strDateText.Replace("Z", "");
                                                    strDateText = strDateText.Replace(";", " ");

                                                    // Row 0 only builds strVCalClass, row 1 sets the
                                                    // start date and row 2 sets the end date. The value
                                                    // of objCurDate from row 0 is not used.
                                                    if (i == 0)
                                                    {
                                                        strDateText += "<ClassItem>";
                                                        strVCalClass = strDateText;
                                                    }
                                                    else
                                                    {
                                                        if (i == 1)
                                                        {
                                                            objDate = objCurDate;
                                                        }
                                                        else
                                                        {
                                                            if (i == 2)
                                                            {
                                                                objRevDate = objCurDate;
                                                            }
                                                        }
                                                    }
                                                    break;
                                            }
                                            // Leaves the row loop after the first matching row, so
                                            // one line fills one field.
                                            break;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                        }
                        catch
                        {
                        }
                    }
                    // Reached when the stream is exhausted or a stop was requested, with no
                    // complete task to return.
                    fpRead.Close();
                }
                // blEOF true with a null result means this reader has no more tasks.
                blEOF = true;
                return null;
            }
            catch
            {
                // An exception outside the per-line handlers ends reading in the same way, without
                // reaching Close.
                blEOF = true;
                return null;
            }
        }


        //This function is used to convert a c.net DateTime value to a 
        //FILETIME struct-like byte array
        private static byte[] ConvertDateTimeToFileTimeBytes(DateTime objDate)
        {
            //Convert the date to a long date-time value.
            Int64 lDate = objDate.ToFileTime();

            //Put that date-time value into a byte array in the same
            //format as the FILETIME struct.
            byte[] returnValue = new byte [8];
            // The value is a count of 100-nanosecond ticks from DateTime.ToFileTime. Bytes are
            // stored low byte first, little-endian, matching the FILETIME low and high halves. For
            // example, 0x0102030405060708 becomes 08 07 06 05 04 03 02 01.
            returnValue[0] = (byte)((lDate & 0x000000ff));
            returnValue[1] = (byte)((lDate & 0x0000ff00) >> 8);
            returnValue[2] = (byte)((lDate & 0x00ff0000) >> 16);
            // The mask is an unsigned 32-bit literal widened to long, so the AND keeps only byte 3
            // before the shift.
            returnValue[3] = (byte)((lDate & 0xff000000) >> 24);
            returnValue[4] = (byte)((lDate & 0xff00000000) >> 32);
            returnValue[5] = (byte)((lDate & 0xff0000000000) >> 40);
            returnValue[6] = (byte)((lDate & 0xff000000000000) >> 48);
            // The top mask fits only in ulong, and C# rejects mixing long and ulong in an AND.
            // Casting to ulong also makes the shift fill with zeros.
            returnValue[7] = (byte)(((ulong)lDate & 0xff00000000000000) >> 56);

            return returnValue;
        }



        //Function for generating MapiCalendar(Calendar) object for vCard file
        public MapiCalendar CreateCalendarVcfFile(string strDirectory, StreamReader fpRead, int iItemNo, ref int iTotalItemsFound, ref bool blEOF, ref Appointment objApp)
        {
            // Each call collects the raw text of one vCalendar block from the reader. Aspose loads
            // it as an Appointment, and it comes back as a MapiCalendar, with the loaded
            // Appointment handed back through objApp.
            try
            {
                string strVobjectData = string.Empty;
                if (fpRead != null)
                {
                    // True while lines between BEGIN:VCAL and END:VCALENDAR are being gathered
                    // into strICalData.
                    bool blObjectMapicalendarKey = false;
                    string strICalData = string.Empty;
                    while ((strVobjectData = fpRead.ReadLine()) != null)
                    {
                        try
                        {
                            strVobjectData = strVobjectData.Replace(Environment.NewLine, "");

                            // A stop request breaks out to the Close below, so a partly gathered
                            // block is dropped.
                            if (this.blStopJob == true)
                            {
                                break;
                            }

                            string strItemKey = strVobjectData;

                            // BEGIN:VCALENDAR
                            try
                            {
                                // The search is case-sensitive and matches BEGIN:VCAL anywhere in
                                // the line. A second BEGIN:VCAL before the END restarts the
                                // buffer, discarding what had been gathered.
                                if (strItemKey.IndexOf("BEGIN:VCAL", 0) != -1)
                                {
                                    blObjectMapicalendarKey = true;
                                    // The buffer always starts with the fixed marker text, so any
                                    // other text on the BEGIN line is not copied.
                                    strICalData = "BEGIN:VCAL";

                                    strICalData += Environment.NewLine;
                                }
                                else
                                {
                                    if (blObjectMapicalendarKey == true)
                                    {
                                        // Any line containing END:VCALENDAR, case-sensitively,
                                        // closes the block.
                                        if (strItemKey.IndexOf("END:VCALENDAR", 0) != -1)
                                        {
                                            blObjectMapicalendarKey = false;

                                            // The closing marker is added without a trailing
                                            // newline, so it is the last text in the block.
                                            strICalData += "END:VCALENDAR";

                                            string strFinalData = strICalData;

                                            // The buffer is cleared before parsing so a later
                                            // BEGIN starts from empty text.
                                            strICalData = string.Empty;

                                            try
                                            {
                                                // UnfoldLines rewrites the text in place through
                                                // ref. Any exception from it is ignored, and the
                                                // text stays as it was built.
                                                UnfoldLines(ref strFinalData);
                                            }
                                            catch
                                            {
                                            }

                                            MapiCalendar objMapiCalendar = null;

                                            if (strFinalData.Length > 0)
                                            {
                                                try
                                                {

                                                    int iPos = -1;
                                                    int iPos1 = -1;
                                                    // The search is made again on the final text to
                                                    // bound the block. If either marker is missing,
                                                    // strICalBody stays empty.
                                                    iPos = strFinalData.IndexOf("BEGIN:VCAL", 0);
                                                    if (iPos != -1)
                                                    {
                                                        iPos1 = strFinalData.IndexOf("END:VCALENDAR", iPos);
                                                    }

                                                    string strICalBody = string.Empty;
                                                    if (iPos != -1 && iPos1 != -1)
                                                    {
                                                        // The block runs from BEGIN:VCAL up to just before
                                                        // END:VCALENDAR. A newline and the end marker are
                                                        // then appended, so the file ends with END:VCALENDAR
                                                        // on its own line.
                                                        strICalBody = strFinalData.Substring(iPos, iPos1 - iPos);
                                                        strICalBody += Environment.NewLine + "END:VCALENDAR";
                                                        strFinalData = strFinalData.Remove(0, iPos1);
                                                    }
                                                    // Every call uses the same file name in the temp
                                                    // folder and deletes any earlier copy before
                                                    // writing.
                                                    string tempfile = Path.GetTempPath();
                                                    tempfile = tempfile + "\\" + "icalconvert" + ".ics";

                                                    if (File.Exists(tempfile))
                                                        File.Delete(tempfile);
                                                    // These replacements run in order on the whole text.
                                                    // CREATED, DTSTART and DTEND replace their
                                                    // counterparts, and the text DUID is deleted
                                                    // wherever it appears, even inside other words.
                                                    strICalBody = strICalBody.Replace("DCREATED", "CREATED");
                                                    strICalBody = strICalBody.Replace("DUID", "");
                                                    strICalBody = strICalBody.Replace("LocalStart", "DTSTART");
                                                    strICalBody = strICalBody.Replace("LocalEnd", "DTEND");                                                    
                                                    // Encoding.GetBytes writes no byte-order mark, so
                                                    // the file starts directly with the BEGIN marker.
                                                    File.WriteAllBytes(tempfile, Encoding.UTF8.GetBytes(strICalBody));
                                                    Appointment oAppointment = Appointment.Load(tempfile); 
                                                    // objApp is set before the conversion steps, so the
                                                    // caller can hold this Appointment even when a later
                                                    // step fails and null is returned.
                                                    objApp = oAppointment;
                                                    MailMessage oMailMessage = new MailMessage();
                                                    // The appointment becomes an alternate view of a new
                                                    // MailMessage. It is then converted to a MapiMessage
                                                    // and to its typed MAPI item, which is cast to
                                                    // MapiCalendar.
                                                    oMailMessage.AddAlternateView(oAppointment.RequestApointment());
                                                    MapiMessage objMapiMessage = MapiMessage.FromMailMessage(oMailMessage);
                                                    objMapiCalendar = (MapiCalendar)objMapiMessage.ToMapiMessageItem();
                                                }
                                                catch
                                                {
                                                    // A failure in loading, converting or casting yields
                                                    // a null calendar for this block without stopping
                                                    // the file.
                                                    objMapiCalendar = null;
                                                }
                                            }

                                            // The count rises for every closed block, including
                                            // one whose conversion failed.
                                            iTotalItemsFound += 1;

                                            // blEOF is not changed here, so the caller must use
                                            // blEOF, not a null result, to tell a failed block
                                            // from the end of the file.
                                            return objMapiCalendar;
                                        }
                                        else
                                        {
                                            // Lines inside the block are kept as read, each
                                            // followed by Environment.NewLine. Lines outside any
                                            // block are discarded.
                                            strICalData += strItemKey;
                                            strICalData += Environment.NewLine;
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        catch
                        {
                        }
                    }
                    // Reached only after the stream runs out or a stop was requested, with no open
                    // block completed.
                    fpRead.Close();
                }
                // blEOF true with a null result means no more calendar items can come from this
                // reader.
                blEOF = true;
                return null;
            }
            catch
            {
                // An exception outside the per-line handlers also ends reading, without reaching
                // Close.
                blEOF = true;
                return null;
            }
        }
    }
}
