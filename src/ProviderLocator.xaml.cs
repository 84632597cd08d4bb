/*
 * Provider search filters that a host window embeds: specialty, payer, gender, first and last
 * name, NPI, diagnosis and practice name. The control fills its dropdowns from UIData, loads the
 * user's saved searches from a web API into CMUser.SavedSearches, and copies a chosen saved search
 * back into the filters. Zip code, radius, the notification box, the search and reset buttons and
 * the patient fields belong to the host window. They are reached with FindName on
 * Window.GetWindow(this), so the control needs a host window that defines those names. Most filter
 * changes recompute the enabled state of both host buttons through EnableSubmitButton and
 * EnableClearButton.
 */
using BelmeNo.Models;
using BelmeNo.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using log4net;
using System;

namespace BelmeNo
{
    public partial class ProviderLocator : UserControl
    {
        #region Fields
        ILog _logger = log4net.LogManager.GetLogger(typeof(ProviderLocator));
        /// <summary>
        /// Host window, reassigned from Window.GetWindow(this) before most uses; it stays null
        /// until the control sits inside a window.
        /// </summary>
        private Window _parentWindow;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public ProviderLocator()
        {
            // Only builds the XAML. The dropdowns stay empty and no saved searches are loaded.
            InitializeComponent();
        }

        public ProviderLocator(UIData uiElements)
        {
            InitializeComponent();
            // Fills the dropdowns and loads the saved-search names, so the web request runs during
            // construction and a failure there reaches whoever creates the control.
            this.PopulateUISearchCritera(uiElements);
        }

        public void LoadSavedUserSearchNames()
        {
            // Cleared first so that calling this again does not list the names twice.
            this.ddlSavedSearch.Items.Clear();
            // On an OK response this call also replaces CMUser.SavedSearches, the list that
            // LoadSavedUserSearchParameters searches by name; otherwise it returns null and the
            // list stays empty.
            List<SearchParameters> searchList = GetSavedUserSearchesFromDB();
            if (searchList != null && searchList.Count > 0)
            {
                // The leading empty entry lets the user pick nothing. Its empty name is ignored by
                // LoadSavedUserSearchParameters, and it is added only when at least one search
                // exists.
                this.ddlSavedSearch.Items.Add("");
                foreach (var search in searchList)
                {
                    this.ddlSavedSearch.Items.Add(search.SearchName);
                }
            }
        }
      
