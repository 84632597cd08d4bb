/*
 * Displays a gap's acknowledgement PDF inside a containing window and records the acknowledgement
 * through the service. The constructor hosts a WinForms AckUC and stores the gap and patient ids
 * in text boxes, which the click handler reads back later. After an OK answer, the handler
 * replaces the window's results pane with a GapUC for the same patient and makes both the filter
 * and results panes visible.
 */
using BelmeNo.Helpers;
using BelmeNo.Models;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Interop;

namespace BelmeNo.Views
{
    /// <summary>
    /// Interaction logic for Acknowledge_WPFUC.xaml
    /// </summary>
    public partial class Acknowledge_WPFUC
    {
        public Acknowledge_WPFUC()
        {
            InitializeComponent();
        }
        public Acknowledge_WPFUC(string measureId, string revGapId, string patientId)
        {
            InitializeComponent();
            AckUC ackUC = new AckUC(measureId);
            windowsFormHost.Child = ackUC;
            txtRevGapId.Text = revGapId;
            txtPatientId.Text = patientId;
        }

        private void btnAcknowledge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CloseGapDocument gapDocument = new CloseGapDocument();
                // Every acknowledgement sent from this control uses reason 11.
                gapDocument.ReasonId = 11;
                gapDocument.RevGapId = txtRevGapId.Text;
                gapDocument.CreatedBy = CurrentUser.UserDetails.UserName;
                string serializedObjectData = JsonConvert.SerializeObject(gapDocument);
                RequestHelper requestHelper = new RequestHelper();
                var response = requestHelper.GetResponseFromPostRequest("api/PA/SaveGapDocuments", serializedObjectData);
                // A non-OK status changes nothing on screen. Only thrown exceptions reach the
                // user, through the message box.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Window window = Window.GetWindow(this);
                    // The names are resolved on the containing window. If one is absent, the cast
                    // gives null and the later assignment throws into the catch.
                    ContentPresenter searchResultsWindow = (ContentPresenter)window.FindName("SearchResultsWindow");
                    ContentPresenter filterWindow = (ContentPresenter)window.FindName("SearchFilterWindow");
                    // A non-numeric patient id such as "A12" makes Convert.ToInt32 throw, so the
                    // panes stay as they were and the message appears.
                    GapUC gapUC = new GapUC(Convert.ToInt32(txtPatientId.Text), "");
                    searchResultsWindow.Content = "";
                    searchResultsWindow.Content = gapUC;
                    filterWindow.Visibility = Visibility.Visible;
                    searchResultsWindow.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                MelbeVelHelper.WriteLog("Error occurred while acknowledging the gap. " + ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show("The acknowledgement could not be completed.");
            } 
        }
    }
}
