using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions.CommonStructs
{
    /// <summary>
    /// A backup of a machine control coordinator stored in the cloud database.
    /// </summary>
    public struct BackupStruct
    {
        public long ID { get; set; }

        public int CoordinatorSerialNumber { get; set; }

        public string CompanyName { get; set; }

        public long UserIDUploader { get; set; }

        public string UserNameUploader { get; set; }

        public DateTimeDP BackupTaken { get; set; }

        public bool OfficialBackup { get; set; }
    }
}
