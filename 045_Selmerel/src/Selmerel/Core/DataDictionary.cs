/*
 * Holds fixed reference data. The main part is a lazily built, process-wide list of time zones,
 * reachable by position or by name. Plain carriers for code generation results and for help
 * entries with tooltips and related help providers sit beside it. The time zone list fills both
 * its ordered list and a name table through Add, so the two stay in step.
 */
using System;
using System.Collections;

namespace Selmerel.Core
{
	[Serializable]
	public class TimeZoneList	: CollectionBase
	{
		/// <summary>
		/// Marked volatile so the unlocked first check in Instance reads the latest published list.
		/// </summary>
		private static volatile TimeZoneList		_Instance	= null;

		public	TimeZone		this[int index]		{ get { return List[index] as TimeZone; } }
		/// <summary>
		/// Returns null for an unknown name, since the Hashtable gives null for a missing key and
		/// the as cast keeps it.
		/// </summary>
		public	TimeZone		this[string name]	{ get { return _NameHash[name] as TimeZone; } }
		/// <summary>
		/// Double-checked lazy creation. Init fills a local list that is published only afterwards,
		/// so no caller gets past the outer check with an unfilled instance.
		/// </summary>
		public	static TimeZoneList		Instance
		{
			get
			{
				if (_Instance == null)
				{
					lock (typeof(TimeZoneList))
					{
						if (_Instance == null)
						{
							TimeZoneList list	= new TimeZoneList();
							list.Init();
							_Instance	= list;
						}
					}
				}
				
				return _Instance;
			}
		}

		Hashtable		_NameHash	= new Hashtable();

		/// <summary>
		/// A second zone with the same name replaces the first in the name table, while both stay
		/// in the ordered list.
		/// </summary>
		public void		Add(TimeZone tz)
		{
			_NameHash[tz.TimeZoneName]	=	tz;
			List.Add(tz);
		}

		/// <summary>
		/// The first argument matches the label in hours, for example -3.5 for GMT-03:30 and 5.75
		/// for GMT+05:45. Instance calls this once; calling it again on that list appends every
		/// zone a second time.
		/// </summary>
		public void Init()
		{
			Add(new TimeZone(-12, @"(GMT-12:00)", @"International dateline, west"));
			Add(new TimeZone(-11, @"(GMT-11:00)", @"Midway Islands, Samoan Islands"));
			Add(new TimeZone(-10, @"(GMT-10:00)", @"Hawaii"));
			Add(new TimeZone(-9,  @"(GMT-09:00)", @"Alaska"));
			Add(new TimeZone(-8,  @"(GMT-08:00)", @"Pacific Time (USA or Canada); Tijuana"));
			Add(new TimeZone(-7,  @"(GMT-07:00)", @"Mountain Time (USA or Canada)"));
			Add(new TimeZone(-6,  @"(GMT-06:00)", @"Central time (USA or Canada)"));
			Add(new TimeZone(-5,  @"(GMT-05:00)", @"Eastern time (USA or Canada)"));
			Add(new TimeZone(-4,  @"(GMT-04:00)", @"Atlantic Time (Canada)"));
			Add(new TimeZone(-3.5,@"(GMT-03:30)", @"Newfoundland"));
			Add(new TimeZone(-3,  @"(GMT-03:00)", @"Brasilia"));
			Add(new TimeZone(-2,  @"(GMT-02:00)", @"Mid-Atlantic"));
			Add(new TimeZone(-1,  @"(GMT-01:00)", @"Azorerne"));
			Add(new TimeZone(0,   @"(GMT)", @"Greenwich Mean Time: Dublin, Edinburgh, Lissabon, London"));
			Add(new TimeZone(1,   @"(GMT+01:00)", @"Amsterdam, Berlin, Bern, Rom, Stockholm, Wien"));
			Add(new TimeZone(2,   @"(GMT+02:00)", @"Athen, Istanbul, Minsk"));
			Add(new TimeZone(3,   @"(GMT+03:00)", @"Moscow, St. Petersburg, Volgograd"));
			Add(new TimeZone(3.5, @"(GMT+03:30)", @"Teheran"));
			Add(new TimeZone(4,   @"(GMT+04:00)", @"Abu Dhabi, Muscat"));
			Add(new TimeZone(4.5, @"(GMT+04:30)", @"Kabul"));
			Add(new TimeZone(5,   @"(GMT+05:00)", @"Islamabad, Karachi, Tasjkent"));
			Add(new TimeZone(5.5, @"(GMT+05:30)", @"Kolkata, Chennai, Mumbai, New Delhi"));
			Add(new TimeZone(5.75,@"(GMT+05:45)", @"Katmandu"));
			Add(new TimeZone(6,   @"(GMT+06:00)", @"Astana, Dhaka"));
			Add(new TimeZone(6.5, @"(GMT+06:30)", @"Rangoon"));
			Add(new TimeZone(7,	  @"(GMT+07:00)", @"Bangkok, Hanoi, Djakarta"));
			Add(new TimeZone(8,	  @"(GMT+08:00)", @"Beijing, Chongjin, SAR Hongkong, Ürümqi"));
			Add(new TimeZone(9,   @"(GMT+09:00)", @"Osaka, Sapporo, Tokyo"));
			Add(new TimeZone(9.5, @"(GMT+09:30)", @"Adelaide"));
			Add(new TimeZone(10,  @"(GMT+10:00)", @"Canberra, Melbourne, Sydney"));
			Add(new TimeZone(11,  @"(GMT+11:00)", @"Magadan, Solomon Islands, New Caledonien"));
			Add(new TimeZone(12,  @"(GMT+12:00)", @"Fiji, Kamtjatka, Marshall Islands"));
			Add(new TimeZone(13,  @"(GMT+13:00)", @"Nuku'alofa"));
		}
	}

	/// <summary>
	/// Outcome of generating one file: its path, the flow name, success and a message.
	/// </summary>
	public class GenerationResult
	{
		public	string		filePath;
		public	string		flowName;
		public	bool		isSuccess;
		public	string		Message;
	}

	/// <summary>
	/// A help entry with page and video links, a tooltip, an image name and a list of related
	/// providers.
	/// </summary>
	public class HelpInfo	:NamedBase
	{
		public string		ParentProviderName		{ get; set; }
		public string		Url						{ get; set; }
		public	string		VideoUrl				{ get; set; }
		public	TooltipText	TooltipText				{ get; set; }
		public	HelpInfoList	RelatedProviders	{ get; set; }
		public	string		ImageName				{ get; set; }
	}

	public class HelpInfoList	: NamedObjectList<HelpInfo>
	{
	}

	public class TooltipText
	{
		public string Heading { get; set; }
		public string Text { get; set; }
	}
}
