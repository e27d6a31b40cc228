/*
 * Pairs a menu caption with its click handler and an optional style.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace JobMonitorExeWithHTML
{
    public class MenuItemContent
    {
        public EventHandler handler = null;
        public string text;
        public Style style = null;
    }
}
