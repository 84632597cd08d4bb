/*
 * Runs the sign-in window: it checks the entered credentials, posts them as JSON to the
 * authentication endpoint, then uses the returned session id to fetch the user's details before
 * opening the MelbeVel window. While it is being built, it shows a registration dialog when no
 * practice key is stored, fills the footer label, and checks the radio button that matches the
 * configured DBEnvironment. The three environment radio buttons rewrite the API and related URL
 * settings in the executable's config file. They stay hidden until the footer label is
 * double-clicked with Ctrl held. A successful sign-in also saves the auto-referral checkbox and
 * publishes the user through CurrentUser.
 */
using log4net;
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using BelmeNo.Helpers;
using BelmeNo.Models;
using System.Windows.Threading;
using System.Deployment.Application;

namespace BelmeNo
{
    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public partial class Login : Window
    {
        private ILog _logger = LogManager.GetLogger(typeof(Login));
        private NameValueCollection appSettings = ConfigurationManager.AppSettings;
        bool initialLoad = true;
        public Login()
        {
            this.InitializeComponent();
            
            // Runs before the window is shown, so a missing practice key brings up the modal
            // RegisterDialog first, and building this window waits until that dialog closes.
            IsValidRegistration();
           

            // Auto focus
            this.txtUserName.Focus();

            //verions info
            lblCopyRight.Content = DateTime.Now.Year.ToString() + " PelriNo";

            if (ApplicationDeployment.IsNetworkDeployed)
            {
                System.Version ver = ApplicationDeployment.CurrentDeployment.CurrentVersion;
                lblCopyRight.Content = string.Format("{0} Version {1}.{2}.{3}.{4}" , "© " + DateTime.Now.Year.ToString() + " PelriNo" , ver.Major, ver.Minor, ver.Build, ver.Revision);
            }


            // Any DBEnvironment value other than Prod, QA or QATest leaves all three radio buttons
            // unchecked.
            string currentDB = System.Configuration.ConfigurationManager.AppSettings["DBEnvironment"].ToString();
            if (currentDB == "Prod") radDB1.IsChecked = true;
            if (currentDB == "QA") radDB2.IsChecked = true;
            if (currentDB == "QATest") radDB3.IsChecked = true;

            Closing += Login_Closing;

            // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
            // FormatException on other text.
            this.txtUseAutoReferral.IsChecked = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["UseAutoReferral"].ToString());

        }

