/*
 * Gathers string keys, one per public static field, each pairing an Atlas-prefixed field name with
 * a Gv-prefixed text value. The fields are plain static strings, not const or readonly. They are
 * read at run time, and any code can reassign them; a read after such a change sees the new value.
 * Most values are the field name with Atlas swapped for Gv and the trailing Key dropped. Several
 * break that pattern, which matters to anything that matches these keys as exact, case-sensitive
 * text.
 */
namespace Atlas.Framework.Core.Definitions
    {
    /// <summary>
    /// A static class cannot be instantiated, so every key is reached through the type name. All
    /// fields are initialized together, no later than the first use of any one of them.
    /// </summary>
    public static class ResourceDefinitions
    {
        /// <summary>
        /// Shows the usual pattern: AtlasButtonStyleKey drops Atlas and the trailing Key to become
        /// "GvButtonStyle".
        /// </summary>
        public static string AtlasButtonStyleKey = "GvButtonStyle";
        public static string AtlasEmbeddedButtonStyleKey = "GvEmbeddedButtonStyle";
        public static string AtlasCheckBoxStyleKey = "GvCheckBoxStyle";
        public static string AtlasRadioButtonStyleKey = "GvRadioButtonStyle";
        public static string AtlasDropDownButtonStyleKey = "GvDropDownButtonStyle";
        public static string AtlasRepeatButtonStyleKey = "GvRepeatButtonStyle";
        public static string AtlasToggleButtonStyleKey = "GvToggleButtonStyle";
        public static string AtlasExpanderToggleButtonStyleKey = "GvExpanderToggleButtonStyle";
        /// <summary>
        /// Long names are kept whole. The value repeats every word of the field name except the
        /// prefix and the Key suffix.
        /// </summary>
        public static string AtlasMiddleCapsuleExpanderToggleButtonStyleKey = "GvMiddleCapsuleExpanderToggleButtonStyle";
        public static string AtlasScrollBarStyleKey = "GvScrollBarStyle";
        public static string AtlasSimpleScrollBarStyleKey = "GvSimpleScrollBarStyle";
        public static string AtlasListBoxStyleKey = "GvListBoxStyle";
        public static string AtlasListBoxItemStyleKey = "GvListBoxItemStyle";
        public static string AtlasExpanderStyleKey = "GvExpanderStyle";
        public static string AtlasLinkStyleComboBoxStyleKey = "GvLinkStyleComboBoxStyle";
        public static string AtlasComboBoxStyleKey = "GvComboBoxStyle";
        public static string AtlasComboBoxItemStyleKey = "GvComboBoxItemStyle";
        public static string AtlasProgressBarStyleKey = "GvProgressBarStyle";
        public static string AtlasColorPickerStyleKey = "GvColorPickerStyle";
        public static string AtlasTextBoxStyleKey = "GvTextBoxStyle";
        public static string AtlasOverlayWidgetStyleKey = "GvOverlayWidgetStyle";
        public static string AtlasPasswordBoxStyleKey = "GvPasswordBoxStyle";
        public static string AtlasRichTextBoxStyleKey = "GvRichTextBoxStyle";
        public static string AtlasLabelStyleKey = "GvLabelStyle";
        public static string AtlasMenuStyleKey = "GvMenuStyle";
        public static string AtlasContextMenuStyleKey = "GvContextMenuStyle";
        public static string AtlasMenuItemStyleKey = "GvMenuItemStyle";
        public static string AtlasSeparatorStyleKey = "GvSeparatorStyle";
        public static string AtlasTabControlStyleKey = "GvTabControlStyle";
        public static string AtlasOverflowTabControlStyleKey = "GvOverflowTabControlStyle";
        public static string AtlasTabItemStyleKey = "GvTabItemStyle";
        public static string AtlasOverflowTabItemStyleKey = "GvOverflowTabItemStyle";
        /// <summary>
        /// Slider, tree view and the groups below follow the same prefix-and-suffix rule unless
        /// noted otherwise.
        /// </summary>
        public static string AtlasSliderStyleKey = "GvSliderStyle";

        public static string AtlasTreeViewStyleKey = "GvTreeViewStyle";
        public static string AtlasTreeViewItemStyleKey = "GvTreeViewItemStyle";

        public static string AtlasGroupBoxStyleKey = "GvGroupBoxStyle";
        public static string AtlasListViewStyleKey = "GvListViewStyle";
        public static string AtlasListViewItemStyleKey = "GvListViewItemStyle";
        /// <summary>
        /// Three asset list view item keys sit side by side. Each has its own text, so each can map
        /// to a separate resource.
        /// </summary>
        public static string AtlasAssetListViewItemStyleKey = "GvAssetListViewItemStyle";
        public static string AtlasTextModeAssetListViewItemStyleKey = "GvTextModeAssetListViewItemStyle";
        public static string AtlasExtendedTextModeAssetListViewItemStyleKey = "GvExtendedTextModeAssetListViewItemStyle";

        public static string AtlasToolBarStyleKey = "GvToolBarStyle";
        public static string AtlasGridSplitterStyleKey = "GvGridSplitterStyle";
        public static string AtlasScrollViewerStyleKey = "GvScrollViewerStyle";
        public static string AtlasToolTipStyleKey = "GvToolTipStyle";

        public static string AtlasPopupStyleKey = "GvPopupStyle";

        /// <summary>
        /// The extra spaces before the equals signs in this block only align the code and do not
        /// change any value.
        /// </summary>
        public static string AtlasTextBoxAndButtonStyleKey            = "GvTextBoxAndButtonStyle";
        public static string AtlasTokenizedTextBoxStyleKey            = "GvTokenizedTextBoxStyle";
        public static string AtlasTokenizedRendererStyleKey           = "GvTokenizedRendererStyle";
        public static string AtlasUsernameSelectionTextBoxStyleKey    = "GvUsernameSelectionTextBoxStyle";
 
        /// <summary>
        /// The left, right and middle capsule keys differ only in the position word inside their
        /// text.
        /// </summary>
        public static string AtlasCapsuleButtonLeftStyleKey       = "GvCapsuleButtonLeftStyle";
        public static string AtlasCapsuleButtonRightStyleKey      = "GvCapsuleButtonRightStyle";
        public static string AtlasCapsuleButtonMiddleStyleKey     = "GvCapsuleButtonMiddleStyle";

        public static string AtlasToolbarCommandButtonStyleKey        = "GvToolbarCommandButtonStyle";
        public static string AtlasCommonCloseButtonStyleKey           = "GvCommonCloseButtonStyle";
        public static string AtlasMinimizeButtonStyleKey              = "GvMinimizeButtonStyle";
        public static string AtlasMaximizeButtonStyleKey              = "GvMaximizeButtonStyle";
        /// <summary>
        /// Unlike the caption-button keys around it, the value keeps the Key suffix:
        /// "GvRestoreButtonStyleKey". A lookup using "GvRestoreButtonStyle" would not match it.
        /// </summary>
        public static string AtlasRestoreButtonStyleKey               = "GvRestoreButtonStyleKey";
        public static string AtlasCloseButtonStyleKey                 = "GvCloseButtonStyle";

        /// <summary>
        /// The caption container and window menu item keys return to the plain pattern without the
        /// Key suffix.
        /// </summary>
        public static string AtlasCaptionButtonsContainerStyleKey     = "GvCaptionButtonsContainerStyle";
        public static string AtlasMinimizeMenuItemStyleKey            = "GvMinimizeMenuItemStyle";
        public static string AtlasMaximizeMenuItemStyleKey            = "GvMaximizeMenuItemStyle";
        public static string AtlasRestoreMenuItemStyleKey             = "GvRestoreMenuItemStyle";
        public static string AtlasCloseMenuItemStyleKey               = "GvCloseMenuItemStyle";

        public static string AtlasNewClipTransportButtonStyleKey      = "GvNewClipTransportButtonStyle";
        public static string AtlasCueStartTransportButtonStyleKey     = "GvCueStartTransportButtonStyle";
        public static string AtlasEjectTransportButtonStyleKey        = "GvEjectTransportButtonStyle";
        /// <summary>
        /// The field name contains Toggle but the value does not: it is
        /// "GvLoopTransportButtonStyle". Matching code must use that exact text.
        /// </summary>
        public static string AtlasLoopTransportToggleButtonStyleKey   = "GvLoopTransportButtonStyle";
        public static string AtlasPlayPauseButtonStyleKey             = "GvPlayPauseButtonStyle";
        public static string AtlasRecordStopButtonStyleKey            = "GvRecordStopButtonStyle";
        /// <summary>
        /// This value keeps Toggle, unlike the loop transport key above.
        /// </summary>
        public static string AtlasIndependentLoopToggleButtonStyleKey = "GvIndependentLoopToggleButtonStyle";
     
        public static string AtlasIndependentExpanderToggleButtonStyleKey = "GvIndependentExpanderToggleButtonStyle";

        public static string AtlasHotKeyTextBoxStyleKey = "GvHotKeyTextBoxStyle";
        /// <summary>
        /// The value ends in Key, "GvLinkButtonStyleKey", like the status bar, dialog content brush
        /// and common dialog keys further down.
        /// </summary>
        public static string AtlasLinkButtonStyleKey = "GvLinkButtonStyleKey";
        public static string AtlasSalvoButtonStyleKey = "GvSalvoButtonStyle";

        public static string AtlasStatusBarStyleKey = "GvStatusBarStyleKey";

        public static string AtlasHyperLinkStyleKey = "GvHyperLinkStyle";

        public static string AtlasTimecodeTextBoxStyleKey = "GvTimecodeTextBoxStyle";
        public static string AtlasDarkerTextBoxStyleKey = "GvDarkerTextBoxStyle";
        /// <summary>
        /// This key differs from the timecode text box key above only by the 2 in its text, so the
        /// two stay distinct.
        /// </summary>
        public static string AtlasTimecodeTextBox2StyleKey = "GvTimecodeTextBox2Style";
        /// <summary>
        /// The field ends in StyleKey, but the value ends in Template. The mute, solo and dot keys
        /// below end in Template too, while the adjustable audio bar key keeps Style.
        /// </summary>
        public static string AtlasAudioBarStyleKey = "GvAudioBarTemplate";
        public static string AtlasAdjustableAudioBarStyleKey = "GvAdjustableAudioBarStyle";
        public static string AtlasAudioButtonMuteStyleKey = "GvMuteToggleTemplate";
        public static string AtlasAudioButtonSoloStyleKey = "GvSoloToggleTemplate";
        public static string AtlasAudioDotStyleKey = "GvAudioDotTemplate";
        /// <summary>
        /// This field has no Style in its name, and its value is "GvAudioLevelLineTemplate".
        /// </summary>
        public static string AtlasAudioLevelLineKey = "GvAudioLevelLineTemplate";

        public static string AtlasApplicationWindowStyleKey = "GvApplicationWindowStyle";

        /// <summary>
        /// The brush keys follow the usual rule: the value is the field name without Atlas and the
        /// trailing Key.
        /// </summary>
        public static string AtlasWindowBackgroundBrushKey = "GvWindowBackgroundBrush";
        public static string AtlasWindowForegroundBrushKey = "GvWindowForegroundBrush";
        public static string AtlasRedButtonBackgroundBrushKey = "GvRedButtonBackgroundBrush";
        public static string AtlasRedButtonMouseOverBackgroundBrushKey = "GvRedButtonMouseOverBackgroundBrush";

        /// <summary>
        /// The two list row keys differ only in the digit 0 or 1 in their text.
        /// </summary>
        public static string AtlasListRow0BackgroundBrushKey = "GvListRow0BackgroundBrush";
        public static string AtlasListRow1BackgroundBrushKey = "GvListRow1BackgroundBrush";

        public static string AtlasExtendedSearchBackgroundBrushKey = "GvExtendedSearchBackgroundBrush";

        /// <summary>
        /// Each border key has a separate disabled form, so two resources are named for one icon.
        /// </summary>
        public static string AtlasMinimizeIconBorderKey = "GvMinimizeIconBorder";
        public static string AtlasMinimizeDisabledIconBorderKey = "GvMinimizeDisabledIconBorder";
        public static string AtlasMaximizeIconBorderKey = "GvMaximizeIconBorder";
        public static string AtlasMaximizeDisabledIconBorderKey = "GvMaximizeDisabledIconBorder";
        /// <summary>
        /// It is named as a style key, yet its value "GvChannelViewBorder" has neither Style nor
        /// Key in it.
        /// </summary>
        public static string AtlasChannelViewBorderStyleKey = "GvChannelViewBorder";

        /// <summary>
        /// The icon keys keep the word Icon in their values, for example "GvCloseIcon".
        /// </summary>
        public static string AtlasCloseIconKey = "GvCloseIcon";
        public static string AtlasVideoIconKey = "GvVideoIcon";
        public static string AtlasAudioIconKey = "GvAudioIcon";
        public static string AtlasTimecodeIconKey = "GvTimecodeIcon";
        public static string AtlasDataIconKey = "GvDataIcon";
        public static string AtlasDetailsViewIconKey = "GvDetailsViewIcon";
        public static string AtlasTrackViewIconKey = "GvTrackViewIcon";
        public static string AtlasTilesViewIconKey = "GvTilesViewIcon";
        public static string AtlasSmallThumbnailsViewIconKey = "GvSmallThumbnailsViewIcon";
        public static string AtlasMediumThumbnailsViewIconKey = "GvMediumThumbnailsViewIcon";
        public static string AtlasLargeThumbnailsViewIconKey = "GvLargeThumbnailsViewIcon";
        public static string AtlasCustomViewIconKey = "GvCustomViewIcon";

        public static string AtlasRefreshIconKey = "GvRefreshIcon";
        /// <summary>
        /// The path keys keep Path in their values, for example "GvCredentialsPath". UnLock is
        /// spelled with that capital L in both the name and the value.
        /// </summary>
        public static string AtlasCredentialsPathKey = "GvCredentialsPath";
        public static string AtlasSecurityPathKey = "GvSecurityPath";
        public static string AtlasShieldPathKey = "GvShieldPath";
        public static string AtlasShieldAndDotPathKey = "GvShieldAndDotPath";
        public static string AtlasLockPathKey = "GvLockPath";
        public static string AtlasUnLockPathKey = "GvUnLockPath";
        public static string AtlasCheckPathKey = "GvCheckPath";

        /// <summary>
        /// The canvas keys keep Canvas in their values, with a separate disabled entry for the
        /// restore icon.
        /// </summary>
        public static string AtlasRestoreIconCanvasKey = "GvRestoreIconCanvas";
        public static string AtlasRestoreDisabledIconCanvasKey = "GvRestoreDisabledIconCanvas";

        public static string AtlasPropertyErrorTemplateKey = "GvPropertyErrorTemplate";

        public static string AtlasAssetListItemTemplateKey = "GvAssetListItemTemplate";

        /// <summary>
        /// The image data template keys follow the plain pattern: AtlasPlayImageDataTemplateKey
        /// becomes "GvPlayImageDataTemplate".
        /// </summary>
        public static string AtlasPauseImageDataTemplateKey = "GvPauseImageDataTemplate";
        public static string AtlasStopImageDataTemplateKey = "GvStopImageDataTemplate";
        public static string AtlasNewClipImageDataTemplateKey = "GvNewClipImageDataTemplate";
        public static string AtlasCueStartImageDataTemplateKey = "GvCueStartImageDataTemplate";
        public static string AtlasPlayImageDataTemplateKey = "GvPlayImageDataTemplate";
        public static string AtlasRecordImageDataTemplateKey = "GvRecordImageDataTemplate";
        public static string AtlasEjectImageDataTemplateKey = "GvEjectImageDataTemplate";
        public static string AtlasLoopImageDataTemplateKey = "GvLoopImageDataTemplate";
        public static string AtlasIndependentLoopImageDataTemplateKey = "GvIndependentLoopImageDataTemplate";

        public static string AtlasDragHighlightAdornerBrushKey = "GvDragHighlightAdornerBrush";
        /// <summary>
        /// Every entry here, including this corner-radius one, is only a string. Nothing in this
        /// class ties a key to the type of resource stored under it.
        /// </summary>
        public static string AtlasDragHighlightAdornerCornerRadiusKey = "GvDragHighlightAdornerCornerRadius";

        /// <summary>
        /// The up, down and neutral arrow keys differ only in their last word.
        /// </summary>
        public static string AtlasListViewHeaderTemplateArrowUpKey = "GvListViewHeaderTemplateArrowUp";
        public static string AtlasListViewHeaderTemplateArrowDownKey = "GvListViewHeaderTemplateArrowDown";
        public static string AtlasListViewHeaderTemplateArrowNeutralKey = "GvListViewHeaderTemplateArrowNeutral";

        public static string AtlasToolWindowDataTemplateKey = "GvToolWindowDataTemplate";

        /// <summary>
        /// The value keeps its Key suffix: "GvDialogContentBrushKey".
        /// </summary>
        public static string AtlasDialogContentBrushKey = "GvDialogContentBrushKey";

        /// <summary>
        /// Like the dialog brush key above, the value ends in Key: "GvCommonDialogStyleKey".
        /// </summary>
        public static string AtlasCommonDialogStyleKey = "GvCommonDialogStyleKey";
    }
}
