/*
 * Posts serialized search parameters to a patient-search endpoint and binds the returned patients
 * to a grid, all from the constructor that takes parameters. The busy loader supplied with those
 * parameters is stopped once the grid has loaded. Pressing any grid cell copies that row's patient
 * into named controls of the hosting window. It also places a GapUC for the patient in the
 * window's "SearchResultsWindow" presenter. The parameterless constructor shows the grid without
 * running a search.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelmeNo.Helpers;
using BelmeNo.Models;
using System.Net;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO.Compression;
using System.IO;
using System;
using System.Linq;

namespace BelmeNo.Views
{
    /// <summary>
    /// Interaction logic for SearchPatientList.xaml
    /// </summary>
    public partial class SearchPatientList : UserControl
    {
        /// <summary>
        /// Hosting window, looked up afresh on each cell press and null until the first press.
        /// </summary>
        Window _parentWindow;
        SearchParameters _searchParams;
        /// <summary>
        /// Stays null when the parameterless constructor is used, which is why the Loaded handler
        /// checks it.
        /// </summary>
        BusyLoaderHelper _busyLoader = null;

        public SearchPatientList()
        {
            InitializeComponent();
        }
        public SearchPatientList(SearchParameters searchParam, BusyLoaderHelper busyLoader)
        {
            InitializeComponent();
            this._searchParams = searchParam;
            this._busyLoader = busyLoader;
            // The request runs synchronously on the calling thread, so the control is not returned
            // until the response is read or the attempt fails.
            GetPatients(_searchParams);
        }

        /// <summary>
        /// The list starts empty, so a status other than OK still binds the grid, just with no
        /// rows. When an exception is thrown, nothing is bound, the grid keeps its earlier source
        /// and visibility, and only the stack trace is logged.
        /// </summary>
        private void GetPatients(SearchParameters searchParam)
        {
            List<Patient> patientSearchDetails = new List<Patient>();

            string inputJson = JsonConvert.SerializeObject(searchParam);            
            HttpWebResponse response = null;
            
            try
            {
                RequestHelper requestHelper = new RequestHelper();
                response = requestHelper.GetResponseFromPostRequest("api/PA/GetPatients",inputJson);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream _responseStream = response.GetResponseStream();
                    StreamReader _streamReader = null;
                    // Without a charset header, StreamReader falls back to its default UTF-8
                    // decoding with byte-order-mark detection. Otherwise, the server's named
                    // encoding is used.
                    if (string.IsNullOrEmpty(response.CharacterSet))
                        _streamReader = new StreamReader(_responseStream);
                    else
                        _streamReader = new StreamReader(_responseStream, System.Text.Encoding.GetEncoding(response.CharacterSet));
                    string outputJson = _streamReader.ReadToEnd();
                    response.Close();
                    _streamReader.Close();
                    // The response body is expected to be a JSON array of patient objects. A body
                    // of literal null would leave the list null and the grid with no source.
                    patientSearchDetails = JsonConvert.DeserializeObject<List<Patient>>(outputJson);                    
                }

                patientsGrid.ItemsSource = patientSearchDetails;
                patientsGrid.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                // Only the stack trace is written, so the exception message and type are not kept
                // in the log.
                MelbeVelHelper.WriteLog(ex.StackTrace);
            }
            finally
            {
                // Closing again is harmless, so this also releases a non-OK answer and a failed read.
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Because GetPatients already ran in the constructor, the rows are bound by the time the
        /// grid loads, so the indicator stops after the results are in place.
        /// </summary>
        private void patientsGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (_busyLoader != null)
            {
                _busyLoader.Stop();
            }
        }

        private void patientsGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The pressed cell's row item is cast to Patient. Each target control is found by name on
        /// the host window and written only when it exists, so a host without some of them still
        /// works for the rest.
        /// </summary>
        private void DataGridCell_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var cell = (DataGridCell)sender;
            var row = DataGridRow.GetRowContainingElement(cell);
            var patient = (Patient)row.Item;
            _parentWindow = Window.GetWindow(this);
            if (_parentWindow != null)
            {
                var txtPatientLastName = (TextBox)_parentWindow.FindName("txtPatientLastName");
                if (txtPatientLastName != null)
                {
                    txtPatientLastName.Text = patient.LastName;
                }
                var txtPatientFirstName = (TextBox)_parentWindow.FindName("txtPatientFirstName");
                if (txtPatientFirstName != null)
                {
                    txtPatientFirstName.Text = patient.FirstName;
                }
                var txtPatientDOB = (TextBox)_parentWindow.FindName("txtPatientDOB");
                if (txtPatientDOB != null)
                {
                    txtPatientDOB.Text = patient.DOB;
                }
                var txtPhone = (TextBox)_parentWindow.FindName("txtPhone");
                if (txtPhone != null)
                {
                    txtPhone.Text = MelbeVelHelper.FormatPhoneNumber(patient.CellPhone);
                }
                var txtZipcode = (TextBox)_parentWindow.FindName("txtZipcode");
                if (txtZipcode != null)
                {
                    // Zip code and radius are filled only when blank, keeping what the user typed.
                    // For example, an empty radius box becomes "15", while "25" stays "25".
                    if (txtZipcode.Text.Trim().Length == 0)
                    {
                        txtZipcode.Text = patient.Zip.Trim();
                    }
                }

                var txtRadius = (TextBox)_parentWindow.FindName("txtRadius");
                if (txtRadius != null)
                {
                    if (txtRadius.Text.Trim().Length == 0)
                    {
                        txtRadius.Text = "15";
                    }
                }

                //Show Patient Gaps            
                ContentPresenter SearchResultsWindow = (ContentPresenter)_parentWindow.FindName("SearchResultsWindow");
                // A new GapUC is built for the pressed patient's id on every press and replaces
                // whatever the results presenter showed.
                GapUC gapUC = new GapUC(patient.PatientId,"");
                SearchResultsWindow.Content = "";
                SearchResultsWindow.Content = gapUC;

                //Show the patient search content and enable Show Search button
                var SearchFilterWindow = (ContentPresenter)_parentWindow.FindName("SearchFilterWindow");
                if (SearchFilterWindow != null)
                {
                    SearchFilterWindow.Visibility = Visibility.Visible;
                }
                var btnShowHideFilter = (Button)_parentWindow.FindName("btnShowHideFilter");
                if (btnShowHideFilter != null)
                {
                    btnShowHideFilter.IsEnabled = true;
                }

                // The two ids go into TextBlocks on the host window as their ToString text.
                var txtPatientId = (TextBlock)_parentWindow.FindName("txtPatientId");
                if (txtPatientId != null)
                {
                    txtPatientId.Text = patient.PatientId.ToString();
                }
                var txtPayerLookupID = (TextBlock)_parentWindow.FindName("txtPayerLookupID");
                if (txtPayerLookupID != null)
                {
                    txtPayerLookupID.Text = patient.PayerLookupID.ToString();
                }
            }            
        }
    }
}
