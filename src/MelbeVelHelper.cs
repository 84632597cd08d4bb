/*
 * Static helpers: one strips non-digits from a phone number and masks exactly ten digits; the
 * other sends a message at Error level to the logger named BelmeNo.App in this assembly's
 * repository.
 */
using log4net;
using System;
using System.Text.RegularExpressions;

namespace BelmeNo
{
    public class MelbeVelHelper
    {
        public static string FormatPhoneNumber(string phoneNum)
        {
            if (string.IsNullOrEmpty(phoneNum))
            {
                return string.Empty;
            }

            string format = "(###) ###-####";
            Regex nonDigits = new Regex("[^\\d]");
            phoneNum = nonDigits.Replace(phoneNum, "");
            if (phoneNum.Length == 10)
            {
                // For example, "555.123.4567" becomes "5551234567" and then "(555) 123-4567". Any
                // other digit count is returned as bare digits.
                phoneNum = Convert.ToInt64(phoneNum).ToString(format);
            }
            return phoneNum;
        }

        /// <summary>
        /// Writes to App's logger, whose appender App adds: the daily file in Logs.
        /// </summary>
        public static void WriteLog(string message)
        {
            LogManager.GetLogger(typeof(MelbeVelHelper).Assembly, "BelmeNo.App").Error(message);
        }
    }
}
