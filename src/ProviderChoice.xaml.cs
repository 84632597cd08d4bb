/*
 * A window that shows a chosen provider and patient and then drives its owner window. Submit first
 * posts the whole selection to the API. After the user confirms, it starts a busy loader over the
 * owner, disables the owner's filter button and closes itself. It then clears and hides the
 * provider filter inputs, puts a new GapUC into the results presenter and refreshes monthly points
 * from the API. Finally it stops the loader and, for imaging-center specialties, may open a
 * referral URL. Print turns the print profile into HTML and prints it through a hidden WinForms
 * WebBrowser.
 */
using BelmeNo.Views;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using System.Configuration;
using BelmeNo.Helpers;
using BelmeNo.Models;
using System.Diagnostics;
using log4net;

namespace BelmeNo
{
    /// <summary>
    /// Interaction logic for ProviderChoice.xaml
    /// </summary>
    public partial class ProviderChoice : Window
    {
        /// <summary>
        /// Set only by the two-argument constructor; submit, print and PopulateUI all dereference
        /// it, so the parameterless constructor leaves it null.
        /// </summary>
        private ProviderSelection _piChoiceDB;
        private ILog _logger = LogManager.GetLogger(typeof(ProviderChoice));
        /// <summary>
        /// Starts as the loader passed in, but btnSubmit_Click replaces it with a new loader sized
        /// to the owner window.
        /// </summary>
        private BusyLoaderHelper _busyLoader = null;

        public ProviderChoice()
        {
            InitializeComponent(); 
        }
   
        public ProviderChoice(ProviderSelection piChoice,BusyLoaderHelper busyLoader)
        {
            InitializeComponent();
            _piChoiceDB = piChoice;
            PopulateUI(_piChoiceDB);
            _busyLoader = busyLoader;

            lblCopyRight.Content = "© " + DateTime.Now.Year.ToString() + " PelriNo";
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove needs the left button held down, which is true inside this handler, and
            // lets the user drag the window by any point.
            this.DragMove();
        }

