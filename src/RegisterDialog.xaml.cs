/*
 * A dialog that takes a confirmation code, asks the API whether a practice matches it and, on a
 * true answer, saves the code as the PracticeKey user setting and closes. Whether the dialog has
 * an owner decides the exit paths. When it is owned, Cancel simply closes it. When it is not
 * owned, Cancel asks before shutting down the application.
 */
using Newtonsoft.Json;
using System;
using System.Windows.Automation;
using System.Windows;
using System.Windows.Controls;
using BelmeNo.Helpers;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Net;
using System.IO;
using System.Text;
using BelmeNo.Properties;
using System.Reflection;

namespace BelmeNo
{
    /// <summary>
    /// Interaction logic for RegisterDialog.xaml
    /// </summary>
    public partial class RegisterDialog : Window
    {
        Window _parentWindow;

		/// <summary>
		/// Bindable string property with a null default; its getter and setter go through GetValue
		/// and SetValue so bindings apply.
		/// </summary>
		public static readonly DependencyProperty TextProperty =
		DependencyProperty.Register("Text", typeof(string), typeof(RegisterDialog), new PropertyMetadata(null));

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
		set { SetValue(TextProperty, value); }
		}

		


        public RegisterDialog()
        {
            InitializeComponent();
            // For a Window, GetWindow returns the window itself, so _parentWindow is this dialog
            // and the exit prompt below is owned by it.
            _parentWindow = Window.GetWindow(this);
            txtRegister.Focus();

        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty or whitespace-only code goes to the else branch, which reports an error
                // and shuts the application down.
                if (txtRegister.Text.Trim() != "")
                {
                    // The code is sent as a JSON string, e.g. ABC123 becomes "ABC123" with the
                    // quotes.
                    var serializedPracticeId = JsonConvert.SerializeObject(txtRegister.Text.Trim());

                    RequestHelper requestHelper = new RequestHelper();

                    var response = requestHelper.GetResponseFromPostRequest("api/PA/CheckIfPracticeExistsByConfirmationCode", serializedPracticeId);

                    // Any status other than 200 leaves the dialog open without a message.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        Stream responseStream = response.GetResponseStream();
                        StreamReader streamReader = null;

                        if (response.CharacterSet == null)
                            streamReader = new StreamReader(responseStream);
                        else
                            streamReader = new StreamReader(responseStream,
                                Encoding.GetEncoding(response.CharacterSet));

                        string x = streamReader.ReadToEnd();

                        response.Close();
                        streamReader.Close();

                        // The body must be a JSON boolean; "true" accepts the code.
                        bool isValidPracticeId = JsonConvert.DeserializeObject<bool>(x);

                        if (isValidPracticeId)
                        {
                            BelmeNo.Properties.Settings.Default.PracticeKey = txtRegister.Text.Trim();
                            // Save writes the user settings so the key survives a restart.
                            BelmeNo.Properties.Settings.Default.Save();

                            // Both branches close the dialog; the unowned branch also builds the
                            // path of MelbeVel.exe beside the running assembly.
                            if (this.Owner != null)
                            {
                                this.Close();
                            }
                            else
                            {
                                string filePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                filePath = filePath + @"\MelbeVel.exe";
                                this.Close();
                            }
                        }
                        else
                        {
                            MessageBox.Show("Invalid Confirmation Code.", @"Invalid Code!", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("There was an error during installation. Please contact the Admin. The application will now exit.");
                    e.Handled = true;
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (this.Owner != null)
            {
                this.Close();
            }
            else
            {
                // The prompt defaults to No, so pressing Enter keeps the application running.
                MessageBoxResult res = MessageBox.Show(_parentWindow, "Exit MelbeVel?", "Exit MelbeVel", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                if (res == MessageBoxResult.Yes)
                {
                    e.Handled = true;
                    // Shutdown ends the whole application, not just this dialog.
                    Application.Current.Shutdown();
                }
            }
        }

        private void ContentDialog_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape closes the dialog in both cases, so it does not show the exit prompt that
            // Cancel shows when there is no owner.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void ContentDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.Owner != null)
            {
            }
        }
    }
}
