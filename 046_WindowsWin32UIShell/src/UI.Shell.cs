#pragma warning disable CS8981

using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Windows.Win32.UI.Shell {
    [Guid("EAB22AC1-30C1-11CF-A7EB-0000C05BAE0B")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    internal unsafe partial struct IWebBrowser : IVTable<IWebBrowser, IWebBrowser.Vtbl>, IVTable, IComIID {
        internal static readonly Guid IID_Guid = new Guid(0xEAB22AC1, 0x30C1, 0x11CF, 0xA7, 0xEB, 0x00, 0x00, 0xC0, 0x5B, 0xAE, 0x0B);

        [ComImport()]
        [Guid("EAB22AC1-30C1-11CF-A7EB-0000C05BAE0B")]
        [InterfaceType(ComInterfaceType.InterfaceIsDual)]
        internal interface Interface {
            [PreserveSig()]
            Win32.Foundation.HRESULT GoBack();

            [PreserveSig()]
            Win32.Foundation.HRESULT GoForward();

            [PreserveSig()]
            Win32.Foundation.HRESULT GoHome();

            [PreserveSig()]
            Win32.Foundation.HRESULT GoSearch();

            [PreserveSig()]
            Win32.Foundation.HRESULT Navigate(Win32.Foundation.BSTR URL, [Optional] Win32.System.Variant.VARIANT* Flags, [Optional] Win32.System.Variant.VARIANT* TargetFrameName, [Optional] Win32.System.Variant.VARIANT* PostData, [Optional] Win32.System.Variant.VARIANT* Headers);

            [PreserveSig()]
            Win32.Foundation.HRESULT Refresh();

            [PreserveSig()]
            Win32.Foundation.HRESULT Refresh2([Optional] Win32.System.Variant.VARIANT* Level);

            [PreserveSig()]
            Win32.Foundation.HRESULT Stop();

            Win32.System.Com.IDispatch* Application {
                get;
            }

            Win32.System.Com.IDispatch* Parent {
                get;
            }

            Win32.System.Com.IDispatch* Container {
                get;
            }

            Win32.System.Com.IDispatch* Document {
                get;
            }

            Win32.Foundation.VARIANT_BOOL TopLevelContainer {
                get;
            }

            Win32.Foundation.BSTR Type {
                get;
            }

            int Left {
                get; set;
            }

            int Top {
                get; set;
            }

            int Width {
                get; set;
            }

            int Height {
                get; set;
            }

            Win32.Foundation.BSTR LocationName {
                get;
            }

            Win32.Foundation.BSTR LocationURL {
                get;
            }

            Win32.Foundation.VARIANT_BOOL Busy {
                get;
            }
        }

        internal struct Vtbl {
            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Guid*, void**, Win32.Foundation.HRESULT> QueryInterface_1;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, uint> AddRef_2;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, uint> Release_3;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, uint*, Win32.Foundation.HRESULT> GetTypeInfoCount_4;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, uint, uint, Win32.System.Com.ITypeInfo**, Win32.Foundation.HRESULT> GetTypeInfo_5;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Guid*, Win32.Foundation.PWSTR*, uint, uint, int*, Win32.Foundation.HRESULT> GetIDsOfNames_6;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, int, Guid*, uint, Win32.System.Com.DISPATCH_FLAGS, Win32.System.Com.DISPPARAMS*, Win32.System.Variant.VARIANT*, Win32.System.Com.EXCEPINFO*, uint*, Win32.Foundation.HRESULT> Invoke_7;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.Foundation.HRESULT> GoBack_8;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.Foundation.HRESULT> GoForward_9;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.Foundation.HRESULT> GoHome_10;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.Foundation.HRESULT> GoSearch_11;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.Foundation.BSTR, Win32.System.Variant.VARIANT*, Win32.System.Variant.VARIANT*, Win32.System.Variant.VARIANT*, Win32.System.Variant.VARIANT*, Win32.Foundation.HRESULT> Navigate_12;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.Foundation.HRESULT> Refresh_13;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.System.Variant.VARIANT*, Win32.Foundation.HRESULT> Refresh2_14;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.Foundation.HRESULT> Stop_15;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.System.Com.IDispatch**, Win32.Foundation.HRESULT> get_Application_16;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.System.Com.IDispatch**, Win32.Foundation.HRESULT> get_Parent_17;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.System.Com.IDispatch**, Win32.Foundation.HRESULT> get_Container_18;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.System.Com.IDispatch**, Win32.Foundation.HRESULT> get_Document_19;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.Foundation.VARIANT_BOOL*, Win32.Foundation.HRESULT> get_TopLevelContainer_20;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.Foundation.BSTR*, Win32.Foundation.HRESULT> get_Type_21;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, int*, Win32.Foundation.HRESULT> get_Left_22;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, int, Win32.Foundation.HRESULT> put_Left_23;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, int*, Win32.Foundation.HRESULT> get_Top_24;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, int, Win32.Foundation.HRESULT> put_Top_25;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, int*, Win32.Foundation.HRESULT> get_Width_26;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, int, Win32.Foundation.HRESULT> put_Width_27;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, int*, Win32.Foundation.HRESULT> get_Height_28;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, int, Win32.Foundation.HRESULT> put_Height_29;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.Foundation.BSTR*, Win32.Foundation.HRESULT> get_LocationName_30;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.Foundation.BSTR*, Win32.Foundation.HRESULT> get_LocationURL_31;

            internal delegate* unmanaged[Stdcall]<IWebBrowser*, Win32.Foundation.VARIANT_BOOL*, Win32.Foundation.HRESULT> get_Busy_32;
        }

        private unsafe void** lpVtbl;

        internal Win32.Foundation.HRESULT QueryInterface(in Guid riid, out void* ppvObject) {
            fixed (Guid* pRiid = &riid)
            fixed (void** pPpvObject = &ppvObject)
            return this.QueryInterface(pRiid, pPpvObject);
        }

        internal void GetTypeInfoCount(out uint pctinfo) {
            fixed (uint* pPctinfo = &pctinfo)
            this.GetTypeInfoCount(pPctinfo);
        }

        internal void GetIDsOfNames(in Guid riid, Span<Win32.Foundation.PWSTR> rgszNames, uint lcid, Span<int> rgDispId) {
            fixed (Guid* pRiid = &riid)
            fixed (Win32.Foundation.PWSTR* pRgszNames = rgszNames)
            fixed (int* pRgDispId = &rgDispId.GetPinnableReference()) {
                if (rgszNames.Length != rgDispId.Length) {
                    throw new ArgumentException();
                }

                this.GetIDsOfNames(pRiid, pRgszNames, (uint)rgDispId.Length, lcid, pRgDispId);
            }
        }

        internal void Invoke(int dispIdMember, in Guid riid, uint lcid, Win32.System.Com.DISPATCH_FLAGS wFlags, in Win32.System.Com.DISPPARAMS pDispParams, Win32.System.Variant.VARIANT* pVarResult, Win32.System.Com.EXCEPINFO* pExcepInfo, uint* puArgErr) {
            fixed (Guid* pRiid = &riid)
            fixed (Win32.System.Com.DISPPARAMS* pPDispParams = &pDispParams)
            this.Invoke(dispIdMember, pRiid, lcid, wFlags, pPDispParams, pVarResult, pExcepInfo, puArgErr);
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT GoBack(IWebBrowser* pThis) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                return __local_inst.GoBack();
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT GoForward(IWebBrowser* pThis) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                return __local_inst.GoForward();
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT GoHome(IWebBrowser* pThis) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                return __local_inst.GoHome();
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT GoSearch(IWebBrowser* pThis) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                return __local_inst.GoSearch();
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT Navigate(IWebBrowser* pThis, Win32.Foundation.BSTR URL, [Optional] Win32.System.Variant.VARIANT* Flags, [Optional] Win32.System.Variant.VARIANT* TargetFrameName, [Optional] Win32.System.Variant.VARIANT* PostData, [Optional] Win32.System.Variant.VARIANT* Headers) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                return __local_inst.Navigate(URL, Flags, TargetFrameName, PostData, Headers);
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT Refresh(IWebBrowser* pThis) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                return __local_inst.Refresh();
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT Refresh2(IWebBrowser* pThis, [Optional] Win32.System.Variant.VARIANT* Level) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                return __local_inst.Refresh2(Level);
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT Stop(IWebBrowser* pThis) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                return __local_inst.Stop();
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT get_Application(IWebBrowser* pThis, Win32.System.Com.IDispatch** ppDisp) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                *ppDisp = __local_inst.Application;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT get_Parent(IWebBrowser* pThis, Win32.System.Com.IDispatch** ppDisp) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                *ppDisp = __local_inst.Parent;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT get_Container(IWebBrowser* pThis, Win32.System.Com.IDispatch** ppDisp) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                *ppDisp = __local_inst.Container;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT get_Document(IWebBrowser* pThis, Win32.System.Com.IDispatch** ppDisp) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                *ppDisp = __local_inst.Document;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT get_TopLevelContainer(IWebBrowser* pThis, Win32.Foundation.VARIANT_BOOL* pBool) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                *pBool = __local_inst.TopLevelContainer;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT get_Type(IWebBrowser* pThis, Win32.Foundation.BSTR* Type) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                *Type = __local_inst.Type;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT get_Left(IWebBrowser* pThis, int* pl) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                *pl = __local_inst.Left;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT put_Left(IWebBrowser* pThis, int Left) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                __local_inst.Left = Left;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT get_Top(IWebBrowser* pThis, int* pl) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                *pl = __local_inst.Top;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT put_Top(IWebBrowser* pThis, int Top) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                __local_inst.Top = Top;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT get_Width(IWebBrowser* pThis, int* pl) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                *pl = __local_inst.Width;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT put_Width(IWebBrowser* pThis, int Width) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                __local_inst.Width = Width;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT get_Height(IWebBrowser* pThis, int* pl) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                *pl = __local_inst.Height;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT put_Height(IWebBrowser* pThis, int Height) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                __local_inst.Height = Height;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT get_LocationName(IWebBrowser* pThis, Win32.Foundation.BSTR* LocationName) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                *LocationName = __local_inst.LocationName;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT get_LocationURL(IWebBrowser* pThis, Win32.Foundation.BSTR* LocationURL) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                *LocationURL = __local_inst.LocationURL;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static Win32.Foundation.HRESULT get_Busy(IWebBrowser* pThis, Win32.Foundation.VARIANT_BOOL* pBool) {
            try {
                Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<IWebBrowser, IWebBrowser.Interface>(pThis, out var __local_inst);
                if (hr.Failed) {
                    return hr;
                }

                *pBool = __local_inst.Busy;
                return Win32.Foundation.HRESULT.S_OK;
            }
            catch (Exception __exception__) {
                return __exception__.HResult;
            }
        }
    }
}
