/*
 * Plain data holders for ambulatory blood pressure readings, averages and events, plus patient
 * demographics with address, height and weight. The ABP classes only store what their constructors
 * or setters are given, apart from ABPAverage turning a DateTime into whole seconds and ABPEvent
 * replacing an undefined measurement code with None. Patient copies a CcBase.PatientClass into its
 * own fields once, at construction, through LoadValues. LoadValues also reads a registry-backed
 * setting to choose inch/pound or centimetre/kilogram units. HeightClass and WeightClass serialize
 * their value and unit as XML attributes.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Xml.Xsl;
using System.Reflection;
using System.Runtime.InteropServices;

namespace RenbeTor.IWS.CPWS.Serialization
{
	#region ABP Classes

	/// <summary>
	/// One ABP reading; MAP, PP and RPP are stored as supplied and are never computed from BP here,
	/// so callers must keep them consistent.
	/// </summary>
	[ComVisible(false)]
	public class ABPMeasurement
	{
		private System.DateTime m_MeasDateTime;
		/// <summary>
		/// Starts as BPClass(0,0) so BP is non-null on a default-constructed instance.
		/// </summary>
		private BPClass m_BP = new BPClass(0,0);
		private int m_MAP = 0;
		private int m_HR = 0;
		private int m_PP = 0;
		private long m_RPP = 0;
		private string m_Comment = "";
		private bool m_Awake;
		private bool m_Manual = false;

		public ABPMeasurement()
		{
		}

		// constructor including all properties
		public ABPMeasurement(System.DateTime measdatetime, BPClass bp, int map, int hr, int pp,
			long rpp, string comment, bool awake, bool manual)
		{
			// Arguments are stored as passed, with no range or null checks, so a null comment or
			// bp is kept as null.
			m_MeasDateTime = measdatetime;
			m_BP = bp;
			m_MAP = map;
			m_HR = hr;
			m_PP = pp;
			m_RPP = rpp;
			m_Comment = comment;
			m_Awake = awake;
			m_Manual = manual;
		}


		/// <summary>
		/// Measurement datetime
		/// </summary>
		public System.DateTime MeasDateTime
		{
			get {return m_MeasDateTime;}
			set {m_MeasDateTime = value;}
		}
		/// <summary>
		/// Systolic / Diastolic
		/// </summary>
		public BPClass BP
		{
			get {return m_BP;}
			set {m_BP = value;}
		}
		/// <summary>
		/// Mean arterial pressure
		/// </summary>
		public int MAP
		{
			get {return m_MAP;}
			set {m_MAP = value;}
		}
		/// <summary>
		/// Heart rate
		/// </summary>
		public int HR
		{
			get {return m_HR;}
			set {m_HR = value;}
		}
		/// <summary>
		/// Pulse pressure
		/// </summary>
		public int PP
		{
			get {return m_PP;}
			set {m_PP = value;}
		}
		/// <summary>
		/// Rate pressure product
		/// </summary>
		public long RPP
		{
			get {return m_RPP;}
			set {m_RPP = value;}
		}
		/// <summary>
		/// Comment
		/// </summary>
		public string Comment
		{
			get {return m_Comment;}
			set {m_Comment = value;}
		}
		/// <summary>
		/// Level of awareness
		/// </summary>
		public bool Awake
		{
			get {return m_Awake;}
			set {m_Awake = value;}
		}
		/// <summary>
		/// Whether measurement was taken manually 
		/// </summary>
		public bool Manual
		{
			get {return m_Manual;}
			set {m_Manual = value;}
		}
	}

	/// <summary>
	/// Summary over a set of readings: count, total time in seconds and average BP, MAP and HR, all
	/// taken as given.
	/// </summary>
	[ComVisible(false)]
	public class ABPAverage
	{
		/// <summary>
		/// Whole seconds, not ticks or a DateTime; see the constructor for how it is derived.
		/// </summary>
		private long m_TotalTime;
		private int m_NumMeas = 0;
		private BPClass m_BP = new BPClass(0,0);
		private int m_MAP = 0;
		private int m_HR = 0;

		public ABPAverage()
		{
		}

		// constructor including all properties
		public ABPAverage(int nummeas, System.DateTime totaltime, BPClass bp, 
			int map, int hr)
		{
			// The caller passes a duration as a DateTime offset from 1899-12-30, the OLE
			// Automation date zero.
			System.DateTime baseDate = new System.DateTime(1899,12,30);
			m_NumMeas = nummeas;
			// Seconds since the base, rounded to whole seconds with Math.Round's default
			// half-to-even rule; e.g. 1899-12-30 01:30:00 gives 5400, and a date before the base
			// gives a negative total.
			m_TotalTime = (long)System.Math.Round(totaltime.Subtract(baseDate).TotalSeconds,0);
			m_BP = bp;
			m_MAP = map;
			m_HR = hr;
		}

		public int NumMeas
		{
			get {return m_NumMeas;}
			set {m_NumMeas = value;}
		}
		public long TotalTime
		{
			get {return m_TotalTime;}
			set {m_TotalTime = value;}
		}
		public BPClass BP
		{
			get {return m_BP;}
			set {m_BP = value;}
		}
		public int MAP
		{
			get {return m_MAP;}
			set {m_MAP = value;}
		}
		public int HR
		{
			get {return m_HR;}
			set {m_HR = value;}
		}
	}

	/// <summary>
	/// A timed ABP event with a measurement code, event type and free-text comment.
	/// </summary>
	[ComVisible(false)]
	public class ABPEvent
	{
		private System.DateTime m_EventDateTime;
		private CcAbp.AbpMeasurementCode m_MeasurementCode;
		private CcAbp.AbpEventType m_EventType;
		private string m_Comment = "";

		#region Constructors

		public ABPEvent()
		{
		}
		// constructor including all properties
		public ABPEvent(System.DateTime eventdatetime, CcAbp.AbpMeasurementCode measurementcode, CcAbp.AbpEventType eventtype, string comment)
		{
			m_EventDateTime = eventdatetime;

			// An out-of-range cast such as (CcAbp.AbpMeasurementCode)999 fails Enum.IsDefined and
			// is stored as None instead.
			if(Enum.IsDefined(typeof(CcAbp.AbpMeasurementCode),measurementcode))
				m_MeasurementCode = measurementcode;
			else
				m_MeasurementCode = CcAbp.AbpMeasurementCode.None;
			
			m_EventType = eventtype;
			m_Comment = comment;
		}

		#endregion

		public System.DateTime EventDateTime
		{
			get {return m_EventDateTime;}
			set {m_EventDateTime = value;}
		}
		/// <summary>
		/// Unlike the constructor, this setter stores any value, including one that is not a
		/// defined member of the enum.
		/// </summary>
		public CcAbp.AbpMeasurementCode MeasurementCode
		{
			get {return m_MeasurementCode;}
			set {m_MeasurementCode = value;}
		}
		public CcAbp.AbpEventType EventType
		{
			get {return m_EventType;}
			set {m_EventType = value;}
		}
		public string Comment
		{
			get {return m_Comment;}
			set {m_Comment = value;}
		}
	}

	#endregion

	#region Supporting Classes
	/// <summary>
	/// Contains patient demographic information for Cardio Perfect Worksite
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class Patient: System.IDisposable
	{
		/// <summary>
		/// Stays at DateTime.MinValue if no source is loaded or reading Birthdate throws.
		/// </summary>
		private System.DateTime m_DOB;
		/// <summary>
		/// Source record read by LoadValues; kept until Dispose clears it.
		/// </summary>
		private CcBase.PatientClass m_P = null;
		private string m_Number= "", m_AltNumber= "", m_InsNumber= "", m_LastName= "", m_FirstName = "", m_MiddleName= "";
		/// <summary>
		/// "U" is the gender used when nothing better is known; LoadValues only ever writes "M",
		/// "F" or "U".
		/// </summary>
		private string m_Gender = "U", m_Race= "", m_Phone= "";
		private HeightClass m_Height = new HeightClass();		
		private WeightClass m_Weight = new WeightClass();
		private AddressClass m_Address = new AddressClass();

		public Patient()
		{
		}
		/// <summary>
		/// All fields are filled from p right away; later changes to p do not reach this object.
		/// </summary>
		public Patient(CcBase.PatientClass p)
		{
			m_P = p;
			LoadValues();
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Clears the source, Height and Weight references on both paths, so Height and Weight
		/// return null afterwards while the other fields keep their values.
		/// </summary>
		protected virtual void Dispose( bool disposing )
		{
			if (disposing)
			{
			}

			m_P = null;
			m_Height = null;
			m_Weight = null;
		}

		#endregion

		/// <summary>
		/// Primary Patient ID
		/// </summary>
		public string Number
		{
			get {return m_Number;}
			set {m_Number = value;}
		}
		/// <summary>
		/// Secondary Patient ID
		/// </summary>
		public string AltNumber
		{
			get {return m_AltNumber;}
			set {m_AltNumber = value;}
		}
		/// <summary>
		/// Insurance Number
		/// </summary>
		public string InsNumber
		{
			get {return m_InsNumber;}
			set {m_InsNumber = value;}
		}
		/// <summary>
		/// Patient LastName
		/// </summary>
		public string LastName
		{
			get {return m_LastName;}
			set {m_LastName = value;}
		}
		/// <summary>
		/// Patient FirstName
		/// </summary>
		public string FirstName
		{
			get {return m_FirstName;}
			set {m_FirstName = value;}
		}
		/// <summary>
		/// Patient MiddleName
		/// </summary>
		public string MiddleName
		{
			get {return m_MiddleName;}
			set {m_MiddleName = value;}
		}
		/// <summary>
		/// Patient DOB
		/// </summary>
		public System.DateTime DOB
		{
			get {return m_DOB;}
			set {m_DOB = value;}
		}
		/// <summary>
		/// Patient Gender ("U", "M", or "F")
		/// </summary>
		public string Gender
		{
			get {return m_Gender;}
			set {m_Gender = value;}
		}
		/// <summary>
		/// Patient Race
		/// </summary>
		public string Race
		{
			get {return m_Race;}
			set {m_Race = value;}
		}
		/// <summary>
		/// Patient Height
		/// </summary>
		public HeightClass Height
		{
			get {return m_Height;}
			set {m_Height = value;}
		}
		/// <summary>
		/// Patient Weight
		/// </summary>
		public WeightClass Weight
		{
			get {return m_Weight;}
			set {m_Weight = value;}
		}
		/// <summary>
		/// Patient Address
		/// </summary>
		public AddressClass Address
		{
			get {return m_Address;}
			set {m_Address = value;}
		}
		/// <summary>
		/// Patient Phone
		/// </summary>
		public string Phone
		{
			get {return m_Phone;}
			set {m_Phone = value;}
		}

		/// <summary>
		/// Initializes the member value with value from the PatientClass
		/// </summary>
		private void LoadValues()
		{
			// With no source every field keeps its initializer default, such as "" strings and "U"
			// gender.
			if(m_P != null)
			{
				// Read once so height and weight use the same measurement-system value.
				RegSettingsClass regSettings = new RegSettingsClass();

				// Copied without a null check, unlike the fields below, which keep their ""
				// default when the source value is null.
				m_Number = m_P.Number;
				if(m_P.AlternateNumber != null)
					m_AltNumber = m_P.AlternateNumber;
				if (m_P.InsuranceNumber != null)
					m_InsNumber = m_P.InsuranceNumber;
				if (m_P.Last != null)
					m_LastName = m_P.Last;
				if (m_P.First != null)
					m_FirstName = m_P.First;
				if (m_P.Middle != null)
					m_MiddleName = m_P.Middle;
				// Any exception from Birthdate is swallowed and leaves m_DOB unchanged.
				try
				{
					m_DOB = m_P.Birthdate;
				}
				catch(Exception)
				{
				}

				// Maps the enum to the single-letter codes used by the Gender property; any other
				// enum value becomes "U".
				switch(m_P.Gender)
				{
					case CcBase.Gender.Male:
						m_Gender = "M";
						break;
					case CcBase.Gender.Female:
						m_Gender = "F";
						break;
					default:
						m_Gender = "U";
						break;
				}

				// Race is stored as the enum member's name text, not its number.
				m_Race = m_P.Race.ToString();
				// "1" selects inches and pounds; any other value, including null, selects
				// centimetres and kilograms.
				string sys = regSettings.MeasurementSystem;
				if(m_P.Height != null)
				{
					// The int cast drops the fraction, so a height of 70.9 inches is stored as 70.
					m_Height.Value = (sys == "1") ? (int)m_P.Height.Inches : (int)m_P.Height.Centimeter;
					m_Height.Unit = (sys == "1") ? CcBase.HeightUnit.Inch : CcBase.HeightUnit.Centimeter;
				}
				if(m_P.Weight != null)
				{
					m_Weight.Value = (sys == "1") ? (double)m_P.Weight.Pounds : (double)m_P.Weight.Kilogram;
					m_Weight.Unit = (sys == "1") ? CcBase.WeightUnit.Pound : CcBase.WeightUnit.Kilogram;
				}
				// Replaced with a fresh object so address parts from an earlier assignment are not
				// mixed in.
				m_Address = new AddressClass();
				if(m_P.Street != null)
					m_Address.Street = m_P.Street;
				if(m_P.City != null)
				{
					// Splits on the last comma: "Springfield, IL" gives City "Springfield" and
					// State "IL", while "A, B, C" gives City "A, B" and State "C"; with no comma
					// State stays "".
					int commaIndex = m_P.City.LastIndexOf(',');
					if(commaIndex >= 0)
					{
						m_Address.City = m_P.City.Substring(0, commaIndex).Trim();
						m_Address.State = m_P.City.Substring(commaIndex + 1).Trim();
					}
					else
						m_Address.City = m_P.City;
				}
				if(m_P.ZipCode != null)
					m_Address.Zip = m_P.ZipCode;
				if(m_P.Country != null)
					m_Address.Country = m_P.Country;
				if(m_P.Phone1 != null)
					m_Phone = m_P.Phone1;
			}
		}
	}

	/// <summary>
	/// Contains patient address information for Cardio Perfect workstation
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class AddressClass
	{
		private string m_Street = "", m_City = "", m_State = "", m_Zip = "", m_Country = "";

		public AddressClass()
		{
		}
		/// <summary>
		/// Patient street
		/// </summary>
		public string Street
		{
			get {return m_Street;}
			set {m_Street = value;}
		}
		/// <summary>
		/// Patient city
		/// </summary>
		public string City
		{
			get {return m_City;}
			set {m_City = value;}
		}
		/// <summary>
		/// Patient state
		/// </summary>
		public string State
		{
			get {return m_State;}
			set {m_State = value;}
		}
		/// <summary>
		/// Patient zip code
		/// </summary>
		public string Zip
		{
			get {return m_Zip;}
			set {m_Zip = value;}
		}
		/// <summary>
		/// Patient country
		/// </summary>
		public string Country
		{
			get {return m_Country;}
			set {m_Country = value;}
		}
	}

	/// <summary>
	/// Contains patient height information for Cardio Perfect workstation
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class HeightClass
	{
		/// <summary>
		/// A new instance reads as 0 inches until LoadValues or a caller sets both value and unit.
		/// </summary>
		private int m_Value = 0;
		private CcBase.HeightUnit m_HeightUnit = CcBase.HeightUnit.Inch;

		public HeightClass()
		{
		}
		/// <summary>
		/// Numeric value of height
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public int Value
		{
			get {return m_Value;}
			set {m_Value = value;}
		}
		/// <summary>
		/// Unit of measure
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public CcBase.HeightUnit Unit
		{
			get {return m_HeightUnit;}
			set {m_HeightUnit = value;}
		}
	}

	/// <summary>
	/// Contains patient weight information for Cardio Perfect workstation
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class WeightClass
	{
		/// <summary>
		/// Defaults to 0 pounds; unlike height, the value keeps its fraction.
		/// </summary>
		private double m_Value = 0;
		private CcBase.WeightUnit m_WeightUnit = CcBase.WeightUnit.Pound;

		public WeightClass()
		{
		}
		/// <summary>
		/// Weight numeric value
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public double Value
		{
			get {return m_Value;}
			set {m_Value = value;}
		}
		/// <summary>
		/// Weight unit of measure
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public CcBase.WeightUnit Unit
		{
			get {return m_WeightUnit;}
			set {m_WeightUnit = value;}
		}
	}

	#endregion
}
