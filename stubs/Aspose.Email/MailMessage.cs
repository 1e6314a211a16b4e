// Stand-in for Aspose.Email's MailMessage and AlternateView (Aspose.Email needs a paid licence).
// Only the members PSTConverterWizard calls; the MIME work is handed to MimeKit.
using System.IO;
using MimeKit;

namespace Aspose.Email
{
    public class MailMessage
    {
        internal readonly MimeMessage Mime;

        public MailMessage() : this(new MimeMessage()) { }

        internal MailMessage(MimeMessage mime) { Mime = mime; }

        public static MailMessage Load(string path) { return new MailMessage(MimeMessage.Load(path)); }

        public void Save(string path) { Mime.WriteTo(path); }

        public string Subject { get { return Mime.Subject; } set { Mime.Subject = value; } }

        public string Body { get { return Mime.TextBody; } }

        public string HtmlBody { get { return Mime.HtmlBody; } }

        internal AlternateView AlternateView { get; private set; }

        /// <summary>Adds the view as a part of its own media type beside the message body.</summary>
        public void AddAlternateView(AlternateView view)
        {
            AlternateView = view;
            var contentType = ContentType.Parse(view.MediaType);
            var part = new TextPart(contentType.MediaSubtype) { Text = view.Content };
            foreach (var parameter in contentType.Parameters)
                part.ContentType.Parameters.Add(parameter.Name, parameter.Value);
            var alternative = Mime.Body as Multipart;
            if (alternative == null)
            {
                alternative = new Multipart("alternative");
                if (Mime.Body != null)
                    alternative.Add(Mime.Body);
                Mime.Body = alternative;
            }
            alternative.Add(part);
        }
    }

    public class AlternateView
    {
        public AlternateView(string content, string mediaType)
        {
            Content = content;
            MediaType = mediaType;
        }

        public string Content { get; private set; }

        public string MediaType { get; private set; }
    }
}
