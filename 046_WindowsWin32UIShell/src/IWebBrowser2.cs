using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;
using Windows.Win32.System.Ole;
using Windows.Win32.System.Variant;

namespace Windows.Win32.UI.Shell
{
    [Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
    [SupportedOSPlatform("windows5.1.2600")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    internal partial struct IWebBrowser2 : IVTable<IWebBrowser2, IWebBrowser2.Vtbl>, IVTable, IComIID
    {
        private unsafe void** lpVtbl;

        internal unsafe HRESULT QueryInterface(in Guid riid, out void* ppvObject)
        {
            fixed (void** ppvObjectLocal = &ppvObject)
            {
                fixed (Guid* riidLocal = &riid)
                {
                    return QueryInterface(riidLocal, ppvObjectLocal);
                }
            }
        }

        internal unsafe void GetTypeInfoCount(out uint pctinfo)
        {
            fixed (uint* pctinfoLocal = &pctinfo)
            {
                GetTypeInfoCount(pctinfoLocal);
            }
        }

        internal unsafe void GetIDsOfNames(in Guid riid, Span<PWSTR> rgszNames, uint lcid, Span<int> rgDispId)
        {
            fixed (int* rgDispIdLocal = &rgDispId.GetPinnableReference())
            {
                fixed (PWSTR* rgszNamesLocal = &rgszNames.GetPinnableReference())
                {
                    fixed (Guid* riidLocal = &riid)
                    {
                        if (rgszNames.Length != rgDispId.Length)
                        {
                            throw new ArgumentException();
                        }
                        GetIDsOfNames(riidLocal, rgszNamesLocal, (uint)rgDispId.Length, lcid, rgDispIdLocal);
                    }
                }
            }
        }

        internal unsafe void Invoke(int dispIdMember, in Guid riid, uint lcid, DISPATCH_FLAGS wFlags, in DISPPARAMS pDispParams, VARIANT* pVarResult, EXCEPINFO* pExcepInfo, uint* puArgErr)
        {
            fixed (DISPPARAMS* pDispParamsLocal = &pDispParams)
            {
                fixed (Guid* riidLocal = &riid)
                {
                    Invoke(dispIdMember, riidLocal, lcid, wFlags, pDispParamsLocal, pVarResult, pExcepInfo, puArgErr);
                }
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT GoBack(IWebBrowser2* pThis)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.GoBack();
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT GoForward(IWebBrowser2* pThis)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.GoForward();
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT GoHome(IWebBrowser2* pThis)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.GoHome();
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT GoSearch(IWebBrowser2* pThis)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.GoSearch();
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT Navigate(IWebBrowser2* pThis, BSTR URL, [Optional] VARIANT* Flags, [Optional] VARIANT* TargetFrameName, [Optional] VARIANT* PostData, [Optional] VARIANT* Headers)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.Navigate(URL, Flags, TargetFrameName, PostData, Headers);
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT Refresh(IWebBrowser2* pThis)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.Refresh();
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT Refresh2(IWebBrowser2* pThis, [Optional] VARIANT* Level)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.Refresh2(Level);
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT Stop(IWebBrowser2* pThis)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.Stop();
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Application(IWebBrowser2* pThis, IDispatch** ppDisp)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *ppDisp = instance.Application;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Parent(IWebBrowser2* pThis, IDispatch** ppDisp)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *ppDisp = instance.Parent;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Container(IWebBrowser2* pThis, IDispatch** ppDisp)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *ppDisp = instance.Container;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Document(IWebBrowser2* pThis, IDispatch** ppDisp)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *ppDisp = instance.Document;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_TopLevelContainer(IWebBrowser2* pThis, VARIANT_BOOL* pBool)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pBool = instance.TopLevelContainer;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Type(IWebBrowser2* pThis, BSTR* Type)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *Type = instance.Type;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Left(IWebBrowser2* pThis, int* pl)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pl = instance.Left;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_Left(IWebBrowser2* pThis, int Left)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.Left = Left;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Top(IWebBrowser2* pThis, int* pl)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pl = instance.Top;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_Top(IWebBrowser2* pThis, int Top)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.Top = Top;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Width(IWebBrowser2* pThis, int* pl)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pl = instance.Width;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_Width(IWebBrowser2* pThis, int Width)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.Width = Width;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Height(IWebBrowser2* pThis, int* pl)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pl = instance.Height;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_Height(IWebBrowser2* pThis, int Height)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.Height = Height;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_LocationName(IWebBrowser2* pThis, BSTR* LocationName)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *LocationName = instance.LocationName;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_LocationURL(IWebBrowser2* pThis, BSTR* LocationURL)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *LocationURL = instance.LocationURL;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Busy(IWebBrowser2* pThis, VARIANT_BOOL* pBool)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pBool = instance.Busy;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT Quit(IWebBrowser2* pThis)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.Quit();
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        internal unsafe void ClientToWindow(ref int pcx, ref int pcy)
        {
            fixed (int* pcyLocal = &pcy)
            {
                fixed (int* pcxLocal = &pcx)
                {
                    this.ClientToWindow(pcxLocal, pcyLocal);
                }
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT ClientToWindow(IWebBrowser2* pThis, int* pcx, int* pcy)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.ClientToWindow(pcx, pcy);
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT PutProperty(IWebBrowser2* pThis, BSTR Property, VARIANT vtValue)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.PutProperty(Property, vtValue);
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT GetProperty(IWebBrowser2* pThis, BSTR Property, VARIANT* pvtValue)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.GetProperty(Property, pvtValue);
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Name(IWebBrowser2* pThis, BSTR* Name)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *Name = instance.Name;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_HWND(IWebBrowser2* pThis, SHANDLE_PTR* pHWND)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pHWND = instance.HWND;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_FullName(IWebBrowser2* pThis, BSTR* FullName)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *FullName = instance.FullName;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Path(IWebBrowser2* pThis, BSTR* Path)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *Path = instance.Path;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Visible(IWebBrowser2* pThis, VARIANT_BOOL* pBool)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pBool = instance.Visible;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_Visible(IWebBrowser2* pThis, VARIANT_BOOL Value)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.Visible = Value;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_StatusBar(IWebBrowser2* pThis, VARIANT_BOOL* pBool)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pBool = instance.StatusBar;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_StatusBar(IWebBrowser2* pThis, VARIANT_BOOL Value)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.StatusBar = Value;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_StatusText(IWebBrowser2* pThis, BSTR* StatusText)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *StatusText = instance.StatusText;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_StatusText(IWebBrowser2* pThis, BSTR StatusText)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.StatusText = StatusText;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_ToolBar(IWebBrowser2* pThis, int* Value)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *Value = instance.ToolBar;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_ToolBar(IWebBrowser2* pThis, int Value)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.ToolBar = Value;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_MenuBar(IWebBrowser2* pThis, VARIANT_BOOL* Value)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *Value = instance.MenuBar;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_MenuBar(IWebBrowser2* pThis, VARIANT_BOOL Value)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.MenuBar = Value;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_FullScreen(IWebBrowser2* pThis, VARIANT_BOOL* pbFullScreen)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pbFullScreen = instance.FullScreen;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_FullScreen(IWebBrowser2* pThis, VARIANT_BOOL bFullScreen)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.FullScreen = bFullScreen;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT Navigate2(IWebBrowser2* pThis, VARIANT* URL, [Optional] VARIANT* Flags, [Optional] VARIANT* TargetFrameName, [Optional] VARIANT* PostData, [Optional] VARIANT* Headers)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.Navigate2(URL, Flags, TargetFrameName, PostData, Headers);
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT QueryStatusWB(IWebBrowser2* pThis, OLECMDID cmdID, OLECMDF* pcmdf)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.QueryStatusWB(cmdID, pcmdf);
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT ExecWB(IWebBrowser2* pThis, OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, [Optional] VARIANT* pvaIn, [Optional] VARIANT* pvaOut)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.ExecWB(cmdID, cmdexecopt, pvaIn, pvaOut);
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT ShowBrowserBar(IWebBrowser2* pThis, VARIANT* pvaClsid, [Optional] VARIANT* pvarShow, [Optional] VARIANT* pvarSize)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                return instance.ShowBrowserBar(pvaClsid, pvarShow, pvarSize);
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_ReadyState(IWebBrowser2* pThis, READYSTATE* plReadyState)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *plReadyState = instance.ReadyState;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Offline(IWebBrowser2* pThis, VARIANT_BOOL* pbOffline)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pbOffline = instance.Offline;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_Offline(IWebBrowser2* pThis, VARIANT_BOOL bOffline)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.Offline = bOffline;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Silent(IWebBrowser2* pThis, VARIANT_BOOL* pbSilent)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pbSilent = instance.Silent;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_Silent(IWebBrowser2* pThis, VARIANT_BOOL bSilent)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.Silent = bSilent;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_RegisterAsBrowser(IWebBrowser2* pThis, VARIANT_BOOL* pbRegister)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pbRegister = instance.RegisterAsBrowser;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_RegisterAsBrowser(IWebBrowser2* pThis, VARIANT_BOOL bRegister)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.RegisterAsBrowser = bRegister;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_RegisterAsDropTarget(IWebBrowser2* pThis, VARIANT_BOOL* pbRegister)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pbRegister = instance.RegisterAsDropTarget;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_RegisterAsDropTarget(IWebBrowser2* pThis, VARIANT_BOOL bRegister)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.RegisterAsDropTarget = bRegister;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_TheaterMode(IWebBrowser2* pThis, VARIANT_BOOL* pbRegister)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *pbRegister = instance.TheaterMode;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_TheaterMode(IWebBrowser2* pThis, VARIANT_BOOL bRegister)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.TheaterMode = bRegister;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_AddressBar(IWebBrowser2* pThis, VARIANT_BOOL* Value)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *Value = instance.AddressBar;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_AddressBar(IWebBrowser2* pThis, VARIANT_BOOL Value)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.AddressBar = Value;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT get_Resizable(IWebBrowser2* pThis, VARIANT_BOOL* Value)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                *Value = instance.Resizable;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT put_Resizable(IWebBrowser2* pThis, VARIANT_BOOL Value)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser2, Interface>(pThis, out Interface instance);
                if (hr.Failed)
                {
                    return hr;
                }
                instance.Resizable = Value;
                return HRESULT.S_OK;
            }
            catch (Exception ex)
            {
                return (HRESULT)ex.HResult;
            }
        }

        internal static readonly Guid IID_Guid = new Guid(0xD30C1661, 0xCDAF, 0x11D0, 0x8A, 0x3E, 0x00, 0xC0, 0x4F, 0xC9, 0xE2, 0x6E);

        [ComImport]
        [Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
        [InterfaceType(ComInterfaceType.InterfaceIsDual)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal interface Interface : IWebBrowser.Interface, IWebBrowserApp.Interface
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            HRESULT GoBack();

            [MethodImpl(MethodImplOptions.PreserveSig)]
            HRESULT GoForward();

            [MethodImpl(MethodImplOptions.PreserveSig)]
            HRESULT GoHome();

            [MethodImpl(MethodImplOptions.PreserveSig)]
            HRESULT GoSearch();

            [MethodImpl(MethodImplOptions.PreserveSig)]
            unsafe HRESULT Navigate(BSTR URL, [Optional] VARIANT* Flags, [Optional] VARIANT* TargetFrameName, [Optional] VARIANT* PostData, [Optional] VARIANT* Headers);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            HRESULT Refresh();

            [MethodImpl(MethodImplOptions.PreserveSig)]
            unsafe HRESULT Refresh2([Optional] VARIANT* Level);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            HRESULT Stop();

            unsafe IDispatch* Application { get; }

            unsafe IDispatch* Parent { get; }

            unsafe IDispatch* Container { get; }

            unsafe IDispatch* Document { get; }

            VARIANT_BOOL TopLevelContainer { get; }

            BSTR Type { get; }

            int Left { get; set; }

            int Top { get; set; }

            int Width { get; set; }

            int Height { get; set; }

            BSTR LocationName { get; }

            BSTR LocationURL { get; }

            VARIANT_BOOL Busy { get; }

            [MethodImpl(MethodImplOptions.PreserveSig)]
            HRESULT Quit();

            [MethodImpl(MethodImplOptions.PreserveSig)]
            unsafe HRESULT ClientToWindow(int* pcx, int* pcy);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            HRESULT PutProperty(BSTR Property, VARIANT vtValue);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            unsafe HRESULT GetProperty(BSTR Property, VARIANT* pvtValue);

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

            [MethodImpl(MethodImplOptions.PreserveSig)]
            unsafe HRESULT Navigate2(VARIANT* URL, [Optional] VARIANT* Flags, [Optional] VARIANT* TargetFrameName, [Optional] VARIANT* PostData, [Optional] VARIANT* Headers);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            unsafe HRESULT QueryStatusWB(OLECMDID cmdID, OLECMDF* pcmdf);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            unsafe HRESULT ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, [Optional] VARIANT* pvaIn, [Optional] VARIANT* pvaOut);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            unsafe HRESULT ShowBrowserBar(VARIANT* pvaClsid, [Optional] VARIANT* pvarShow, [Optional] VARIANT* pvarSize);

            READYSTATE ReadyState { get; }

            VARIANT_BOOL Offline { get; set; }

            VARIANT_BOOL Silent { get; set; }

            VARIANT_BOOL RegisterAsBrowser { get; set; }

            VARIANT_BOOL RegisterAsDropTarget { get; set; }

            VARIANT_BOOL TheaterMode { get; set; }

            VARIANT_BOOL AddressBar { get; set; }

            VARIANT_BOOL Resizable { get; set; }
        }

        internal struct Vtbl
        {
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, Guid*, void**, HRESULT> QueryInterface_1;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, uint> AddRef_2;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, uint> Release_3;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, uint*, HRESULT> GetTypeInfoCount_4;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, uint, uint, ITypeInfo**, HRESULT> GetTypeInfo_5;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, Guid*, PWSTR*, uint, uint, int*, HRESULT> GetIDsOfNames_6;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, int, Guid*, uint, DISPATCH_FLAGS, DISPPARAMS*, VARIANT*, EXCEPINFO*, uint*, HRESULT> Invoke_7;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, HRESULT> GoBack_8;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, HRESULT> GoForward_9;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, HRESULT> GoHome_10;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, HRESULT> GoSearch_11;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, BSTR, VARIANT*, VARIANT*, VARIANT*, VARIANT*, HRESULT> Navigate_12;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, HRESULT> Refresh_13;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT*, HRESULT> Refresh2_14;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, HRESULT> Stop_15;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, IDispatch**, HRESULT> get_Application_16;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, IDispatch**, HRESULT> get_Parent_17;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, IDispatch**, HRESULT> get_Container_18;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, IDispatch**, HRESULT> get_Document_19;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL*, HRESULT> get_TopLevelContainer_20;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, BSTR*, HRESULT> get_Type_21;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, int*, HRESULT> get_Left_22;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, int, HRESULT> put_Left_23;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, int*, HRESULT> get_Top_24;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, int, HRESULT> put_Top_25;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, int*, HRESULT> get_Width_26;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, int, HRESULT> put_Width_27;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, int*, HRESULT> get_Height_28;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, int, HRESULT> put_Height_29;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, BSTR*, HRESULT> get_LocationName_30;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, BSTR*, HRESULT> get_LocationURL_31;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL*, HRESULT> get_Busy_32;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, HRESULT> Quit_33;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, int*, int*, HRESULT> ClientToWindow_34;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, BSTR, VARIANT, HRESULT> PutProperty_35;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, BSTR, VARIANT*, HRESULT> GetProperty_36;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, BSTR*, HRESULT> get_Name_37;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, SHANDLE_PTR*, HRESULT> get_HWND_38;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, BSTR*, HRESULT> get_FullName_39;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, BSTR*, HRESULT> get_Path_40;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL*, HRESULT> get_Visible_41;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL, HRESULT> put_Visible_42;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL*, HRESULT> get_StatusBar_43;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL, HRESULT> put_StatusBar_44;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, BSTR*, HRESULT> get_StatusText_45;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, BSTR, HRESULT> put_StatusText_46;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, int*, HRESULT> get_ToolBar_47;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, int, HRESULT> put_ToolBar_48;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL*, HRESULT> get_MenuBar_49;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL, HRESULT> put_MenuBar_50;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL*, HRESULT> get_FullScreen_51;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL, HRESULT> put_FullScreen_52;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT*, VARIANT*, VARIANT*, VARIANT*, VARIANT*, HRESULT> Navigate2_53;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, OLECMDID, OLECMDF*, HRESULT> QueryStatusWB_54;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, OLECMDID, OLECMDEXECOPT, VARIANT*, VARIANT*, HRESULT> ExecWB_55;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT*, VARIANT*, VARIANT*, HRESULT> ShowBrowserBar_56;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, READYSTATE*, HRESULT> get_ReadyState_57;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL*, HRESULT> get_Offline_58;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL, HRESULT> put_Offline_59;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL*, HRESULT> get_Silent_60;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL, HRESULT> put_Silent_61;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL*, HRESULT> get_RegisterAsBrowser_62;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL, HRESULT> put_RegisterAsBrowser_63;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL*, HRESULT> get_RegisterAsDropTarget_64;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL, HRESULT> put_RegisterAsDropTarget_65;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL*, HRESULT> get_TheaterMode_66;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL, HRESULT> put_TheaterMode_67;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL*, HRESULT> get_AddressBar_68;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL, HRESULT> put_AddressBar_69;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL*, HRESULT> get_Resizable_70;
            internal unsafe delegate* unmanaged[Stdcall]<IWebBrowser2*, VARIANT_BOOL, HRESULT> put_Resizable_71;
        }
    }
}
