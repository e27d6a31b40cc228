namespace Days.LrdImageItem
{
    /// <summary>
    /// An item of a manual import list; IsDragging is set while it is dragged out with Alt.
    /// </summary>
    public class ManualImportImageFile : ImageFile
    {
        private bool isDragging;

        public bool IsDragging
        {
            get => isDragging;
            set
            {
                isDragging = value;
                OnPropertyChanged(nameof(IsDragging));
            }
        }
    }
}
