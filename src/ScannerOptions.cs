/*
 * Holds scanner settings read from an options loader, with a default for each missing key. Save
 * writes them back and skips most values that equal those defaults. Compound unit names are split
 * into a base unit and a multiplier on load. Subclasses change defaults through the virtual
 * Default properties and extend Save.
 */
using System;
using System.Text.RegularExpressions;

namespace Sysavik.NetViewer.Plugins.API
{
	public class ScannerOptions
	{
		public bool IsWizard
		{
			get;
			set;
		}
		public int TimeoutSec
		{
			get;
			set;
		}
		public int CheckCount
		{
			get;
			set;
		}
		public int CheckDelayMs
		{
			get;
			set;
		}
		public MeasurementUnit Unit
		{
			get;
			set;
		}
		public MeasureType Measure
		{
			get;
			set;
		}
		public string Regex
		{
			get;
			set;
		}
		public decimal Multiplier
		{
			get;
			set;
		}
		public bool InactiveByValue
		{
			get;
			set;
		}
		public long InactiveMinValue
		{
			get;
			set;
		}
		public long InactiveMaxValue
		{
			get;
			set;
		}
		public bool ExtractValue
		{
			get;
			set;
		}
		public string ValuePrefix
		{
			get;
			set;
		}
		public ScannerOperation Operation
		{
			get;
		}
		public ValueDecoder Values
		{
			get;
			set;
		}
		public ProxyOptions Proxy
		{
			get;
			set;
		}

		/// <summary>
		/// DefaultUnit, DefaultMeasure and DefaultOperation are virtual and read here. An override
		/// therefore runs before a derived constructor body and cannot rely on fields that body
		/// sets.
		/// </summary>
		public ScannerOptions(IOptionsLoader loader)
		{
			TimeoutSec      = loader.GetIntDef("Timeout", 5);
			CheckCount      = loader.GetIntDef("CheckCount", 3);
			CheckDelayMs    = loader.GetIntDef("CheckDelay", 0);
			Unit            = UnitFromString(loader.GetStringDef("Unit", ""));
			Measure         = MeasureFromString(loader.GetStringDef("Store", ""));
			Regex           = loader.GetStringDef("Regex", "");
			Multiplier      = loader.GetDecimalDef("Multiplier", Decimal.One);
			// The switch runs after Unit and Multiplier are read, so a compound name overrides
			// both. "HundredMkSec" gives Unit MkSec and Multiplier 100 whatever Multiplier key is
			// stored; other names keep the parsed values.
			var unit        = loader.GetStringDef("Unit", "");
			switch (unit)
			{
				case "TenNSec":
					Unit        = MeasurementUnit.NSec;
					Multiplier  = 10;
					break;
				case "HundredNSec":
					Unit        = MeasurementUnit.NSec;
					Multiplier  = 100;
					break;
				case "TenMkSec":
					Unit        = MeasurementUnit.MkSec;
					Multiplier  = 10;
					break;
				case "HundredMkSec":
					Unit        = MeasurementUnit.MkSec;
					Multiplier  = 100;
					break;
				case "HundredMSec":
					Unit        = MeasurementUnit.MSec;
					Multiplier  = 100;
					break;
			}
			// An empty Values string yields the shared ValueDecoder.Empty instance rather than a
			// new decoder.
			Values          = ValueDecoder.Parse(loader.GetStringDef("Values", ""));

			InactiveByValue    = loader.GetBoolDef("InactiveByValue", false);
			InactiveMinValue   = loader.GetLongDef("InactiveMinValue", 0);
			InactiveMaxValue   = loader.GetLongDef("InactiveMaxValue", 0);
			ExtractValue       = loader.GetBoolDef("ExtractValue", false);
			ValuePrefix        = loader.GetStringDef("ValuePrefix", "");
			// Operation has no setter, so it can only be assigned here, from DefaultOperation.
			Operation          = DefaultOperation;
		}
		public virtual void Save(IOptionsWriter writer)
		{
			// Timeout is always written. CheckCount is written only when it is not 3 and
			// CheckDelay only when it is positive. The rest are written only when they differ from
			// the values the constructor falls back to.
			writer.SetInt("Timeout", TimeoutSec);
			if (CheckCount != 3)
			{
				writer.SetInt("CheckCount", CheckCount);
			}
			if (CheckDelayMs > 0)
			{
				writer.SetInt("CheckDelay", CheckDelayMs);
			}
			if (Unit != DefaultUnit)
			{
				writer.SetString("Unit", UnitToString(Unit));
			}
			if (Measure != DefaultMeasure)
			{
				writer.SetString("Store", MeasureToString(Measure));
			}
			if (!string.IsNullOrEmpty(Regex))
			{
				writer.SetString("Regex", Regex);
			}
			if (Multiplier != Decimal.One)
			{
				writer.SetDecimal("Multiplier", Multiplier);
			}
			if (!string.IsNullOrEmpty(Values.Text))
			{
				writer.SetString("Values", Values.Text);
			}
			if (InactiveByValue)
			{
				writer.SetBool("InactiveByValue", InactiveByValue);
			}
			if (InactiveMinValue != 0)
			{
				writer.SetLong("InactiveMinValue", InactiveMinValue);
			}
			if (InactiveMaxValue != 0)
			{
				writer.SetLong("InactiveMaxValue", InactiveMaxValue);
			}
			if (ExtractValue)
			{
				writer.SetBool("ExtractValue", ExtractValue);
			}
			if (!string.IsNullOrEmpty(ValuePrefix))
			{
				writer.SetString("ValuePrefix", ValuePrefix);
			}
		}
		[Obsolete("MeasurementUnit property is deprecated, please use Unit instead.")]
		public MeasurementUnit MeasurementUnit
		{
			get
			{
				return Unit;
			}
			set
			{
				Unit = value;
			}
		}
		protected virtual MeasurementUnit DefaultUnit
		{
			get
			{
				return MeasurementUnit.None;
			}
		}
		protected virtual MeasureType DefaultMeasure
		{
			get
			{
				return MeasureType.Current;
			}
		}
		protected virtual ScannerOperation DefaultOperation
		{
			get
			{
				return ScannerOperation.First;
			}
		}
		/// <summary>
		/// Parses case-insensitively; an empty or unrecognized name gives DefaultUnit.
		/// Enum.TryParse also accepts a numeric string.
		/// </summary>
		private MeasurementUnit UnitFromString(string s)
		{
			MeasurementUnit unit;

			if (Enum.TryParse(s, true, out unit))
			{
				return unit;
			}

			return DefaultUnit;
		}
		/// <summary>
		/// Enum.GetName returns null for a value that is not a named member.
		/// </summary>
		private string UnitToString(MeasurementUnit unit)
		{
			return Enum.GetName(typeof(MeasurementUnit), unit);
		}
		private MeasureType MeasureFromString(string s)
		{
			MeasureType measure;

			if (Enum.TryParse(s, true, out measure))
			{
				return measure;
			}

			return DefaultMeasure;
		}
		private string MeasureToString(MeasureType measure)
		{
			return Enum.GetName(typeof(MeasureType), measure);
		}
	}
}
