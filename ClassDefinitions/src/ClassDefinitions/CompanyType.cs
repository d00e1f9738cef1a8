namespace ClassDefinitions
{
    /// <summary>
    /// The kind of a company. The values run 0, 1, 2 without gaps, because CompanyDetailForm lists
    /// them in this order and casts the selected index back.
    /// </summary>
    public enum CompanyType
    {
        Manufacturer,
        Customer,
        Dealer
    }
}
