namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// One telephone number of a contact.
    /// </summary>
    public abstract class Telephone : ModelBase
    {
        public PhoneNumberType Type { get; set; }

        public string Number { get; set; }

        public string Comment { get; set; }

        public bool IsDefault { get; set; }
    }
}