        // Load saved user search parameters
        private void LoadSavedUserSearchParameters(string searchName)
        {
            // An empty or null name, including the blank first entry, changes nothing.
            if (!(String.IsNullOrEmpty(searchName)))
            {
                // Find returns the first search with that exact name, so if two searches share a
                // name, only the first can be loaded.
                var matchingSearch = CMUser.SavedSearches
                .Find(x => x.SearchName == searchName);
                // The host window is needed below for the zip code and radius boxes.
                this._parentWindow = Window.GetWindow(this);
                if (matchingSearch != null)
                {
                    // The provider filters are cleared first, so a field this search leaves empty
                    // does not keep the value of the search loaded before it.
                    btnClearProviderFilter_Click(this, null);
                    if (!string.IsNullOrEmpty(matchingSearch.Gender))
                    {
                        // Gender is set through Text, which should match one of the strings "",
                        // "F" or "M" added in PopulateUISearchCritera.
                        this.ddlGender.Text = matchingSearch.Gender;
                    }
                    if (!string.IsNullOrEmpty(matchingSearch.PayerID))
                    {
                        // The payer dropdown's SelectedValuePath is the integer ID, so the stored
                        // string is parsed. For example, "12" selects the payer with ID 12; a
                        // non-numeric value makes int.Parse throw.
                        this.ddlPayer.SelectedValue = int.Parse(matchingSearch.PayerID);
                    }
                    if (!string.IsNullOrEmpty(matchingSearch.Speciality))
                    {
                        // The specialty dropdown's SelectedValuePath is SpecialtyID, so the stored
                        // value is compared with the ID, not with the name.
                        this.ddlSpecialty.SelectedValue = matchingSearch.Speciality;
                    }
                    if (!string.IsNullOrEmpty(matchingSearch.LastName))
                    {
                        // Every "%" is removed before display, so a stored "Sm%" shows as "Sm".
                        txtLastname.Text = matchingSearch.LastName.Replace("%",string.Empty);
                    }
                    if (!string.IsNullOrEmpty(matchingSearch.FirstName))
                    {
                        this.txtFirstname.Text = matchingSearch.FirstName.Replace("%", string.Empty);
                    }
                    if (!string.IsNullOrEmpty(matchingSearch.NPI))
                    {
                        this.txtNPI.Text = matchingSearch.NPI.Replace("%", string.Empty);
                    }
                    if (!string.IsNullOrEmpty(matchingSearch.Diagnosis))
                    {
                        this.txtDiagnosis.Text = matchingSearch.Diagnosis.Replace("%", string.Empty);
                    }
                    if (!string.IsNullOrEmpty(matchingSearch.PracticeName))
                    {
                        this.txtPracticeName.Text =matchingSearch.PracticeName.Replace("%", string.Empty);
                    }
                    if (!string.IsNullOrEmpty(matchingSearch.Zipcode))
                    {
                        // Zip code and radius live on the host window and are not reset by
                        // btnClearProviderFilter_Click, so they keep their old text when the
                        // loaded search has none.
                        TextBox tbZipCode = (TextBox)_parentWindow.FindName("txtZipcode");
                        tbZipCode.Text = matchingSearch.Zipcode.Replace("%", string.Empty);
                    }
                    if (!string.IsNullOrEmpty(matchingSearch.Radius))
                    {
                        TextBox tbRadius = (TextBox)_parentWindow.FindName("txtRadius");
                        tbRadius.Text = matchingSearch.Radius.Replace("%", string.Empty);
                    }
                }
            }
        }

        private List<SearchParameters> GetSavedUserSearchesFromDB()
        {
            // The user name is sent as a JSON string, so abc goes out with quotes as "abc".
            string apiEndpoint = @"api/PA/GetPAUserSavedSearches";
            string userName = CurrentUser.UserName;
            string payload = JsonConvert.SerializeObject(userName);
            List<SearchParameters> savedSearchesFromDB = null;
            RequestHelper req = new RequestHelper();
            System.Net.HttpWebResponse res = null;
            try
            {
                res = req.GetResponseFromPostRequest(apiEndpoint, payload);

                // Only an OK answer is read; any other status returns null and leaves
                // CMUser.SavedSearches as it was.
                if (res.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var rtnStream = res.GetResponseStream();
                    System.IO.StreamReader tempReader = null;
                    // With no charset header the reader uses its default encoding. Otherwise the
                    // header names the encoding, and Encoding.GetEncoding throws if it does not
                    // know that name.
                    if (string.IsNullOrEmpty(res.CharacterSet))
                        tempReader = new System.IO.StreamReader(rtnStream);
                    else
                        tempReader = new System.IO.StreamReader(rtnStream, System.Text.Encoding.GetEncoding(res.CharacterSet));
                    string result = tempReader.ReadToEnd();

                    res.Close();
                    tempReader.Close();
                    savedSearchesFromDB = JsonConvert.DeserializeObject<List<SearchParameters>>(result);
                    // This shared list is the one LoadSavedUserSearchParameters searches by name.
                    CMUser.SavedSearches = savedSearchesFromDB;
                }
            }
            catch (Exception ex)
            {
                // Any failure goes back to the caller after the finally block has closed the
                // response.
                throw ex;
            }
            finally
            {
                // Closing again is harmless, so this also releases a non-OK answer and a failed read.
                if (res != null)
                {
                    res.Close();
                }
            }
            return savedSearchesFromDB;
        }

