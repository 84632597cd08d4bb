/*
 * One care gap of a patient: its ids, measure, specialty and payer lookup id, plus texts to show.
 * The Has fields and GapStatusId are ints rather than booleans or an enum.
 */
namespace BelmeNo.Models
{
    public class PatientCareGap
    {
        public int RevGapId { get; set; }
        public string MeasureId { get; set; }
        public string MeasureName { get; set; }
        public int SpecialtyID { get; set; }
        public int PayerLookupId { get; set; }
        public string MelbeVelSearchHistoryID { get; set; }
        public string ContractMessage { get; set; }
        public string Tooltip { get; set; }
        public int HasHEDISPDF { get; set; }
        public int HasAckPDF { get; set; }
        public int GapStatusId { get; set; }
    }
}
