namespace ClassDefinitions
{
    /// <summary>
    /// The limits, in metres, within which a benchmark test is approved or questionable.
    /// </summary>
    public class BenchmarkAccuracyClass
    {
        public BenchmarkAccuracyClass(string name)
        {
            Name = name;
        }

        public long ID { get; set; }

        public long CompanyID { get; set; }

        public string Name { get; set; }

        public double ApprovedHorisontal { get; set; }

        public double ApprovedVertical { get; set; }

        public double QuestionableHorisontal { get; set; }

        public double QuestionableVertical { get; set; }
    }
}
