/*
 * View model holding a text and an integer tag; each setter stores its value and raises change
 * notification under its property name.
 */
using Days.LrdUtility;

namespace Days.ClientApplication;

public class pageContentVM : ViewModelsBase
{
    private string _Text;

    public string pText
    {
        get { return _Text; }
        set { _Text = value; OnPropertyChanged("pText"); }
    }

    private int _Tag;
    public int pTag
    {
        get { return _Tag; }
        set { _Tag = value; OnPropertyChanged("pTag"); }
    }
}
