/*
 * Shows the acknowledgement PDF for a measure inside a PDF viewer control. The measure constructor
 * asks GetAcknowledgePDF for the document, and GetAcknowledgePDF requests it, reads the JSON
 * answer and turns it into a MeasurePDF. The viewer is loaded only when that object carries a
 * non-empty byte array.
 */
using BelmeNo.Helpers;
using BelmeNo.Models;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BelmeNo.Views
{
    public partial class AcknowledgeUC : UserControl
    {
        public AcknowledgeUC()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Loads the document during construction, and the caller is blocked until the request
        /// returns.
        /// </summary>
        public AcknowledgeUC(string measureId)
        {
            InitializeComponent();
            var measurePdf = GetAcknowledgePDF(measureId);
            // Guards against a null result from JSON such as "null", and against an empty byte
            // array.
            if (measurePdf != null && measurePdf.FileContent != null && measurePdf.FileContent.Length > 0)
            {
                Stream stream = new MemoryStream(measurePdf.FileContent);
                pdfViewer1.LoadFromStream(stream);
            }
        }

        /// <summary>
        /// Never returns the exception to the caller. On a non-OK status or a failure it gives back
        /// the MeasurePDF created below.
        /// </summary>
        private MeasurePDF GetAcknowledgePDF(string measureId)
        {
            MeasurePDF measurePDF = new MeasurePDF();
            System.Net.HttpWebResponse response = null;
            try
            {
                RequestHelper requestHelper = new RequestHelper();
                response = requestHelper.GetResponseFromPostRequestTypeGet(string.Format("api/PA/GetPDF?measureId={0}&type=ACK&payerLookupId=",measureId), null);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var objStream = response.GetResponseStream();
                    StreamReader objReader = null;
                    // The declared charset is used when the response names one. Otherwise the
                    // reader falls back to its default decoding.
                    if (string.IsNullOrEmpty(response.CharacterSet))
                        objReader = new StreamReader(objStream);
                    else
                        objReader = new StreamReader(objStream, System.Text.Encoding.GetEncoding(response.CharacterSet));

                    var jsonResponse = objReader.ReadToEnd();
                    response.Close();
                    objReader.Close();
                    measurePDF = JsonConvert.DeserializeObject<MeasurePDF>(jsonResponse);
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace follows the fixed text here, not the exception message.
                MelbeVelHelper.WriteLog("Error occurred while getting Acknowledge PDF." + ex.StackTrace);
            }
            finally
            {
                // Closing again is harmless, so this also releases a non-OK answer and a failed read.
                if (response != null)
                {
                    response.Close();
                }
            }
            return measurePDF;
        }
    }
}
