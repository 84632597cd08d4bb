/*
 * A WPF user control whose hyperlink click opens a monthly point dialog in its own window.
 */
using BelmeNo.Views;
using System.Windows;
using System.Windows.Controls;

namespace BelmeNo
{
    /// <summary>
    /// Interaction logic for Points.xaml
    /// </summary>
    public partial class Points : UserControl
    {
        public Points()
        {
            InitializeComponent();
            
        }
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            MonthlyPointDialog dlog = new MonthlyPointDialog();
            // Show is modeless and returns at once, so every click opens another separate dialog.
            dlog.Show();

        }
    }
}
