/*
 * A payer's numeric id and its display name.
 */
namespace BelmeNo.Models
{
    public class Payer
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
