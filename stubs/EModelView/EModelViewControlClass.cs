// Stand-in for the CAD viewer's COM control, which this machine cannot host. It is not the viewer:
// its drawing is any file that System.Drawing reads as an image, Save writes that image, and Print5
// sends nothing to a printer but queues a job that writes one line to standard output. Jobs and
// events come after the call returns, posted to the thread that created the control, as the real
// control's do.
using System;
using System.Drawing;
using System.Threading;

namespace EModelView
{
    public class EModelViewControlClass : EModelViewControl
    {
        private readonly SynchronizationContext m_Context = SynchronizationContext.Current;
        private int m_nFeatures;
        private Image m_Drawing;
        private EMVPrintOrientation m_Orientation = EMVPrintOrientation.ePortrait;
        private int m_nPaperLength;
        private int m_nPaperWidth;
        private string m_sPrinter;

        public event _IEModelViewControlEvents_OnFinishedLoadingDocumentEventHandler OnFinishedLoadingDocument;
        public event _IEModelViewControlEvents_OnFailedLoadingDocumentEventHandler OnFailedLoadingDocument;
        public event _IEModelViewControlEvents_OnFinishedPrintingDocumentEventHandler OnFinishedPrintingDocument;
        public event _IEModelViewControlEvents_OnFailedPrintingDocumentEventHandler OnFailedPrintingDocument;
        public event _IEModelViewControlEvents_OnFinishedSavingDocumentEventHandler OnFinishedSavingDocument;
        public event _IEModelViewControlEvents_OnFailedSavingDocumentEventHandler OnFailedSavingDocument;

        private void Raise(Action raise)
        {
            m_Context.Post(delegate { raise(); }, null);
        }

        public void OpenDoc(string FileName, bool IsTemp, bool PromptToSave, bool ReadOnly, string CommandString)
        {
            try
            {
                m_Drawing = Image.FromFile(FileName);
                Raise(delegate { if (OnFinishedLoadingDocument != null) OnFinishedLoadingDocument(FileName); });
            }
            catch (Exception e)
            {
                Raise(delegate { if (OnFailedLoadingDocument != null) OnFailedLoadingDocument(FileName, 1, e.Message); });
            }
        }

        public void Save(string SaveName, bool SaveAs, string CommandString)
        {
            try
            {
                m_Drawing.Save(SaveName);
                Raise(delegate { if (OnFinishedSavingDocument != null) OnFinishedSavingDocument(); });
            }
            catch (Exception e)
            {
                Raise(delegate { if (OnFailedSavingDocument != null) OnFailedSavingDocument(SaveName, 1, e.Message); });
            }
        }

        public bool this[EMVEnableFeatures feature]
        {
            get { return (m_nFeatures & (int)feature) != 0; }
            set { m_nFeatures = value ? m_nFeatures | (int)feature : m_nFeatures & ~(int)feature; }
        }

        public double SheetWidth
        {
            get { return m_Drawing.Width; }
        }

        public double SheetHeight
        {
            get { return m_Drawing.Height; }
        }

        /// <summary>
        /// Only orientation, paper length and width, and the printer name are kept for the job
        /// line; paper size, copies, source and margins are dropped here, whereas the real control
        /// applies them to its page setup.
        /// </summary>
        public void SetPageSetupOptions(EMVPrintOrientation Orientation, int PaperSize, int PaperLength, int PaperWidth, int Copies, int Source, string Printer, int TopMargin, int BottomMargin, int LeftMargin, int RightMargin)
        {
            m_Orientation = Orientation;
            m_nPaperLength = PaperLength;
            m_nPaperWidth = PaperWidth;
            m_sPrinter = Printer;
        }

        public void CloseActiveDoc(string CommandString)
        {
            if (m_Drawing != null)
                m_Drawing.Dispose();
            m_Drawing = null;
        }

        public void Print5(bool ShowDialog, string FileNameInPrintQueue, bool Shaded, bool DraftQuality, bool Color, EMVPrintType printType, double scale, int centerOffsetX, int centerOffsetY, bool printAll, int pageFirst, int pageLast, string PrintToFileName)
        {
            if (printType == EMVPrintType.eScaled && scale <= 0)
            {
                Raise(delegate { if (OnFailedPrintingDocument != null) OnFailedPrintingDocument(FileNameInPrintQueue); });
                return;
            }
            string sJob = string.Format("print job={0} printer={1} orientation={2} paper={3}x{4} type={5} color={6} pages={7}",
                FileNameInPrintQueue, m_sPrinter, m_Orientation, m_nPaperLength, m_nPaperWidth, printType, Color,
                printAll ? "all" : pageFirst + "-" + pageLast);
            Raise(delegate
            {
                Console.WriteLine(sJob);
                if (OnFinishedPrintingDocument != null) OnFinishedPrintingDocument(FileNameInPrintQueue);
            });
        }
    }
}
