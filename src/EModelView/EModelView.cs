/*
 * Declares the interop types for a document viewer control: a bit-flag feature enum, print
 * orientation and print type enums, six event delegates, a command interface and an event
 * interface that are joined into EModelViewControl. Each type carries TypeIdentifier, so the
 * runtime matches it to other declarations by GUID scope and name rather than by assembly. The
 * helper form calls these members through a wrapper. OpenDoc, Print5 and Save report their outcome
 * through the delegates declared here, and the form's handlers decide the next step from those
 * events.
 */
namespace EModelView
{
    #region Viewer control types
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    #region ENUM: EModelView.EMVEnableFeatures
    /// <summary>
    /// Each member is one bit, so features are combined with bitwise OR into an int. The form
    /// passes only eMVSimplifiedUI. There is no [Flags] attribute, so ToString of a combined value
    /// prints a number, not member names.
    /// </summary>
    [TypeIdentifier("A6045C6E-4A75-4319-BDF0-8C6C718C404C", "EModelView.EMVEnableFeatures")]
    public enum EMVEnableFeatures
    {
        eMVTriad = 1,
        eMVSuppressSavePrompt = 2,
        eMVSuppressMarkupFileOpen = 4,
        eMVDisableMenuSave = 8,
        eMVFullUI = 16,
        eMVSimplifiedUI = 32,
        eMVReadOnly = 64,
        eMVSeparateMarkup = 128,
        eMVHLR = 256,
        eMVSuppressMarkupOpenMenu = 512,
        eMVSuppressRMBMenu = 1024,
        eMVSmallToolbarButtons = 2048,
        eMVSupressMenuBar = 4096,
        eMVDisableSNLCheckout = 8192,
        eMVEnableSilentMode = 16384,
        eMVDisableMeasure = 32768,
        eMVDisableGradientBackground = 65536,
        eMVUseDocumentBackground = 131072,
        eMVPreviewMode = 262144,
        eMVSuppressToolbars = 524288,
        eMVSuppressStatusBar = 1048576,
        eMVSuppressTabs = 2097152,
        eMVEnableUICommands = 4194304,
        /// <summary>
        /// -2147483648 is int.MinValue, which is bit 31 alone. Any combination containing it is
        /// negative when read as an int. Bits 23 to 30 have no member.
        /// </summary>
        eMVZoomInFunctionality = -2147483648,
    }
    #endregion

    #region ENUM: EModelView.EMVPrintOrientation
    /// <summary>EMVPrintOrientation</summary>
    [TypeIdentifier("A6045C6E-4A75-4319-BDF0-8C6C718C404C", "EModelView.EMVPrintOrientation")]
    public enum EMVPrintOrientation
    {
        /// <summary>ePortrait</summary>
        ePortrait = 1,
        /// <summary>eLandscape</summary>
        eLandscape,
    }
    #endregion

    #region ENUM: EModelView.EMVPrintType
    /// <summary>EMVPrintType</summary>
    [TypeIdentifier("A6045C6E-4A75-4319-BDF0-8C6C718C404C", "EModelView.EMVPrintType")]
    public enum EMVPrintType
    {
        /// <summary>eWYSIWYG</summary>
        eWYSIWYG,
        /// <summary>eScaleToFit</summary>
        eScaleToFit,
        /// <summary>eOneToOne</summary>
        eOneToOne,
        /// <summary>ePrintSelection</summary>
        ePrintSelection,
        /// <summary>eScaled</summary>
        eScaled,
    }
    #endregion

    #region DELEGATE: EModelView._IEModelViewControlEvents_OnFailedLoadingDocumentEventHandler
    /// <summary>
    /// _IEModelViewControlEvents_OnFailedLoadingDocumentEventHandler
    /// </summary>
    [TypeIdentifier("A6045C6E-4A75-4319-BDF0-8C6C718C404C", "EModelView._IEModelViewControlEvents_OnFailedLoadingDocumentEventHandler")]
    public delegate void _IEModelViewControlEvents_OnFailedLoadingDocumentEventHandler([MarshalAs(UnmanagedType.BStr)] string FileName, int ErrorCode, [MarshalAs(UnmanagedType.BStr)] string ErrorString);
    #endregion

