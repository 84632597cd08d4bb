/*
 * Shows a patient's care gaps as a grid of buttons and routes each button and context-menu item to
 * a next step: a provider search, an acknowledgement PDF, a report or PDF dialog, an attestation
 * upload, or a status change posted to the server. The constructor that takes a patient id fetches
 * the gaps. GenerateGapButtons then adds one button per gap, plus hidden text blocks whose names
 * end in the gap's list index. Click handlers read that index back out of the sender's Name and
 * look those blocks up by name. The busyLoader field lets LoadAcknowledgePDF and ChangeStatus stop
 * a loader that a handler started.
 */
using BelmeNo.Helpers;
using BelmeNo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace BelmeNo.Views
{
    /// <summary>
    /// Interaction logic for GapUC.xaml
    /// </summary>
    public partial class GapUC : UserControl
    {
        /// <summary>
        /// Window that hosts this control. Each handler refreshes it with Window.GetWindow before
        /// use, which gives null while the control is not in a window; the checks on it then skip
        /// the busy loader and the window lookups.
        /// </summary>
        Window _parentWindow;
        /// <summary>
        /// Busy indicator sized to the parent window's bounds. A click handler starts it, and the
        /// path that ends the work stops it: the dialog cases in MenuItem_Click, the finally blocks
        /// of LoadAcknowledgePDF and ChangeStatus, the catch in InitiateSearch, or the failed
        /// submit check in btnGap_Click. For a search that starts, it is handed on to
        /// SearchResultsListWide.
        /// </summary>
        private BusyLoaderHelper busyLoader = null;

        /// <summary>
        /// Builds the control with no patient and no gap buttons.
        /// </summary>
        public GapUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="patientId"></param>
        public GapUC(int patientId, string selectedGap)
        {
            InitializeComponent();

            // A patientId of zero or less skips the server call and leaves the grid empty.
            if (patientId > 0)
            {
                // The request runs on the calling thread, so construction waits for the HTTP round
                // trip to finish.
                List<PatientCareGap> careGaps = GetPatientGaps(patientId);

                // GetPatientGaps returns an empty list after a failed request, and deserializing a
                // JSON null body gives null; in both cases no buttons are added.
                if (careGaps != null && careGaps.Count > 0)
                {
                    GenerateGapButtons(careGaps, patientId, selectedGap);
                }
            }
        }

        /// <summary>
        /// Fetches the gaps associated with the patientId.
        /// </summary>
        /// <param name="patientId"></param>
        private List<PatientCareGap> GetPatientGaps(int patientId)
        {
            // The list is created up front, so any non-OK status or any exception returns an empty
            // list rather than null.
            List<PatientCareGap> careGaps = new List<PatientCareGap>();
            HttpWebResponse response = null;

            try
            {
                RequestHelper requestHelper = new RequestHelper();
                // The patient id travels as a query-string value on the
                // api/PA/GetCareGapsByPatient route; the second argument is null because there is
                // no body.
                response = requestHelper.GetResponseFromPostRequestTypeGet("api/PA/GetCareGapsByPatient?patientId=" + patientId.ToString(), null);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream receiveStream = response.GetResponseStream();
                    StreamReader readStream = null;

                    // When the server names a character set, the body is decoded with it;
                    // otherwise StreamReader uses its default UTF-8 decoding with byte-order-mark
                    // detection. An unrecognised name makes Encoding.GetEncoding throw, and the
                    // catch turns that into an empty result.
                    if (string.IsNullOrEmpty(response.CharacterSet))
                        readStream = new StreamReader(receiveStream);
                    else
                        readStream = new StreamReader(receiveStream, Encoding.GetEncoding(response.CharacterSet));

                    string responseValue = readStream.ReadToEnd();
                    response.Close();
                    readStream.Close();

                    // Expects a JSON array of gap objects. The server's order becomes the button
                    // order and the index used in every generated control name.
                    careGaps = JsonConvert.DeserializeObject<List<PatientCareGap>>(responseValue);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the caller simply sees no gaps.
                MelbeVelHelper.WriteLog("Error occurred while getting patient gaps." + ex.StackTrace);
            }
            finally
            {
                // Closing again is harmless, so this also releases a non-OK answer and a failed read.
                if (response != null)
                {
                    response.Close();
                }
            }

            return careGaps;
        }

        /// <summary>
        /// Generates the buttons for the gaps associated with a patient, creates a context menu for each button.
        /// </summary>
        /// <param name="careGaps"></param>
        /// <param name="patientId"></param>
        private void GenerateGapButtons(List<PatientCareGap> careGaps, int patientId, string selectedGap)
        {
            // Gaps are laid out three per row, so the row count is the gap count divided by 3,
            // rounded up. For example, 7 gaps give Ceiling(7/3) = 3 rows, with a single button in
            // the last row. The grid's three columns and its rows are defined in GapUC.xaml.
            int totalGaps = careGaps.Count;
            decimal totalRows = Math.Ceiling(Convert.ToDecimal(totalGaps) / 3);

            // Index into careGaps, shared by both loops. It also becomes the suffix of every
            // control name made for that gap, which ties the button, its menu items and its hidden
            // text blocks together.
            int count = 0;

            for (int row = 0; row < totalRows; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    // Stops filling the last row once every gap has a button. With 7 gaps, rows 0
                    // and 1 take six buttons and the third row breaks at column 1.
                    if (count == totalGaps)
                    {
                        break;
                    }

                    // The button name follows GP_{patientId}_{index}_{SpecialtyID}. For patient
                    // 42, index 3 and specialty 17 it is GP_42_3_17, and btnGap_Click splits it on
                    // '_' to read part 1 as the patient id, part 2 as the index and part 3 as the
                    // specialty.
                    Button btn = new Button
                    {
                        Content = careGaps[count].MeasureName.Trim(),
                        Name = $"GP_{patientId}_{count}_{careGaps[count].SpecialtyID.ToString()}",
                        Height = 30,
                        MinWidth = 160,
                        Margin = new Thickness { Bottom = 5, Left = 5, Top = 5, Right = 5 },
                    };

                    // Every gap button shares btnGap_Click; which gap was clicked is known only
                    // from the button's Name.
                    btn.Click += new RoutedEventHandler(this.btnGap_Click);

                    // Each hidden text block carries one field of this gap. Its prefix plus the
                    // index is the name that FindName uses later, so these prefixes must stay in
                    // step with the lookups in btnGap_Click and MenuItem_Click.
                    TextBlock tbRevGapId = new TextBlock();
                    tbRevGapId.Name = string.Format("RGID_{0}", count);
                    tbRevGapId.Text = careGaps[count].RevGapId.ToString();
                    tbRevGapId.Visibility = Visibility.Hidden;

                    TextBlock tbGapId = new TextBlock();
                    tbGapId.Name = string.Format("MID_{0}", count);
                    tbGapId.Text = careGaps[count].MeasureId;
                    tbGapId.Visibility = Visibility.Hidden;

                    TextBlock tbSpecId = new TextBlock();
                    tbSpecId.Name = string.Format("SID_{0}", count);
                    tbSpecId.Text = careGaps[count].SpecialtyID.ToString();
                    tbSpecId.Visibility = Visibility.Hidden;

                    TextBlock tbGapName = new TextBlock();
                    tbGapName.Name = string.Format("GNID_{0}", count);
                    tbGapName.Text = careGaps[count].MeasureName.Trim();
                    tbGapName.Visibility = Visibility.Hidden;

                    TextBlock tbPLId = new TextBlock();
                    tbPLId.Name = string.Format("PLID_{0}", count);
                    tbPLId.Text = careGaps[count].PayerLookupId.ToString();
                    tbPLId.Visibility = Visibility.Hidden;

                    // An empty MelbeVelSearchHistoryID marks a gap with no earlier search; that
                    // empty text is what lets a plain button click start one.
                    TextBlock tbPrevSearchId = new TextBlock();
                    tbPrevSearchId.Name = string.Format("PSID_{0}", count);
                    tbPrevSearchId.Text = careGaps[count].MelbeVelSearchHistoryID;
                    tbPrevSearchId.Visibility = Visibility.Hidden;

                    TextBlock tbContractMessage = new TextBlock();
                    tbContractMessage.Name = string.Format("CMID_{0}", count);
                    tbContractMessage.Text = careGaps[count].ContractMessage;
                    tbContractMessage.Visibility = Visibility.Hidden;

                    Grid.SetRow(btn, row);
                    Grid.SetColumn(btn, col);

                    ContextMenu contextMenu = new ContextMenu();

                    // Always six items, indices 0 to 5, each given one fixed header by the switch.
                    // MenuItem_Click picks its action by comparing Header text, so a header
                    // changed here must be changed there too, including the dash character in the
                    // last one.
                    for (int i = 0; i <= 5; i++)
                    {
                        MenuItem item = new MenuItem();

                        switch (i)
                        {
                            case 0:
                                item.Header = "Print Patient Gaps Report";
                                break;

                            case 1:
                                item.Header = "View HEDIS Definition and Coding";

                                // The HEDIS item is disabled when HasHEDISPDF is 0.
                                if (careGaps[count].HasHEDISPDF == 0)
                                {
                                    item.IsEnabled = false;
                                }

                                break;

                            case 2:
                                item.Header = "Upload Attestation - Close Gap";
                                break;

                            case 3:
                                // If it's a provider gap then show Select Provider/Refer Patient else show Acknowledge Care Gap

                                if (careGaps[count].SpecialtyID != 0)
                                {
                                    item.Header = "Select Provider/Refer Patient";

                                    // A provider gap with a search already on record cannot start
                                    // a new one from this item; Revise Selection in case 4 is
                                    // enabled for exactly those gaps instead.
                                    if (!string.IsNullOrEmpty(careGaps[count].MelbeVelSearchHistoryID))
                                    {
                                        item.IsEnabled = false;
                                    }
                                }
                                else
                                {
                                    item.Header = "Acknowledge Care Gap";

                                    if (careGaps[count].HasAckPDF == 0)
                                    {
                                        item.IsEnabled = false;
                                    }
                                }
                                break;

                            case 4:
                                item.Header = "Revise Selection";

                                // Enabled only when a search history id exists, which is the
                                // opposite of the rule for Select Provider/Refer Patient on
                                // provider gaps.
                                if (string.IsNullOrEmpty(careGaps[count].MelbeVelSearchHistoryID))
                                {
                                    item.IsEnabled = false;
                                }

                                break;

                            case 5:
                                item.Header = "Completed at our office – no referral required";
                                break;

                            default:
                                break;
                        }

                        // The item name follows MI_{index}_{GapStatusId}_{patientId}. For index 3,
                        // status 4 and patient 42 it is MI_3_4_42, and MenuItem_Click reads part 1
                        // as the index, part 2 as the status value and part 3 as the patient id.
                        // All six items of one gap share this name.
                        item.Name = $"MI_{count}_{careGaps[count].GapStatusId}_{patientId}";
                        item.Height = 25;
                        // Every item of every gap shares MenuItem_Click.
                        item.Click += new RoutedEventHandler(this.MenuItem_Click);
                        contextMenu.Items.Add(item);
                    }

                    btn.ToolTip = careGaps[count].Tooltip;
                    btn.ContextMenu = contextMenu;
                    btn.FontFamily = new FontFamily("./#Segoe UI");
                    btn.FontSize = 12;

                    // A status of 4 gets the NormalButton style and every other status gets
                    // GrayedButton; both are looked up in this control's own Resources.
                    if (careGaps[count].GapStatusId != 4)
                    {
                        btn.Style = (Style)Resources["GrayedButton"];
                    }
                    else
                    {
                        btn.Style = (Style)Resources["NormalButton"];
                    }

                    // RegisterName puts each block in the grid's name scope so that
                    // gridGapButton.FindName can resolve it later. WPF throws if one name is
                    // registered twice in a scope; the per-index suffix keeps names distinct
                    // within this one call.
                    this.gridGapButton.RegisterName(tbGapName.Name, tbGapName);
                    this.gridGapButton.Children.Add(tbGapName);

                    this.gridGapButton.RegisterName(tbSpecId.Name, tbSpecId);
                    this.gridGapButton.Children.Add(tbSpecId);

                    this.gridGapButton.RegisterName(tbGapId.Name, tbGapId);
                    this.gridGapButton.Children.Add(tbGapId);

                    this.gridGapButton.RegisterName(tbRevGapId.Name, tbRevGapId);
                    this.gridGapButton.Children.Add(tbRevGapId);

                    this.gridGapButton.RegisterName(tbPLId.Name, tbPLId);
                    this.gridGapButton.Children.Add(tbPLId);

                    this.gridGapButton.RegisterName(tbPrevSearchId.Name, tbPrevSearchId);
                    this.gridGapButton.Children.Add(tbPrevSearchId);

                    this.gridGapButton.RegisterName(tbContractMessage.Name, tbContractMessage);
                    this.gridGapButton.Children.Add(tbContractMessage);

                    // The blocks above get no row or column, so they sit hidden in the grid's
                    // first cell; only the button is placed at its row and column.
                    this.gridGapButton.Children.Add(btn);
                    count++;
                }
            }
        }

        /// <summary>
        /// Set the measure Id, rev gap Id and search history Id, and initiate search, if previous search id is blank.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGap_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;

            if (button != null)
            {
                // Part 2 of the button name is the gap index, and the PSID_ block for that index
                // holds the previous search id.
                TextBlock prevSearchId = (TextBlock)gridGapButton.FindName($"PSID_{button.Name.Split('_')[2]}");

                // A plain click acts only on a gap with no earlier search. Otherwise it does
                // nothing, and Revise Selection in the context menu is the way in.
                if (prevSearchId != null && string.IsNullOrEmpty(prevSearchId.Text))
                {
                    _parentWindow = Window.GetWindow(this);

                    if (_parentWindow != null)
                    {
                        // The loader is given the parent window's position and size.
                        busyLoader = new BusyLoaderHelper(_parentWindow.Left, _parentWindow.Top, _parentWindow.Width, _parentWindow.Height);
                        busyLoader.Start();
                    }

                    // Part 3 is the specialty id, for example "17" from GP_42_3_17.
                    string specialtyId = button.Name.Split('_')[3];

                    // Specialty 0 marks a gap with no provider, which goes straight to the
                    // acknowledgement view; LoadAcknowledgePDF stops the loader in its finally
                    // block.
                    if (string.IsNullOrEmpty(specialtyId) || specialtyId == "0")
                    {
                        TextBlock tbGapId = (TextBlock)gridGapButton.FindName($"MID_{button.Name.Split('_')[2]}");
                        TextBlock tbRevGapId = (TextBlock)gridGapButton.FindName($"RGID_{button.Name.Split('_')[2]}");
                        LoadAcknowledgePDF(tbGapId.Text, tbRevGapId.Text, button.Name.Split('_')[1]);
                    }
                    else
                    {
                        if (_parentWindow != null)
                        {
                            ContentPresenter searchFilterWindow = (ContentPresenter)_parentWindow.FindName("SearchFilterWindow");

                            if (searchFilterWindow != null)
                            {
                                ProviderLocator providerLocator = searchFilterWindow.Content as ProviderLocator;

                                if (providerLocator != null)
                                {
                                    // The specialty is preselected in the filter control before
                                    // EnableSubmitButton is checked, so that the check sees the
                                    // gap's specialty. If the check fails, no search starts.
                                    providerLocator.ddlSpecialty.SelectedValue = specialtyId;

                                    if (providerLocator.EnableSubmitButton())
                                    {
                                        // The gap values come from the hidden blocks. The measure
                                        // id argument is null, so this search carries no measure
                                        // id, unlike Revise Selection.
                                        TextBlock revGapId = (TextBlock)gridGapButton.FindName($"RGID_{button.Name.Split('_')[2]}");
                                        TextBlock prevSrchId = (TextBlock)gridGapButton.FindName($"PSID_{button.Name.Split('_')[2]}");
                                        TextBlock contractMessage = (TextBlock)gridGapButton.FindName($"CMID_{button.Name.Split('_')[2]}");

                                        InitiateSearch(_parentWindow, busyLoader, specialtyId, button.Content.ToString(), button.Name.Split('_')[1], null, revGapId.Text, prevSrchId.Text, contractMessage.Text);
                                    }
                                    else if (busyLoader != null)
                                    {
                                        // The loader is stopped here because no search will run to
                                        // end it.
                                        busyLoader.Stop();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initiates the search.
        /// </summary>
        /// <param name="specialtyId"></param>
        /// <param name="name"></param>
        /// <param name="patientId"></param>
        /// <param name="measureId"></param>
        internal static void InitiateSearch(Window parentWindow, BusyLoaderHelper busyLoader, string specialtyId, string name, string patientId, string measureID, string revGapId, string previousSearchId, string contractMessage)
        {
            // Static, so it uses only its arguments and never this control's fields. It gathers
            // filter values from the ProviderLocator in the SearchFilterWindow presenter and
            // patient values from named boxes on the window. From these it builds SearchParameters
            // and puts a SearchResultsListWide built on them in SearchResultsWindow. On success
            // the loader is left running for the results view.
            try
            {
                SearchParameters searchParameters = new SearchParameters();
                if (parentWindow != null)
                {
                    ContentPresenter searchFilterWindow = (ContentPresenter)parentWindow.FindName("SearchFilterWindow");

                    if (searchFilterWindow != null)
                    {
                        ProviderLocator providerLocator = searchFilterWindow.Content as ProviderLocator;

                        if (providerLocator != null)
                        {
                            // The gap's specialty is set first, so the Speciality read below sees
                            // it rather than whatever the user had chosen.
                            providerLocator.ddlSpecialty.SelectedValue = specialtyId;

                            if (providerLocator != null)
                            {
                                searchParameters.FirstName = !string.IsNullOrEmpty(providerLocator.txtFirstname.Text.Trim()) ? providerLocator.txtFirstname.Text.Trim() : string.Empty;
                            }

                            if (providerLocator != null)
                            {
                                searchParameters.LastName = !string.IsNullOrEmpty(providerLocator.txtLastname.Text.Trim()) ? providerLocator.txtLastname.Text.Trim() : string.Empty;
                            }

                            if (providerLocator != null)
                            {
                                searchParameters.NPI = !string.IsNullOrEmpty(providerLocator.txtNPI.Text.Trim()) ? providerLocator.txtNPI.Text.Trim() : string.Empty;
                            }

                            if (providerLocator != null)
                            {
                                // Gender is empty when nothing is selected; a selected value of
                                // "-1" is kept here and skipped later by BuildSaveUserSearchName.
                                searchParameters.Gender = providerLocator.ddlGender.SelectedIndex > -1 ? providerLocator.ddlGender.SelectedValue.ToString() : string.Empty;
                            }

                            if (providerLocator != null)
                            {
                                // Speciality stays empty unless the selected value converts to a
                                // number above zero, so "0" or a negative entry counts as no
                                // specialty.
                                searchParameters.Speciality = (providerLocator.ddlSpecialty.SelectedItem != null && Convert.ToInt32(providerLocator.ddlSpecialty.SelectedValue) > 0) ? providerLocator.ddlSpecialty.SelectedValue.ToString() : string.Empty;
                            }

                            if (providerLocator != null)
                            {
                                searchParameters.Diagnosis = !string.IsNullOrEmpty(providerLocator.txtDiagnosis.Text.Trim()) ? providerLocator.txtDiagnosis.Text.Trim() : string.Empty;
                            }

                            if (providerLocator != null)
                            {
                                searchParameters.PracticeName = !string.IsNullOrEmpty(providerLocator.txtPracticeName.Text.Trim()) ? providerLocator.txtPracticeName.Text.Trim() : string.Empty;
                            }

                            if (providerLocator != null)
                            {
                                // With no payer selected, the id falls back to "0" and the name to
                                // empty; BuildSaveUserSearchName treats "0" and "-1" as no payer.
                                searchParameters.PayerID = providerLocator.ddlPayer.SelectedIndex > -1 ? providerLocator.ddlPayer.SelectedValue.ToString() : "0";
                                searchParameters.PayerName = providerLocator.ddlPayer.SelectedIndex > -1 ? providerLocator.ddlPayer.Text : string.Empty;
                            }

                            // The patient fields are found by name on the parent window, not in
                            // this control, so renaming them in the window's markup breaks these
                            // lookups.
                            TextBox patientLname = (TextBox)parentWindow.FindName("txtPatientLastName");
                            TextBox patientFname = (TextBox)parentWindow.FindName("txtPatientFirstName");
                            TextBox patientDOB = (TextBox)parentWindow.FindName("txtPatientDOB");
                            TextBox patientPhone = (TextBox)parentWindow.FindName("txtPhone");
                            TextBox patientZipCode = (TextBox)parentWindow.FindName("txtZipcode");
                            TextBox patientRadius = (TextBox)parentWindow.FindName("txtRadius");
                            TextBlock patientIdHidden = (TextBlock)parentWindow.FindName("txtPatientId");
                            ComboBox referringProvider = (ComboBox)parentWindow.FindName("ddlReferringProvider");

                            searchParameters.PatientFirstName = patientFname != null && !string.IsNullOrEmpty(patientFname.Text.Trim()) ? patientFname.Text.Trim() : string.Empty;
                            searchParameters.PatientLastName = !string.IsNullOrEmpty(patientLname.Text.Trim()) ? patientLname.Text.Trim() : string.Empty;
                            searchParameters.PatientDOB = !string.IsNullOrEmpty(patientDOB.Text.Trim()) ? patientDOB.Text.Trim() : string.Empty;
                            searchParameters.Phone = !string.IsNullOrEmpty(patientPhone.Text.Trim()) ? patientPhone.Text.Trim() : string.Empty;
                            searchParameters.Radius = !string.IsNullOrEmpty(patientRadius.Text.Trim()) ? patientRadius.Text.Trim() : string.Empty;
                            searchParameters.Zipcode = !string.IsNullOrEmpty(patientZipCode.Text.Trim()) ? patientZipCode.Text.Trim() : string.Empty;
                            // measureID is null when called from btnGap_Click or Select
                            // Provider/Refer Patient, and holds the gap's MeasureId when called
                            // from Revise Selection.
                            searchParameters.MeasureID = measureID;
                            searchParameters.PatientID = patientId;
                            // Fax is always sent empty.
                            searchParameters.Fax = string.Empty;
                            searchParameters.PracticeUserName = CurrentUser.UserName;
                            searchParameters.ReferringProviderID = referringProvider.SelectedValue.ToString();
                            // The search name is built from the parameters filled above, so this
                            // line must come after them.
                            searchParameters.SearchName = BuildSaveUserSearchName(searchParameters);

                            // Reload the saved user search names
                            providerLocator.LoadSavedUserSearchNames();

                            ContentPresenter searchResultsWindow = (ContentPresenter)parentWindow.FindName("SearchResultsWindow");
                            SearchResultsListWide searchResultsListWide = new SearchResultsListWide(searchParameters, busyLoader);
                            // Content is first set to an empty string, so the presenter drops the
                            // previous view before the new one is assigned.
                            searchResultsWindow.Content = "";
                            searchResultsWindow.Content = searchResultsListWide;
                            searchResultsWindow.Visibility = System.Windows.Visibility.Visible;

                            // Reset and Search are disabled while the results view is showing.
                            Button resetButton = (Button)parentWindow.FindName("btnReset");
                            Button searchButton = (Button)parentWindow.FindName("btnSearch");

                            if (resetButton != null)
                                resetButton.IsEnabled = false;
                            if (searchButton != null)
                                searchButton.IsEnabled = false;

                            // Shows the gap's name, taken from the button text or the hidden GNID_
                            // text, as a heading on the window.
                            TextBlock gapName = (TextBlock)parentWindow.FindName("txtGapName");

                            if (gapName != null)
                            {
                                gapName.Text = name;
                                gapName.Visibility = System.Windows.Visibility.Visible;
                            }

                            if (patientIdHidden != null)
                            {
                                patientIdHidden.Text = patientId;
                            }

                            TextBlock hdn_RevGapId = (TextBlock)parentWindow.FindName("hdn_RevGapId");

                            if (hdn_RevGapId != null)
                            {
                                hdn_RevGapId.Text = revGapId;
                            }

                            TextBlock hdn_PreviousSearchHistoryId = (TextBlock)parentWindow.FindName("hdn_PreviousSearchHistoryId");

                            // An empty previousSearchId leaves whatever the hidden field already
                            // held instead of clearing it.
                            if (hdn_PreviousSearchHistoryId != null && !string.IsNullOrEmpty(previousSearchId))
                            {
                                hdn_PreviousSearchHistoryId.Text = previousSearchId;
                            }

                            // A contract message, when present, is shown in the notification box
                            // in a fixed highlight colour.
                            if (!string.IsNullOrEmpty(contractMessage))
                            {
                                TextBox tbUserNotification = (TextBox)parentWindow.FindName("tbUserNotification");

                                if (tbUserNotification != null)
                                {
                                    tbUserNotification.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF5300");
                                    tbUserNotification.VerticalAlignment = VerticalAlignment.Center;
                                    tbUserNotification.Text = contractMessage;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The loader is stopped only here on failure. On success it keeps running, because
                // it was passed to SearchResultsListWide.
                MelbeVelHelper.WriteLog("Error occurred while initiating search." + ex.StackTrace);

                if (busyLoader != null)
                {
                    busyLoader.Stop();
                }
            }
        }

        /// <summary>
        /// Build the save search name.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static string BuildSaveUserSearchName(SearchParameters s)
        {
            // Joins each filled-in filter as "Label:value " in a fixed order, which leaves a
            // trailing space. For Speciality "12", Gender "-1", PayerID "0", Radius "10" and
            // Zipcode "12345", the result is "Specialty:12 Within:10 Miles of:12345 ". With no
            // filters it returns an empty string.
            string searchName = string.Empty;

            if (!string.IsNullOrEmpty(s.Speciality))
            {
                searchName = searchName + "Specialty:" + s.Speciality + " ";
            }

            if (!string.IsNullOrEmpty(s.Gender) && s.Gender != "-1")
            {
                searchName = searchName + "Gender:" + s.Gender + " ";
            }

            if (!string.IsNullOrEmpty(s.PayerID) && s.PayerID != "-1" && s.PayerID != "0")
            {
                // The payer is tested by id but labelled by name.
                searchName = searchName + "Payer:" + s.PayerName + " ";
            }

            if (!string.IsNullOrEmpty(s.PracticeName))
            {
                searchName = searchName + "Practice Name:" + s.PracticeName + " ";
            }

            if (!string.IsNullOrEmpty(s.LastName))
            {
                searchName = searchName + "Last Name:" + s.LastName.Trim() + " ";
            }

            if (!string.IsNullOrEmpty(s.FirstName))
            {
                searchName = searchName + "First Name:" + s.FirstName.Trim() + " ";
            }

            if (!string.IsNullOrEmpty(s.Radius))
            {
                searchName = searchName + "Within:" + s.Radius + " ";
            }

            if (!string.IsNullOrEmpty(s.Zipcode))
            {
                searchName = searchName + "Miles of:" + s.Zipcode + " ";
            }

            return searchName;
        }

        /// <summary>
        /// Perform operations associated with the context menu items of each gap button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = (MenuItem)sender;

            if (menuItem != null)
            {
                _parentWindow = Window.GetWindow(this);

                if (_parentWindow != null)
                {
                    busyLoader = new BusyLoaderHelper(_parentWindow.Left, _parentWindow.Top, _parentWindow.Width, _parentWindow.Height);
                    busyLoader.Start();
                }

                // Part 1 of the item name is the gap index. All seven hidden blocks for that gap
                // are fetched up front, whichever item was chosen.
                TextBlock tbGapId = (TextBlock)gridGapButton.FindName($"MID_{menuItem.Name.Split('_')[1]}");
                TextBlock tbRevGapId = (TextBlock)gridGapButton.FindName($"RGID_{menuItem.Name.Split('_')[1]}");
                TextBlock tbGapName = (TextBlock)gridGapButton.FindName($"GNID_{menuItem.Name.Split('_')[1]}");
                TextBlock tbSpecId = (TextBlock)gridGapButton.FindName($"SID_{menuItem.Name.Split('_')[1]}");
                TextBlock tbPLId = (TextBlock)gridGapButton.FindName($"PLID_{menuItem.Name.Split('_')[1]}");
                TextBlock tbPrevSearchId = (TextBlock)gridGapButton.FindName($"PSID_{menuItem.Name.Split('_')[1]}");
                TextBlock tbContractMessage = (TextBlock)gridGapButton.FindName($"CMID_{menuItem.Name.Split('_')[1]}");

                // Part 3 is the patient id, and part 2 is the gap's GapStatusId value, which is
                // passed on as gapId to DiscardGap.
                string patientId = menuItem.Name.Split('_')[3];
                string gapId = menuItem.Name.Split('_')[2];

                // Dispatches on the header text set in GenerateGapButtons; a header not listed
                // here does nothing.
                switch (menuItem.Header.ToString())
                {
                    case "Print Patient Gaps Report":
                        PatientReport patientReport = new PatientReport(tbPLId.Text);

                        // The loader is stopped before ShowDialog because the modal dialog blocks
                        // until it is closed.
                        if (busyLoader != null)
                        {
                            busyLoader.Stop();
                        }

                        patientReport.ShowDialog();
                        break;

                    case "View HEDIS Definition and Coding":
                        PDFWindow pdfWindow = new PDFWindow(tbGapId.Text);

                        if (busyLoader != null)
                        {
                            busyLoader.Stop();
                        }

                        pdfWindow.ShowDialog();
                        break;

                    case "Upload Attestation - Close Gap":
                        DiscardGap discardGap = new DiscardGap(tbRevGapId.Text, gapId, patientId);
                        // The upload dialog is owned by the parent window, and the loader stays on
                        // until the dialog closes.
                        discardGap.Owner = Window.GetWindow(this);
                        discardGap.ShowDialog();

                        if (busyLoader != null)
                        {
                            busyLoader.Stop();
                        }

                        break;

                    case "Select Provider/Refer Patient":

                        // Starts a search with the gap's own specialty and no measure id, and
                        // passes the loader along.
                        InitiateSearch(_parentWindow, busyLoader, tbSpecId.Text, tbGapName.Text, patientId, null, tbRevGapId.Text, tbPrevSearchId.Text, tbContractMessage.Text);
                        break;

                    case "Acknowledge Care Gap":
                        LoadAcknowledgePDF(tbGapId.Text, tbRevGapId.Text, patientId);
                        break;

                    case "Revise Selection":
                        // Works like a provider search but also passes the gap's MeasureId; the
                        // stored previous search id is carried into the window's hidden field.
                        InitiateSearch(_parentWindow, busyLoader, tbSpecId.Text, tbGapName.Text, patientId, tbGapId.Text, tbRevGapId.Text, tbPrevSearchId.Text, tbContractMessage.Text);
                        break;

                    case "Completed at our office – no referral required":
                        // Marks the gap as done on the server; ChangeStatus stops the loader.
                        ChangeStatus(tbRevGapId.Text, patientId);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Load Acknowledgement PDF window
        /// </summary>
        /// <param name="measureId"></param>
        /// <param name="revGapId"></param>
        /// <param name="patientId"></param>
        private void LoadAcknowledgePDF(string measureId, string revGapId, string patientId)
        {
            // Replaces the results area with an Acknowledge_WPFUC for the gap, disables Reset and
            // Search, and collapses the filter panel so that only the acknowledgement view shows.
            // The finally block stops the caller's loader on success or failure.
            try
            {
                _parentWindow = Window.GetWindow(this);

                if (_parentWindow != null)
                {
                    ContentPresenter searchResultsWindow = (ContentPresenter)_parentWindow.FindName("SearchResultsWindow");

                    if (searchResultsWindow != null)
                    {
                        Acknowledge_WPFUC acknowledgePDFView = new Acknowledge_WPFUC(measureId, revGapId, patientId);

                        searchResultsWindow.Content = "";
                        searchResultsWindow.Content = acknowledgePDFView;
                        searchResultsWindow.Visibility = Visibility.Visible;

                        Button resetButton = (Button)_parentWindow.FindName("btnReset");
                        Button searchButton = (Button)_parentWindow.FindName("btnSearch");

                        if (resetButton != null)
                            resetButton.IsEnabled = false;
                        if (searchButton != null)
                            searchButton.IsEnabled = false;

                        ContentPresenter searchFilterWindow = (ContentPresenter)_parentWindow.FindName("SearchFilterWindow");

                        if (searchFilterWindow != null)
                        {
                            searchFilterWindow.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MelbeVelHelper.WriteLog("Error occured while loading acknowledge PDF." + ex.StackTrace);
            }
            finally
            {
                if (busyLoader != null)
                {
                    busyLoader.Stop();
                }
            }
        }

        /// <summary>
        /// Change the status of the Gap as complete.
        /// </summary>
        /// <param name="revGapId"></param>
        /// <param name="patientId"></param>
        private void ChangeStatus(string revGapId, string patientId)
        {
            HttpWebResponse response = null;

            try
            {
                CloseGapDocument closeGapDocument = new CloseGapDocument();
                closeGapDocument.ReasonId = 7;
                closeGapDocument.RevGapId = revGapId;
                closeGapDocument.CreatedBy = CurrentUser.UserDetails.UserName;

                // The CloseGapDocument is posted as JSON to api/PA/SaveGapDocuments.
                string json = JsonConvert.SerializeObject(closeGapDocument);

                RequestHelper requestHelper = new RequestHelper();
                response = requestHelper.GetResponseFromPostRequest("api/PA/SaveGapDocuments", json);

                // On success, a fresh GapUC for the same patient replaces the results area and
                // fetches the gaps again, so the buttons show the new status. Any other status
                // code changes nothing on screen.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    _parentWindow = Window.GetWindow(this);
                    ContentPresenter searchResultsWindow = (ContentPresenter)_parentWindow.FindName("SearchResultsWindow");
                    // patientId is the string from the menu item name, converted back to an int. A
                    // new control is built rather than this one being refreshed.
                    GapUC gapUC = new GapUC(Convert.ToInt32(patientId), "");
                    searchResultsWindow.Content = "";
                    searchResultsWindow.Content = gapUC;
                }
            }
            catch (Exception ex)
            {
                // The error is only logged; the user sees no message.
                MelbeVelHelper.WriteLog("Error occured while complete at our office." + ex.StackTrace);
            }
            finally
            {
                // Nothing reads the body, so the answer is released here on every path.
                if (response != null)
                {
                    response.Close();
                }

                if (busyLoader != null)
                {
                    busyLoader.Stop();
                }
            }
        }

        /// <summary>
        /// Show / Hide Filter control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Readies the window for the gap view. It enables the show/hide filter button,
            // disables print grid and locks the patient name, DOB and phone boxes. It also clears
            // the notification text and hides the help text and the refine-search button.
            _parentWindow = Window.GetWindow(this);

            if (_parentWindow != null)
            {
                Button button = (Button)_parentWindow.FindName("btnShowHideFilter");

                if (button != null)
                {
                    button.IsEnabled = true;
                }

                Button printGridButton = (Button)_parentWindow.FindName("btnPrintGrid");

                if (printGridButton != null)
                {
                    printGridButton.IsEnabled = false;
                }

                TextBox txtPatientLastName = (TextBox)_parentWindow.FindName("txtPatientLastName");

                if (txtPatientLastName != null)
                {
                    txtPatientLastName.IsEnabled = false;
                }

                TextBox txtPatientFirstName = (TextBox)_parentWindow.FindName("txtPatientFirstName");

                if (txtPatientFirstName != null)
                {
                    txtPatientFirstName.IsEnabled = false;
                }

                TextBox txtPatientDOB = (TextBox)_parentWindow.FindName("txtPatientDOB");

                if (txtPatientDOB != null)
                {
                    txtPatientDOB.IsEnabled = false;
                }

                TextBox txtPhone = (TextBox)_parentWindow.FindName("txtPhone");

                if (txtPhone != null)
                {
                    txtPhone.IsEnabled = false;
                }

                TextBox tbUserNotification = (TextBox)_parentWindow.FindName("tbUserNotification");

                if (tbUserNotification != null)
                {
                    tbUserNotification.Text = string.Empty;
                }

                TextBlock tbGapHelpText = (TextBlock)_parentWindow.FindName("tb_GapHelpText");

                if (tbGapHelpText != null)
                {
                    // The help text is set here but left collapsed.
                    tbGapHelpText.Text = "Select provider being referred to for gap closure";
                    tbGapHelpText.Visibility = Visibility.Collapsed;
                }

                Button buttonRefineSearch = (Button)_parentWindow.FindName("btnRefineSearch");

                if (buttonRefineSearch != null)
                {
                    buttonRefineSearch.Visibility = Visibility.Collapsed;
                }

                ContentPresenter searchFilterWindow = (ContentPresenter)_parentWindow.FindName("SearchFilterWindow");

                if (searchFilterWindow != null)
                {
                    ProviderLocator providerLocator = searchFilterWindow.Content as ProviderLocator;

                    if (providerLocator != null)
                    {
                        Button searchButton = (Button)_parentWindow.FindName("btnSearch");

                        if (searchButton != null)
                        {
                            // The Search button follows the filter's own submit check instead of
                            // being forced on or off.
                            searchButton.IsEnabled = providerLocator.EnableSubmitButton();
                        }
                    }
                }
            }
        }
    }
}
