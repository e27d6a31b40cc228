using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Days.LrdPlugIn;
using Days.Tools;

namespace SyvaTra
{
    /// <summary>
    /// Setting panel of a Vimeo preset: the signed-in account (userID) and the display name.
    /// Each edit of the name goes to the host through UpdateParameter as ID, Name, DisplayName.
    /// </summary>
    public class LrdVimeoSetting : UserControl
    {
        private readonly string orig;
        private readonly TextBox textDisplayName = new TextBox { Margin = new Thickness(5) };

        public event UpdateParameterHandler UpdateParameter;

        public LrdVimeoSetting(string json)
        {
            orig = json;
            var param = Json.Parse(json);
            var panel = new StackPanel();
            panel.Children.Add(new Label { Content = BraveTec.Properties.Resources.RES__strVimeo });
            if (param.IsDefined("userID"))
                panel.Children.Add(new TextBlock { Text = BraveTec.Properties.Resources.RES_strUserAccount + " " + param.userID, Margin = new Thickness(5) });
            panel.Children.Add(new TextBlock { Text = BraveTec.Properties.Resources.RES_strDisplayName, Margin = new Thickness(5) });
            if (param.IsDefined("DisplayName"))
                textDisplayName.Text = param.DisplayName;
            textDisplayName.TextChanged += (s, e) => MakeParameter();
            panel.Children.Add(textDisplayName);
            Content = panel;
        }

        private void MakeParameter()
        {
            var dic = new Dictionary<string, string>();
            var json = Json.Parse(orig);
            if (json.IsDefined("Name"))
                dic.Add("Name", json.Name);
            if (json.IsDefined("ID"))
                dic.Add("ID", json.ID);
            dic.Add("DisplayName", textDisplayName.Text);
            UpdateParameter?.Invoke(Json.CreateJson(dic).ToString());
        }
    }
}