        private string BuildSaveUserSearchName(SearchParameters s, string providerName)
        {
            // Builds a readable label from the filled fields, one "Label:value " pair for each.
            // Example: a specialty showing "Cardiology", radius "10" and zip "12345" give
            // "Specialty:Cardiology Within:10 Miles of:12345 ", with a trailing space; no filters
            // give an empty string.
            string n = string.Empty;
            if (!string.IsNullOrEmpty(s.Speciality))
            {
                // Dropdown parts use the text the control currently shows, not the value stored in
                // s, so the UI selection should match s when this is called.
                n = n + "Specialty:" + ddlSpecialty.Text+" ";
            }
            // A gender or payer of "-1" counts as unset, the same as empty.
            if (!string.IsNullOrEmpty(s.Gender)&&s.Gender!="-1")
            {
                n = n + "Gender:" + ddlGender.Text + " ";
            }
            if (!string.IsNullOrEmpty(s.PayerID)&&s.PayerID != "-1")
            {
                n = n + "Payer:" + ddlPayer.Text + " ";
            }
            if (!string.IsNullOrEmpty(s.PracticeName))
            {
                n = n  + "Practice Name:" + s.PracticeName+ " ";
            }
            if (!string.IsNullOrEmpty(s.LastName))
            {
                n = n  + "Last Name:" + s.LastName + " ";
            }
            if (!string.IsNullOrEmpty(s.FirstName))
            {
                n = n  + "First Name:" + s.FirstName + " ";
            }
            if (!string.IsNullOrEmpty(s.Radius))
            {
                n = n  + "Within:" + s.Radius + " ";
            }
            if (!string.IsNullOrEmpty(s.Zipcode))
            {
                n = n + "Miles of:" + s.Zipcode + " ";
            }

            return n;
        }

        private void PopulateUISearchCritera(UIData uiElements)
        {
            SpecialtyModel sx = new SpecialtyModel();
            sx.SpecialtyID="0";
            sx.SpecialtyName = "";
            List<SpecialtyModel> slist = uiElements.Specialties;
            // The list from uiElements is sorted and grown in place, so the caller's UIData sees
            // the change. The blank entry with ID "0" is inserted after sorting so it stays first.
            slist.Sort((x, y) => x.SpecialtyName.CompareTo(y.SpecialtyName));
            slist.Insert(0, sx);
            ddlSpecialty.ItemsSource = slist;
            ddlSpecialty.DisplayMemberPath = "SpecialtyName";
            ddlSpecialty.SelectedValuePath = "SpecialtyID";
            // -1 means nothing is selected, which differs from the blank entry at index 0. The
            // validations treat both (index <= 0) as no specialty, but EnableClearButton counts
            // only -1 as empty.
            ddlSpecialty.SelectedIndex = -1;

            //Payer Drop Down
            Payer p= new Payer();
            p.ID = 0;
            p.Name = "";
            List<Payer> pl = uiElements.Payers;
            // The blank payer has ID 0 and, like the blank specialty, is counted as no payer
            // wherever SelectedIndex <= 0 is checked.
            pl.Insert(0, p);
            ddlPayer.ItemsSource = pl;
            ddlPayer.DisplayMemberPath = "Name";
            ddlPayer.SelectedValuePath = "ID";
            ddlPayer.SelectedIndex = -1;

            //Gender Drop Down
            this.ddlGender.Items.Add("");
            this.ddlGender.Items.Add("F");
            this.ddlGender.Items.Add("M");

            lblSpecialtyRequired.Visibility = Visibility.Hidden;
            // Runs last and calls the web API for the saved-search names.
            this.LoadSavedUserSearchNames();
        }
        #endregion