        private void PopulateUI(ProviderSelection piChoice)
        {
            lblProvider.Content = piChoice.SelectedProviderName;
            lblFirstName.Content = piChoice.PatientFirstName;
            lblLastName.Content = piChoice.PatientLastName;
            lblDOB.Content = piChoice.PatientDOB;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // The POST runs before the confirmation box, so a failed request throws out of this
            // handler before any owner-window change.
            SubmitPIData(_piChoiceDB);
            MessageBoxResult res = MessageBox.Show(lblProvider.Content + " was selected.", "Provider", MessageBoxButton.OK);
            if (res == MessageBoxResult.OK)
            {
                // Owner must be set by whoever opened this window; every named element below is
                // looked up on it.
                Window mWindow = this.Owner;
                // The loader is given the owner's position and size so it covers that window.
                _busyLoader = new BusyLoaderHelper(mWindow.Left, mWindow.Top, mWindow.Width, mWindow.Height);
                _busyLoader.Start();
                Button btn = (Button)mWindow.FindName("btnShowHideFilter");
                btn.IsEnabled = false;
                // Closing does not end this method; the rest works only through mWindow.
                Close();

                TextBlock txtGapName = (TextBlock)mWindow.FindName("txtGapName");
                TextBlock txtPatientId = (TextBlock)mWindow.FindName("txtPatientId");
                TextBlock txtPayerLookupID = (TextBlock)mWindow.FindName("txtPayerLookupID");

                if (txtGapName != null && txtPatientId != null)
                {
                    ContentPresenter cpResults = (ContentPresenter)mWindow.FindName("SearchResultsWindow");
                    ContentPresenter cpFilters = (ContentPresenter)mWindow.FindName("SearchFilterWindow");
                    if (cpFilters != null)
                    {

                        var providerLocator = cpFilters.Content as ProviderLocator;
                        if (providerLocator != null)
                        {
                            // SelectedIndex -1 clears the selection of each drop-down.
                            providerLocator.ddlSpecialty.SelectedIndex = -1;
                            providerLocator.txtFirstname.Text = string.Empty;
                            providerLocator.txtLastname.Text = string.Empty;
                            providerLocator.txtNPI.Text = string.Empty;
                            providerLocator.txtDiagnosis.Text = string.Empty;
                            providerLocator.ddlGender.SelectedIndex = -1;
                            providerLocator.ddlPayer.SelectedIndex = -1;
                            providerLocator.txtPracticeName.Text = string.Empty;
                        }
                        cpFilters.Visibility = Visibility.Collapsed;
                    }


                    string patientId = txtPatientId.Text;
                    string gapName = txtGapName.Text;
                    string payerLookupId = txtPayerLookupID.Text;
                    // An empty patient id gives 0, and "1234" gives 1234; non-numeric text throws
                    // a FormatException from Convert.ToInt32.
                    GapUC gapUC = new GapUC(string.IsNullOrEmpty(patientId) ? 0 : Convert.ToInt32(patientId), gapName);
                    cpResults.Content = "";
                    cpResults.Content = gapUC;
                    txtGapName.Text = string.Empty;
                    txtGapName.Visibility = System.Windows.Visibility.Collapsed;
                    cpResults.Visibility = System.Windows.Visibility.Visible;

                    var monthlyPointControl = (UserControl)mWindow.FindName("MonthlyPoints");
                    var uiData = new UIData();

                    // Synchronous HTTP call on the UI thread; Key fills monthly earned points and
                    // Value fills leader points.
                    KeyValue monthlyAndLeader = GetUserPoints();

                    uiData.MonthlyEarnedPoints = monthlyAndLeader.Key;
                    uiData.LeaderPoints = monthlyAndLeader.Value;
                    monthlyPointControl.DataContext = uiData;

                    if (_busyLoader != null)
                    {
                        _busyLoader.Stop();
                    }
                    // Case-sensitive substring match, so a specialty such as "Imaging Center -
                    // Radiology" also qualifies.
                    if (_piChoiceDB.Specialty.Contains("Imaging Center"))
                    {
                        // The setting must parse as "true" or "false"; a missing key throws when
                        // ToString is called on null.
                        var autoRefer = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["UseAutoReferral"].ToString());
                        if (autoRefer)
                        {
                            string url = System.Configuration.ConfigurationManager.AppSettings["ReferralURL"].ToString();
                            // ReferralURL is a format string: {0} receives the session id and {1}
                            // the search history id. Process.Start then opens the result with the
                            // shell's default handler.
                            var appUrl = string.Format(url, BelmeNo.Models.CurrentUser.UserDetails.SessionId, _piChoiceDB.SearchHistoryID);
                            System.Diagnostics.Process.Start(appUrl);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Posts the user id to the points endpoint. On 200 it decodes the body, with the response
        /// charset when one is given, into a KeyValue. On any other status returned by the helper
        /// it returns an empty KeyValue.
        /// </summary>
        protected KeyValue GetUserPoints()
        {

            RequestHelper requestHelper = new RequestHelper();

            // Serialized as JSON, so a numeric id 42 is sent as 42 and a string id is sent quoted.
            string serializedUserId = JsonConvert.SerializeObject(CurrentUser.UserDetails.UserId);

            KeyValue pairKeyValue = new KeyValue();

            var pointResponse = requestHelper.GetResponseFromPostRequest("api/PA/GetUserPoints", serializedUserId);

            if (pointResponse.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = pointResponse.GetResponseStream();
                StreamReader streamReader = null;

                // With no charset, StreamReader uses its default UTF-8 decoding with
                // byte-order-mark detection.
                if (string.IsNullOrEmpty(pointResponse.CharacterSet))
                    streamReader = new StreamReader(responseStream);
                else
                    streamReader = new StreamReader(responseStream,
                        Encoding.GetEncoding(pointResponse.CharacterSet));

                string pointsJson = streamReader.ReadToEnd();

                pointResponse.Close();
                streamReader.Close();

                pairKeyValue = JsonConvert.DeserializeObject<KeyValue>(pointsJson);
            }
            else
            {
                pointResponse.Close();
            }

            return pairKeyValue;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog pDlg = new PrintDialog();
            pDlg.PageRangeSelection = PageRangeSelection.AllPages;
            pDlg.UserPageRangeEnabled = true;

            string sDocument = "<html><body><p>";
          
            // The profile text becomes the start of the document, with each "\n" turned into
            // "<br/>", and the closing tags are appended next.
            sDocument = this._piChoiceDB.PrintProfile.Replace("\n", "<br/>");
            sDocument += "<p></body></html>";


            // Printing happens only when the user confirms the print dialog.
            if (pDlg.ShowDialog() == true)
            {
                PrintDocument(sDocument);
            }

        }
        
        /// <summary>
        /// Setting DocumentText loads asynchronously, so printing waits for DocumentCompleted. The
        /// browser is never shown.
        /// </summary>
        private void PrintDocument(string html)
        {
            System.Windows.Forms.WebBrowser webBrowser = new System.Windows.Forms.WebBrowser();
            webBrowser.DocumentCompleted +=new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(PageLoaded);
            webBrowser.DocumentText = html;
        }

        private void PageLoaded(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            System.Windows.Forms.WebBrowser wb = (System.Windows.Forms.WebBrowser)sender;
            // WebBrowser.Print sends the loaded page to the default printer without showing a
            // dialog.
            wb.Print();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Sends the selection as JSON to APIUrl plus the endpoint path, so APIUrl must end with a
        /// slash. Authentication is a Basic header made from APIUser and APIPwd. The response body
        /// is discarded, and an error status surfaces as a WebException from GetResponse.
        /// </summary>
        private void SubmitPIData(ProviderSelection piChoice)
        {

            string url = System.Configuration.ConfigurationManager.AppSettings["APIUrl"].ToString() + "api/PA/SaveProviderPIChoice";

            string data = JsonConvert.SerializeObject(piChoice);

            var svcCredentials = System.Configuration.ConfigurationManager.AppSettings["APIUser"].ToString() + ":" + System.Configuration.ConfigurationManager.AppSettings["APIPwd"].ToString();

            // For example, "user:pwd" encodes to "dXNlcjpwd2Q="; ASCII encoding turns any
            // non-ASCII character into "?".
            var svcCred = System.Convert.ToBase64String(System.Text.ASCIIEncoding.ASCII.GetBytes(svcCredentials));
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.PreAuthenticate = true;

            request.Method = "POST";

            // Disables connection reuse, so the connection is closed after this single request.
            request.KeepAlive = false;
            request.ContentType = "application/json; charset=utf-8";
            request.Headers["Authorization"] = "Basic " + svcCred;
            // Disposing the writer closes the request stream, which must happen before GetResponse
            // sends the request.
            using (var writer = new StreamWriter(request.GetRequestStream()))
            {
                writer.Write(data);
                writer.Flush();
            }
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    // No need to process the response
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
