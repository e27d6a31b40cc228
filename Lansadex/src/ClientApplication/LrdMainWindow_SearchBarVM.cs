/*
 * Keeps the heights of four search-bar rows as bindable properties and tells whether a given bar
 * is open. Each setter stores the value and raises a change notification under the property's
 * name, and the check method reads those same heights, so whatever sets a row's height also
 * decides what the check reports.
 */
using Days.LrdConstant;
using Days.LrdUtility;

namespace Days.ClientApplication
{
    class LrdMainWindow_SearchBarVM : ViewModelsBase
    {
        /// <summary>
        /// All four heights start at 0, so every listed bar reads as closed until a height is set.
        /// </summary>
        private double _ImportBarHeight = 0;
        private double _SmartSearchBarHeight = 0;
        private double _ImportSearchBarHeight = 0;
        private double _DuplicateBarHeight = 0;

        #region accessor

        public double ImportBarHeight
        {
            get { return _ImportBarHeight; }
            // The notification passes the name as a string literal, so renaming a property means
            // changing its string too.
            set { _ImportBarHeight = value; OnPropertyChanged("ImportBarHeight"); }
        }
        public double SmartSearchBarHeight
        {
            get { return _SmartSearchBarHeight; }
            set { _SmartSearchBarHeight = value; OnPropertyChanged("SmartSearchBarHeight"); }
        }
        public double ImportSearchBarHeight
        {
            get { return _ImportSearchBarHeight; }
            set { _ImportSearchBarHeight = value; OnPropertyChanged("ImportSearchBarHeight"); }
        }
        public double DuplicateBarHeight
        {
            get { return _DuplicateBarHeight; }
            set { _DuplicateBarHeight = value; OnPropertyChanged("DuplicateBarHeight"); }
        }


        #endregion

        #region method
        /// <summary>
        /// A bar counts as open when its row height is not zero. Any row not listed here is always
        /// reported as open.
        /// </summary>
        internal bool CheckOpenedSmartSearchBar(LrdViewRowDefine i)
        {

            // The test is exact equality with 0, so any other height, such as 0.5 or -1, counts as
            // open.
            switch(i)
            {
                case LrdViewRowDefine.ImportBar:
                    return (ImportBarHeight == 0) ? false : true;
                case LrdViewRowDefine.SmartSearchBar:
                    return (SmartSearchBarHeight == 0) ? false : true;
                case LrdViewRowDefine.ImportSearchBar:
                    return (ImportSearchBarHeight == 0) ? false : true;
                case LrdViewRowDefine.DuplicateBar:
                    return (DuplicateBarHeight == 0) ? false : true;
                default:
                    return true;
            }
        }
        #endregion
    }

}
