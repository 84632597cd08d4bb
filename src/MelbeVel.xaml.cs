using BelmeNo.Helpers;
using BelmeNo.Models;
using BelmeNo.Views;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BelmeNo
{
    /// <summary>
    /// Interaction logic for MelbeVel.xaml: the main window. It holds the patient fields, the
    /// provider filter (SearchFilterWindow) and the results area (SearchResultsWindow); the views
    /// find its controls by name.
    /// </summary>
    public partial class MelbeVel : Window
    {
        private ProviderLocator _locator;

        /// <summary>
        /// Gets the lookup lists for the signed-in user; a refusal throws, so Login's handler
        /// reports it instead of showing the window.
        /// </summary>
        public MelbeVel()
        {
            InitializeComponent();

            RequestHelper requestHelper = new RequestHelper();
            HttpWebResponse response = requestHelper.GetResponseFromPostRequest("api/PA/GetUIData", JsonConvert.SerializeObject(CurrentUser.UserDetails.UserId));
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new WebException("GetUIData answered " + response.StatusCode);
            }
            UIData uiData = JsonConvert.DeserializeObject<UIData>(RequestHelper.ReadResponse(response));

            _locator = new ProviderLocator(uiData);
            SearchFilterWindow.Content = _locator;
            // The filter stays collapsed until a patient is picked; applying the template puts it
            // in this window already, so its checks can find this window's controls.
            SearchFilterWindow.ApplyTemplate();

            ddlReferringProvider.ItemsSource = uiData.ReferringProviders;
            ddlReferringProvider.DisplayMemberPath = "Value";
            ddlReferringProvider.SelectedValuePath = "Key";
            MonthlyPoints.DataContext = uiData;
        }

        private void SearchInput_Changed(object sender, RoutedEventArgs e)
        {
            btnSearch.IsEnabled = _locator.EnableSubmitButton();
            btnReset.IsEnabled = _locator.EnableClearButton();
        }

        private void btnFindPatient_Click(object sender, RoutedEventArgs e)
        {
            SearchParameters searchParameters = new SearchParameters();
            searchParameters.PatientLastName = txtPatientLastName.Text.Trim();
            searchParameters.PatientFirstName = txtPatientFirstName.Text.Trim();
            searchParameters.PatientDOB = txtPatientDOB.Text.Trim();
            searchParameters.Phone = txtPhone.Text.Trim();
            searchParameters.PracticeUserName = CurrentUser.UserName;

            // SearchPatientList stops the loader once its grid has loaded.
            BusyLoaderHelper busyLoader = new BusyLoaderHelper(Left, Top, Width, Height);
            busyLoader.Start();
            SearchResultsWindow.Content = new SearchPatientList(searchParameters, busyLoader);
            SearchResultsWindow.Visibility = Visibility.Visible;
            btnPrintGrid.IsEnabled = true;
        }

        /// <summary>
        /// Searches providers again for the gap this window holds, with the filter as it is now.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            BusyLoaderHelper busyLoader = new BusyLoaderHelper(Left, Top, Width, Height);
            busyLoader.Start();
            GapUC.InitiateSearch(this, busyLoader, Convert.ToString(_locator.ddlSpecialty.SelectedValue), txtGapName.Text, txtPatientId.Text, null, hdn_RevGapId.Text, hdn_PreviousSearchHistoryId.Text, string.Empty);
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            foreach (TextBox patientField in new[] { txtPatientLastName, txtPatientFirstName, txtPatientDOB, txtPhone })
            {
                patientField.Text = string.Empty;
                patientField.IsEnabled = true;
            }
            txtZipcode.Text = string.Empty;
            txtRadius.Text = string.Empty;
            ddlReferringProvider.SelectedIndex = -1;
            foreach (TextBlock hidden in new[] { txtPatientId, txtPayerLookupID, hdn_RevGapId, hdn_PreviousSearchHistoryId, txtGapName })
            {
                hidden.Text = string.Empty;
            }
            txtGapName.Visibility = Visibility.Collapsed;
            _locator.btnClearProviderFilter.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            SearchResultsWindow.Content = null;
            // Last, since clearing the fields above runs EnableSubmitButton, which writes the notice.
            SearchFilterWindow.Visibility = Visibility.Collapsed;
            btnRefineSearch.Visibility = Visibility.Collapsed;
            tb_GapHelpText.Visibility = Visibility.Collapsed;
            btnPrintGrid.IsEnabled = false;
            btnShowHideFilter.IsEnabled = false;
            tbUserNotification.Text = string.Empty;
        }

        private void btnShowHideFilter_Click(object sender, RoutedEventArgs e)
        {
            SearchFilterWindow.Visibility = SearchFilterWindow.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        private void btnRefineSearch_Click(object sender, RoutedEventArgs e)
        {
            SearchFilterWindow.Visibility = Visibility.Visible;
        }

        private void btnPrintGrid_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                printDialog.PrintVisual(SearchResultsWindow, Title);
            }
        }

        private void btnChangePractice_Click(object sender, RoutedEventArgs e)
        {
            RegisterDialog registerDialog = new RegisterDialog();
            registerDialog.Owner = this;
            registerDialog.ShowDialog();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            Help help = new Help();
            help.Owner = this;
            help.Show();
        }

        /// <summary>
        /// A sign-in from the Login owned by this window replaces this window with a new one.
        /// </summary>
        private void btnLogout_Click(object sender, RoutedEventArgs e)
        {
            Login login = new Login();
            login.Owner = this;
            login.Show();
        }
    }
}
