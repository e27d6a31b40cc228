/*
 * Declares COM interop types for mouse events on an MSHTML document. The event-object interface
 * gives the mouse button and client-area coordinates, and the mouse-move and mouse-up handler
 * delegates receive that object. The getters have no managed body; the runtime forwards each call
 * to the native object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// Extraction of interfaces from MSHTML lib version 4.0 (tlbimp /axdll)
    /// </summary>

    [ComImport, ComVisible(true), Guid("3050F32D-98B5-11CF-BB82-00AA00BDCE0B"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IHTMLEventObj
    {
        /// <summary>
        /// The DispIds must match the native interface, or late-bound reads reach the wrong
        /// property.
        /// </summary>
        [DispId(1012)]
        int button { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1012)]get; }

        [DispId(1020)]
        int clientX { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1020)]get; }

        [DispId(1021)]
        int clientY { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1021)]get; }
    }

    /// <summary>
    /// TypeIdentifier makes this delegate type-equivalent to the MSHTML interop type of the same
    /// name.
    /// </summary>
    [TypeIdentifier("3050f1c5-98b5-11cf-bb82-00aa00bdce0b", "mshtml.HTMLDocumentEvents2_onmousemoveEventHandler")]
    public delegate void HTMLDocumentEvents2_onmousemoveEventHandler([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);


    [TypeIdentifier("3050f1c5-98b5-11cf-bb82-00aa00bdce0b", "mshtml.HTMLDocumentEvents2_onmouseupEventHandler")]
    public delegate void HTMLDocumentEvents2_onmouseupEventHandler([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);
}
