/*
 * Builds a WinForms control that is filled by one read-only, scrollable text box holding the user
 * guide, so the help window can host it.
 */
using System.Windows.Forms;

namespace BelmeNo.Views
{
    /// <summary>
    /// The help text that Views/Help hosts.
    /// </summary>
    public class HelpUC : UserControl
    {
        public HelpUC()
        {
            TextBox helpText = new TextBox();
            helpText.Multiline = true;
            // ReadOnly stops the user from editing the guide, while the text can still be selected
            // and copied.
            helpText.ReadOnly = true;
            helpText.ScrollBars = ScrollBars.Vertical;
            // Dock Fill sizes the text box to the whole control as the control resizes.
            helpText.Dock = DockStyle.Fill;
            // Joins the four paragraphs with two CRLFs each, so that a blank line separates them;
            // a multiline WinForms TextBox breaks lines on \r\n, not on a bare \n.
            helpText.Text = string.Join("\r\n\r\n",
                "Find a patient: enter part of the last or first name, the date of birth or the phone number, and click Find Patient. Click a patient in the list to see the patient's care gaps.",
                "Care gaps: a gray button is a gap that is closed or in progress; a white one is open. Click an open gap to refer the patient (a gap with a specialty) or to acknowledge it (a gap without one). Right-click a gap for its menu: print the patient gaps report, view the HEDIS definition and coding, upload an attestation to close the gap, select a provider or acknowledge the gap, revise an earlier selection, or mark it completed at your office.",
                "Provider search: a referral needs the zip code, the miles around it and the referring provider; the filter on the left narrows the providers by specialty, name, NPI, gender, payer, diagnosis and practice, or loads a saved search. A last or first name needs a specialty. Search Providers searches again with the filter, and Reset clears the search.",
                "Provider choice: click a provider in the results to see the choice, print the provider's profile, and submit it for the gap. Your points for the month, and the leader's, show at the bottom of the window.");
            Controls.Add(helpText);
        }
    }
}