    #region DELEGATE: EModelView._IEModelViewControlEvents_OnFailedPrintingDocumentEventHandler
    /// <summary>
    /// _IEModelViewControlEvents_OnFailedPrintingDocumentEventHandler
    /// </summary>
    [TypeIdentifier("A6045C6E-4A75-4319-BDF0-8C6C718C404C", "EModelView._IEModelViewControlEvents_OnFailedPrintingDocumentEventHandler")]
    public delegate void _IEModelViewControlEvents_OnFailedPrintingDocumentEventHandler([MarshalAs(UnmanagedType.BStr)] string PrintJobName);
    #endregion

    #region DELEGATE: EModelView._IEModelViewControlEvents_OnFailedSavingDocumentEventHandler
    /// <summary>
    /// _IEModelViewControlEvents_OnFailedSavingDocumentEventHandler
    /// </summary>
    [TypeIdentifier("A6045C6E-4A75-4319-BDF0-8C6C718C404C", "EModelView._IEModelViewControlEvents_OnFailedSavingDocumentEventHandler")]
    public delegate void _IEModelViewControlEvents_OnFailedSavingDocumentEventHandler([MarshalAs(UnmanagedType.BStr)] string FileName, int ErrorCode, [MarshalAs(UnmanagedType.BStr)] string ErrorString);
    #endregion

    #region DELEGATE: EModelView._IEModelViewControlEvents_OnFinishedLoadingDocumentEventHandler
    /// <summary>
    /// _IEModelViewControlEvents_OnFinishedLoadingDocumentEventHandler
    /// </summary>
    [TypeIdentifier("A6045C6E-4A75-4319-BDF0-8C6C718C404C", "EModelView._IEModelViewControlEvents_OnFinishedLoadingDocumentEventHandler")]
    public delegate void _IEModelViewControlEvents_OnFinishedLoadingDocumentEventHandler([MarshalAs(UnmanagedType.BStr)] string FileName);
    #endregion

    #region DELEGATE: EModelView._IEModelViewControlEvents_OnFinishedPrintingDocumentEventHandler
    /// <summary>
    /// _IEModelViewControlEvents_OnFinishedPrintingDocumentEventHandler
    /// </summary>
    [TypeIdentifier("A6045C6E-4A75-4319-BDF0-8C6C718C404C", "EModelView._IEModelViewControlEvents_OnFinishedPrintingDocumentEventHandler")]
    public delegate void _IEModelViewControlEvents_OnFinishedPrintingDocumentEventHandler([MarshalAs(UnmanagedType.BStr)] string PrintJobName);
    #endregion

    #region DELEGATE: EModelView._IEModelViewControlEvents_OnFinishedSavingDocumentEventHandler
    /// <summary>
    /// _IEModelViewControlEvents_OnFinishedSavingDocumentEventHandler
    /// </summary>
    [TypeIdentifier("A6045C6E-4A75-4319-BDF0-8C6C718C404C", "EModelView._IEModelViewControlEvents_OnFinishedSavingDocumentEventHandler")]
    public delegate void _IEModelViewControlEvents_OnFinishedSavingDocumentEventHandler();
    #endregion

    #region INTERFACE: EModelView.IEModelViewControl
    /// <summary>
    /// With ComImport and no arguments to TypeIdentifier, the Guid given here identifies the
    /// interface for equivalence and for QueryInterface. The DispId numbers must match the dispatch
    /// ids of the COM type, or the calls reach other members.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("5178239B-09B6-4CB7-A0A0-F59F60899BF2")]
    public interface IEModelViewControl
    {
        /// <summary>
        /// The form calls this with IsTemp false, PromptToSave false, ReadOnly true and an empty
        /// CommandString. It learns the result only from OnFinishedLoadingDocument or
        /// OnFailedLoadingDocument, not from a return value.
        /// </summary>
        [DispId(16)]
        void OpenDoc([MarshalAs(UnmanagedType.BStr), In] string FileName, [In] bool IsTemp, [In] bool PromptToSave, [In] bool ReadOnly, [MarshalAs(UnmanagedType.BStr), In] string CommandString);

