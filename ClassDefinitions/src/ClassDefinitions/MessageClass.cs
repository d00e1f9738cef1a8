using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A message sent between users of the cloud database.
    /// </summary>
    public class MessageClass
    {
        public long ID { get; set; }

        public TypeOfMessage MessageType { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public long UserIDUploader { get; set; }

        public string UserNameOfSender { get; set; }

        /// <summary>
        /// The user whose copy of the message this is; its read flag is that user's.
        /// </summary>
        public long UserIDRecipient { get; set; }

        public DateTimeDP TimeSent { get; set; }

        public bool Read { get; set; }
    }
}
