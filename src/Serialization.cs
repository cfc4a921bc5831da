/*
 * Copies a test record reached through COM interfaces into plain objects that XmlSerializer can
 * write under a root element named Test. Constructing TestClass with a test runs LoadValues, which
 * fills the shared fields, formats the physician name through RegSettingsClass and, for ttABP,
 * ttECG, ttXECG and ttSpiro tests, wraps the same COM object in its concrete class and builds the
 * matching child object, whose constructor loads its own values. Other test types get only a type
 * code. RegSettingsClass reads each setting from the current user's registry, then the .DEFAULT
 * user, then a resource default.
 */
#pragma warning disable 1591

namespace RenbeTor.IWS.CPWS.Serialization
{
    using System;
    using System.Runtime.InteropServices;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using RenbeTor;
    using CcAbp;
    using CcBase;
    using CcEcg;
    using CcProtocol;
    using CcXEcg;
    using SpiroRevisited;

    /// <summary>
    /// Root of the serialized document. Its public read/write properties are what XmlSerializer
    /// writes. The private COM reference is used only while LoadValues runs in the constructor.
    /// </summary>
    [ComVisibleAttribute(false)]
    [XmlRootAttribute("Test", Namespace="http://www.renbetor.com/iws/cpw")]
    public class TestClass : IDisposable
    {
        /// <summary>
        /// Read back by RegSettingsClass.LeadOrder through Enum.Parse. A registry number maps by
        /// value (Standard is 0, Cabrera is 1), and a name maps by member name, ignoring case.
        /// </summary>
        [ComVisibleAttribute(false)]
        public enum eLeadOrder
        {
            Standard,

            Cabrera,
        }

        /// <summary>
        /// Parsed by RegSettingsClass.AmplitudeUnit in the same way as eLeadOrder: uV has value 0
        /// and mm has value 1.
        /// </summary>
        [ComVisibleAttribute(false)]
        public enum eAmplitudeUnit
        {
            uV,

            mm,
        }

        /// <summary>
        /// Has no initializer, so an object built with the parameterless constructor, or from a
        /// null test, keeps default(DateTime), which is DateTime.MinValue.
        /// </summary>
        private DateTime m_Recorded;

        /// <summary>
        /// Source COM test. It is read only by LoadValues during construction and is cleared by
        /// Dispose. It is private, so it is never part of the XML.
        /// </summary>
        private ITest m_T = null;

        /// <summary>
        /// Needed by XmlSerializer to create the object when reading XML. Nothing is loaded, so
        /// every property keeps its field default until the serializer sets it.
        /// </summary>
        public TestClass()
        {
        }

        /// <summary>
        /// Passes string.Empty as the image file, so ImageFile is written as an empty attribute
        /// unless it is set later.
        /// </summary>
        public TestClass(ITest t) : this(t, string.Empty)
        {
        }

        /// <summary>
        /// The image file is stored before LoadValues runs, so the loaded values never overwrite
        /// it. All copying happens here, once: later changes to the COM test do not reach this
        /// object.
        /// </summary>
        public TestClass(ITest t, string imagefile)
        {
            m_T = t;
            m_ImageFile = imagefile;
            LoadValues();
        }

        /// <summary>
        /// Dispose(true) runs first. GC.SuppressFinalize then tells the runtime not to finalize
        /// this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposing branch is empty, so managed and finalizer paths do the same work.
            if (disposing)
            {
            }
            // Only this object's COM reference is dropped. Child objects such as ABPTestClass keep
            // their own reference to the wrapped test, and all copied property values stay
            // readable after disposal.
            m_T = null;
        }

        /// <summary>
        /// XmlAttributeAttribute makes this an attribute of the Test element instead of a child
        /// element. The other scalar properties are written as child elements.
        /// </summary>
        [XmlAttributeAttribute()]
        public string ImageFile
        {
            get
            {
                return m_ImageFile;
            }
            set
            {
                m_ImageFile = value;
            }
        }

        /// <summary>
        /// Filled from IPersistent2.GetIdAsString in LoadValues. It stays empty when no test was
        /// given.
        /// </summary>
        public string TestID
        {
            get
            {
                return m_TestID;
            }
            set
            {
                m_TestID = value;
            }
        }

        /// <summary>
        /// Holds one of the short codes chosen by the switch in LoadValues (ABP, BP, RECG, HLTR,
        /// RECO, SPRO, SPO2, XECG or UNK). Only ABP, RECG, SPRO and XECG come with a child object.
        /// </summary>
        public string TestType
        {
            get
            {
                return m_TestType;
            }
            set
            {
                m_TestType = value;
            }
        }

        public DateTime Recorded
        {
            get
            {
                return m_Recorded;
            }
            set
            {
                m_Recorded = value;
            }
        }

        public string RecordedBy
        {
            get
            {
                return m_RecordedBy;
            }
            set
            {
                m_RecordedBy = value;
            }
        }

