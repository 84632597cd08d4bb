/*
 * Shows a draggable window whose hyperlink opens, through the shell, a web address built from the
 * "MonthlyUserPoints" app setting and the current user's session id.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using BelmeNo.Models;
using System.Configuration;
using System.Diagnostics;

namespace BelmeNo.Views
{
    /// <summary>
    /// Interaction logic for MonthlyPointDialog.xaml
    /// </summary>
    public partial class MonthlyPointDialog : Window
    {
        public MonthlyPointDialog()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += (c, d) =>
            {
                DragMove();
            };
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
			string monthlyUserPoints = ConfigurationManager.AppSettings["MonthlyUserPoints"].ToString();
			// The setting is used as a format string, so its "{0}" placeholder receives the
			// session id before Process.Start hands the result to the shell.
			string url = string.Format(monthlyUserPoints, CurrentUser.UserDetails.SessionId);
			Process.Start(url);
		}        
    }
}