        #region Validation
        private bool IsValidLastNameSearch() 
        { 
             bool isEnabled=false;
            // Rule: a last-name search needs a real specialty. The text is trimmed, so whitespace
            // alone counts as empty. The three branches cover every case; only the first refreshes
            // _parentWindow, so the other two rely on a caller such as EnableSubmitButton having
            // set it.
            if (txtLastname.Text.Trim().Length > 0 && ddlSpecialty.SelectedIndex <= 0)
            {
                _parentWindow = Window.GetWindow(this);
                lblSpecialtyRequired.Visibility = Visibility.Visible;
                TextBox tbUserNotification = (TextBox)_parentWindow.FindName("tbUserNotification");
                tbUserNotification.Text = "For a Last Name search, please select a Specialty";
                isEnabled = false;
            }
            else if (txtLastname.Text.Trim().Length > 0 && ddlSpecialty.SelectedIndex > 0)
            {
                lblSpecialtyRequired.Visibility = Visibility.Hidden;
                TextBox tbUserNotification = (TextBox)_parentWindow.FindName("tbUserNotification");
                tbUserNotification.Text = string.Empty;
                isEnabled = true;
            }
            else if (txtLastname.Text.Trim().Length <= 0)
            {
                lblSpecialtyRequired.Visibility = Visibility.Hidden;
                TextBox tbUserNotification = (TextBox)_parentWindow.FindName("tbUserNotification");
                tbUserNotification.Text = string.Empty;
                isEnabled = true;
            }
            return isEnabled;
        }

        private bool IsValidFirstNameSearch()
        {
            bool isEnabled = false;
            // Same rule and branch layout as IsValidLastNameSearch, for the first name.
            if (txtFirstname.Text.Trim().Length > 0 && ddlSpecialty.SelectedIndex <= 0)
            {
                _parentWindow = Window.GetWindow(this);

                lblSpecialtyRequired.Visibility = Visibility.Visible;
                TextBox tbUserNotification = (TextBox)_parentWindow.FindName("tbUserNotification");
                tbUserNotification.Text = "For a First Name search, please select a Specialty";
                isEnabled = false;
            }
            else if (txtFirstname.Text.Trim().Length > 0 && ddlSpecialty.SelectedIndex > 0)
            {
                lblSpecialtyRequired.Visibility = Visibility.Hidden;
                TextBox tbUserNotification = (TextBox)_parentWindow.FindName("tbUserNotification");
                tbUserNotification.Text = string.Empty;
                isEnabled = true;
            }
            else if (txtFirstname.Text.Trim().Length <= 0)
            {
                lblSpecialtyRequired.Visibility = Visibility.Hidden;
                TextBox tbUserNotification = (TextBox)_parentWindow.FindName("tbUserNotification");
                tbUserNotification.Text = string.Empty;
                isEnabled = true;
            }
            return isEnabled;
        }

        private bool IsValidGenderSelection()
        {
            bool isEnabled = true;
            // A chosen gender (F or M) alone is not enough. At least one of the name, NPI,
            // diagnosis and practice boxes, or a specialty or payer, must also be set. For
            // example, only "F" gives false; zip and radius do not count.
            if (ddlGender.SelectedIndex > 0)
            {
                if (txtLastname.Text.Trim().Length <= 0 && txtFirstname.Text.Trim().Length <= 0 &&txtNPI.Text.Trim().Length<=0 &&
                    txtDiagnosis.Text.Trim().Length <= 0 && txtPracticeName.Text.Trim().Length <= 0 && 
                    ddlSpecialty.SelectedIndex <= 0 && ddlPayer.SelectedIndex <= 0)
                {
                    isEnabled = false;
                }
                else
                {
                    isEnabled = true;
                }
            }
            return isEnabled;
        }

        private bool IsValidInsuranceSelection()
        {
            bool isEnabled = true;
            // A chosen payer alone is not enough; it also needs a name, NPI, diagnosis, practice
            // name, specialty or gender.
            if (ddlPayer.SelectedIndex > 0)
            {
                if (txtLastname.Text.Trim().Length <= 0 && txtFirstname.Text.Trim().Length <= 0  && txtNPI.Text.Trim().Length <= 0 &&
                    txtDiagnosis.Text.Trim().Length <= 0 && txtPracticeName.Text.Trim().Length <= 0 && 
                    ddlSpecialty.SelectedIndex <= 0&& ddlGender.SelectedIndex <= 0)
                {
                    isEnabled = false;
                }
                else
                {
                    isEnabled = true;
                }
            }
            return isEnabled;
        }

