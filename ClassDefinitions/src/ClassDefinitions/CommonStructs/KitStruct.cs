namespace ClassDefinitions.CommonStructs
{
    /// <summary>
    /// A machine control kit: a coordinator and the company it belongs to.
    /// </summary>
    public struct KitStruct
    {
        public long ID { get; set; }

        public int CoordinatorSerialNumber { get; set; }

        public long CompanyID { get; set; }

        public string CompanyName { get; set; }

        public string Comments { get; set; }
    }
}
