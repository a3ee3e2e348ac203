/*
 * Holds fixed, untranslated name strings for the mail task's settings. Inside this namespace, an
 * unqualified NonLocalizedStrings resolves to this class before the one in JALLELIX.Xml.Scripting,
 * because C# searches the innermost namespace first.
 */
namespace JALLELIX.Xml.Scripting.Tasks.Mail
{
    internal static class NonLocalizedStrings
    {
        public const string Host = "Host";
        public const string User = "User";
        public const string Password = "Password";
        public const string Port = "port";
        public const string EnableSsl = "EnableSsl";
        public const string From = "From";
        public const string To = "To";
        public const string Cc = "Cc";
        public const string Bcc = "Bcc";
        public const string Subject = "Subject";
        public const string Body = "Body";
        public const string IsHTML = "IsHTML";
        public const string Display = "Display";
        public const string Attachment = "Attachment";
        public const string Attachments = "Attachments";
        public const string Name = "Name";
    }
}
