/*
 * Window that shows the Windows Forms HelpUC control inside its windowsFormHost element, which the
 * constructor fills after InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace BelmeNo.Views
{
    /// <summary>
    /// Interaction logic for Help.xaml
    /// </summary>
    public partial class Help : Window
    {
        public Help()
        {
            InitializeComponent();
            HelpUC objHelp = new HelpUC();
            windowsFormHost.Child = objHelp;
        }
    }
}