        private bool IsValidDiagnosisInput()
        {
            bool isEnabled = true;
            // Diagnosis text alone is not enough; it also needs a name, NPI, practice name,
            // specialty, gender or payer.
            if (txtDiagnosis.Text.Trim().Length > 0)
            {
                if (txtLastname.Text.Trim().Length <= 0 && txtFirstname.Text.Trim().Length <= 0 && txtNPI.Text.Trim().Length <= 0 &&
                    txtPracticeName.Text.Trim().Length <= 0 && ddlSpecialty.SelectedIndex <= 0 && ddlGender.SelectedIndex <= 0 &&
                    ddlPayer.SelectedIndex <= 0)
                {
                    isEnabled = false;
                }
                else
                {
                    isEnabled = true;
                }
            }
           return isEnabled;
        }
        #endregion

        #region Events
        /// <summary>
        /// Enable/Disable Search button
        /// </summary>
        public bool EnableSubmitButton() 
        {
            // Returns false when the control has no host window.
            bool isEnabled = false;
            _parentWindow = Window.GetWindow(this);
            if (_parentWindow != null)
            {
                TextBox txtPatientLastName = (TextBox)_parentWindow.FindName("txtPatientLastName");
                TextBox txtPatientFirstName = (TextBox)_parentWindow.FindName("txtPatientFirstName");
                TextBox txtPatientDOB = (TextBox)_parentWindow.FindName("txtPatientDOB");
                TextBox txtRadius = (TextBox)_parentWindow.FindName("txtRadius");
                TextBox txtZipcode = (TextBox)_parentWindow.FindName("txtZipcode");
                TextBox txtPhone = (TextBox)_parentWindow.FindName("txtPhone");
                ComboBox ddlReferringProvider = (ComboBox)_parentWindow.FindName("ddlReferringProvider");
                Button btnSearch = (Button)_parentWindow.FindName("btnSearch");
                Button btnReset = (Button)_parentWindow.FindName("btnReset");
                Button btnShowHideFilter = (Button)_parentWindow.FindName("btnShowHideFilter");
                Button btnPrintGrid = (Button)_parentWindow.FindName("btnPrintGrid");
                TextBox tbUserNotification = (TextBox)_parentWindow.FindName("tbUserNotification");
                TextBlock tbPatientId = (TextBlock)_parentWindow.FindName("txtPatientId");

                // Without a patient id, the host's filter toggle is disabled. This does not end
                // the check.
                if (tbPatientId.Text.Length == 0)
                {
                    btnShowHideFilter.IsEnabled = false;
                }
                // The zip code must be exactly five characters after trimming, so " 1234 " fails
                // and "12345" passes. Its message stays in the notification box until a later
                // check clears it.
                if(string.IsNullOrWhiteSpace(txtZipcode.Text) || !(txtZipcode.Text.Trim().Length == 5))
                {
                    tbUserNotification.Text = "Please enter zip code";
                    isEnabled = false;
                    return isEnabled;
                }
                if (string.IsNullOrWhiteSpace(txtRadius.Text) || txtRadius.Text.Trim().Length == 0)
                {
                    tbUserNotification.Text = "Please enter miles";
                    isEnabled = false;
                    return isEnabled;
                }
                // The && chain stops at the first false, so only the first failing name check
                // writes its message. Example: zip "12345", radius "10", a referring provider
                // chosen, NPI "123" and no specialty, with the other filters empty, gives true.
                // Without a specialty or an NPI the result is false.
                isEnabled = IsValidLastNameSearch() && IsValidFirstNameSearch()
                         && IsValidGenderSelection() && IsValidDiagnosisInput() && IsValidInsuranceSelection()    
                         && txtRadius.Text.Length > 0 && txtZipcode.Text.Length > 0 && ddlReferringProvider.SelectedIndex != -1  &&                                       
                         (ddlSpecialty.SelectedIndex > 0 || !string.IsNullOrEmpty(txtNPI.Text.Trim()));
            }
            return isEnabled;
        }

