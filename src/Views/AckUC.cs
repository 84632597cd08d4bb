/*
 * Fetches a measure's acknowledgement PDF from the service and shows it in the embedded PDF
 * viewer. The measure constructor calls GetAcknowledgePDF, which sends the request, reads the JSON
 * body and deserializes it. The constructor then loads the returned bytes only when there are
 * some, so any failure leaves the viewer empty.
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
    public partial class AckUC : UserControl
    {
        public AckUC()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The request runs synchronously inside construction, so the creating thread waits for it.
        /// </summary>
        public AckUC(string measureId)
        {
            InitializeComponent();
            var measurePdf = GetAcknowledgePDF(measureId);
            // A null deserialization result, a missing array and a zero-length array all leave the
            // viewer blank.
            if (measurePdf != null && measurePdf.FileContent != null && measurePdf.FileContent.Length > 0)
            {
                Stream stream = new MemoryStream(measurePdf.FileContent);
                pdfViewer1.LoadFromStream(stream);
            }
        }

        /// <summary>
        /// Returns a new MeasurePDF when the status is not OK or when any step throws, because the
        /// exception is only logged.
        /// </summary>
        private MeasurePDF GetAcknowledgePDF(string measureId)
        {
            MeasurePDF measurePDF = new MeasurePDF();
            System.Net.HttpWebResponse response = null;
            try
            {
                RequestHelper requestHelper = new RequestHelper();
                response = requestHelper.GetResponseFromPostRequestTypeGet(string.Format("api/PA/GetPDF?measureId={0}&type=ACK&payerLookupId=", measureId), null);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var objStream = response.GetResponseStream();
                    StreamReader objReader = null;
                    // An unknown charset name makes GetEncoding throw, which lands in the catch.
                    if (string.IsNullOrEmpty(response.CharacterSet))
                        objReader = new StreamReader(objStream);
                    else
                        objReader = new StreamReader(objStream, Encoding.GetEncoding(response.CharacterSet));

                    var jsonResponse = objReader.ReadToEnd();
                    response.Close();
                    objReader.Close();
                    measurePDF = JsonConvert.DeserializeObject<MeasurePDF>(jsonResponse);
                }
            }
            catch (Exception ex)
            {
                MelbeVelHelper.WriteLog(ex.StackTrace);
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
