/*
 * Collects a discard reason, optional comments and optional attached files for a gap, then posts
 * them as JSON to "api/PA/SaveGapDocuments". The three-argument constructor stores the gap id and
 * patient id in text boxes that the submit handler reads back later. The browse handler fills the
 * file list, and submit reads each listed path from disk. When the response is OK, the owner
 * window's "SearchResultsWindow" presenter gets a new GapUC for the patient and this window
 * closes. Exceptions are written to the log, not shown to the user.
 */
using BelmeNo.Helpers;
using BelmeNo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Forms;

namespace BelmeNo.Views
{
    /// <summary>
    /// Interaction logic for DiscardGap.xaml
    /// </summary>
    public partial class DiscardGap : System.Windows.Window
    {
        /// <summary>
        /// Kept as a field so the configuration from the constructor and the selected FileNames
        /// carry over between browse clicks.
        /// </summary>
        OpenFileDialog openFileDialog = new OpenFileDialog();
        public DiscardGap()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The patientId must parse as an int. Otherwise Convert.ToInt32 throws after a successful
        /// save, the exception is only logged, and the window stays open.
        /// </summary>
        public DiscardGap(string revGapId, string status, string patientId)
        {
            InitializeComponent();
            InitializeOpenFileDialog();
            txtRevGapId.Text = revGapId;
            txtGapStatus.Text = status;
            txtPatient_Id.Text = patientId;
        }

        private void InitializeOpenFileDialog()
        {
            openFileDialog.Filter = "All files (*.*)|*.*";
            // Lets FileNames hold several paths from one dialog.
            openFileDialog.Multiselect = true;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int ReasonId = -1;

                // Nothing is sent until one of the five reasons is chosen.
                if (rbtn1.IsChecked != true && rbtn2.IsChecked != true && rbtn3.IsChecked != true && rbtn4.IsChecked != true && rbtn5.IsChecked != true)
                {
                    System.Windows.Forms.MessageBox.Show("Please select reason", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // The fifth reason also needs comments that are not blank, checked after trimming.
                if (rbtn5.IsChecked == true && string.IsNullOrEmpty(txtComments.Text.Trim()))
                {
                    System.Windows.Forms.MessageBox.Show("Please enter comments", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Each button maps to a fixed ReasonId, and the first checked button in this order
                // wins. For example, rbtn3 gives 5.
                if (rbtn1.IsChecked == true)
                {
                    ReasonId = 9;
                }
                else if (rbtn2.IsChecked == true)
                {
                    ReasonId = 2;
                }
                else if (rbtn3.IsChecked == true)
                {
                    ReasonId = 5;
                }
                else if (rbtn4.IsChecked == true)
                {
                    ReasonId = 10;
                }
                else if (rbtn5.IsChecked == true)
                {
                    ReasonId = 6;
                }
                CloseGapDocument document = new CloseGapDocument();
                document.ReasonId = ReasonId;
                document.Comments = txtComments.Text.Trim();
                document.RevGapId = txtRevGapId.Text;
                document.CreatedBy = CurrentUser.UserDetails.UserName;
                // With no files listed, Files stays null in the payload.
                if (lstFiles.Items != null && lstFiles.Items.Count > 0)
                {
                    document.Files = new List<byte[]>();
                    foreach (var item in lstFiles.Items)
                    {
                        // Each file is read fully into memory. A missing path throws here, so the
                        // catch below logs it and nothing is posted.
                        document.Files.Add(File.ReadAllBytes(item.ToString()));
                    }

                }

                // Newtonsoft serializes each byte array as a base64 string.
                var jsondata = JsonConvert.SerializeObject(document);
                RequestHelper request = new RequestHelper();
                HttpWebResponse response = request.GetResponseFromPostRequest("api/PA/SaveGapDocuments", jsondata);
                // Any other status leaves the window open and shows no message.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Window mainWindow = this.Owner;
                    System.Windows.Controls.ContentPresenter contentPresenter = (System.Windows.Controls.ContentPresenter)mainWindow.FindName("SearchResultsWindow");
                    GapUC gapUC = new GapUC(Convert.ToInt32(txtPatient_Id.Text), "");
                    contentPresenter.Content = "";
                    contentPresenter.Content = gapUC;
                    this.Close();
                }
            }
            catch (Exception ex)
            { MelbeVelHelper.WriteLog("Error occured while discard gap action." + ex.StackTrace); }
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.DialogResult result = openFileDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
               
                // Each OK browse replaces the earlier selection instead of adding to it. The
                // Contains check skips duplicate paths.
                lstFiles.Items.Clear();
                lstFiles.Visibility = Visibility.Visible;
                foreach (String fileName in openFileDialog.FileNames)
                {
                    if (!lstFiles.Items.Contains(fileName))
                        lstFiles.Items.Add(fileName);
                }
            }
        }
    }
}
