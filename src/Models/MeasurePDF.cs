/*
 * Wraps raw PDF bytes; PDFWindow loads them only when non-empty.
 */
namespace BelmeNo.Models
{
    public class MeasurePDF
    {
        public byte[] FileContent { get; set; }
    }
}
