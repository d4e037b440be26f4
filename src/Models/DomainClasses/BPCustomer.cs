/*
 * Carries one customer record as twelve string properties with public setters and no logic, so
 * nothing checks that a value is present, well-formed or of any length.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class BPCustomer
    {
        public string customerName { get; set; }
        public string CompanyName { get; set; }
        public string CustType { get; set; }
        public string Fin { get; set; }
        public string MobileNumber { get; set; }
        public string MailID { get; set; }
        public string FloorNo { get; set; }
        public string RoomNo { get; set; }
        public string Saddress1 { get; set; }
        public string Saddress2 { get; set; }
        public string Saddress3 { get; set; }
        public string SPostalCode { get; set; }
    }
}
