/*
 * Defines the data shapes exchanged with the WebView page. The RequestType strings match the
 * requestType values that ProcessRequest dispatches on, and the Type strings "win32", "uwp" and
 * "withDialog" match the type values that ProcessExecuteCommandRequest checks. The item and result
 * classes carry the OpenWith list back to the page.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Days.WebViewCommandProcessor
{
    public abstract class RequestDataBase
    {
        public abstract string RequestType { get; }
    }

    public class GetOpenWithListRequest : RequestDataBase
    {
        public override string RequestType => "GetOpenWithList";

        public string? TargetPath { get; set; }
    }

    // WebViewから受け取るCommandを定義
    public abstract class OpenWithCommand
    {
        public abstract string Type { get; }
    }

    public class OpenWithCommandWin32 : OpenWithCommand
    {
        public override string Type => "win32";

        public string? Command { get; set; }
    }

    public class OpenWithCommandUWP : OpenWithCommand
    {
        public override string Type => "uwp";

        public string? ApplicationPackageFamilyName { get; set; }

        public string? Path { get; set; }
    }

    public class OpenWithCommandWithDialog : OpenWithCommand
    {
        public override string Type => "withDialog";
        
        public string? Path { get; set; }
    }

// WebViewから受け取るメッセージ
    public class ExecuteCommandRequest : RequestDataBase
    {
        public override string RequestType => "ExecuteOpenWithCommand";

        public string? Command { get; set; }
    }

    // OpenWithitem
    public class OpenWithItem
    {
        public string? Name { get; set; }

        /// <summary>
        /// Declared as the base type, so System.Text.Json would write only its Type property unless
        /// a converter, such as the one SendSuccessResponse registers, handles the subclasses.
        /// </summary>
        public OpenWithCommand? Command { get; set; }
    }

    // WebViewへ送るメッセージ
    public class GetOpenWithListResult
    {
        /// <summary>
        /// Win32 items come first, then UWP items, in the order GetOpenWithList fills this array.
        /// </summary>
        public OpenWithItem[]? Items { get; set; }
    }

}
