/*
 * Runs a helper process that opens one drawing read-only in a hosted viewer control and, once it
 * has loaded, either prints it or saves it to a new path, then ends the process. Form1_Load reads
 * name=value arguments into fields and calls OpenDoc. From then on, control moves only through the
 * viewer's events: the load handler picks print or convert by verb. The print and save handlers
 * either start another print or call CloseApp, which exits with code 0 on success and 1 on
 * failure. The print handlers share the copy and range counters, the scale mode and the parsed
 * page ranges.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EModelView;
using System.Runtime.InteropServices;
using System.Drawing.Printing;

namespace eDrawingsX64Helper
{
    /// <summary>
    /// Entry point. Control returns from Application.Run only if the form is closed. The normal
    /// paths end the process from inside an event handler.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]

        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }        
    }
    public partial class Form1 : Form
    {
        #region Pages range type declaration
        /// <summary>
        /// Holds the parsed "pages" argument. bPrintAll starts true, so the whole document prints
        /// when no pages argument is given.
        /// </summary>
        public class PagesRangeType
        {
            public class RangeItemType
            {
                /// <summary>
                /// For a single page, first and last are equal. The bounds are not checked for
                /// order or sign, so "5-3" is stored as 5..3.
                /// </summary>
                public int nPageFirst;
                public int nPageLast;

                public RangeItemType()
                {
                    nPageFirst = nPageLast = 0;
                }
            };

            public Boolean bPrintAll;
            public List<RangeItemType> ranges = new List<RangeItemType>();
            

            public PagesRangeType()
            {
                bPrintAll = true;
            }
            
            /// <summary>
            /// Splits at the first hyphen: "3" gives 3..3 and "2-5" gives 2..5. Convert.ToInt32
            /// accepts surrounding spaces, so " 3" works. "-5", "2-5-7" or "x" throw
            /// FormatException, return false and add nothing. An empty piece returns false before
            /// parsing.
            /// </summary>
            Boolean AppendRange(string substr)
            {
                if (substr.Length <= 0) 
                    return false; 
                
                RangeItemType rt = new RangeItemType();
                int hypInd = substr.IndexOf('-');
                try
                {

                    if (hypInd < 0)
                            rt.nPageFirst = rt.nPageLast = Convert.ToInt32(substr);
                    else 
                    {
                        rt.nPageFirst = Convert.ToInt32(substr.Substring(0, hypInd));
                            rt.nPageLast = Convert.ToInt32(substr.Substring(hypInd+1));
                    }
                    
                    ranges.Add(rt); 
                        
                }
                catch
                {
                    return false;
                }
                return true;

            }
            
            /// <summary>
            /// Lower-cases first, so "ALL" also selects the whole document. Otherwise it splits on
            /// commas: "1,,3-4" adds 1..1 and 3..4 and skips the empty piece. The list is never
            /// cleared, so a second pages argument adds to the first. Returns false if nothing
            /// parsed; bPrintAll then stays false with no ranges, and PrintDrawing exits on that.
            /// </summary>
            public Boolean LoadFromString(string str)
            {
                str = str.ToLower();
                if (str == "all")
                {
                    bPrintAll = true;
                    return true; 
                }

                bPrintAll = false;

                int nPrev = 0;
                // The loop runs one step past the end so that the piece after the last comma is
                // appended when i equals the length.
                for(int i = 0; i <= str.Length; i++)
                {
                        if (i == str.Length)
                        {
                            AppendRange(str.Substring(nPrev, i-nPrev));
                            break;
                        }
                        if (str[i] == ',')
                        {
                            AppendRange(str.Substring(nPrev, i-nPrev));
                            nPrev = i + 1;
                        }                   
                }

                return (ranges.Count > 0);
            }

        };
        #endregion Pages range type declaration

        #region Variables
        private const string m_cCONVERT = "convert";
        private const string m_cPRINT = "print";
        /// <summary>
        /// The default scale mode, and also the mode used to retry after a failed print.
        /// </summary>
        private const MEMVPrintType glDefaultSCALEMODE = MEMVPrintType.eWYSIWYG;

        private string m_sVerb;
        private string m_sDocumentFile;
        /// <summary>
        /// Set from the scale argument by an unchecked int cast, then cast to EMVPrintType at each
        /// Print5 call.
        /// </summary>
        private MEMVPrintType m_PrintingScaleMode;
        private string m_sPrinterName;
        private Boolean m_bBWMode;
        /// <summary>
        /// Copies finished so far. Compared with m_nCopiesToPrint after each finished copy.
        /// </summary>
        private int m_nPrintedCopies;
        /// <summary>
        /// Range jobs finished within the current copy. Reset to 0 when a copy completes.
        /// </summary>
        private int m_nPrintedRanges;
        /// <summary>
        /// Defaults to 0 when no copies argument is given, which still yields one print.
        /// </summary>
        private int m_nCopiesToPrint;
        private string m_sDstFilePath;


        /// <summary>
        /// "no" is the default, and both "no" and "*" turn logging off.
        /// </summary>
        private string sLogFilePath = "no";
        #endregion Variables
        private PagesRangeType m_PagesRange = new PagesRangeType();
        /// <summary>
        /// Portrait and Landscape force the orientation. Autorotate and any other value, such as
        /// orientation=0, fall to the sheet-size rule in PrintDrawing.
        /// </summary>
        public enum EPageOrientation { Portrait = 1, Landscape = 2, Autorotate = -1 }
        private EPageOrientation m_PageOrientation = EPageOrientation.Autorotate;

        private System.ComponentModel.IContainer components;
        private eDrawingHostControl.eDrawingControl eDrawingControl1;

        /// <summary>
        /// ExitProcess ends the process and does not return to the caller.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern void ExitProcess(uint uExitCode);

        public Form1()
        {
            InitializeComponent();
        }

        #region Start
        /// <summary>
        /// Reads the name=value arguments (verb, file, dst, printer, copies, pages, scale, bw,
        /// orientation, log), joins the viewer's events and opens the drawing read-only.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            CFileTools fileTools = new CFileTools();
            string sWrongArg = null;
            m_PrintingScaleMode = glDefaultSCALEMODE;

            // Index 0 is the program path, so parsing starts at 1. Arguments without "=" and
            // unknown names are ignored. The split is at the first "=", so a value may itself
            // contain "=".
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 1; i < args.Length; i++)
            {
                int nEq = args[i].IndexOf('=');
                if (nEq < 0)
                    continue;
                string sValue = args[i].Substring(nEq + 1);
                try
                {
                    switch (args[i].Substring(0, nEq))
                    {
                        case "verb": m_sVerb = sValue; break;
                        case "file": m_sDocumentFile = sValue; break;
                        // The path is replaced by one that does not exist yet, and it becomes ""
                        // when the directory leaves no room for a name.
                        case "dst": m_sDstFilePath = fileTools.CreateUniqueFileName(sValue); break;
                        case "printer": m_sPrinterName = sValue; break;
                        case "copies": m_nCopiesToPrint = Convert.ToInt32(sValue); break;
                        case "pages": m_PagesRange.LoadFromString(sValue); break;
                        // Any integer is accepted here, including values outside 0..4.
                        case "scale": m_PrintingScaleMode = (MEMVPrintType)Convert.ToInt32(sValue); break;
                        case "bw": m_bBWMode = (sValue == "1"); break;
                        case "orientation": m_PageOrientation = (EPageOrientation)Convert.ToInt32(sValue); break;
                        case "log": sLogFilePath = sValue; break;
                    }
                }
                catch
                {
                    // Only the last bad argument is kept, and parsing goes on so later arguments
                    // are still read.
                    sWrongArg = args[i];
                }
            }
            // CloseApp(0, ...) ends the process with exit code 1, before the viewer is touched.
            if (sWrongArg != null)
                CloseApp(0, "Form1_Load() failed. Wrong argument " + sWrongArg);

            eDrawingControl1.eDrawingControlWrapper.OnFinishedLoadingDocument += eDrawingsControl_OnFinishedLoadingDocument;
            eDrawingControl1.eDrawingControlWrapper.OnFailedLoadingDocument += eDrawingsControl_OnFailedLoadingDocument;
            eDrawingControl1.eDrawingControlWrapper.OnFinishedPrintingDocument += eDrawingsControl_OnFinishedPrintingDocument;
            eDrawingControl1.eDrawingControlWrapper.OnFailedPrintingDocument += eDrawingsControl_OnFailedPrintingDocument;
            eDrawingControl1.eDrawingControlWrapper.OnFinishedSavingDocument += eDrawingsControl_OnFinishedSavingDocument;
            eDrawingControl1.eDrawingControlWrapper.OnFailedSavingDocument += eDrawingsControl_OnFailedSavingDocument;
            // The handlers are attached first so that no load event is raised without a handler.
            // The drawing opens read-only without a save prompt, and the load events decide what
            // happens next.
            eDrawingControl1.eDrawingControlWrapper.OpenDoc(m_sDocumentFile, false, false, true, "");
        }
        #endregion Start

        #region Print_functions
        /// <summary>
        /// Appends when the file exists and creates it otherwise. Each message is written in UTF-8
        /// inside a span element. Write errors are ignored, so logging never stops a print or
        /// conversion.
        /// </summary>
        private void MsgToLog(string msg)
        {
            if (sLogFilePath == "*" || sLogFilePath == "no") return;
            bool exists = File.Exists(sLogFilePath);

            try
            {
                using (StreamWriter outgoing = new StreamWriter(sLogFilePath, exists, Encoding.UTF8))
                {
                    outgoing.WriteLine("<span>{0}</span>", msg);
                }
            }
            catch { }
           }
        /// <summary>
        /// Direct call to ExitProcess via Windows API
        /// ExitProcess terminates the process off all threads immediately
        /// </summary>
        /// <param name="uExitCode">1 ends the process with exit code 0, any other value with exit code 1.</param>
        /// <param name="sErr">Text written to the log.</param>
        private void CloseApp(uint uExitCode,string sErr)
        {
            // Because ExitProcess does not return, the second call runs only when uExitCode is not
            // 1.
            MsgToLog("CloseApp("+sErr+")");
            if ( uExitCode == 1)
                ExitProcess(0);
                
            ExitProcess(1);
        }

        private void CloseDrawing()
        {
            eDrawingControl1.eDrawingControlWrapper.CloseActiveDoc("");
        }

        /// <summary>
        /// Works in three stages: read the printer's orientation, override it from
        /// m_PageOrientation, then set up the page and print. An exception in the first or third
        /// stage ends the process with code 1.
        /// </summary>
        private void PrintDrawing(string sFileName)
        {
            EMVPrintOrientation PageOrientation = EMVPrintOrientation.ePortrait;

            PrintDocument pd = new PrintDocument();
            try
            {
                pd.PrinterSettings.PrinterName = m_sPrinterName;
                // The printer's own landscape setting survives only if the Autorotate branch
                // throws while reading the sheet size, because every other path through the switch
                // reassigns PageOrientation.
                if (pd.PrinterSettings.DefaultPageSettings.Landscape)
                    PageOrientation = EMVPrintOrientation.eLandscape;

            }
            catch
            {
                CloseApp(0,"Exception 1 in PrintDrawing()");

            }

            try
            {

                switch (m_PageOrientation)
                {
                    case EPageOrientation.Landscape:
                        PageOrientation = EMVPrintOrientation.eLandscape;
                        break;
                    case EPageOrientation.Portrait:
                        PageOrientation = EMVPrintOrientation.ePortrait;
                        break;
                    default:
                        if (eDrawingControl1.eDrawingControlWrapper.SheetWidth > eDrawingControl1.eDrawingControlWrapper.SheetHeight)
                        {
                            PageOrientation = EMVPrintOrientation.eLandscape;
                        }
                        else
                        {
                            PageOrientation = EMVPrintOrientation.ePortrait;
                        }
                        break;
                }
            }
            catch
            {
                //ignore
            }
            
            try
            {

                // PaperSize Width and Height are in hundredths of an inch, and multiplying by 10
                // turns them into thousandths: A4 at 827 by 1169 is passed as 8270 by 11690.
                System.Drawing.Printing.PaperSize ps = pd.PrinterSettings.DefaultPageSettings.PaperSize;

                System.Drawing.Printing.PaperKind nPaperSizeType = ps.Kind;
                int nPaperWidth = ps.Width * 10;
                int nPaperHeight = ps.Height * 10;
                System.Drawing.Printing.PaperSourceKind nPaperSource = System.Drawing.Printing.PaperSourceKind.AutomaticFeed;
                // Copies is fixed at 1 because further copies are made by calling PrintDrawing
                // again from the finished-printing handler.
                eDrawingControl1.eDrawingControlWrapper.SetPageSetupOptions(PageOrientation, (int)nPaperSizeType, nPaperHeight, nPaperWidth, 1, (int)nPaperSource, m_sPrinterName, 0, 0, 0, 0);
                if (m_PagesRange.bPrintAll == true)
                {
                    eDrawingControl1.eDrawingControlWrapper.Print5(false, sFileName, false, false, m_bBWMode != true, (EMVPrintType)m_PrintingScaleMode, 0, 0, 0, true, 0, 0, "");
                }
                else
                {
                    
                    // Reached when the pages argument parsed to nothing; ends the process with
                    // code 1.
                    if (m_PagesRange.ranges.Count == 0)
                        CloseApp(0,"PagesRange.ranges.Count = 0");
                        
                    // Sends one Print5 job per range. Each job raises its own finished event, and
                    // these are counted through m_nPrintedRanges.
                    for(int i = 0; i < m_PagesRange.ranges.Count; i++)
                    {
                        eDrawingControl1.eDrawingControlWrapper.Print5(false, sFileName, false, false, m_bBWMode != true, (EMVPrintType)m_PrintingScaleMode, 0, 0, 0, false, m_PagesRange.ranges[i].nPageFirst, m_PagesRange.ranges[i].nPageLast, "");
                    }
                }
            }
            catch
            {
                CloseApp(0,"Exception 3 in PrintDrawing()");
                
            }
        }

        /// <summary>
        /// Saves to the dst path with SaveAs false. The outcome comes back through
        /// OnFinishedSavingDocument or OnFailedSavingDocument.
        /// </summary>
        private void ConvertDrawing()
        {
                eDrawingControl1.eDrawingControlWrapper.Save(m_sDstFilePath, false, "");
        }
        #endregion Print_functions

        #region
        /// <summary>
        /// Uses the same numbering, 0 to 4, as EMVPrintType, so the cast in PrintDrawing keeps each
        /// mode's meaning.
        /// </summary>
        public enum MEMVPrintType
        {
            eWYSIWYG = 0,
            eScaleToFit = 1,
            eOneToOne = 2,
            ePrintSelection = 3,
            eScaled = 4
        }
        #endregion

        #region EventHandling
        /// <summary>
        /// The string switch is exact and case-sensitive, so "Print" or a missing verb falls to the
        /// default and ends the process with code 1.
        /// </summary>
        private void eDrawingsControl_OnFinishedLoadingDocument(string sFileName)
        {
            switch (m_sVerb)
            {
                case m_cPRINT:
                    PrintDrawing(sFileName);
                    break;
                case m_cCONVERT:
                    ConvertDrawing();
                    break;
                default:
                    CloseApp(0,"eDrawingsControl_OnFinishedLoadingDocument("+sFileName+") failed. Wrong verb value = " + m_sVerb);
                    break;
            }


        }
        /// <summary>
        /// Only the file name is logged; the error code and text are not used.
        /// </summary>
        private void eDrawingsControl_OnFailedLoadingDocument(string FileName, int ErrorCode, string ErrorString)
        {
            CloseApp(0,"eDrawingsControl_OnFailedLoadingDocument("+FileName+")");
        }

        /// <summary>
        /// A failure in WYSIWYG mode ends the process with code 1. In any other mode the run
        /// switches to WYSIWYG and prints again. For example, with scale=1 a failed job is retried
        /// once in WYSIWYG, and a second failure exits.
        /// </summary>
        private void eDrawingsControl_OnFailedPrintingDocument(string PrintJobName)
        {
            if (m_PrintingScaleMode == MEMVPrintType.eWYSIWYG)
            {
                CloseDrawing();
                CloseApp(0,"eDrawingsControl_OnFailedPrintingDocument("+PrintJobName+")");
            }
            m_PrintingScaleMode = MEMVPrintType.eWYSIWYG;
            PrintDrawing(m_sDocumentFile);
        }

        /// <summary>
        /// In range mode each range is its own job, and a copy is done when the last of them has
        /// finished. The document is printed again until m_nCopiesToPrint is reached. A target of
        /// 0 or 1 gives a single print, then exit code 0.
        /// </summary>
        private void eDrawingsControl_OnFinishedPrintingDocument(string PrintJobName)
        {
            // With pages "1,3-4" there are two ranges. The first finish raises the counter to 1,
            // which is less than 2, so the handler returns. The second raises it to 2 and counts a
            // copy. With copies=2, the first copy makes the count 1, which is less than 2, so the
            // drawing prints again. The second makes it 2, which closes the drawing and exits with
            // code 0.
            if (!m_PagesRange.bPrintAll && ++m_nPrintedRanges < m_PagesRange.ranges.Count)
                return;
            m_nPrintedRanges = 0;
            m_nPrintedCopies++;
            if (m_nPrintedCopies < m_nCopiesToPrint)
            {
                PrintDrawing(m_sDocumentFile);
                
            }
            else
            {
                CloseDrawing();
                CloseApp(1,"eDrawingsControl_OnFinishedPrintingDocument("+PrintJobName+")");
            }
            
        }

        /// <summary>
        /// A successful save closes the drawing and exits with code 0.
        /// </summary>
        private void eDrawingsControl_OnFinishedSavingDocument()
        {
            CloseDrawing();
            CloseApp(1,"eDrawingsControl_OnFinishedSavingDocument()");
        }
        /// <summary>
        /// A failed save also closes the drawing, but exits with code 1.
        /// </summary>
        private void eDrawingsControl_OnFailedSavingDocument(string FileName, int ErrorCode, string ErrorString)
        {
            CloseDrawing();
            CloseApp(0,"eDrawingsControl_OnFailedSavingDocument("+FileName+")");
        }
        
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's components only on an explicit dispose, then lets Form
            // release the controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the viewer with only the simplified-UI feature bit set and attaches Form1_Load
        /// to Load. That handler is where argument parsing and OpenDoc start.
        /// </summary>
        private void InitializeComponent()
        {
            this.eDrawingControl1 = new eDrawingHostControl.eDrawingControl();
            this.SuspendLayout();
            // 
            // eDrawingControl1
            // 
            this.eDrawingControl1.BackColor = System.Drawing.Color.White;
            this.eDrawingControl1.EnableFeatures = (int)EMVEnableFeatures.eMVSimplifiedUI;
            this.eDrawingControl1.Location = new System.Drawing.Point(1, 1);
            this.eDrawingControl1.Name = "eDrawingControl1";
            this.eDrawingControl1.Size = new System.Drawing.Size(802, 551);
            this.eDrawingControl1.TabIndex = 0;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(804, 555);
            this.Controls.Add(this.eDrawingControl1);
            this.Name = "Form1";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
