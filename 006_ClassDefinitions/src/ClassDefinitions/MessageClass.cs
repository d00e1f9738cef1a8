using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A message sent between users of the cloud database.
    /// </summary>
    public class MessageClass
    {
        public TypeOfMessage MessageType { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public long UserIDUploadeder { get; set; }

        public string UserNameOfSender { get; set; }

        public DateTimeDP TimeSent { get; set; }

        public bool Read { get; set; }
    }
}
