// Stand-in for Spire's PDF viewer control, which no registry here serves: it keeps the loaded
// document and shows one plain line about it. It renders no page.
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Spire.PdfViewer.Forms
{
    public class PdfViewer : Control
    {
        private byte[] document;

        public Color FindTextHighLightColor { get; set; }
        public bool IgnoreCase { get; set; }
        public bool IsToolBarVisible { get; set; }
        public int MultiPagesThreshold { get; set; }
        public int Threshold { get; set; }

        public Color ViewerBackgroundColor
        {
            get { return BackColor; }
            set { BackColor = value; }
        }

        /// <summary>
        /// Keeps the document and replaces the line with its page count and size.
        /// </summary>
        public void LoadFromStream(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            document = copy.ToArray();
            int pages = Regex.Matches(Encoding.ASCII.GetString(document), @"/Type\s*/Page\b").Count;

            Label line = new Label();
            line.AutoSize = true;
            line.Text = string.Format("PDF document: {0} page(s), {1} bytes", pages, document.Length);
            Controls.Clear();
            Controls.Add(line);
        }
    }
}
