/*
 * A loader window that centres itself over a rectangle given by the caller.
 */
using System.Windows;

namespace BelmeNo.Views
{
    public partial class BusyLoader : Window
    {
        double _width, _height, _top, _left;

        public BusyLoader()
        {
            InitializeComponent();
        }
        public BusyLoader(double left, double top, double width, double height)
        {
            InitializeComponent();
            _left = left;
            _top = top;
            _width = width;
            _height = height;
        }
        /// <summary>
        /// Runs on Loaded, once actual sizes are known. Left 100, width 800 and actual width 200
        /// give Left 400.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Left = _left+ ((this._width - this.ActualWidth) / 2);
            this.Top = _top + ((this._height - this.ActualHeight) / 2);
        }
    }
}
