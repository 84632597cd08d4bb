/*
 * One provider found by a search; the results view fills the patient names, DOB and RevGapId from
 * its search and window before opening ProviderChoice.
 */
namespace BelmeNo.Models
{
    public class ProviderSelection
    {
        public string SearchHistoryID { get; set; }
        public string NPI { get; set; }
        public string SelectedProviderName { get; set; }
        public string Specialty { get; set; }
        public string Distance { get; set; }
        public string PrintProfile { get; set; }
        public string RevGapId { get; set; }
        public string PatientFirstName { get; set; }
        public string PatientLastName { get; set; }
        public string PatientDOB { get; set; }
    }
}
