namespace BelmeNo.Views
{
    /// <summary>
    /// The patient gaps report of one payer lookup id, in PDFWindow's viewer.
    /// </summary>
    public class PatientReport : PDFWindow
    {
        public PatientReport(string payerLookupId)
        {
            Title = "Patient Gaps Report";
            ShowPDF(string.Format("api/PA/GetPDF?measureId=&type=GAPS&payerLookupId={0}", payerLookupId));
        }
    }
}
