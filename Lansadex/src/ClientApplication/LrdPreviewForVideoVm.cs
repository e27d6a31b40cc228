/*
 * Turns marker and in/out point changes into named messages, serializing the payload to JSON and
 * sending it through the main window view model's message service.
 */
using System.Windows;
using Newtonsoft.Json;

namespace Days.ClientApplication
{
    class LrdPreviewForVideoVm : ILrdPreviewForVideoVm
    {
        MainWindow_VM MWWM;

        internal LrdPreviewForVideoVm(MainWindow_VM _MWWM)
        {
            MWWM = _MWWM;
        }


        public void MarkerUpdate(ChangeType t, object e)
        {
            // A non-markerInfo argument becomes null, which serializes as the JSON text null.
            var info = e as markerInfo;
            // sendMessageService by type
            string type = "MarkerNew";

            // New keeps the default name; any unlisted change type returns without sending.
            if (t == ChangeType.New) { }
            else if (t == ChangeType.Update) type = "MarkerUpdate";
            else if (t == ChangeType.Delete) type = "MarkerDelete";
            else if (t == ChangeType.FocusUpdate) type = "MarkerFocusUpdate";
            else return;

            // Send failures are swallowed here, whereas InOutUpdate lets them propagate.
            try
            {
                MWWM.msgService.sendMessageService(type, JsonConvert.SerializeObject(info));
            }
            catch { }

        }
        /// <summary>
        /// 변경이 발생했을 때 - 형상변경
        /// </summary>
        public void InOutUpdate(ChangeType t, object e)
        {
            var info = e as inOutInfo;
            var type = "InPointChange";
            // Only InPoint and OutPoint produce a message.
            if (t == ChangeType.InPoint)
            {
                type = "InPointChange";
            }
            else if (t == ChangeType.OutPoint)
            {
                type = "OutPointChange";
            }
            else return;

            MWWM.msgService.sendMessageService(type, JsonConvert.SerializeObject(info));
        }
    }
}
