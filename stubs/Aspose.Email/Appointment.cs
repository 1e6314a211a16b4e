// Stand-in for Aspose.Email.Calendar.Appointment (Aspose.Email needs a paid licence): reads one
// iCalendar event (start, end, summary, location, description) and gives it back as a request view.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Aspose.Email.Calendar
{
    public class Appointment
    {
        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }
        public string Summary { get; private set; }
        public string Location { get; private set; }
        public string Description { get; private set; }

        public static Appointment Load(string path) { return Parse(File.ReadAllText(path)); }

        /// <summary>Reads the first VEVENT of the text; throws FormatException when it has none or its dates do not parse.</summary>
        internal static Appointment Parse(string text)
        {
            var appointment = new Appointment { Summary = "", Location = "", Description = "" };
            bool inEvent = false, hasStart = false;
            // Lines are split but never unfolded, so a long property folded onto a line starting
            // with a space loses its continuation, which is then skipped or misread; the public
            // class unfolds folded lines as iCalendar requires.
            foreach (string rawLine in text.Replace("\r\n", "\n").Split('\n'))
            {
                string line = rawLine.Trim();
                if (line.Equals("BEGIN:VEVENT", StringComparison.OrdinalIgnoreCase)) { inEvent = true; continue; }
                if (line.Equals("END:VEVENT", StringComparison.OrdinalIgnoreCase)) break;
                int colon = line.IndexOf(':');
                if (!inEvent || colon < 1)
                    continue;
                // Parameters after ';', such as TZID, are dropped here, so a zoned time is read
                // without its zone, unlike the public class.
                string name = line.Substring(0, colon).Split(';')[0].ToUpperInvariant();
                string value = line.Substring(colon + 1);
                switch (name)
                {
                    case "DTSTART": appointment.StartDate = ParseDate(value); hasStart = true; break;
                    case "DTEND": appointment.EndDate = ParseDate(value); break;
                    case "SUMMARY": appointment.Summary = Unescape(value); break;
                    case "LOCATION": appointment.Location = Unescape(value); break;
                    case "DESCRIPTION": appointment.Description = Unescape(value); break;
                }
            }
            if (!hasStart)
                throw new FormatException("The calendar holds no event with a start date.");
            if (appointment.EndDate == DateTime.MinValue)
                appointment.EndDate = appointment.StartDate;
            return appointment;
        }

        static DateTime ParseDate(string value)
        {
            string[] formats = { "yyyyMMdd'T'HHmmss'Z'", "yyyyMMdd'T'HHmmss", "yyyyMMdd" };
            var styles = value.EndsWith("Z") ? DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal : DateTimeStyles.None;
            return DateTime.ParseExact(value.Trim(), formats, CultureInfo.InvariantCulture, styles);
        }

        static string Unescape(string value)
        {
            return value.Replace("\\n", "\n").Replace("\\N", "\n").Replace("\\,", ",").Replace("\\;", ";").Replace("\\\\", "\\");
        }

        static string Escape(string value)
        {
            return value.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\n", "\\n");
        }

        /// <summary>The event as an iCalendar request (METHOD:REQUEST), for a mail message's alternate view.</summary>
        public AlternateView RequestApointment()
        {
            var ics = new StringBuilder();
            ics.Append("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nMETHOD:REQUEST\r\nBEGIN:VEVENT\r\n");
            ics.Append("DTSTART:" + StartDate.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture) + "\r\n");
            ics.Append("DTEND:" + EndDate.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture) + "\r\n");
            ics.Append("SUMMARY:" + Escape(Summary) + "\r\n");
            ics.Append("LOCATION:" + Escape(Location) + "\r\n");
            ics.Append("DESCRIPTION:" + Escape(Description) + "\r\n");
            ics.Append("END:VEVENT\r\nEND:VCALENDAR\r\n");
            return new AlternateView(ics.ToString(), "text/calendar; method=REQUEST");
        }
    }
}