        /// <summary>
        /// LoadValues always assigns a new PhysicianClass when a test is given, even if the test
        /// has no physician, so this element is written with empty strings rather than left out.
        /// Without a test it stays null and is not written.
        /// </summary>
        public PhysicianClass Physician
        {
            get
            {
                return m_Physician;
            }
            set
            {
                m_Physician = value;
            }
        }

        public string Location
        {
            get
            {
                return m_Location;
            }
            set
            {
                m_Location = value;
            }
        }

        public string Comment
        {
            get
            {
                return m_Comment;
            }
            set
            {
                m_Comment = value;
            }
        }

        /// <summary>
        /// Holds only the text of the last entry in the test's Interpretations collection, not all
        /// of them.
        /// </summary>
        public string Interpretation
        {
            get
            {
                return m_Interpretation;
            }
            set
            {
                m_Interpretation = value;
            }
        }

        public bool Confirmed
        {
            get
            {
                return m_Confirmed;
            }
            set
            {
                m_Confirmed = value;
            }
        }

        /// <summary>
        /// IsNullable=false makes XmlSerializer leave out the RECG element entirely when it is
        /// null, instead of writing a nil element. The same applies to XECG, ABP and SPRO below. A
        /// non-ECG test therefore produces no RECG element.
        /// </summary>
        [XmlElement(IsNullable=false)]
        public RECGTestClass RECG
        {
            get
            {
                return m_RECG;
            }
            set
            {
                m_RECG = value;
            }
        }

        [XmlElement(IsNullable=false)]
        public XECGTestClass XECG
        {
            get
            {
                return m_XECG;
            }
            set
            {
                m_XECG = value;
            }
        }

        [XmlElement(IsNullable=false)]
        public ABPTestClass ABP
        {
            get
            {
                return m_ABP;
            }
            set
            {
                m_ABP = value;
            }
        }

        [XmlElement(IsNullable=false)]
        public SPROTestClass SPRO
        {
            get
            {
                return m_SPRO;
            }
            set
            {
                m_SPRO = value;
            }
        }

        /// <summary>
        /// String fields start as "" rather than null. XmlSerializer leaves out null string
        /// elements, so these defaults keep the elements present when LoadValues skips a null
        /// source value.
        /// </summary>
        private string m_ImageFile = "";

        private string m_TestID = "";

        private string m_TestType = "";

        private string m_RecordedBy = "";

        private PhysicianClass m_Physician = null;

        private string m_Location = "";

        private string m_Comment = "";

        private string m_Interpretation = "";

        private bool m_Confirmed = false;

        private RECGTestClass m_RECG = null;

        private XECGTestClass m_XECG = null;

        private ABPTestClass m_ABP = null;

        private SPROTestClass m_SPRO = null;

