/*
 * One patient's ids, names, birth date, cell phone and zip; DOB is kept as text, not as a date.
 */
namespace BelmeNo.Models
{
    public class Patient
    {
        public int PatientId { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string DOB { get; set; }
        public string CellPhone { get; set; }
        public string Zip { get; set; }
        public int PayerLookupID { get; set; }
    }
}
