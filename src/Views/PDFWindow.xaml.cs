using BelmeNo.Helpers;
using BelmeNo.Models;
using Newtonsoft.Json;
using Spire.PdfViewer.Forms;
using System;
using System.IO;
using System.Net;
using System.Windows;

namespace BelmeNo.Views
{
    /// <summary>
    /// Interaction logic for PDFWindow.xaml: a PDF from the service in the PDF viewer, here the
    /// HEDIS definition and coding of a measure.
    /// </summary>
    public partial class PDFWindow : Window
    {
        public PDFWindow()
        {
            InitializeComponent();
        }

        public PDFWindow(string measureId) : this()
        {
            ShowPDF(string.Format("api/PA/GetPDF?measureId={0}&type=HEDIS&payerLookupId=", measureId));
        }

        /// <summary>
        /// Fetches the PDF synchronously; an error is logged and an empty answer leaves the viewer
        /// blank.
        /// </summary>
        protected void ShowPDF(string route)
        {
            PdfViewer pdfViewer = new PdfViewer();
            pdfViewer.IsToolBarVisible = true;
            windowsFormHost.Child = pdfViewer;
            try
            {
                HttpWebResponse response = new RequestHelper().GetResponseFromPostRequestTypeGet(route, null);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    MeasurePDF measurePdf = JsonConvert.DeserializeObject<MeasurePDF>(RequestHelper.ReadResponse(response));
                    if (measurePdf != null && measurePdf.FileContent != null && measurePdf.FileContent.Length > 0)
                    {
                        pdfViewer.LoadFromStream(new MemoryStream(measurePdf.FileContent));
                    }
                }
            }
            catch (Exception ex)
            {
                MelbeVelHelper.WriteLog("Error occurred while getting PDF." + ex.StackTrace);
            }
        }
    }
}
