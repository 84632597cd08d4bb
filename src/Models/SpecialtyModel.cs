namespace BelmeNo.Models
{
    public class SpecialtyModel
    {
        /// <summary>
        /// SpecialtyID is text here, unlike the int SpecialtyID of PatientCareGap.
        /// </summary>
        public string SpecialtyID { get; set; }
        public string SpecialtyName { get; set; }
    }
}