        /// <summary>
        /// Copies the common fields first, then picks the type code and child object from TestType.
        /// A null test leaves every field at its default. Any exception from a COM call escapes to
        /// the constructor, which then fails before the object is returned.
        /// </summary>
        private void LoadValues()
        {
            if (m_T != null)
            {
                // Each property access on RegSettingsClass reads the registry again. Here it is
                // used only for the two name-format settings passed to FullName.
                RegSettingsClass regs = new RegSettingsClass();
                // TestID
                // The test must also implement IPersistent2. If it does not, this cast throws
                // InvalidCastException before any field is filled.
                m_TestID = ((IPersistent2)m_T).GetIdAsString();
                // DateTime
                m_Recorded = m_T.DateTime;
                // RecordedBy
                if (m_T.RecordedBy != null)
                    m_RecordedBy = m_T.RecordedBy.UserName;
                // Physician
                m_Physician = new PhysicianClass();
                // Each name part is copied only when non-null, so a missing part stays "" in the
                // output rather than being omitted.
                if (m_T.Physician != null)
                {
                    if (m_T.Physician.Last != null)
                        m_Physician.LastName = m_T.Physician.Last;
                    if (m_T.Physician.First != null)
                        m_Physician.FirstName = m_T.Physician.First; 
                    if (m_T.Physician.Middle != null)
                        m_Physician.MiddleName = m_T.Physician.Middle;
                    if (m_T.Physician.Title != null)
                        m_Physician.Title = m_T.Physician.Title;
                    // FullName is built by the COM physician object using the registry's name
                    // order and title placement. Both settings are read here, at load time, so a
                    // later change in the registry does not alter an already loaded object.
                    m_Physician.FullName = m_T.Physician.FullName(regs.NameOrder, regs.TitlePlacement);
                }
                // Location
                if (m_T.Location != null)
                    m_Location = m_T.Location.Name;
                // Comment
                m_Comment = m_T.Comment;
                // Interpretations
                if (m_T.Interpretations.Count > 0)
                    m_Interpretation = ((IInterpretation)m_T.Interpretations[m_T.Interpretations.Count - 1]).Text;
                // Confirmed 
                m_Confirmed = m_T.Confirmed();
                // Maps the COM test type to the code written in TestType. Cases that build a child
                // object first re-wrap m_T as the concrete COM class that the child's constructor
                // expects.
                switch (m_T.TestType)
                {
                    case CcBase.TestType.ttABP:
                        m_TestType = "ABP";

                        // Marshal.CreateWrapperOfType wraps the same COM object in the ABPClass
                        // wrapper type, so class members not on ITest become reachable.
                        // ABPTestClass then loads all its data during this constructor call.
                        m_ABP = new ABPTestClass((CcAbp.ABPClass)System.Runtime.InteropServices.Marshal.CreateWrapperOfType(m_T, typeof(CcAbp.ABPClass)));

                        break;
                    // BP, Holter, ODG and SpO2 tests get a type code only, and no child object is
                    // created for them.
                    case CcBase.TestType.ttBP:

                        m_TestType = "BP";

                        break;
                    case CcBase.TestType.ttECG:
                        m_TestType = "RECG";

                        m_RECG = new RECGTestClass((CcEcg.ECGClass)System.Runtime.InteropServices.Marshal.CreateWrapperOfType(m_T, typeof(CcEcg.ECGClass)));

                        break;
                    case CcBase.TestType.ttHolter:
                        m_TestType = "HLTR";

                        break;

                    // ttNull and any unlisted type both end up as "UNK", so the output cannot tell
                    // them apart.
                    case CcBase.TestType.ttNull:
                        m_TestType = "UNK"; 
                        break;

                    case CcBase.TestType.ttODG:
                        m_TestType = "RECO";
                        break;

                    case CcBase.TestType.ttSpiro:
                        m_TestType = "SPRO";

                        m_SPRO = new SPROTestClass((SpiroRevisited.SpiroClass)System.Runtime.InteropServices.Marshal.CreateWrapperOfType(m_T, typeof(SpiroRevisited.SpiroClass)));

                        break;
                    case CcBase.TestType.ttSpO2:
                        m_TestType = "SPO2";
                        break;
                    case CcBase.TestType.ttXECG:

                        m_TestType = "XECG";

                        m_XECG = new XECGTestClass((CcXEcg.XECGClass)System.Runtime.InteropServices.Marshal.CreateWrapperOfType(m_T, typeof(CcXEcg.XECGClass)));

                        break;
                    default:
                        m_TestType = "UNK"; 
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Blood-pressure results reduced to rounded averages for three filters, plus lists of
    /// measurements and events. Everything is copied in the constructor.
    /// </summary>
    [XmlRootAttribute("ABP", Namespace="http://www.renbetor.com/iws/cpw")]
    [ComVisibleAttribute(false)]
    public class ABPTestClass
    {
        /// <summary>
        /// The three average fields are filled in one order: the afInterval filter goes to
        /// OverallAverages, afAwake to AwakeAverages and afAsleep to AsleepAverages.
        /// </summary>
        private ABPAverage m_OverallAverages;

        private ABPAverage m_AwakeAverages;

        private ABPAverage m_AsleepAverages;

        private System.Collections.Generic.List<ABPMeasurement> m_Measurements;

        private System.Collections.Generic.List<ABPEvent> m_Events;

        /// <summary>
        /// Source COM object. It stays referenced after loading because nothing here clears it.
        /// </summary>
        private CcAbp.ABPClass m_T = null;

        private string m_Device = "";

        private string m_Protocol = "";

        /// <summary>
        /// For XmlSerializer. The averages and both lists stay null, so their elements are not
        /// written.
        /// </summary>
        public ABPTestClass()
        {
        }

        /// <summary>
        /// LoadValues runs immediately, so a caller gets a fully populated object or an exception
        /// from the COM calls.
        /// </summary>
        public ABPTestClass(CcAbp.ABPClass t)
        {
            m_T = t;
            LoadValues();
        }

        public string Device
        {
            get
            {
                return m_Device;
            }
            set
            {
                m_Device = value;
            }
        }

        public string Protocol
        {
            get
            {
                return m_Protocol;
            }
            set
            {
                m_Protocol = value;
            }
        }

        public ABPAverage OverallAverages
        {
            get
            {
                return m_OverallAverages;
            }
            set
            {
                m_OverallAverages = value;
            }
        }

        public ABPAverage AwakeAverages
        {
            get
            {
                return m_AwakeAverages;
            }
            set
            {
                m_AwakeAverages = value;
            }
        }

        public ABPAverage AsleepAverages
        {
            get
            {
                return m_AsleepAverages;
            }
            set
            {
                m_AsleepAverages = value;
            }
        }

        /// <summary>
        /// Holds only measurements whose Excluded flag is false. The list is empty, not null, when
        /// a loaded test has none.
        /// </summary>
        public System.Collections.Generic.List<ABPMeasurement> Measurements
        {
            get
            {
                return m_Measurements;
            }
            set
            {
                m_Measurements = value;
            }
        }

        /// <summary>
        /// Holds every event of the test, in the order the COM collection returns them.
        /// </summary>
        public System.Collections.Generic.List<ABPEvent> Events
        {
            get
            {
                return m_Events;
            }
            set
            {
                m_Events = value;
            }
        }

        /// <summary>
        /// Each filter is handled in the same three steps: Average fills the out values, then
        /// NrMeasurements and TotalTime are queried for that same filter, and the results are
        /// packed into one ABPAverage.
        /// </summary>
        private void LoadValues()
        {
            if (m_T != null)
            {
                // Device
                if (m_T.Device != null)
                    m_Device = m_T.Device.DeviceName;
                // Protocol
                m_Protocol = m_T.ProtocolName;
                // average
                double avgMean = 0;
                double avgSBP = 0;
                double avgDBP = 0;
                double avgHR = 0;

                // The same two DateTime.MinValue bounds are passed for all three filters. Only the
                // AbpFilter argument changes between the overall, awake and asleep calls.
                m_T.Average(out avgSBP, out avgDBP, out avgMean, out avgHR, DateTime.MinValue, DateTime.MinValue, CcAbp.AbpFilter.afInterval);

                // Math.Round rounds halves to the even neighbour by default before the int cast.
                // For example, an avgSBP of 127.5 becomes 128 and 126.5 becomes 126, and an avgHR
                // of 71.4 becomes 71.
                m_OverallAverages = new ABPAverage(m_T.NrMeasurements(CcAbp.AbpFilter.afInterval), m_T.TotalTime(CcAbp.AbpFilter.afInterval), new BPClass((int)Math.Round(avgSBP), (int)Math.Round(avgDBP)), (int)Math.Round(avgMean), (int)Math.Round(avgHR));

                m_T.Average(out avgSBP, out avgDBP, out avgMean, out avgHR, DateTime.MinValue, DateTime.MinValue, CcAbp.AbpFilter.afAwake);

                m_AwakeAverages = new ABPAverage(m_T.NrMeasurements(CcAbp.AbpFilter.afAwake), m_T.TotalTime(CcAbp.AbpFilter.afAwake), new BPClass((int)Math.Round(avgSBP), (int)Math.Round(avgDBP)), (int)Math.Round(avgMean), (int)Math.Round(avgHR));

                m_T.Average(out avgSBP, out avgDBP, out avgMean, out avgHR, DateTime.MinValue, DateTime.MinValue, CcAbp.AbpFilter.afAsleep);

                m_AsleepAverages = new ABPAverage(m_T.NrMeasurements(CcAbp.AbpFilter.afAsleep), m_T.TotalTime(CcAbp.AbpFilter.afAsleep), new BPClass((int)Math.Round(avgSBP), (int)Math.Round(avgDBP)), (int)Math.Round(avgMean), (int)Math.Round(avgHR));



                // Measurements
                m_Measurements = new System.Collections.Generic.List<ABPMeasurement>();
                m_Events = new System.Collections.Generic.List<ABPEvent>();

                foreach (CcAbp.ABPMeasurement mes in m_T.Measurements)
                {
                    // Excluded measurements are skipped here only. The average calls above receive
                    // no list from this code; they get their values from the COM object for each
                    // filter.
                    if (!mes.Excluded)
                    {
                        // RPP is cast to long. Systolic, diastolic, MAP, heart rate and the other
                        // values pass through unchanged, and systolic and diastolic are grouped
                        // into a BPClass.
                        m_Measurements.Add(new ABPMeasurement(mes.DateTime, new BPClass(mes.Systolic, mes.Diastolic), mes.MAP, mes.HeartRate, mes.PulsePressure, (long)mes.RPP, mes.Comment, mes.Awake, mes.IsManual));
                    }
                }

                // Events
                foreach (CcAbp.ABPEvent cabpEvent in m_T.Events)
                {
                    // Events are not filtered, unlike measurements.
                    m_Events.Add(new ABPEvent(cabpEvent.DateTime, cabpEvent.Code, cabpEvent.EventType, cabpEvent.Comment));
                }
            }
        }
    }

    /// <summary>
    /// Value holder for a maximum heart-rate point. A parameterless constructor and read/write
    /// properties let XmlSerializer round-trip it.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class MaxHRClass
    {
        public MaxHRClass()
        {
        }

        /// <summary>
        /// The int targetpercent is widened to the double field, so a value such as 85 is stored as
        /// 85.0.
        /// </summary>
        public MaxHRClass(int time, int reltime, PhaseType phase, int rate, int targetpercent)
        {
            m_Time = time;
            m_RelTime = reltime;
            m_Phase = phase;
            m_Rate = rate;
            m_TargetPercent = targetpercent;
        }

        public int Time
        {
            get
            {
                return m_Time;
            }
            set
            {
                m_Time = value;
            }
        }

        public int RelTime
        {
            get
            {
                return m_RelTime;
            }
            set
            {
                m_RelTime = value;
            }
        }

        public PhaseType Phase
        {
            get
            {
                return m_Phase;
            }
            set
            {
                m_Phase = value;
            }
        }

        public int Rate
        {
            get
            {
                return m_Rate;
            }
            set
            {
                m_Rate = value;
            }
        }

        /// <summary>
        /// Typed as double although the constructor takes an int. Only a setter call or
        /// deserialization can store a fractional value.
        /// </summary>
        public double TargetPercent
        {
            get
            {
                return m_TargetPercent;
            }
            set
            {
                m_TargetPercent = value;
            }
        }

        private int m_Time = 0;

        private int m_RelTime = 0;

        /// <summary>
        /// ptUntracked is the phase used when no phase is supplied, including for deserialized
        /// objects that lack a Phase element.
        /// </summary>
        private PhaseType m_Phase = PhaseType.ptUntracked;

        private int m_Rate = 0;

        private double m_TargetPercent = 0;
    }

    /// <summary>
    /// Value holder for a maximum blood-pressure point, with the pressure held as a nested BPClass.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class MaxBPClass
    {
        public MaxBPClass()
        {
        }

        public MaxBPClass(int time, int reltime, PhaseType phase, BPClass bp)
        {
            m_Time = time;
            m_RelTime = reltime;
            m_Phase = phase;
            m_BP = bp;
        }

        public int Time
        {
            get
            {
                return m_Time;
            }
            set
            {
                m_Time = value;
            }
        }

        public int RelTime
        {
            get
            {
                return m_RelTime;
            }
            set
            {
                m_RelTime = value;
            }
        }

        public PhaseType Phase
        {
            get
            {
                return m_Phase;
            }
            set
            {
                m_Phase = value;
            }
        }

        public BPClass BP
        {
            get
            {
                return m_BP;
            }
            set
            {
                m_BP = value;
            }
        }

        private int m_Time = 0;

        private int m_RelTime = 0;

        private PhaseType m_Phase = PhaseType.ptUntracked;

        /// <summary>
        /// Starts as a 0/0 BPClass, so BP is non-null unless it is explicitly set to null, and a BP
        /// element is written even for a default object.
        /// </summary>
        private BPClass m_BP = new BPClass(0, 0);
    }

    /// <summary>
    /// Value holder for a maximum workload point, with the workload held as a nested WLClass.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class MaxWLClass
    {
        public MaxWLClass()
        {
        }

        public MaxWLClass(int time, int reltime, PhaseType phase, WLClass wl)
        {
            m_Time = time;
            m_RelTime = reltime;
            m_Phase = phase;
            m_WL = wl;
        }

        public int Time
        {
            get
            {
                return m_Time;
            }
            set
            {
                m_Time = value;
            }
        }

        public int RelTime
        {
            get
            {
                return m_RelTime;
            }
            set
            {
                m_RelTime = value;
            }
        }

        public PhaseType Phase
        {
            get
            {
                return m_Phase;
            }
            set
            {
                m_Phase = value;
            }
        }

        public WLClass WL
        {
            get
            {
                return m_WL;
            }
            set
            {
                m_WL = value;
            }
        }

        private int m_Time = 0;

        private int m_RelTime = 0;

        private PhaseType m_Phase = PhaseType.ptUntracked;

        /// <summary>
        /// Starts as a WLClass of zeros, so the WL element is present even on a default object.
        /// </summary>
        private WLClass m_WL = new WLClass(0, 0, 0);
    }

    /// <summary>
    /// Value holder for an ST event: its timing and phase, a numeric level, and the lead given as a
    /// string.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class HighestSTEventClass
    {
        public HighestSTEventClass()
        {
        }

        public HighestSTEventClass(int time, int reltime, PhaseType phase, double level, string lead)
        {
            m_Time = time;
            m_RelTime = reltime;
            m_Phase = phase;
            m_Level = level;
            m_Lead = lead;
        }

        public int Time
        {
            get
            {
                return m_Time;
            }
            set
            {
                m_Time = value;
            }
        }

        public int RelTime
        {
            get
            {
                return m_RelTime;
            }
            set
            {
                m_RelTime = value;
            }
        }

        public PhaseType Phase
        {
            get
            {
                return m_Phase;
            }
            set
            {
                m_Phase = value;
            }
        }

        public double Level
        {
            get
            {
                return m_Level;
            }
            set
            {
                m_Level = value;
            }
        }

        public string Lead
        {
            get
            {
                return m_Lead;
            }
            set
            {
                m_Lead = value;
            }
        }

        private int m_Time = 0;

        private int m_RelTime = 0;

        private PhaseType m_Phase = PhaseType.ptUntracked;

        private double m_Level = 0;

        private string m_Lead = "";
    }

    /// <summary>
    /// Triple of doubles (Load, Level, METS), used nested inside MaxWLClass.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class WLClass
    {
        public WLClass()
        {
        }

        public WLClass(double load, double level, double mets)
        {
            m_Load = load;
            m_Level = level;
            m_METS = mets;
        }

        public double Load
        {
            get
            {
                return m_Load;
            }
            set
            {
                m_Load = value;
            }
        }

        public double Level
        {
            get
            {
                return m_Level;
            }
            set
            {
                m_Level = value;
            }
        }

        public double METS
        {
            get
            {
                return m_METS;
            }
            set
            {
                m_METS = value;
            }
        }

        private double m_Load = 0;

        private double m_Level = 0;

        private double m_METS = 0;
    }

    /// <summary>
    /// Systolic and diastolic pair. It is used by ABPTestClass and MaxBPClass, with both values
    /// defaulting to 0.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class BPClass
    {
        public BPClass()
        {
        }

        public BPClass(int systolic, int diastolic)
        {
            m_Systolic = systolic;
            m_Diastolic = diastolic;
        }

        public int Systolic
        {
            get
            {
                return m_Systolic;
            }
            set
            {
                m_Systolic = value;
            }
        }

        public int Diastolic
        {
            get
            {
                return m_Diastolic;
            }
            set
            {
                m_Diastolic = value;
            }
        }

        private int m_Systolic = 0;

        private int m_Diastolic = 0;
    }

    /// <summary>
    /// Pair of doubles, Level and Slope, both defaulting to 0.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class LeadClass
    {
        public LeadClass()
        {
        }

        public LeadClass(double level, double slope)
        {
            m_Level = level;
            m_Slope = slope;
        }

        public double Level
        {
            get
            {
                return m_Level;
            }
            set
            {
                m_Level = value;
            }
        }

        public double Slope
        {
            get
            {
                return m_Slope;
            }
            set
            {
                m_Slope = value;
            }
        }

        private double m_Level = 0;

        private double m_Slope = 0;
    }

    /// <summary>
    /// Name parts plus a preformatted full name. TestClass.LoadValues fills it property by
    /// property, so parts missing on the source stay "".
    /// </summary>
    [ComVisibleAttribute(false)]
    public class PhysicianClass
    {
        public PhysicianClass()
        {
        }

        /// <summary>
        /// Stores the arguments as given, including nulls. Unlike the property path in
        /// TestClass.LoadValues, this constructor does not fall back to "".
        /// </summary>
        public PhysicianClass(string last, string first, string middle, string title, string fullname)
        {
            m_LastName = last;
            m_FirstName = first;
            m_MiddleName = middle;
            m_Title = title;
            m_FullName = fullname;
        }

        public string LastName
        {
            get
            {
                return m_LastName;
            }
            set
            {
                m_LastName = value;
            }
        }

        public string FirstName
        {
            get
            {
                return m_FirstName;
            }
            set
            {
                m_FirstName = value;
            }
        }

        public string MiddleName
        {
            get
            {
                return m_MiddleName;
            }
            set
            {
                m_MiddleName = value;
            }
        }

        public string Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                m_Title = value;
            }
        }

        public string FullName
        {
            get
            {
                return m_FullName;
            }
            set
            {
                m_FullName = value;
            }
        }

        private string m_LastName = "";

        private string m_FirstName = "";

        private string m_MiddleName = "";

        private string m_Title = "";

        private string m_FullName = "";
    }

    /// <summary>
    /// Settings read from the registry on every property access, with no caching. Each getter names
    /// one value, a resource default and a subkey, then converts the result from GetRegVal to its
    /// return type. Enum getters accept either a number or a member name; int getters unbox
    /// directly.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class RegSettingsClass
    {
        /// <summary>
        /// Read from the base application key. NameOrder and TitlePlacement are the only settings
        /// here that do not come from a module subkey.
        /// </summary>
        public NameOrder NameOrder
        {
            get
            {
                string valname = "NameOrder";
                // The first two characters of the resource text are skipped and the rest is parsed
                // as hexadecimal, which NumberStyles.HexNumber requires without any prefix. For
                // example, a remainder of "1F" gives 31. A resource text shorter than two
                // characters makes Substring throw.
                object defval = Int32.Parse(Serialization.Properties.Resources.NameOrder.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW", valname);
                // A DWORD comes back boxed as int and prints as digits, so Enum.Parse maps it by
                // value. A string value is matched by member name, ignoring case. An unknown name
                // throws, but an undefined number is accepted as is.
                return (NameOrder)Enum.Parse(typeof(NameOrder), obj.ToString(), true);
            }
        }
        public TitlePlacement TitlePlacement
        {
            get
            {
                string valname = "TitlePlacement";
                object defval = Int32.Parse(Serialization.Properties.Resources.TitlePlacement.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW", valname);
                return (TitlePlacement)Enum.Parse(typeof(TitlePlacement), obj.ToString(), true);
            }
        }
        /// <summary>
        /// QTcMethod, QTdLeadCount, QTdReferencePoint, AmplitudeUnit and LeadOrder share one module
        /// subkey.
        /// </summary>
        public QTcMethod QTcMethod
        {
            get
            {
                string valname = "QTcMethod";
                object defval = Int32.Parse(Serialization.Properties.Resources.QTcMethod.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Cardio Perfect", valname);
                return (QTcMethod)Enum.Parse(typeof(QTcMethod), obj.ToString(), true);
            }
        }
        /// <summary>
        /// Returns a plain int instead of an enum, so the value is unboxed rather than parsed.
        /// </summary>
        public int QTdLeadCount
        {
            get
            {
                string valname = "QTdLeadCount";
                object defval = Int32.Parse(Serialization.Properties.Resources.QTdLeadCount.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Cardio Perfect", valname);
                // The unboxing cast works only when obj is a boxed int, meaning a DWORD registry
                // value or the parsed default. A value stored as a string makes this cast throw
                // InvalidCastException.
                return (int)obj;
            }
        }
        public QTdReferencePoint QTdReferencePoint
        {
            get
            {
                string valname = "QTdReferencePoint";
                object defval = Int32.Parse(Serialization.Properties.Resources.QTdReferencePoint.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Cardio Perfect", valname);
                return (QTdReferencePoint)Enum.Parse(typeof(QTdReferencePoint), obj.ToString(), true);
            }
        }
        /// <summary>
        /// The ST-related settings (HighestSTLead, HighestSTMethod, STPoint and SpeedUnit) are read
        /// from a separate subkey whose name ends in " ST".
        /// </summary>
        public LeadID HighestSTLead
        {
            get
            {
                string valname = "HighestSTLead";
                // This default is the raw resource string, not a parsed hex number, so Enum.Parse
                // receives it as written and maps it by name or by number.
                object defval = Serialization.Properties.Resources.HighestSTLead;
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Cardio Perfect ST", valname);
                return (LeadID)Enum.Parse(typeof(LeadID), obj.ToString(), true);
            }
        }
        /// <summary>
        /// Same unboxing rule as QTdLeadCount: a string value in the registry makes the cast throw.
        /// </summary>
        public int HighestSTMethod
        {
            get
            {
                string valname = "HighestSTMethod";
                object defval = Int32.Parse(Serialization.Properties.Resources.HighestSTMethod.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Cardio Perfect ST", valname);
                return (int)obj;
            }
        }
        public STPoint STPoint
        {
            get
            {
                string valname = "STPoint";
                object defval = Int32.Parse(Serialization.Properties.Resources.STPoint.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Cardio Perfect ST", valname);
                return (STPoint)Enum.Parse(typeof(STPoint), obj.ToString(), true);
            }
        }
        /// <summary>
        /// Even though this is a TestClass enum, it is read from the same subkey as the QTc
        /// settings.
        /// </summary>
        public TestClass.eAmplitudeUnit AmplitudeUnit
        {
            get
            {
                string valname = "AmplitudeUnit";
                object defval = Int32.Parse(Serialization.Properties.Resources.AmplitudeUnit.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Cardio Perfect", valname);
                return (TestClass.eAmplitudeUnit)Enum.Parse(typeof(TestClass.eAmplitudeUnit), obj.ToString(), true);
            }
        }
        public TestClass.eLeadOrder LeadOrder
        {
            get
            {
                string valname = "LeadOrder";
                object defval = Int32.Parse(Serialization.Properties.Resources.LeadOrder.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Cardio Perfect", valname);
                return (TestClass.eLeadOrder)Enum.Parse(typeof(TestClass.eLeadOrder), obj.ToString(), true);
            }
        }
        /// <summary>
        /// The enum is nested in XECGTestClass, but the value comes from the ST subkey.
        /// </summary>
        public XECGTestClass.eSpeedUnit SpeedUnit
        {
            get
            {
                string valname = "SpeedUnit";
                object defval = Int32.Parse(Serialization.Properties.Resources.SpeedUnit.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Cardio Perfect ST", valname);
                return (XECGTestClass.eSpeedUnit)Enum.Parse(typeof(XECGTestClass.eSpeedUnit), obj.ToString(), true);
            }
        }
        /// <summary>
        /// The FlowUnit through PredictionName settings all come from one other module subkey.
        /// </summary>
        public SPROTestClass.eFlowUnit FlowUnit
        {
            get
            {
                string valname = "FlowUnit";
                object defval = Int32.Parse(Serialization.Properties.Resources.FlowUnit.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Spiro Perfect", valname);
                return (SPROTestClass.eFlowUnit)Enum.Parse(typeof(SPROTestClass.eFlowUnit), obj.ToString(), true);
            }
        }
        public SPROTestClass.ePressureUnit PressureUnit
        {
            get
            {
                string valname = "PressureUnit";
                object defval = Int32.Parse(Serialization.Properties.Resources.PressureUnit.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Spiro Perfect", valname);
                return (SPROTestClass.ePressureUnit)Enum.Parse(typeof(SPROTestClass.ePressureUnit), obj.ToString(), true);
            }
        }
        public SPROTestClass.eTemperatureUnit TemperatureUnit
        {
            get
            {
                string valname = "TemperatureUnit";
                object defval = Int32.Parse(Serialization.Properties.Resources.TemperatureUnit.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Spiro Perfect", valname);
                return (SPROTestClass.eTemperatureUnit)Enum.Parse(typeof(SPROTestClass.eTemperatureUnit), obj.ToString(), true);
            }
        }
        /// <summary>
        /// The registry value name is "FinalResult", which differs from the property name. Renaming
        /// the property leaves the stored key unchanged.
        /// </summary>
        public SPROTestClass.eFinalResultsCalc FinalResultsCalc
        {
            get
            {
                string valname = "FinalResult";
                object defval = Int32.Parse(Serialization.Properties.Resources.FinalResult.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Spiro Perfect", valname);
                return (SPROTestClass.eFinalResultsCalc)Enum.Parse(typeof(SPROTestClass.eFinalResultsCalc), obj.ToString(), true);
            }
        }
        /// <summary>
        /// Reads the value named "PercentageParameter", not "VCParameter", and parses it into
        /// eVCParameter.
        /// </summary>
        public SPROTestClass.eVCParameter VCParameter
        {
            get
            {
                string valname = "PercentageParameter";
                object defval = Int32.Parse(Serialization.Properties.Resources.PercentageParameter.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Spiro Perfect", valname);
                return (SPROTestClass.eVCParameter)Enum.Parse(typeof(SPROTestClass.eVCParameter), obj.ToString(), true);
            }
        }
        /// <summary>
        /// Humidity, Pressure and SyringeVolume are unboxed like QTdLeadCount, so each needs a
        /// DWORD or the parsed default.
        /// </summary>
        public int Humidity
        {
            get
            {
                string valname = "Humidity";
                object defval = Int32.Parse(Serialization.Properties.Resources.Humidity.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Spiro Perfect", valname);
                return (int)obj;
            }
        }
        public int Pressure
        {
            get
            {
                string valname = "Pressure";
                object defval = Int32.Parse(Serialization.Properties.Resources.Pressure.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Spiro Perfect", valname);
                return (int)obj;
            }
        }
        public int SyringeVolume
        {
            get
            {
                string valname = "SyringeVolume";
                object defval = Int32.Parse(Serialization.Properties.Resources.SyringeVolume.Substring(2), System.Globalization.NumberStyles.HexNumber);
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Spiro Perfect", valname);
                return (int)obj;
            }
        }
        public string PredictionName
        {
            get
            {
                string valname = "PredictionName";
                object defval = Serialization.Properties.Resources.PredictionName;
                object obj = GetRegVal(defval, @"Software\CalreVan\MDW\Modules\Spiro Perfect", valname);
                // The cast succeeds only for a string registry value or the string resource
                // default. A DWORD stored here would make it throw.
                return (string)obj;
            }
        }
        public string MeasurementSystem
        {
            get
            {
                // Read from the user's regional settings key, with "1" as the fallback. The result
                // is returned as text, so a DWORD would come back as its digits.
                object obj = GetRegVal("1", @"Control Panel\International", "iMeasure");
                return obj.ToString();
            }
        }
        /// <summary>
        /// Returns the first non-empty value in this order: the current user's subkey, then the
        /// same path under HKEY_USERS\.DEFAULT, then defval. A value that exists but is an empty
        /// string counts as missing. When the current-user subkey is absent, the .DEFAULT lookup
        /// runs twice.
        /// </summary>
        internal object GetRegVal(object defval, string subkeyname, string valname)
        {
            // Starting from "" lets the emptiness tests below work even when neither key can be
            // opened.
            object retval = "";
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subkeyname);
            // OpenSubKey returns null for a missing key. The first lookup then switches straight
            // to the .DEFAULT profile.
            if (key == null)
                key = Microsoft.Win32.Registry.Users.OpenSubKey(".DEFAULT\\" + subkeyname);
            if (key != null)
            {
                try
                {
                    // Passing "" as the default makes a missing value look the same as an empty
                    // one, so one string comparison covers both cases.
                    retval = key.GetValue(valname, "");
                }
                finally
                {
                    // Each key is closed in a finally block, so a failing GetValue still releases
                    // the handle.
                    key.Close();
                }
            }
            // Reached for both a missing value and an empty string. For example, when the current
            // user's key exists but holds no such value, the lookup tries .DEFAULT next.
            if (retval.ToString() == "")
            {
                key = Microsoft.Win32.Registry.Users.OpenSubKey(".DEFAULT\\" + subkeyname);
                if (key != null)
                {
                    try
                    {
                        retval = key.GetValue(valname, "");
                    }
                    finally
                    {
                        key.Close();
                    }
                }
            }
            // Only here does defval win. A non-string default, such as a parsed int, is returned
            // as a boxed int, which the int getters then unbox directly.
            if (retval.ToString() == "")
                retval = defval;
            return retval;
        }
    }
}
