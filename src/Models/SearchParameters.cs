/*
 * Search criteria sent as JSON. The main window fills only the patient fields and PracticeUserName
 * for a patient search, the provider results view serializes the whole object to SearchProviders,
 * and CMUser caches lists of them as saved searches.
 */
namespace BelmeNo.Models
{
    public class SearchParameters
    {
        public string SearchName { get; set; }
        public string Gender { get; set; }
        public string PayerID { get; set; }
        public string PayerName { get; set; }
        public string Speciality { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string NPI { get; set; }
        public string Diagnosis { get; set; }
        public string PracticeName { get; set; }
        public string Zipcode { get; set; }
        /// <summary>
        /// Radius, like every field here, is text; nothing in this class checks that it holds a
        /// number.
        /// </summary>
        public string Radius { get; set; }
        public string PatientFirstName { get; set; }
        public string PatientLastName { get; set; }
        public string PatientDOB { get; set; }
        public string Phone { get; set; }
        public string MeasureID { get; set; }
        public string PatientID { get; set; }
        public string Fax { get; set; }
        public string PracticeUserName { get; set; }
        public string ReferringProviderID { get; set; }
    }
}
