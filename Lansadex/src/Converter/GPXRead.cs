/*
 * Exposes a read-only GPXOn flag whose backing field starts true and has no setter.
 */
namespace Days.Converter
{
    using System;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;

    using LrdGlobalDataName;

    public class GPXRead
    {
        public bool GPXOn { get { return this._on; } }
        private bool _on = true;
    }
}
