using BelmeNo.Helpers;
using BelmeNo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelmeNo.Views
{
    /// <summary>
    /// Interaction logic for SearchResultsListWide.xaml: the providers found for a gap.
    /// </summary>
    public partial class SearchResultsListWide : UserControl
    {
        SearchParameters _searchParams;
        BusyLoaderHelper _busyLoader = null;

        public SearchResultsListWide()
        {
            InitializeComponent();
        }

        public SearchResultsListWide(SearchParameters searchParam, BusyLoaderHelper busyLoader)
        {
            InitializeComponent();
            this._searchParams = searchParam;
            this._busyLoader = busyLoader;
            SearchProviders(_searchParams);
        }

        /// <summary>
        /// Errors are only logged; on failure or a non-OK status the grid stays empty.
        /// </summary>
        private void SearchProviders(SearchParameters searchParam)
        {
            List<ProviderSelection> providers = new List<ProviderSelection>();
            try
            {
                RequestHelper requestHelper = new RequestHelper();
                HttpWebResponse response = requestHelper.GetResponseFromPostRequest("api/PA/SearchProviders", JsonConvert.SerializeObject(searchParam));
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    providers = JsonConvert.DeserializeObject<List<ProviderSelection>>(RequestHelper.ReadResponse(response));
                }
                providersGrid.ItemsSource = providers;
            }
            catch (Exception ex)
            {
                MelbeVelHelper.WriteLog("Error occurred while searching providers." + ex.StackTrace);
            }
        }

        /// <summary>
        /// InitiateSearch leaves the busy loader to this view, which stops it once the grid has
        /// loaded.
        /// </summary>
        private void providersGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (_busyLoader != null)
            {
                _busyLoader.Stop();
            }
        }

        /// <summary>
        /// Shows the refine button and the help text that GapUC hides, and allows printing the
        /// results.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Window parentWindow = Window.GetWindow(this);
            if (parentWindow != null)
            {
                ((Button)parentWindow.FindName("btnRefineSearch")).Visibility = Visibility.Visible;
                ((TextBlock)parentWindow.FindName("tb_GapHelpText")).Visibility = Visibility.Visible;
                ((Button)parentWindow.FindName("btnPrintGrid")).IsEnabled = true;
            }
        }

        /// <summary>
        /// A click on a provider opens its choice for the patient and the gap of this search;
        /// ProviderChoice reads the host window as its Owner after Submit.
        /// </summary>
        private void DataGridRow_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var selection = (ProviderSelection)((DataGridRow)sender).Item;
            Window parentWindow = Window.GetWindow(this);
            selection.PatientFirstName = _searchParams.PatientFirstName;
            selection.PatientLastName = _searchParams.PatientLastName;
            selection.PatientDOB = _searchParams.PatientDOB;
            selection.RevGapId = ((TextBlock)parentWindow.FindName("hdn_RevGapId")).Text;

            ProviderChoice providerChoice = new ProviderChoice(selection, _busyLoader);
            providerChoice.Owner = parentWindow;
            providerChoice.ShowDialog();
        }
    }
}
