using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace Selmerel.Win32
{
	#region This data structure contains version information about a DLL

	/// <summary>
	/// Mirrors the native DLLVERSIONINFO. Set cbSize to the struct size before passing it to
	/// DllGetVersion, or the call fails.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1801:ReviewUnusedParameters",
		MessageId = "cbSize")]
	public struct DLLVERSIONINFO
	{
		public int cbSize;
		public int dwMajorVersion;
		public int dwMinorVersion;
		public int dwBuildNumber;
		public int dwPlatformID;
	}

	#endregion

	#region ActivateState enum
	///<summary>Enumerates the different states of the Window when activated.</summary>
	public enum ActivateState
	{
		///<summary>The window is inactive</summary>
		WA_INACTIVE=0,
		///<summary>The window is being activated by some method other than a mouse click.</summary>
		WA_ACTIVE,
		///<summary>The window is being activated by a mouse click</summary>
		WA_CLICKACTIVE
	} 
	#endregion

	#region Cursor enumeration
	/// <summary>
	/// Values are the system cursor ids passed to LoadCursor with a null instance handle.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
	public enum CursorType : uint
	{
		IDC_ARROW = 32512,
		IDC_IBEAM = 32513,
		IDC_WAIT = 32514,
		IDC_CROSS = 32515,
		IDC_UPARROW = 32516,
		IDC_SIZE = 32640,
		IDC_ICON = 32641,
		IDC_SIZENWSE = 32642,
		IDC_SIZENESW = 32643,
		IDC_SIZEWE = 32644,
		IDC_SIZENS = 32645,
		/// <summary>expands to IDC_SIZENWSE | IDC_SIZENESW | IDC_SIZEWE | IDC_SIZENS</summary>
		IDC_SIZEALL = 32646,
		IDC_NO = 32648,
		IDC_HAND = 32649,
		IDC_APPSTARTING=32650,
		IDC_HELP = 32651
	} 
	#endregion

	#region EditControlStyles enumeration
	/// <summary>
	/// Styles combine with OR. ES_LEFT is 0, so it means neither ES_CENTER nor ES_RIGHT is set and
	/// cannot be tested with a bit mask.
	/// </summary>
	[SuppressMessage("Microsoft.Usage", "CA1028:EnumStorageShouldBeInt32")]
	public enum EditControlStyles
	{
		ES_LEFT = 0x0,
		ES_CENTER = 0x1,
		ES_RIGHT = 0x2,
		ES_MULTILINE = 0x4,
		ES_UPPERCASE = 0x8,
		ES_LOWERCASE = 0x10,
		ES_PASSWORD = 0x20,
		ES_AUTOVSCROLL = 0x40,
		ES_AUTOHSCROLL = 0x80,
		ES_NOHIDESEL = 0x100,
		ES_OEMCONVERT = 0x400,
		ES_READONLY = 0x800,
		ES_WANTRETURN = 0x1000,
		ES_NUMBER = 0x2000
	} 
	#endregion

	#region Constants for EditControl.Notify (WM_NOTIFY messages)
	/// <summary>
	/// Notification codes for EditControl.Notify method
	/// </summary>
	public enum EditConrolNotifyMsg : int
	{
		/// <summary>
		/// Values must equal the native EN_ codes exactly, since they are compared with codes sent
		/// by the control.
		/// </summary>
		EN_SETFOCUS = 0x100,
		EN_KILLFOCUS = 0x200,
		EN_CHANGE = 0x300,
		EN_UPDATE = 0x400,
		EN_ERRSPACE = 0x500,
		EN_MAXTEXT = 0x501,
		EN_HSCROLL = 0x601,
		EN_VSCROLL = 0x602
	} 
	#endregion

	#region Constants for EditControl messages
	/// <summary>
	/// Constants for EditControl messages.
	/// </summary>
	public enum EditControlMsg : int
	{
		EM_GETSEL = 0x00B0,
		EM_SETSEL = 0x00B1,
		EM_GETRECT = 0x00B2,
		EM_SETRECT = 0x00B3,
		EM_SETRECTNP = 0x00B4,
		EM_SCROLL = 0x00B5,
		EM_LINESCROLL = 0x00B6,
		EM_SCROLLCARET = 0x00B7,
		EM_GETMODIFY = 0x00B8,
		EM_SETMODIFY = 0x00B9,
		EM_GETLINECOUNT = 0x00BA,
		EM_LINEINDEX = 0x00BB,
		EM_SETHANDLE = 0x00BC,
		EM_GETHANDLE = 0x00BD,
		EM_GETTHUMB = 0x00BE,
		EM_LINELENGTH = 0x00C1,
		EM_REPLACESEL = 0x00C2,
		EM_GETLINE = 0x00C4,
		EM_LIMITTEXT = 0x00C5,
		EM_CANUNDO = 0x00C6,
		EM_UNDO = 0x00C7,
		EM_FMTLINES = 0x00C8,
		EM_LINEFROMCHAR = 0x00C9,
		EM_SETTABSTOPS = 0x00CB,
		EM_SETPASSWORDCHAR = 0x00CC,
		EM_EMPTYUNDOBUFFER = 0x00CD,
		EM_GETFIRSTVISIBLELINE = 0x00CE,
		EM_SETREADONLY = 0x00CF,
		EM_SETWORDBREAKPROC = 0x00D0,
		EM_GETWORDBREAKPROC = 0x00D1,
		EM_GETPASSWORDCHAR = 0x00D2,
		EM_SETMARGINS = 0x00D3,
		EM_GETMARGINS = 0x00D4,
		/// <summary>
		/// Alias of EM_LIMITTEXT, so both names send 0x00C5.
		/// </summary>
		EM_SETLIMITTEXT = EM_LIMITTEXT,
		EM_GETLIMITTEXT = 0x00D5,
		EM_POSFROMCHAR = 0x00D6,
		EM_CHARFROMPOS = 0x00D7,
		EM_SETIMESTATUS = 0x00D8,
		EM_GETIMESTATUS = 0x00D9
	} 
	#endregion

	#region Constants for EC_LEFTMARGIN,EC_RIGHTMARGIN,EC_USEFONTINFO for EditControl.SetMargin method
	/// <summary>
	/// Constants for EC_LEFTMARGIN, EC_RIGHTMARGIN, EC_USEFONTINFO for EditControl.SetMargin method.
	/// </summary>
	public enum EditControlSetMargin : int
	{
		EC_LEFTMARGIN = 0x0001,
		EC_RIGHTMARGIN = 0x0002,
		/// <summary>
		/// Passing 0xffff makes the control take its margins from the current font instead of
		/// explicit widths.
		/// </summary>
		EC_USEFONTINFO = 0xffff
	} 
	#endregion

	#region Constants for update bit mask according to the passed content of uFlags
	/// <summary>
	/// Update bit mask according to the passed content of uFlags.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName"),
		SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores"),
		SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
	public enum HeaderItemFlags : int
	{
		#region Update bit mask according to the passed content of uFlags.
		/// <summary>
		/// Update bit mask according to the passed content of uFlags
		/// </summary>
		HDI_WIDTH = 0x0001,
		/// <summary>
		/// Shares bit 0x0001 with HDI_WIDTH, so setting either name sets both.
		/// </summary>
		HDI_HEIGHT = HDI_WIDTH,
		/// <summary>
		/// Set pszText to pszText and update. Note that if a maximum effective text length is 
		/// specified by the caller, then the contents of the pszText buffer after the call are 
		/// meaningless: The old and current contents of the pszText buffer are the same.
		/// </summary>
		HDI_TEXT = 0x0002,
		/// <summary>
		/// Set fmt to fmt OR'ed additionally.
		/// </summary>
		HDI_FORMAT = 0x0004,
		/// <summary>
		/// Set LPARAM to LPARAM.
		/// </summary>
		HDI_LPARAM = 0x0008,
		HDI_BITMAP = 0x0010,
		HDI_IMAGE = 0x0020,
		/// <summary>
		/// If set, call SetItem after last element above is set.
		/// </summary>
		HDI_DI_SETITEM = 0x0040,
		HDI_ORDER = 0x0080, 
		#endregion
	} 
	#endregion

	#region Specifies which header items were hit, If any.
	/// <summary>
	/// Values that specifies which parts of the header control were hit, if any. Used by 
	/// header control in LPHD_HITTESTINFO structure.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName")]
	public enum HeaderControlHitTestFlags : uint
	{
		/// <summary>
		/// Bit flags. Test them with &amp;, since a hit can combine several, such as HHT_ABOVE with
		/// HHT_TOLEFT.
		/// </summary>
		HHT_NOWHERE = 0x00000001,
		HHT_ONHEADER = 0x0000002,
		HHT_ONDIVIDER = 0x0000004,
		HHT_ONDIVOPEN = 0x00000008,
		HHT_ABOVE = 0x00000100,
		HHT_BELOW = 0x00000200,
		HHT_TORIGHT = 0x00000400,
		HHT_TOLEFT = 0x00000800
	} 
	#endregion

	#region Notifi codes sent by the header control to it's parent via WM_NOTIFY
	/// <summary>
	/// Notification codes sent by the header control to it's parent via WM_NOTIFY.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
	public enum HeaderControlNotifications : int
	{
		/// <summary>
		/// Codes count down from HDN_FIRST: ITEMCLICKW is -322, BEGINTRACKW -326, ENDTRACKW -327.
		/// The W forms are the Unicode notifications.
		/// </summary>
		HDN_FIRST = (-300),
		HDN_BEGINTRACKW = (HDN_FIRST - 26),
		HDN_ENDTRACKW = (HDN_FIRST - 27),
		HDN_ITEMCLICKW = (HDN_FIRST - 22)
	} 
	#endregion

	#region Constants of messages sent to the header control.
	/// <summary>
	/// Constants of messages sent to the header control.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
	[SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName")]
	[SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
	public enum HeaderControlMessages : int
	{
		/// <summary>
		/// Offsets from 0x1200: HITTEST is 0x1206, GETITEMRECT 0x1207, SETIMAGELIST 0x1208,
		/// GETITEMW 0x120B, ORDERTOINDEX 0x120F.
		/// </summary>
		HDM_FIRST = 0x1200,
		HDM_GETITEMRECT = (HDM_FIRST+7),
		HDM_HITTEST = (HDM_FIRST+6),
		HDM_SETIMAGELIST = (HDM_FIRST + 8),
		HDM_GETITEMW = (HDM_FIRST+11),
		HDM_ORDERTOINDEX = (HDM_FIRST+15)
	} 
	#endregion

	#region Possible flags for LVM_GETITEMSTATE message.
	/// <summary>
	/// Possible flags for LVM_GETITEMSTATE message.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores"),
	 SuppressMessage("Microsoft.Naming","CA1720:IdentifiersShouldNotContainTypeNames",MessageId="long")]
	public enum ListViewItemFlags : int
	{
		/// <summary>
		/// Bits OR'd into the item mask to say which LVITEM fields are valid.
		/// </summary>
		LVIF_TEXT = 0x0001,
		LVIF_IMAGE = 0x0002,
		LVIF_PARAM = 0x0004,
		LVIF_STATE = 0x0008,
		LVIF_INDENT = 0x0010,
		LVIF_NORECOMPUTE = 0x0800
	} 
	#endregion

	#region Constants of messages sent to the ListView control
	/// <summary>
	/// Constants of messages sent to the ListView control.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
	[SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName")]
	[SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
	public enum ListViewMessages : int
	{
		/// <summary>
		/// Offsets from 0x1000: GETITEMSTATE is 0x102C, GETSUBITEMRECT 0x1038, GETITEMTEXTW 0x1073.
		/// </summary>
		LVM_FIRST = 0x1000,
		LVM_GETSUBITEMRECT = (LVM_FIRST+56),
		LVM_GETITEMSTATE = (LVM_FIRST+44),
		LVM_GETITEMTEXTW = (LVM_FIRST+115)
	} 
	#endregion

	#region Notification codes sent by the ListView control to it's parent via WM_NOTIFY

	/// <summary>
	/// Notification codes sent by the ListView control to it's parent via WM_NOTIFY.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames"),
		SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName"),
		SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
	public enum ListViewNotifications : int
	{
		/// <summary>
		/// Counting down from -100: GETDISPINFOW is -177 (Unicode) and SETDISPINFOA is -151 (ANSI).
		/// </summary>
		LVN_FIRST = -100,
		LVN_GETDISPINFOW = (LVN_FIRST-77),
		LVN_SETDISPINFOA = (LVN_FIRST-51)
	}

	#endregion

	#region
	/// <summary>
	/// Possible values for MWM_MENUCHAR message.
	/// </summary>
	public enum MenuCharReturnValues : int
	{
		/// <summary>
		/// Returned in the high word of the WM_MENUCHAR result. For MNC_EXECUTE and MNC_SELECT, the
		/// low word holds the item index.
		/// </summary>
		MNC_IGNORE = 0,
		MNC_CLOSE = 1,
		MNC_EXECUTE = 2,
		MNC_SELECT = 3
	} 
	#endregion

	#region Constants of MouseHookStruct
	/// <summary>
	/// Constants that can be put in the wHitTestCode member of the MouseHookStruct structure
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName"),
		SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
	public enum MouseHookFilters : int
	{
		MSGF_DIALOGBOX = 0,
		MSGF_MESSAGEBOX = 1,
		MSGF_MENU = 2,
		MSGF_SCROLLBAR = 5,
		MSGF_NEXTWINDOW = 6
	}

	#endregion

	/// <summary>
	/// Values that determines how text and background are mixed during drawing.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
	public enum BackgroundMode
	{
		/// <summary>
		/// Values passed to SetBkMode.
		/// </summary>
		TRANSPARENT=1, OPAQUE=2
	}

	[SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames"),
		SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName"),
		SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
	public enum CommonControlInitFlags
	{
		/// <summary>
		/// Bits OR'd into dwICC of INITCOMMONCONTROLSEX. ICC_WIN95_CLASSES, 0xFF, is the eight
		/// flags above combined.
		/// </summary>
		ICC_LISTVIEW_CLASSES=0x00000001, // listview, header 
		ICC_TREEVIEW_CLASSES=0x00000002, // treeview, tooltips 
		ICC_BAR_CLASSES=0x00000004, // toolbar, statusbar, trackbar, tooltips 
		ICC_TAB_CLASSES=0x00000008, // tab, tooltips 
		ICC_UPDOWN_CLASS=0x00000010, // updown 
		ICC_PROGRESS_CLASS=0x00000020, // progress 
		ICC_HOTKEY_CLASS=0x00000040, // hotkey 
		ICC_ANIMATE_CLASS=0x00000080, // animate 
		ICC_WIN95_CLASSES=0x000000FF,
		ICC_DATE_CLASSES=0x00000100, // month picker, date picker, time picker, updown 
		ICC_USEREX_CLASSES=0x00000200, // comboex 
		ICC_COOL_CLASSES=0x00000400, // rebar (coolbar) control
		ICC_INTERNET_CLASSES=0x00000800, 
		ICC_PAGESCROLLER_CLASS=0x00001000, // page scroller 
		ICC_NATIVEFNTCTL_CLASS=0x00002000 // native font control
	}

	/// <summary>
	/// Common control styles introduced by and supported by Comctl32.dll and Commctrl.dll
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName")]
	public enum CommonControlStyles
	{
		/// <summary>
		/// CCS_BOTTOM, 0x3, contains the CCS_TOP and CCS_NOMOVEY bits, so (style &amp; CCS_TOP) is
		/// also true for bottom. Compare the low two bits exactly. CCS_LEFT is 0x81, CCS_RIGHT
		/// 0x83, CCS_NOMOVEX 0x82.
		/// </summary>
		CCS_TOP=0x00000001, 
		CCS_NOMOVEY=0x00000002,
		
		CCS_BOTTOM=0x00000003, 
		CCS_NORESIZE=0x00000004, 
		CCS_NOPARENTALIGN=0x00000008, 
		CCS_ADJUSTABLE=0x00000020, 
		CCS_NODIVIDER=0x00000040, 
		CCS_VERT=0x00000080,
		CCS_LEFT = CCS_VERT | CCS_TOP,
		CCS_RIGHT = CCS_VERT | CCS_BOTTOM,
		CCS_NOMOVEX = CCS_VERT | CCS_NOMOVEY
	}

	/// <summary>
	/// MouseActivate messages returned as lreturn value of WM_MOUSEACTIVATE
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName")]
	public enum MouseActivateFlags
	{
		/// <summary>
		/// The ...ANDEAT values also discard the mouse message that caused the activation.
		/// </summary>
		MA_ACTIVATE = 1,
		MA_ACTIVATEANDEAT = 2,
		MA_NOACTIVATE = 3,
		MA_NOACTIVATEANDEAT = 4
	}
}
