using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A feature request or suggestion sent by a user.
    /// </summary>
    public class FeaturesClass
    {
        public long ID { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public int Attachments { get; set; }

        public string UsernameOfUploader { get; set; }

        public DateTimeDP TimeMade { get; set; }
    }
}