        public bool EnableClearButton()
        {
            // Returns false when the control has no host window.
            bool isEnabled = false;
            _parentWindow = Window.GetWindow(this);
            if (_parentWindow != null)
            {
                TextBox txtPatientLastName = (TextBox)_parentWindow.FindName("txtPatientLastName");
                TextBox txtPatientFirstName = (TextBox)_parentWindow.FindName("txtPatientFirstName");
                TextBox txtPatientDOB = (TextBox)_parentWindow.FindName("txtPatientDOB");
                TextBox txtRadius = (TextBox)_parentWindow.FindName("txtRadius");
                TextBox txtZipcode = (TextBox)_parentWindow.FindName("txtZipcode");
                ComboBox ddlReferringProvider = (ComboBox)_parentWindow.FindName("ddlReferringProvider");
                    // The whole OR is negated, so the result is true only when some listed field
                    // is filled or selected and the zip code box is empty. For example, a last
                    // name with zip "12345" gives false. Lengths are not trimmed, so whitespace
                    // counts as content.
                    isEnabled = !((txtPatientLastName.Text.Length <= 0 && txtPatientDOB.Text.Length <= 0 &&
                            txtPatientFirstName.Text.Length <= 0 &&
                            txtLastname.Text.Length <= 0 && txtFirstname.Text.Length <= 0 && txtDiagnosis.Text.Length <= 0 &&
                            this.txtNPI.Text.Length <= 0 && this.txtPracticeName.Text.Length <= 0 &&
                            this.ddlGender.SelectedIndex == -1 && this.ddlPayer.SelectedIndex == -1 && ddlSavedSearch.SelectedIndex == -1 &&
                            this.ddlSpecialty.SelectedIndex == -1 && ddlReferringProvider.SelectedIndex == -1 &&
                            txtRadius.Text.Length <= 0)
                            || txtZipcode.Text.Length > 0);


              
            }
            return isEnabled;
        }
        #endregion Events
         #region Event Subscribers

        /// <summary>
        /// Each input change recomputes both host buttons, so btnSearch and btnReset must exist on
        /// the host window.
        /// </summary>
        private void txtLastname_TextChanged(object sender, TextChangedEventArgs e)
        {
            
            _parentWindow = Window.GetWindow(this);
            Button btnSearch = (Button)_parentWindow.FindName("btnSearch");
            btnSearch.IsEnabled = this.EnableSubmitButton();

            Button btnReset = (Button)_parentWindow.FindName("btnReset");
            btnReset.IsEnabled = this.EnableClearButton();

        }
        private void ddlSpecialty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _parentWindow = Window.GetWindow(this);
            Button btnSearch = (Button)_parentWindow.FindName("btnSearch");
            btnSearch.IsEnabled = this.EnableSubmitButton();

            Button btnReset = (Button)_parentWindow.FindName("btnReset");
            btnReset.IsEnabled = this.EnableClearButton();
        }

        private void txtRadius_TextChanged(object sender, TextChangedEventArgs e)
        {
            _parentWindow = Window.GetWindow(this);
            Button btnSearch = (Button)_parentWindow.FindName("btnSearch");
            btnSearch.IsEnabled = this.EnableSubmitButton();

            Button btnReset = (Button)_parentWindow.FindName("btnReset");
            btnReset.IsEnabled = this.EnableClearButton();
        }