        /// <summary>
        /// The form passes the path made unique by CreateUniqueFileName, with SaveAs false and an
        /// empty command. Success or failure arrives through the saving events.
        /// </summary>
        [DispId(18)]
        void Save([MarshalAs(UnmanagedType.BStr), In] string SaveName, [In] bool SaveAs, [MarshalAs(UnmanagedType.BStr), In] string CommandString);

        /// <summary>
        /// IndexerName gives the indexer the member name EnableFeature outside C#. Get and set
        /// share DispId 23, and C# callers write control[flag].
        /// </summary>
        [IndexerName("EnableFeature"), DispId(23)]
        bool this[[In] EMVEnableFeatures feature] { [DispId(23)] get; [DispId(23)] [param: In] set; }

        /// <summary>
        /// Read-only. When orientation is Autorotate, the form compares it with SheetHeight: a
        /// wider sheet prints landscape, and equal sizes print portrait.
        /// </summary>
        [DispId(47)]
        double SheetWidth { get; }

        [DispId(48)]
        double SheetHeight { get; }

        /// <summary>
        /// The form passes the PaperKind as an int, the paper height as PaperLength and the width
        /// as PaperWidth. It also passes 1 copy, automatic feed and zero margins; extra copies come
        /// from printing again.
        /// </summary>
        [DispId(50)]
        void SetPageSetupOptions([In] EMVPrintOrientation Orientation, [In] int PaperSize, [In] int PaperLength, [In] int PaperWidth, [In] int Copies, [In] int Source, [MarshalAs(UnmanagedType.BStr), In] string Printer, [In] int TopMargin, [In] int BottomMargin, [In] int LeftMargin, [In] int RightMargin);

        /// <summary>
        /// The form calls this with an empty string before it ends the process after a save or
        /// after the last print.
        /// </summary>
        [DispId(53)]
        void CloseActiveDoc([MarshalAs(UnmanagedType.BStr), In] string CommandString);

        /// <summary>
        /// The form passes Color as the inverse of its black-and-white flag, scale 0 and offsets 0,
        /// with no dialog and no print-to-file name. It sends printAll true with pages 0..0, or
        /// false with one range's bounds for each call.
        /// </summary>
        [DispId(94)]
        void Print5([In] bool ShowDialog, [MarshalAs(UnmanagedType.BStr), In] string FileNameInPrintQueue, [In] bool Shaded, [In] bool DraftQuality, [In] bool Color, [In] EMVPrintType printType, [In] double scale, [In] int centerOffsetX, [In] int centerOffsetY, [In] bool printAll, [In] int pageFirst, [In] int pageLast, [MarshalAs(UnmanagedType.BStr), In] string PrintToFileName);
    }
    #endregion

    #region INTERFACE: EModelView._IEModelViewControlEvents_Event
    /// <summary>_IEModelViewControlEvents_Event</summary>
    public interface _IEModelViewControlEvents_Event
    {
        /// <summary>
        /// The form attaches handlers to all six events before calling OpenDoc.
        /// </summary>
        event _IEModelViewControlEvents_OnFinishedLoadingDocumentEventHandler OnFinishedLoadingDocument;
        event _IEModelViewControlEvents_OnFailedLoadingDocumentEventHandler OnFailedLoadingDocument;
        event _IEModelViewControlEvents_OnFinishedPrintingDocumentEventHandler OnFinishedPrintingDocument;
        event _IEModelViewControlEvents_OnFailedPrintingDocumentEventHandler OnFailedPrintingDocument;
        /// <summary>
        /// Unlike the other events, this one carries no file name, so its handler logs only a fixed
        /// message.
        /// </summary>
        event _IEModelViewControlEvents_OnFinishedSavingDocumentEventHandler OnFinishedSavingDocument;
        event _IEModelViewControlEvents_OnFailedSavingDocumentEventHandler OnFailedSavingDocument;
    }
    #endregion

    #region INTERFACE: EModelView.EModelViewControl
    /// <summary>EModelViewControl</summary>
    public interface EModelViewControl : IEModelViewControl, _IEModelViewControlEvents_Event
    {
    }
    #endregion
    #endregion
}
