using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;
using Windows.Win32.System.Variant;
namespace Windows.Win32.UI.Shell;

[Guid("0002DF05-0000-0000-C000-000000000046")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal unsafe partial struct IWebBrowserApp : IVTable<IWebBrowserApp, IWebBrowserApp.Vtbl>, IVTable, IComIID
{
    private void** lpVtbl;

    internal HRESULT QueryInterface(in Guid riid, out void* ppvObject)
    {
        fixed (void** objectPtr = &ppvObject)
        fixed (Guid* riidPtr = &riid)
        {
            return QueryInterface(riidPtr, objectPtr);
        }
    }

    internal void GetTypeInfoCount(out uint pctinfo)
    {
        fixed (uint* countPtr = &pctinfo)
        {
            GetTypeInfoCount(countPtr);
        }
    }

    internal void GetIDsOfNames(in Guid riid, Span<PWSTR> rgszNames, uint lcid, Span<int> rgDispId)
    {
        fixed (int* dispIdPtr = &rgDispId.GetPinnableReference())
        fixed (PWSTR* namesPtr = &rgszNames.GetPinnableReference())
        fixed (Guid* riidPtr = &riid)
        {
            if (rgszNames.Length != rgDispId.Length)
            {
                throw new ArgumentException();
            }
            GetIDsOfNames(riidPtr, namesPtr, (uint)rgDispId.Length, lcid, dispIdPtr);
        }
    }

    internal void Invoke(int dispIdMember, in Guid riid, uint lcid, DISPATCH_FLAGS wFlags, in DISPPARAMS pDispParams, VARIANT* pVarResult, EXCEPINFO* pExcepInfo, uint* puArgErr)
    {
        fixed (DISPPARAMS* paramsPtr = &pDispParams)
        fixed (Guid* riidPtr = &riid)
        {
            Invoke(dispIdMember, riidPtr, lcid, wFlags, paramsPtr, pVarResult, pExcepInfo, puArgErr);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT GoBack(IWebBrowserApp* pThis)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            return inner.GoBack();
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT GoForward(IWebBrowserApp* pThis)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            return inner.GoForward();
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT GoHome(IWebBrowserApp* pThis)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            return inner.GoHome();
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT GoSearch(IWebBrowserApp* pThis)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            return inner.GoSearch();
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT Navigate(IWebBrowserApp* pThis, BSTR URL, [Optional] VARIANT* Flags, [Optional] VARIANT* TargetFrameName, [Optional] VARIANT* PostData, [Optional] VARIANT* Headers)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            return inner.Navigate(URL, Flags, TargetFrameName, PostData, Headers);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT Refresh(IWebBrowserApp* pThis)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            return inner.Refresh();
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT Refresh2(IWebBrowserApp* pThis, [Optional] VARIANT* Level)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            return inner.Refresh2(Level);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT Stop(IWebBrowserApp* pThis)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            return inner.Stop();
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_Application(IWebBrowserApp* pThis, IDispatch** ppDisp)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *ppDisp = inner.Application;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_Parent(IWebBrowserApp* pThis, IDispatch** ppDisp)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *ppDisp = inner.Parent;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_Container(IWebBrowserApp* pThis, IDispatch** ppDisp)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *ppDisp = inner.Container;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_Document(IWebBrowserApp* pThis, IDispatch** ppDisp)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *ppDisp = inner.Document;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_TopLevelContainer(IWebBrowserApp* pThis, VARIANT_BOOL* pBool)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *pBool = inner.TopLevelContainer;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_Type(IWebBrowserApp* pThis, BSTR* Type)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *Type = inner.Type;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_Left(IWebBrowserApp* pThis, int* pl)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *pl = inner.Left;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT put_Left(IWebBrowserApp* pThis, int Left)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            inner.Left = Left;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_Top(IWebBrowserApp* pThis, int* pl)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *pl = inner.Top;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT put_Top(IWebBrowserApp* pThis, int Top)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            inner.Top = Top;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_Width(IWebBrowserApp* pThis, int* pl)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *pl = inner.Width;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT put_Width(IWebBrowserApp* pThis, int Width)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            inner.Width = Width;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_Height(IWebBrowserApp* pThis, int* pl)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *pl = inner.Height;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT put_Height(IWebBrowserApp* pThis, int Height)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            inner.Height = Height;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_LocationName(IWebBrowserApp* pThis, BSTR* LocationName)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *LocationName = inner.LocationName;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_LocationURL(IWebBrowserApp* pThis, BSTR* LocationURL)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *LocationURL = inner.LocationURL;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_Busy(IWebBrowserApp* pThis, VARIANT_BOOL* pBool)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *pBool = inner.Busy;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT Quit(IWebBrowserApp* pThis)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            return inner.Quit();
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    internal void ClientToWindow(ref int pcx, ref int pcy)
    {
        fixed (int* cyPtr = &pcy)
        fixed (int* cxPtr = &pcx)
        {
            this.ClientToWindow(cxPtr, cyPtr);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT ClientToWindow(IWebBrowserApp* pThis, int* pcx, int* pcy)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            return inner.ClientToWindow(pcx, pcy);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT PutProperty(IWebBrowserApp* pThis, BSTR Property, VARIANT vtValue)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            return inner.PutProperty(Property, vtValue);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT GetProperty(IWebBrowserApp* pThis, BSTR Property, VARIANT* pvtValue)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            return inner.GetProperty(Property, pvtValue);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_Name(IWebBrowserApp* pThis, BSTR* Name)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *Name = inner.Name;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_HWND(IWebBrowserApp* pThis, SHANDLE_PTR* pHWND)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *pHWND = inner.HWND;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_FullName(IWebBrowserApp* pThis, BSTR* FullName)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *FullName = inner.FullName;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_Path(IWebBrowserApp* pThis, BSTR* Path)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *Path = inner.Path;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_Visible(IWebBrowserApp* pThis, VARIANT_BOOL* pBool)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *pBool = inner.Visible;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT put_Visible(IWebBrowserApp* pThis, VARIANT_BOOL Value)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            inner.Visible = Value;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_StatusBar(IWebBrowserApp* pThis, VARIANT_BOOL* pBool)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *pBool = inner.StatusBar;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT put_StatusBar(IWebBrowserApp* pThis, VARIANT_BOOL Value)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            inner.StatusBar = Value;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_StatusText(IWebBrowserApp* pThis, BSTR* StatusText)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *StatusText = inner.StatusText;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT put_StatusText(IWebBrowserApp* pThis, BSTR StatusText)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            inner.StatusText = StatusText;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_ToolBar(IWebBrowserApp* pThis, int* Value)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *Value = inner.ToolBar;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT put_ToolBar(IWebBrowserApp* pThis, int Value)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            inner.ToolBar = Value;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_MenuBar(IWebBrowserApp* pThis, VARIANT_BOOL* Value)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *Value = inner.MenuBar;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT put_MenuBar(IWebBrowserApp* pThis, VARIANT_BOOL Value)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            inner.MenuBar = Value;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT get_FullScreen(IWebBrowserApp* pThis, VARIANT_BOOL* pbFullScreen)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            *pbFullScreen = inner.FullScreen;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT put_FullScreen(IWebBrowserApp* pThis, VARIANT_BOOL bFullScreen)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowserApp, Interface>(pThis, out Interface inner);
            if (hr.Failed)
            {
                return hr;
            }
            inner.FullScreen = bFullScreen;
            return HRESULT.S_OK;
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    internal static readonly Guid IID_Guid = new(0x0002DF05, 0x0000, 0x0000, 0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46);

    [ComImport]
    [Guid("0002DF05-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface Interface : IWebBrowser.Interface
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GoBack();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GoForward();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GoHome();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GoSearch();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT Navigate(BSTR URL, [Optional] VARIANT* Flags, [Optional] VARIANT* TargetFrameName, [Optional] VARIANT* PostData, [Optional] VARIANT* Headers);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT Refresh();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT Refresh2([Optional] VARIANT* Level);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT Stop();
        new IDispatch* Application { get; }
        new IDispatch* Parent { get; }
        new IDispatch* Container { get; }
        new IDispatch* Document { get; }
        new VARIANT_BOOL TopLevelContainer { get; }
        new BSTR Type { get; }
        new int Left { get; set; }
        new int Top { get; set; }
        new int Width { get; set; }
        new int Height { get; set; }
        new BSTR LocationName { get; }
        new BSTR LocationURL { get; }
        new VARIANT_BOOL Busy { get; }
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Quit();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT ClientToWindow(int* pcx, int* pcy);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT PutProperty(BSTR Property, VARIANT vtValue);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetProperty(BSTR Property, VARIANT* pvtValue);
        BSTR Name { get; }
        SHANDLE_PTR HWND { get; }
        BSTR FullName { get; }
        BSTR Path { get; }
        VARIANT_BOOL Visible { get; set; }
        VARIANT_BOOL StatusBar { get; set; }
        BSTR StatusText { get; set; }
        int ToolBar { get; set; }
        VARIANT_BOOL MenuBar { get; set; }
        VARIANT_BOOL FullScreen { get; set; }
    }

    internal struct Vtbl
    {
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, Guid*, void**, HRESULT> QueryInterface_1;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, uint> AddRef_2;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, uint> Release_3;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, uint*, HRESULT> GetTypeInfoCount_4;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, uint, uint, ITypeInfo**, HRESULT> GetTypeInfo_5;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, Guid*, PWSTR*, uint, uint, int*, HRESULT> GetIDsOfNames_6;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, int, Guid*, uint, DISPATCH_FLAGS, DISPPARAMS*, VARIANT*, EXCEPINFO*, uint*, HRESULT> Invoke_7;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, HRESULT> GoBack_8;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, HRESULT> GoForward_9;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, HRESULT> GoHome_10;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, HRESULT> GoSearch_11;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, BSTR, VARIANT*, VARIANT*, VARIANT*, VARIANT*, HRESULT> Navigate_12;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, HRESULT> Refresh_13;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, VARIANT*, HRESULT> Refresh2_14;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, HRESULT> Stop_15;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, IDispatch**, HRESULT> get_Application_16;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, IDispatch**, HRESULT> get_Parent_17;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, IDispatch**, HRESULT> get_Container_18;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, IDispatch**, HRESULT> get_Document_19;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, VARIANT_BOOL*, HRESULT> get_TopLevelContainer_20;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, BSTR*, HRESULT> get_Type_21;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, int*, HRESULT> get_Left_22;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, int, HRESULT> put_Left_23;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, int*, HRESULT> get_Top_24;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, int, HRESULT> put_Top_25;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, int*, HRESULT> get_Width_26;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, int, HRESULT> put_Width_27;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, int*, HRESULT> get_Height_28;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, int, HRESULT> put_Height_29;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, BSTR*, HRESULT> get_LocationName_30;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, BSTR*, HRESULT> get_LocationURL_31;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, VARIANT_BOOL*, HRESULT> get_Busy_32;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, HRESULT> Quit_33;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, int*, int*, HRESULT> ClientToWindow_34;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, BSTR, VARIANT, HRESULT> PutProperty_35;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, BSTR, VARIANT*, HRESULT> GetProperty_36;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, BSTR*, HRESULT> get_Name_37;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, SHANDLE_PTR*, HRESULT> get_HWND_38;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, BSTR*, HRESULT> get_FullName_39;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, BSTR*, HRESULT> get_Path_40;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, VARIANT_BOOL*, HRESULT> get_Visible_41;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, VARIANT_BOOL, HRESULT> put_Visible_42;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, VARIANT_BOOL*, HRESULT> get_StatusBar_43;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, VARIANT_BOOL, HRESULT> put_StatusBar_44;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, BSTR*, HRESULT> get_StatusText_45;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, BSTR, HRESULT> put_StatusText_46;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, int*, HRESULT> get_ToolBar_47;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, int, HRESULT> put_ToolBar_48;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, VARIANT_BOOL*, HRESULT> get_MenuBar_49;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, VARIANT_BOOL, HRESULT> put_MenuBar_50;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, VARIANT_BOOL*, HRESULT> get_FullScreen_51;
        internal delegate* unmanaged[Stdcall]<IWebBrowserApp*, VARIANT_BOOL, HRESULT> put_FullScreen_52;
    }
}
