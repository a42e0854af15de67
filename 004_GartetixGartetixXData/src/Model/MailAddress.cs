namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// One e-mail address of a contact.
    /// </summary>
    public abstract class MailAddress : ModelBase
    {
        public EmailAddressType Type { get; set; }

        public string Address { get; set; }

        public string Comment { get; set; }

        public bool IsDefault { get; set; }
    }
}
