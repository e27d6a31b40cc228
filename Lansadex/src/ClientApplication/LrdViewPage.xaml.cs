using System.Windows;
using System.Windows.Controls;
using Control = System.Windows.Controls.Control;

// 전역 변수와 이름이 겹치는 문제를 방지

namespace Days.ClientApplication
{
	/// <summary>
	/// LrdViewPage.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class LrdViewPage : UserControl
	{
        public LrdViewPageVM vm = null;
		public LrdViewPage()
		{
			InitializeComponent();

            // Each page instance creates its own view model; as DataContext, child controls
            // inherit it for binding.
            vm = new LrdViewPageVM();
            DataContext = vm;
        }
	}
}
