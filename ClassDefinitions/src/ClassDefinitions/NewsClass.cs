/*
 * A plain data record for one news item: its subject, body, attachment count, uploader, creation
 * time and read flag.
 */
using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A news item published to every user.
    /// </summary>
    public class NewsClass
    {
        public long ID { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public int Attachments { get; set; }

        public string UsernameOfUploader { get; set; }

        /// <summary>
        /// DateTimeDP keeps this moment in UTC and shows it in this computer's local time.
        /// </summary>
        public DateTimeDP TimeMade { get; set; }

        public bool Read { get; set; }
    }
}
