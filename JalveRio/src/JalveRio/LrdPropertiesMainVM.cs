/*
 * A view model for export settings. The owning code assigns the public delegate fields so the view
 * can request codec, color-space and quality lists, size estimates and the export itself. The
 * class never invokes these delegates itself. It only stores them and the bindable state: the
 * encoding-enabled flag, the codec list and the selected codec.
 */
using Days.LrdUtility;
using System;
using System.Collections.Generic;

namespace Days.JalveRio{
    public class LrdPropertiesMainVM : ViewModelsBase
    {
        public delegate void JustCallingHandler();
        public delegate List<Tuple<LrdExporterQuality, string>> ListForExportHandler(bool Is8k_HQX);
        public delegate List<Tuple<LrdExporterCodec, string, uint>> ListForExportCodecHandler();
        public delegate List<Tuple<LrdOutputColorSpace, string>> ListForExportColorSpaceHandler();
        public delegate void SetExportCodecHandler(LrdExporterCodec codec);
        public delegate void SetExportColorSpaceHandler(LrdOutputColorSpace codec);
        public delegate void SetExportHardwareEncodeHandler(bool bHardware);
        public delegate void ExecuteForExportHandler(bool bRegister, bool bUseH264HwEncoder, LrdExporterCodec codec, LrdOutputColorSpace color_space);
        public delegate ulong EstimatedSizeForExportHandler(LrdExporterQuality q);
        public delegate void UpdateColorSpaceHandler(UInt64 id);

        private bool _IsEnabledForEncoding = true;
        public bool IsEnabledForEncoding { get => _IsEnabledForEncoding; set { _IsEnabledForEncoding = value; OnPropertyChanged("IsEnabledForEncoding"); } }
        /// <summary>
        /// Each of these delegate fields stays null until outside code assigns it. Callers must
        /// check before invoking.
        /// </summary>
        public ExecuteForExportHandler ExecuteForExport;
        public EstimatedSizeForExportHandler EstimatedSizeForExport;
        public ListForExportHandler ListForExport;
        public ListForExportCodecHandler ListForExportCodec;
        public ListForExportColorSpaceHandler ListForExportColorSpace;
        public SetExportCodecHandler SetExportCodec;
        public SetExportColorSpaceHandler SetExportColorSpace;
        public SetExportHardwareEncodeHandler SetExportHardwareEncode;
        public UpdateColorSpaceHandler UpdateColorSpace;

        private List<Tuple<LrdExporterCodec, string, uint>> _ExportCodecs = new List<Tuple<LrdExporterCodec, string, uint>>();
        /// <summary>
        /// The codecs offered for export (from ListForExportCodec).
        /// </summary>
        public List<Tuple<LrdExporterCodec, string, uint>> ExportCodecs { get => _ExportCodecs; set { _ExportCodecs = value; OnPropertyChanged("ExportCodecs"); } }
        private LrdExporterCodec _ExportCodec;
        /// <summary>
        /// The setter notifies without checking the value against ExportCodecs.
        /// </summary>
        public LrdExporterCodec ExportCodec { get => _ExportCodec; set { _ExportCodec = value; OnPropertyChanged("ExportCodec"); } }
    }
}