        private void Login_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Lets the user drag the borderless window by pressing the left button on any part that
        /// doesn't handle the event itself; DragMove only works while the left button is down.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            DragMove();
        }

        /// <summary>
        /// Json.NET serializes this as an object with UserName and Password properties, which
        /// becomes the request body for AuthenticateUser.
        /// </summary>
        public class UserCredentials
        {
            public string UserName { get; set; }
            public string Password { get; set; }
        }

        /// <summary>
        /// The fields are checked in order, user id then password, so only the first empty one is
        /// reported and focused before the method returns.
        /// </summary>
        public void btnSubmit_Click(object sender, RoutedEventArgs e)
        {

            // Validate
            UserCredentials userCredentials = new UserCredentials();

            if (String.IsNullOrEmpty(txtUserName.Text))
            {
                System.Windows.MessageBox.Show("A valid user id is required");
                txtUserName.Focus();
            }
            else if (string.IsNullOrEmpty(txtPassword.Password))
            {
                System.Windows.MessageBox.Show("Password is required.");
                txtPassword.Focus();
            }
            else
            {
                
                userCredentials.UserName = txtUserName.Text;
                userCredentials.Password = txtPassword.Password;
                             

                try
                {
                    string credentialString = JsonConvert.SerializeObject(userCredentials);

                    RequestHelper helper = new RequestHelper();
                    HttpWebResponse response = helper.GetResponseFromPostRequest(@"api/Security/AuthenticateUser", credentialString);

                    // A body of two bytes or fewer counts as a refused sign-in; a JSON string
                    // always carries its two quote characters, so an empty quoted string lands
                    // here. ContentLength is -1 when the server sends no length, which also falls
                    // into the refusal branch.
                    if (response.ContentLength > 2)
                    {
                        bool FirstTime  = true;
                        string userSessionId = "";

                        // With a non-OK status but a longer body, userSessionId stays empty and
                        // sign-in goes on to GetUserDetails with it.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            using (StreamReader readStream = new StreamReader(response.GetResponseStream(), System.Text.Encoding.ASCII))
                            {
                                userSessionId = JsonConvert.DeserializeObject<string>(readStream.ReadToEnd());
                            }
                        }
                        else
                        {
                            response.Close();
                        }

                        // Writes the checkbox state into the executable's config file on disk,
                        // adding the key if it is missing; RefreshSection makes later AppSettings
                        // reads see the new value rather than the cached one.
                        Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                        KeyValueConfigurationCollection confCollection = config.AppSettings.Settings;
                        if (confCollection["UseAutoReferral"] == null)
                            confCollection.Add("UseAutoReferral", this.txtUseAutoReferral.IsChecked.ToString());
                        else
                            confCollection["UseAutoReferral"].Value = this.txtUseAutoReferral.IsChecked.ToString();
                        config.Save(ConfigurationSaveMode.Modified);
                        ConfigurationManager.RefreshSection(config.AppSettings.SectionInformation.Name);

                        // A user that cannot be loaded ends the sign-in here, before the main
                        // window needs it, and leaves the signed-in user as it was.
                        BelmeNo.Models.User userDetails = GetUserDetails(userSessionId);
                        if (userDetails == null)
                        {
                            System.Windows.MessageBox.Show("The user's details could not be loaded.");
                            txtUserName.Focus();
                            return;
                        }
                        // These are assigned before MelbeVel is constructed, so CurrentUser is
                        // already filled when the main window is created.
                        BelmeNo.Models.CurrentUser.UserDetails = userDetails;
                        BelmeNo.Models.CurrentUser.UserName = txtUserName.Text;

                        MelbeVel mainForm = new MelbeVel();
                        mainForm.Show();

                        // This line needs the user's Roles dictionary.
                        bool isAdmin = BelmeNo.Models.CurrentUser.UserDetails.Roles.ContainsKey(Convert.ToInt32(BelmeNo.Models.UserType.P2_Admin));
                        // Hidden keeps the button's layout space; only the visual is removed for
                        // users without the admin role.
                        if (!isAdmin)
                            mainForm.btnChangePractice.Visibility = Visibility.Hidden;

                        // When an owner window is set, it is closed first and then this window;
                        // setting FirstTime to false stops the close below from running a second
                        // time.
                        if (this.Owner != null)
                        {
                            this.Owner.Close();
                            
                            FirstTime = false;
                            this.Close();
                        }

                        if(FirstTime)
                        {
                            this.Close();
                        }

                    }
                    else
                    {
                        // An open response holds one of the two connections .NET allows per
                        // host, so without this the third refused sign-in would time out.
                        response.Close();
                       System.Windows.MessageBox.Show("A valid user id and password are required");
                        txtUserName.Focus();
                        return;
                    }



                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }


        /// <summary>
        /// Posts the session id as a JSON string (abc is sent as "abc" with its quotes) to GetUser
        /// and deserializes the body into a User. It returns null on any non-OK status, and the
        /// caller treats that as a failed sign-in.
        /// </summary>
        private BelmeNo.Models.User GetUserDetails(string userSessionId)
        {
            RequestHelper helper = new RequestHelper();
            BelmeNo.Models.User user = null;

            string userSessionIdSerialized = JsonConvert.SerializeObject(userSessionId);
            HttpWebResponse responseGetUser = helper.GetResponseFromPostRequest(@"api/Security/GetUser", userSessionIdSerialized);

            if (responseGetUser.StatusCode == HttpStatusCode.OK)
            {
                // read stream
                Stream receiveStream = responseGetUser.GetResponseStream();
                // Uses the charset from the response's Content-Type when one is given; otherwise
                // StreamReader defaults to UTF-8 with byte-order-mark detection.
                StreamReader readerGetUser = null;

                // if there is no character set specified, use the default
                if (string.IsNullOrEmpty(responseGetUser.CharacterSet))
                    readerGetUser = new StreamReader(receiveStream);
                else
                    readerGetUser = new StreamReader(receiveStream, System.Text.Encoding.GetEncoding(responseGetUser.CharacterSet));

                // Read Data
                string resultGetUser = readerGetUser.ReadToEnd();

                // Close streams
                responseGetUser.Close();
                readerGetUser.Close();
                // A body of the JSON literal null also yields null here, which the caller handles
                // the same way as a failed request.
                user = JsonConvert.DeserializeObject<BelmeNo.Models.User>(resultGetUser);
            }
            else
            {
                responseGetUser.Close();
            }

            return user;
        }


        // Check to see if registration or re-registration is needed
        private void IsValidRegistration()
        {
            bool iSValid = false;

            // Get practice key from settings
            string currentPracticeKey = Properties.Settings.Default.PracticeKey;

            // Any non-empty practice key counts as valid; its content is not checked.
            iSValid = !string.IsNullOrEmpty(currentPracticeKey);

            if (!iSValid)
            {
                RegisterDialog registerDialog = new RegisterDialog();
                // ShowDialog blocks until the dialog closes, and the constructor then continues
                // whatever the dialog's result was.
                registerDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Copies the chosen environment's URL set into the active APIUrl,
        /// PatientAttributionListURL and ReferralURL keys, then saves the config file and refreshes
        /// the cached section so later reads see the switch. QATest takes its values from the keys
        /// ending in _Test.
        /// </summary>
        private void GetDatabaseSetting()
        {

            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            var confCollection = config.AppSettings.Settings;

            if (this.radDB1.IsChecked == true)
            {
                confCollection["DBEnvironment"].Value = "Prod";
                confCollection["APIUrl"].Value = confCollection["APIUrl_Prod"].Value;
                confCollection["PatientAttributionListURL"].Value = confCollection["PatientAttributionListURL_Prod"].Value;
                confCollection["ReferralURL"].Value = confCollection["ReferralURL_Prod"].Value;
                // Strips any earlier environment marker before the new one is appended, so markers
                // never pile up. Tracing "X     QATest": removing QA gives "X     Test", removing
                // Test gives "X     ", removing the five spaces gives "X". Prod appends nothing
                // after that.
                lblCopyRight.Content = lblCopyRight.Content.ToString().Replace("QA", "").Replace("Test", "").Replace("     ", "");
                
            }

            if (this.radDB2.IsChecked == true)
            {
                confCollection["DBEnvironment"].Value = "QA";
                confCollection["APIUrl"].Value = confCollection["APIUrl_QA"].Value;
                confCollection["PatientAttributionListURL"].Value = confCollection["PatientAttributionListURL_QA"].Value;
                confCollection["ReferralURL"].Value = confCollection["ReferralURL_QA"].Value;
                // Same strip as above, then appends the five-space separator and "QA", so
                // switching from QATest ends in "     QA" rather than both markers.
                lblCopyRight.Content = lblCopyRight.Content.ToString().Replace("QA", "").Replace("Test", "").Replace("     ","") + "     QA";
            }

            if (this.radDB3.IsChecked == true)
            {
                confCollection["DBEnvironment"].Value = "QATest";
                confCollection["APIUrl"].Value = confCollection["APIUrl_Test"].Value;
                confCollection["PatientAttributionListURL"].Value = confCollection["PatientAttributionListURL_Test"].Value;
                confCollection["ReferralURL"].Value = confCollection["ReferralURL_Test"].Value;
                lblCopyRight.Content = lblCopyRight.Content.ToString().Replace("QA", "").Replace("Test", "").Replace("     ", "") + "     QATest" ;

            }
          
            // Modified mode writes only the changed settings back to the config file.
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection(config.AppSettings.SectionInformation.Name);
        }

        /// <summary>
        /// Shared by the three radio buttons; Checked fires only when a button becomes checked, so
        /// each switch runs GetDatabaseSetting once.
        /// </summary>
        private void radDB_Checked(object sender, RoutedEventArgs e)
        {
            GetDatabaseSetting();
        }

        private void txtUserName_TextChanged(object sender, TextChangedEventArgs e)
        {

        }


        private void Label_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Either Ctrl key must be held during the double-click; this handler only shows the
            // environment controls and never hides them again.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                lblDatabase.Visibility = Visibility.Visible;
                lblDBType.Visibility = Visibility.Visible;
                radDB1.Visibility = Visibility.Visible;
                radDB2.Visibility = Visibility.Visible;
                radDB3.Visibility = Visibility.Visible;
            }
        }

    }
}