        private void txtZipcode_TextChanged(object sender, TextChangedEventArgs e)
        {
            _parentWindow = Window.GetWindow(this);
            Button btnSearch = (Button)_parentWindow.FindName("btnSearch");
            btnSearch.IsEnabled = this.EnableSubmitButton();

            Button btnReset = (Button)_parentWindow.FindName("btnReset");
            btnReset.IsEnabled = this.EnableClearButton();
        }

        private void ddlSavedSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue holds the name string itself, and Convert.ToString turns a missing
            // selection into an empty string, which loads nothing. Only the reset button is
            // recomputed here.
            LoadSavedUserSearchParameters(Convert.ToString(ddlSavedSearch.SelectedValue));
            _parentWindow = Window.GetWindow(this);
            Button btnReset = (Button)_parentWindow.FindName("btnReset");
            btnReset.IsEnabled = this.EnableClearButton();
        }

        private void txtFirstname_TextChanged(object sender, TextChangedEventArgs e)
        {
            _parentWindow = Window.GetWindow(this);
            Button btnSearch = (Button)_parentWindow.FindName("btnSearch");
            btnSearch.IsEnabled = this.EnableSubmitButton();

            Button btnReset = (Button)_parentWindow.FindName("btnReset");
            btnReset.IsEnabled = this.EnableClearButton();
        }

        private void txtNPI_TextChanged(object sender, TextChangedEventArgs e)
        {
            _parentWindow = Window.GetWindow(this);
            Button btnSearch = (Button)_parentWindow.FindName("btnSearch");
            btnSearch.IsEnabled = this.EnableSubmitButton();

            Button btnReset = (Button)_parentWindow.FindName("btnReset");
            btnReset.IsEnabled = this.EnableClearButton();
        }

        private void txtDiagnosis_TextChanged(object sender, TextChangedEventArgs e)
        {
            _parentWindow = Window.GetWindow(this);
            Button btnSearch = (Button)_parentWindow.FindName("btnSearch");
            btnSearch.IsEnabled = this.EnableSubmitButton();

            Button btnReset = (Button)_parentWindow.FindName("btnReset");
            btnReset.IsEnabled = this.EnableClearButton();
        }

        private void txtPracticeName_TextChanged(object sender, TextChangedEventArgs e)
        {
            _parentWindow = Window.GetWindow(this);
            // Practice-name changes recompute only the reset button, not the search button.
            Button btnReset = (Button)_parentWindow.FindName("btnReset");
            btnReset.IsEnabled = this.EnableClearButton();
        }
        private void ddlGender_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _parentWindow = Window.GetWindow(this);
            Button btnSearch = (Button)_parentWindow.FindName("btnSearch");
            btnSearch.IsEnabled = this.EnableSubmitButton();

            Button btnReset = (Button)_parentWindow.FindName("btnReset");
            btnReset.IsEnabled = this.EnableClearButton();
        }

        private void ddlPayer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _parentWindow = Window.GetWindow(this);
            Button btnSearch = (Button)_parentWindow.FindName("btnSearch");
            btnSearch.IsEnabled = this.EnableSubmitButton();

            Button btnReset = (Button)_parentWindow.FindName("btnReset");
            btnReset.IsEnabled = this.EnableClearButton();
        }
        /// <summary>
        /// Clears only this control's own filters; zip code, radius, referring provider and the
        /// saved-search choice stay as they are. LoadSavedUserSearchParameters calls it with a null
        /// event argument, so it must not read sender or e.
        /// </summary>
        private void btnClearProviderFilter_Click(object sender, RoutedEventArgs e)
        {
            this.ddlSpecialty.SelectedIndex = -1;
            this.txtFirstname.Text = string.Empty;
            this.txtLastname.Text = string.Empty;
            this.txtNPI.Text = string.Empty;
            this.txtDiagnosis.Text = string.Empty;
            this.ddlGender.SelectedIndex = -1;
            this.ddlPayer.SelectedIndex = -1;
            this.txtPracticeName.Text = string.Empty;
        }
        #endregion Event Subscribers

     
    }
}
