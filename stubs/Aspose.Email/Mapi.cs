// Stand-in for Aspose.Email.Mapi (Aspose.Email needs a paid licence): the MAPI items the vCard
// readers of PSTConverterWizard build, with the values they read back.
using System;
using Aspose.Email.Calendar;

namespace Aspose.Email.Mapi
{
    /// <summary>
    /// Message, calendar, note and task items share Subject and Body through one interface. In this
    /// stub MapiMessage only reads through to the MailMessage it wraps, and ToMapiMessageItem picks
    /// MapiCalendar solely from a text/calendar alternate view, which Appointment parses.
    /// </summary>
    public interface IMapiMessageItem
    {
        string Subject { get; }
        string Body { get; }
    }

    public class MapiMessage : IMapiMessageItem
    {
        readonly MailMessage message;

        MapiMessage(MailMessage message) { this.message = message; }

        public static MapiMessage FromMailMessage(MailMessage message) { return new MapiMessage(message); }

        public string Subject { get { return message.Subject; } }

        public string Body { get { return message.Body; } }

        /// <summary>A calendar request becomes a MapiCalendar; any other message stays a MapiMessage.</summary>
        public IMapiMessageItem ToMapiMessageItem()
        {
            AlternateView view = message.AlternateView;
            if (view == null || !view.MediaType.StartsWith("text/calendar", StringComparison.OrdinalIgnoreCase))
                return this;
            Appointment appointment = Appointment.Parse(view.Content);
            return new MapiCalendar(appointment.Location, appointment.Summary, appointment.Description, appointment.StartDate, appointment.EndDate);
        }
    }

    public class MapiCalendar : IMapiMessageItem
    {
        public MapiCalendar(string location, string subject, string body, DateTime startDate, DateTime endDate)
        {
            Location = location;
            Subject = subject;
            Body = body;
            StartDate = startDate;
            EndDate = endDate;
        }

        public string Location { get; private set; }
        public string Subject { get; private set; }
        public string Body { get; private set; }
        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }
    }

    public class MapiNote : IMapiMessageItem
    {
        public MapiNote(string subject, string body)
        {
            Subject = subject;
            Body = body;
        }

        public string Subject { get; private set; }
        public string Body { get; private set; }
        public DateTime CreationDate { get; set; }
    }

    public class MapiTask : IMapiMessageItem
    {
        public MapiTask(string subject, string body, DateTime startDate, DateTime dueDate)
        {
            Subject = subject;
            Body = body;
            StartDate = startDate;
            DueDate = dueDate;
            Users = new MapiTaskUsers();
        }

        public string Subject { get; private set; }
        public string Body { get; private set; }
        public DateTime StartDate { get; private set; }
        public DateTime DueDate { get; private set; }
        public MapiTaskUsers Users { get; private set; }
    }

    public class MapiTaskUsers
    {
        public string Owner { get; set; }
    }
}
