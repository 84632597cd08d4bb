/*
 * Data object that pairs a gap id with a reason id, comments, the creator's name and raw file
 * contents.
 */
using System.Collections.Generic;

namespace BelmeNo.Models
{
    public class CloseGapDocument
    {
        public string RevGapId { get; set; }
        public int ReasonId { get; set; }
        public string Comments { get; set; }
        public string CreatedBy { get; set; }
        public List<byte[]> Files { get; set; }
    }
}
