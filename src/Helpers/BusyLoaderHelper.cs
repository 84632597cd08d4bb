using BelmeNo.Views;
using System;
using System.Threading;
using System.Windows.Threading;

namespace BelmeNo.Helpers
{
    /// <summary>
    /// Shows the BusyLoader over a rectangle on a UI thread of its own, so it stays up while its
    /// caller blocks the main UI thread.
    /// </summary>
    public class BusyLoaderHelper
    {
        private readonly double _left, _top, _width, _height;
        private BusyLoader _loader;

        public BusyLoaderHelper(double left, double top, double width, double height)
        {
            _left = left;
            _top = top;
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Returns once the loader is shown.
        /// </summary>
        public void Start()
        {
            using (var shown = new ManualResetEvent(false))
            {
                var thread = new Thread(() =>
                {
                    _loader = new BusyLoader(_left, _top, _width, _height);
                    _loader.Show();
                    shown.Set();
                    Dispatcher.Run();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                shown.WaitOne();
            }
        }

        /// <summary>
        /// Closes the loader and ends its thread; safe to call twice, or before Start.
        /// </summary>
        public void Stop()
        {
            BusyLoader loader = Interlocked.Exchange(ref _loader, null);
            if (loader != null)
            {
                loader.Dispatcher.BeginInvoke(new Action(() =>
                {
                    loader.Close();
                    loader.Dispatcher.InvokeShutdown();
                }));
            }
        }
    }
}
