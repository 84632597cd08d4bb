/*
 * Shows a gap's acknowledgement PDF in its own window and records the acknowledgement through the
 * service. The constructor hosts a WinForms AcknowledgeUC and keeps the gap and patient ids in
 * text boxes for the click handler. After an OK answer, the handler closes this window and puts a
 * GapUC for the patient into the owner's results pane. Window_Loaded places the window in the
 * screen's lower-right corner.
 */
using BelmeNo.Helpers;
using BelmeNo.Models;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace BelmeNo.Views
{
    /// <summary>
    /// Interaction logic for Acknowlege.xaml
    /// </summary>
    public partial class Acknowlege : Window
    {
        public Acknowlege()
        {
            InitializeComponent();
        }
        public Acknowlege(string measureId, string revGapId,string patientId)
        {
            InitializeComponent();
            AcknowledgeUC ackUC = new AcknowledgeUC(measureId);
            windowsFormHost.Child = ackUC;
            txtRevGapId.Text = revGapId;
            txtPatientId.Text = patientId;
        }
        private void btnAcknowledge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CloseGapDocument gapDocument = new CloseGapDocument();
                gapDocument.ReasonId = 11;
                gapDocument.RevGapId = txtRevGapId.Text;
                gapDocument.CreatedBy = CurrentUser.UserDetails.UserName;
                string serializedObjectData = JsonConvert.SerializeObject(gapDocument);
                RequestHelper requestHelper = new RequestHelper();
                var response = requestHelper.GetResponseFromPostRequest("api/PA/SaveGapDocuments", serializedObjectData);
                // A non-OK status leaves the window open without any message.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Owner is saved before Close, and the lookup below uses that saved reference.
                    // Without an owner it is null, so FindName throws into the catch after this
                    // window has already closed.
                    Window ownerWindow = this.Owner;
                    this.Close();
                    ContentPresenter searchResultsWindow = (ContentPresenter)ownerWindow.FindName("SearchResultsWindow");
                    // A non-numeric patient id also throws here, after the window has closed.
                    GapUC gapUC = new GapUC(Convert.ToInt32(txtPatientId.Text), "");
                    searchResultsWindow.Content = "";
                    searchResultsWindow.Content = gapUC;
                }
            }
            catch (Exception ex)
            {
                MelbeVelHelper.WriteLog("Error occurred while acknowledging the gap. " + ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show("The acknowledgement could not be completed.");
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // WorkArea excludes the taskbar. A work area ending at 1920 by 1040 with a 400 by 300
            // window gives Left 1520 and Top 740.
            System.Windows.Rect workingArea = SystemParameters.WorkArea;
            this.Left = workingArea.Right - this.Width;
            this.Top = workingArea.Bottom - this.Height;
        }
    }
}
