/*
 * Holds two small settings records: a storyboard preset name with a drop-frame flag that starts
 * true, and export options whose starting values are copied from the default export setting.
 */
using System;
using System.Windows;

namespace Days.LrdGlobalDataName
{
    public class StoryboardSetting
    {
        /// <summary>
        /// プリセット名定義名称
        /// </summary>
        public string PresetName;
        /// <summary>
        /// Dropフレーム
        /// </summary>
        public System.Boolean lastDropFrame;
        public StoryboardSetting()
        {
            PresetName = string.Empty;
            lastDropFrame = true;
        }
    }

    public class ExportSetting
    {
        public LrdExporterCodec Codec;
        public LrdOutputColorSpace ColorSpace;
        public LrdExporterQuality Quality;
        public bool HardwareEncode;

        public ExportSetting()
        {
            // Each new instance asks for a fresh default setting and copies its codec, color
            // space, quality and hardware-encoder flag into its own public fields.
            LrdExportSetting setting = LrdExportSetting.CreateDefaultExportSetting();
            Codec = setting.codec;
            ColorSpace = setting.color_space;
            Quality = setting.quality;
            HardwareEncode = setting.bUseHardwareEncoder;
        }
    }
}
