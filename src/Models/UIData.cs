using System.Collections.Generic;

namespace BelmeNo.Models
{
    /// <summary>
    /// The lookup lists of the main window and the points that the Points control shows.
    /// </summary>
    public class UIData
    {
        public List<SpecialtyModel> Specialties { get; set; }
        public List<Payer> Payers { get; set; }
        public List<KeyValue> ReferringProviders { get; set; }
        public string MonthlyEarnedPoints { get; set; }
        public string LeaderPoints { get; set; }
    }
}
