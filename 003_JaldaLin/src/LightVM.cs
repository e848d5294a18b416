/*
 * Wraps an ILight as a bindable view model: FromLight copies the light's state into properties
 * whose setters raise change notifications through SetProperty. Some setters fan out. IsOnAc,
 * IsCharging and BatteryLevel each rebuild BatteryData, and Name, Retries and OnlineAge each
 * rebuild DebugName, so one assignment can raise several notifications. IsSelected also writes
 * back to the wrapped light, which ties the view model's selection to the model's.
 */
using System;
namespace JaldaLin
{
	public sealed class LightVM : ViewModelBase
	{
		private ILight _light;
		private bool _isSelected;
		private bool _isPicked;
		private string _name;
		private intext_batt_type_e _extBatteryType;
		private bool _isFresnel;
		private bool _isLeoFresnel;
		private bool _isConnected;
		private bool _isOnline;
		private bool _alarm;
		private bool _isPoweredOn;
		private bool _isStandBy;
		private bool _isOnAc;
		private bool _isCharging;
		private bool _isIdentifyActive;
		private bool _bluetoothPowered;
		private int _batteryLevel;
		private BatteryUpdateData _batteryDat;
		private int _retries;
		private long _updatedAt;
		private int _onlineAge;
		private string _debugName;
		private bool _isEsp32;

		public ILight Light
		{
			get { return _light; }
			set { SetProperty(ref _light, value); }
		}
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				SetProperty(ref _isSelected, value);
				// Needs Light to be assigned already; FromLight sets Light before it sets
				// IsSelected.
				Light.IsSelected = value;
			}
		}
		public bool IsPicked
		{
			get { return _isPicked; }
			set { SetProperty(ref _isPicked, value); }
		}
		public string Name
		{
			get { return _name; }
			set
			{
				SetProperty(ref _name, value);
				// DebugName reads, for example, "Lamp / 12s / 3r" for name Lamp, online age 12 and
				// 3 retries.
				DebugName = $"{value} / {OnlineAge}s / {Retries}r";
			}
		}
		public ProductKey ProdKey { get; set; }
		public intext_batt_type_e ExtBatteryType
		{
			get { return _extBatteryType; }
			set { SetProperty(ref _extBatteryType, value); }
		}
		public bool IsFresnel
		{
			get { return _isFresnel; }
			set { SetProperty(ref _isFresnel, value); }
		}
		public bool IsLeoFresnel
		{
			get { return _isLeoFresnel; }
			set { SetProperty(ref _isLeoFresnel, value); }
		}
		public bool IsConnected
		{
			get { return _isConnected; }
			set { SetProperty(ref _isConnected, value); }
		}
		public bool IsOnline
		{
			get { return _isOnline; }
			set { SetProperty(ref _isOnline, value); }
		}
		public bool Alarm
		{
			get { return _alarm; }
			set { SetProperty(ref _alarm, value); }
		}
		public bool IsPoweredOn
		{
			get { return _isPoweredOn; }
			set { SetProperty(ref _isPoweredOn, value); }
		}
		public bool IsStandBy
		{
			get { return _isStandBy; }
			set { SetProperty(ref _isStandBy, value); }
		}
		public bool IsOnAc
		{
			get { return _isOnAc; }
			set
			{
				SetProperty(ref _isOnAc, value);
				UpdateBatteryData();
			}
		}
		public bool IsCharging
		{
			get { return _isCharging; }
			set
			{
				SetProperty(ref _isCharging, value);
				UpdateBatteryData();
			}
		}
		public bool IsIdentifyActive
		{
			get { return _isIdentifyActive; }
			set { SetProperty(ref _isIdentifyActive, value); }
		}
		public bool BluetoothPowered
		{
			get { return _bluetoothPowered; }
			set { SetProperty(ref _bluetoothPowered, value); }
		}
		public int BatteryLevel
		{
			get { return _batteryLevel; }
			set
			{
				SetProperty(ref _batteryLevel, value);
				UpdateBatteryData();
			}
		}
		public BatteryUpdateData BatteryData
		{
			get { return _batteryDat; }
			set { SetProperty(ref _batteryDat, value); }
		}
		public int Retries
		{
			get { return _retries; }
			set
			{
				SetProperty(ref _retries, value);
				DebugName = $"{Name} / {OnlineAge}s / {value}r";
			}
		}
		public long UpdatedAt
		{
			get { return _updatedAt; }
			set
			{
				SetProperty(ref _updatedAt, value);
				OnPropertyChanged(nameof(DebugName));
				// Age in whole seconds since the given tick value, e.g. TickCount 50000 and value
				// 38000 give (50000 - 38000) / 1000 = 12.
				OnlineAge = (int)((Environment.TickCount - value) / 1000);
			}
		}
		public int OnlineAge
		{
			get { return _onlineAge; }
			set
			{
				SetProperty(ref _onlineAge, value);
				DebugName = $"{Name} / {value}s / {Retries}r";
			}
		}
		public string DebugName
		{
			get { return _debugName; }
			set { SetProperty(ref _debugName, value); }
		}
		/// <summary>
		/// Computed on each read; true when any one of the three flags is set.
		/// </summary>
		public bool IsOn => IsPoweredOn || Alarm || IsStandBy;

		public bool IsEsp32
		{
			get { return _isEsp32; }
			set { SetProperty(ref _isEsp32, value); }
		}
		public LightVM(ILight light)
		{
			this.FromLight(light);
		}

		/// <summary>
		/// Order matters here: Light comes first because the IsSelected setter writes to it.
		/// ProdKey is built before IsOnAc, IsCharging and BatteryLevel because each of those
		/// setters calls UpdateBatteryData, which reads ProdKey.ProdId. The closing
		/// UpdateBatteryData call rebuilds the battery data once more from the final values.
		/// </summary>
		public void FromLight(ILight light)
		{
			Light = light;
			OnPropertyChanged(nameof(Light));
			Name = light.Name;
			Retries = light.Retries;
			OnlineAge = light.OnlineAge();
			ProdKey = new ProductKey(light.ProdId, light.HwRev);
			Alarm = light.Alarm;
			IsPoweredOn = light.IsPoweredOn;
			IsStandBy = light.IsStandby;
			IsOnAc = light.IsOnAC;
			IsCharging = light.IsCharging;
			IsIdentifyActive = light.IsIdentifyActive;
			BatteryLevel = light.BatteryLevel;
			IsSelected = light.IsSelected;
			BluetoothPowered = light.BluetoothPowered;
			IsOnline = light.IsOnline();
			IsEsp32 = ProductId.IsEsp32(ProdKey);
			IsFresnel = light.IsFresnel();
			IsLeoFresnel = light.IsLeoFresnel();
			ExtBatteryType = light.ExtBattStatus;
			UpdateBatteryData();
		}

		private void UpdateBatteryData()
		{
			// Rebuilt from the current flags on each call; the last argument is true only when the
			// product id equals 46.
			BatteryData = new BatteryUpdateData(IsOnAc, IsCharging, BatteryLevel, ProdKey.ProdId == 46);
		}
	}
}
