/*
 * Decides whether a menu entry that opens folders in the second full-screen item is enabled, and
 * re-evaluates this each time the menu's Opened command runs. The result lives in the bindable
 * IsEnabled flag, which is refreshed only by that command and otherwise keeps its last value.
 */
using System.Runtime.CompilerServices;

using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;

namespace Days.ClientApplication
{
    public class LrdContentNormalFullscreen2ItemVm: ViewModelsBase
    {

        /// <summary>
        /// Shared global settings store; the enablement check reads the current sidebar, flow and
        /// layout entries from it.
        /// </summary>
        private LrdGlobalDataName.LrdGlobalData GD = LrdGlobalDataName.LrdGlobalData.GetInstance();

        public Reactive.Bindings.ReactiveProperty<bool> IsEnabled
        {
            get;
            private set;
        } = new Reactive.Bindings.ReactiveProperty<bool>(true);

        /// <summary>
        /// A new command object is built on each get. CanExecute is always true, so execution is
        /// never blocked and only recomputes IsEnabled.
        /// </summary>
        public System.Windows.Input.ICommand OpenedCommand
        {
            get
            {
                return new DelegateCommand
                {
                    ExecuteHandler = obj =>
                    {
                      ContextMenu_Opened_Full2Folder();
                    },
                    CanExecuteHandler = obj =>
                    {
                        return true;
                    }
                };
            }
        }

        private void ContextMenu_Opened_Full2Folder()
        {
            // All three must hold: the sidebar item matches the normal view-page entry, the
            // sidebar is FileSystem, and the layout mode is Full. Otherwise the entry is disabled.
            if (GD[LrdGlobalConst.CurrentSideBarItem] == GD[LrdGlobalConst.Logic_SubFlowType_ViewPage_Normal] &&
                (GD[LrdGlobalConst.CurrentSideBarItem] as LrdCurrentSideBar?) == LrdCurrentSideBar.FileSystem &&
                GD[LrdGlobalConst.LrdCurrentViewLayoutMode] == GD[LrdGlobalConst.LayoutMode_Full])
            {
                IsEnabled.Value = true;
            }
            else
                IsEnabled.Value = false;

        }


    }


}
