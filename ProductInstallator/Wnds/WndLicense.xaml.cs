/*
 * Window that shows a license agreement loaded from an RTF file, lets hyperlinks in it open
 * through the shell, and can print it. The constructor registers a hyperlink handler on the rich
 * text box and loads the file by replacing the box's whole selection. Printing copies the
 * displayed document through a XAML round trip, fits the copy to the page of the printer the user
 * picks, and sends it to that printer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Xps;
using ProductInstallator.WorkFlow;
using RALMEFEN.Utils;

namespace ProductInstallator.Wnds
{
    /// <summary>
    /// Логика взаимодействия для WndLicense.xaml
    /// </summary>
    public partial class WndLicense : Window
    {
        string m_LicensePath;
        public string WindowTitle
        {
            get
            {
                return string.Format("{0} - Лицензионное соглашение", BAProcessor.Instance.ProductTitle);
            }
        }

        public WndLicense(string licensePath)
        {
            InitializeComponent();
            // Attached at the box so that RequestNavigate events raised by any hyperlink in the
            // loaded content reach HandleHyperlinkClick.
            richTextBox1.AddHandler(Hyperlink.RequestNavigateEvent, new RequestNavigateEventHandler(HandleHyperlinkClick));
            m_LicensePath = licensePath;
            // Selecting everything first makes Load replace the existing content rather than
            // insert at the caret. A missing or unreadable file makes the FileStream constructor
            // throw out of this constructor.
            richTextBox1.SelectAll();
            using (var licenseStream = new FileStream(m_LicensePath, FileMode.Open, FileAccess.Read))
                richTextBox1.Selection.Load(licenseStream, DataFormats.Rtf);
        }


        private void HandleHyperlinkClick(object inSender, RoutedEventArgs inArgs)
        {
            try
            {
                Hyperlink hyperlink = inArgs.Source as Hyperlink;
                if (hyperlink != null)
                {
                    Log.Instance.Information("Navigating to '{0}'...", hyperlink.NavigateUri.ToString());
                    Process.Start(hyperlink.NavigateUri.ToString());
                    // Marking the event handled stops it from bubbling further once the link has
                    // been started.
                    inArgs.Handled = true;
                }
            }
            catch (System.Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DoThePrint(richTextBox1.Document);
        }

        private void DoThePrint(FlowDocument document)
        {
            // Clone the source document's content into a new FlowDocument.
            // This is because the pagination for the printer needs to be
            // done differently than the pagination for the displayed page.
            // We print the copy, rather that the original FlowDocument.
            MemoryStream s = new MemoryStream();
            TextRange source = new TextRange(document.ContentStart, document.ContentEnd);
            source.Save(s, DataFormats.Xaml);
            s.Position = 0;
            FlowDocument documentCopy = new FlowDocument();
            TextRange dest = new TextRange(documentCopy.ContentStart, documentCopy.ContentEnd);
            dest.Load(s, DataFormats.Xaml);

            // Allow the user to select a printer.
            PrintDocumentImageableArea ia = null;
            // Shows the print dialog. When the user cancels, writer or ia comes back null and
            // nothing is printed.
            XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(ref ia);
            if (writer != null && ia != null)
            {
                DocumentPaginator paginator = ((IDocumentPaginatorSource)documentCopy).DocumentPaginator;

                // Change the PageSize and PagePadding for the document to match the CanvasSize for the printer device.
                paginator.PageSize = new Size(ia.MediaSizeWidth, ia.MediaSizeHeight);
                // 72 device-independent units is three quarters of an inch at WPF's 96 units per
                // inch. Each side uses the larger of this and the printer's unprintable margin:
                // with a media width of 816 and an imageable area starting at 24 and 768 wide, the
                // right margin is max(816 - 792, 72) = 72.
                Thickness t = new Thickness(72);
                documentCopy.PagePadding = new Thickness(
                                 Math.Max(ia.OriginWidth, t.Left),
                                   Math.Max(ia.OriginHeight, t.Top),
                                   Math.Max(ia.MediaSizeWidth - (ia.OriginWidth + ia.ExtentWidth), t.Right),
                                   Math.Max(ia.MediaSizeHeight - (ia.OriginHeight + ia.ExtentHeight), t.Bottom));

                // An infinite column width keeps the copy in a single column across the page,
                // instead of the several narrow columns a FlowDocument would otherwise lay out.
                documentCopy.ColumnWidth = double.PositiveInfinity;

                // Send content to the printer.
                writer.Write(paginator);
            }
        }
    }
}
