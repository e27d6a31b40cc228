using System;
using System.Windows.Controls;
using Days.LrdConstant;

namespace Days.ClientApplication
{
    /// <summary>
    /// One entry line of the import tag panel: the kind of tag it sets (ImportTag) and a text box
    /// for its value. The register commands collect the (kind, text) pair of every line.
    /// </summary>
    public class LrdCreateTagControl : UserControl
    {
        private readonly TextBox valueBox = new TextBox();

        public LrdCreateTagControl()
        {
            Content = valueBox;
        }

        public LrdImportTag ImportTag { get; set; }

        public Tuple<LrdImportTag, string> GetTagSetting()
        {
            return new Tuple<LrdImportTag, string>(ImportTag, valueBox.Text);
        }
    }
}
