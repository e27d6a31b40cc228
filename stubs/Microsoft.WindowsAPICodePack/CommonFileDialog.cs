// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (package not served here): the members the
// Lansadex client calls, shown through WPF's own file and folder dialogs (Microsoft.Win32).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
    }

    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            DisplayName = displayName;
            ExtensionList = extensionList;
        }

        public string DisplayName { get; set; }
        public string ExtensionList { get; set; }

        internal string ToWin32Filter()
        {
            var patterns = string.Join(";", ExtensionList.Split(',', ';').Select(e => e.Trim()).Where(e => e.Length > 0)
                .Select(e => e.StartsWith("*") ? e : "*." + e.TrimStart('.')));
            return DisplayName + "|" + patterns;
        }
    }

    public abstract class CommonFileDialog : IDisposable
    {
        private List<string> fileNames = new List<string>();

        public string Title { get; set; }
        public string InitialDirectory { get; set; }
        public string DefaultFileName { get; set; }
        public string DefaultExtension { get; set; }
        public bool EnsureReadOnly { get; set; }
        /// <summary>
        /// Stored but passed to neither WPF dialog, so it has no effect in this stub, whereas in
        /// the library it lets the dialog return items that are not file-system paths.
        /// </summary>
        public bool AllowNonFileSystemItems { get; set; }
        public bool RestoreDirectory { get; set; }
        public Collection<CommonFileDialogFilter> Filters { get; } = new Collection<CommonFileDialogFilter>();

        /// <summary>
        /// Extra controls of the dialog. WPF's dialogs cannot show them, so each keeps the value
        /// its caller set (check state, selected index).
        /// </summary>
        public CommonFileDialogControlCollection<CommonFileDialogControl> Controls { get; } = new CommonFileDialogControlCollection<CommonFileDialogControl>();

        /// <summary>
        /// Gives null after a cancel or before any ShowDialog, whereas the library throws
        /// InvalidOperationException because no file name is available then.
        /// </summary>
        public string FileName => fileNames.FirstOrDefault();

        protected IEnumerable<string> FileNameCollection => fileNames;

        public CommonFileDialogResult ShowDialog() => ShowDialog(null);

        public CommonFileDialogResult ShowDialog(Window ownerWindow)
        {
            fileNames = new List<string>();
            var result = Show(ownerWindow, out var names);
            if (result == true)
            {
                fileNames = names.ToList();
                return CommonFileDialogResult.Ok;
            }

            return CommonFileDialogResult.Cancel;
        }

        protected abstract bool? Show(Window owner, out IEnumerable<string> names);

        protected string BuildFilter() => string.Join("|", Filters.Select(f => f.ToWin32Filter()));

        protected void Apply(Microsoft.Win32.CommonItemDialog dialog)
        {
            if (Title != null) dialog.Title = Title;
            if (InitialDirectory != null) dialog.InitialDirectory = InitialDirectory;
        }

        protected static bool? ShowWin32(Microsoft.Win32.CommonDialog dialog, Window owner)
            => owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();

        /// <summary>
        /// The WPF dialog of each ShowDialog is gone once it returns; Dispose drops what this
        /// dialog still holds (the picked names and the extra controls).
        /// </summary>
        public void Dispose()
        {
            fileNames = new List<string>();
            Controls.Clear();
        }
    }

    public class CommonOpenFileDialog : CommonFileDialog
    {
        public bool IsFolderPicker { get; set; }
        public bool Multiselect { get; set; }

        public IEnumerable<string> FileNames => FileNameCollection;

        protected override bool? Show(Window owner, out IEnumerable<string> names)
        {
            if (IsFolderPicker)
            {
                var folder = new Microsoft.Win32.OpenFolderDialog { Multiselect = Multiselect };
                Apply(folder);
                var r = ShowWin32(folder, owner);
                names = folder.FolderNames;
                return r;
            }

            var open = new Microsoft.Win32.OpenFileDialog
            {
                Multiselect = Multiselect,
                ReadOnlyChecked = EnsureReadOnly,
                RestoreDirectory = RestoreDirectory,
                Filter = BuildFilter(),
            };
            Apply(open);
            var res = ShowWin32(open, owner);
            names = open.FileNames;
            return res;
        }
    }

    public class CommonSaveFileDialog : CommonFileDialog
    {
        protected override bool? Show(Window owner, out IEnumerable<string> names)
        {
            var save = new Microsoft.Win32.SaveFileDialog
            {
                FileName = DefaultFileName ?? string.Empty,
                DefaultExt = DefaultExtension ?? string.Empty,
                RestoreDirectory = RestoreDirectory,
                Filter = BuildFilter(),
            };
            Apply(save);
            var res = ShowWin32(save, owner);
            names = new[] { save.FileName };
            return res;
        }
    }
}
