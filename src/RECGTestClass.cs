/*
 * Turns one ECG analysis result into an XML-serializable snapshot: a root record with interval,
 * axis and setting values, plus a list of per-lead measurements, each holding wave-part amplitudes
 * and durations. The ECGClass constructor copies analysis settings from RegSettingsClass first,
 * because the QTc and QTd calculations and every amplitude conversion depend on them. Interval
 * values go through Scale, which integer-divides by 1000 but lets the -999 sentinel through
 * unchanged. Measurement and WavePartClass convert amplitudes by dividing by 100 when the unit is
 * mm, and WavePartClass divides durations by 1000 as floating point.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using CcEcg;

namespace RenbeTor.IWS.CPWS.Serialization
{
    /// <summary>
    /// XmlSerializer writes this as a RECG element in the given namespace. Properties marked
    /// XmlAttribute become attributes, and the other public read/write properties become child
    /// elements.
    /// </summary>
    [ComVisible(false), XmlRoot("RECG", Namespace = "http://www.renbetor.com/iws/cpw")]
    public class RECGTestClass
    {
        #region Private Constants
        /// <summary>
        /// Sentinel for an unavailable measurement. Scale passes it through unscaled, so it appears
        /// as -999 in the output.
        /// </summary>
        private const int NULLVAL = -999;
        #endregion

        #region Private fields
        /// <summary>
        /// Source analysis object, set only by the ECGClass constructor. When it is null,
        /// LoadValues leaves every field at its initializer value.
        /// </summary>
        private ECGClass m_T = null;
        private int m_HR = 0;
        /// <summary>
        /// Interval fields hold the result of Scale on the analysis value: the value divided by
        /// 1000 and truncated, or -999 when the source reported the sentinel.
        /// </summary>
        private int m_P = 0;
        private int m_PQ = 0;
        private int m_QRS = 0;
        private int m_QT = 0;
        private int m_QTc = 0;
        private int m_QTd = 0;
        private int m_PAxis = 0;
        private int m_QRSAxis = 0;
        private int m_TAxis = 0;
        /// <summary>
        /// Stays null until LoadValues runs with a non-null source, so serializing a
        /// default-constructed instance carries no lead list.
        /// </summary>
        private List<Measurement> m_Measurements = null;
        /// <summary>
        /// These initializers apply only to the parameterless path; LoadValues overwrites all five
        /// with the registry settings.
        /// </summary>
        private QTcMethod m_QTcMethod = QTcMethod.Bazett;
        private int m_QTdLeads = 0;
        private QTdReferencePoint m_QTdReferencePoint = QTdReferencePoint.Q;
        private TestClass.eAmplitudeUnit m_AmplitudeUnit = TestClass.eAmplitudeUnit.mm;
        private TestClass.eLeadOrder m_LeadOrder = TestClass.eLeadOrder.Standard;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Parameterless constructor that XmlSerializer needs to create instances when reading XML;
        /// every field keeps its initializer.
        /// </summary>
        public RECGTestClass()
        { 
        }

        /// <summary>
        /// Stores the analysis object and fills every field from it right away; passing null gives
        /// the same state as the parameterless constructor.
        /// </summary>
        public RECGTestClass(ECGClass t)
        {
            m_T = t;
            LoadValues();
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Records which QTc formula produced QTc, so a reader can interpret that value.
        /// </summary>
        [XmlAttribute]
        public QTcMethod QTcMethod
        {
            get { return m_QTcMethod; }
            set { m_QTcMethod = value; }
        }

        /// <summary>
        /// Lead count that LoadValues passes to QTdDuration when computing QTd.
        /// </summary>
        [XmlAttribute]
        public int QTdLeads
        {
            get { return m_QTdLeads; }
            set { m_QTdLeads = value; }
        }

        [XmlAttribute]
        public QTdReferencePoint QTdReferencePoint
        {
            get { return m_QTdReferencePoint; }
            set { m_QTdReferencePoint = value; }
        }

        /// <summary>
        /// Tells whether the amplitudes in Measurements were divided by 100 (mm) or kept as raw
        /// source values.
        /// </summary>
        [XmlAttribute]
        public TestClass.eAmplitudeUnit AmplitudeUnit
        {
            get { return m_AmplitudeUnit; }
            set { m_AmplitudeUnit = value; }
        }

        [XmlAttribute]
        public TestClass.eLeadOrder LeadOrder
        {
            get { return m_LeadOrder; }
            set { m_LeadOrder = value; }
        }

        /// <summary>
        /// Copied straight from HeartRate with no scaling and no sentinel check.
        /// </summary>
        public int HR
        {
            get { return m_HR; }
            set { m_HR = value; }
        }

        public int P
        {
            get { return m_P; }
            set { m_P = value; }
        }

        public int PQ
        {
            get { return m_PQ; }
            set { m_PQ = value; }
        }

        public int QRS
        {
            get { return m_QRS; }
            set { m_QRS = value; }
        }

        public int QT
        {
            get { return m_QT; }
            set { m_QT = value; }
        }

        public int QTc
        {
            get { return m_QTc; }
            set { m_QTc = value; }
        }

        public int QTd
        {
            get { return m_QTd; }
            set { m_QTd = value; }
        }

        /// <summary>
        /// Axis values pass through Scale with factor 1, so they equal the source value, including
        /// a -999 sentinel.
        /// </summary>
        public int PAxis
        {
            get { return m_PAxis; }
            set { m_PAxis = value; }
        }

        public int QRSAxis
        {
            get { return m_QRSAxis; }
            set { m_QRSAxis = value; }
        }

        public int TAxis
        {
            get { return m_TAxis; }
            set { m_TAxis = value; }
        }

        /// <summary>
        /// Per-lead results in display order: first the limb leads in the order set by LeadOrder,
        /// then the chest leads.
        /// </summary>
        public List<Measurement> Measurements
        {
            get { return m_Measurements; }
            set { m_Measurements = value; }
        }
        #endregion
 
        #region private methods
        /// <summary>
        /// Fills every field from m_T. Settings are read first because the QTc and QTd calls and
        /// each Measurement constructor use them.
        /// </summary>
        private void LoadValues()
        {
            if (m_T!= null)
            {
                // A new settings object supplies the QTc method, QTd lead count, QTd reference
                // point, amplitude unit and lead order for this snapshot.
                RegSettingsClass rs = new RegSettingsClass();
                this.m_QTcMethod = rs.QTcMethod;
                this.m_QTdLeads = rs.QTdLeadCount;
                this.m_QTdReferencePoint = rs.QTdReferencePoint;
                m_AmplitudeUnit = rs.AmplitudeUnit;
                m_LeadOrder = rs.LeadOrder;

                m_HR = m_T.HeartRate;
                // Scale with factor 1000 truncates toward zero, e.g. 412345 becomes 412, while
                // -999 stays -999.
                m_P = Scale(m_T.PDuration(), 1000, NULLVAL);
                m_PQ = Scale(m_T.PQDuration(), 1000, NULLVAL);
                m_QRS = Scale(m_T.QRSDuration(), 1000, NULLVAL);
                m_QT = Scale(m_T.QTDuration(), 1000, NULLVAL);
                // Uses the QTc method just read from settings, so QTc and the QTcMethod attribute
                // always agree.
                m_QTc = Scale(m_T.QTcDuration(m_QTcMethod), 1000, NULLVAL);
                // QTd depends on both the lead count and the reference point from settings, and
                // both are also written out as attributes.
                m_QTd = Scale(m_T.QTdDuration(m_QTdLeads, m_QTdReferencePoint), 1000, NULLVAL);
                m_PAxis = Scale(m_T.P.Axis, 1, NULLVAL);
                m_QRSAxis = Scale(m_T.QRS.Axis, 1, NULLVAL);
                m_TAxis = Scale(m_T.T.Axis, 1, NULLVAL);
                // A lead is added only when its indexer lookup returns non-null; absent leads are
                // skipped, not padded.
                m_Measurements = new List<Measurement>();
                // Standard order lists the limb leads as I, II, III, aVR, aVL, aVF.
                if (m_LeadOrder == TestClass.eLeadOrder.Standard)
                {
                    if (m_T.LeadMeasurements["I"] != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements["I"], m_AmplitudeUnit));
                    if (m_T.LeadMeasurements["II"] != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements["II"], m_AmplitudeUnit));
                    if (m_T.LeadMeasurements["III"] != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements["III"], m_AmplitudeUnit));
                    if (m_T.LeadMeasurements["aVR"] != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements["aVR"], m_AmplitudeUnit));
                    if (m_T.LeadMeasurements["aVL"] != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements["aVL"], m_AmplitudeUnit));
                    if (m_T.LeadMeasurements["aVF"] != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements["aVF"], m_AmplitudeUnit));
                }
                else
                {
                    // Any other LeadOrder gives aVL, I, the value from MinaVR(), II, aVF, III,
                    // with MinaVR() standing in place of aVR.
                    if (m_T.LeadMeasurements["aVL"] != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements["aVL"], m_AmplitudeUnit));
                    if (m_T.LeadMeasurements["I"] != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements["I"], m_AmplitudeUnit));
                    // The Measurement built from this lead reports its LeadID as "-aVR" when its
                    // Lead is minus_aVR.
                    if (m_T.LeadMeasurements.MinaVR() != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements.MinaVR(), m_AmplitudeUnit));
                    if (m_T.LeadMeasurements["II"] != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements["II"], m_AmplitudeUnit));
                    if (m_T.LeadMeasurements["aVF"] != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements["aVF"], m_AmplitudeUnit));
                    if (m_T.LeadMeasurements["III"] != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements["III"], m_AmplitudeUnit));
                }
                // Decides where V3R goes: true only when V3 exists together with at least one of
                // V7, V8 or V9.
                bool hasstandardv3r = false;
                if (m_T.LeadMeasurements.HasLead(LeadID.V3))
                {
                    if (m_T.LeadMeasurements.HasLead(LeadID.V7) || m_T.LeadMeasurements.HasLead(LeadID.V8) || m_T.LeadMeasurements.HasLead(LeadID.V9))
                    {
                        hasstandardv3r = true;
                    }
                }

                // When the flag is set, V3R is placed ahead of V1; otherwise it goes right after
                // V3. Either way it appears at most once.
                if (hasstandardv3r)
                {
                    if (m_T.LeadMeasurements["V3R"] != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V3R"], m_AmplitudeUnit));
                }
                // Chest leads follow in pairs, V1 then V1R, V2 then V2R, and so on, each added
                // only when present.
                if (m_T.LeadMeasurements["V1"] != null)
                    m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V1"], m_AmplitudeUnit));
                if (m_T.LeadMeasurements["V1R"] != null)
                    m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V1R"], m_AmplitudeUnit));
                if (m_T.LeadMeasurements["V2"] != null)
                    m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V2"], m_AmplitudeUnit));
                if (m_T.LeadMeasurements["V2R"] != null)
                    m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V2R"], m_AmplitudeUnit));
                if (m_T.LeadMeasurements["V3"] != null)
                    m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V3"], m_AmplitudeUnit));
                // The other half of the V3R placement: here it sits between V3 and V4.
                if (!hasstandardv3r)
                {
                    if (m_T.LeadMeasurements["V3R"] != null)
                        m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V3R"], m_AmplitudeUnit));
                }
                if (m_T.LeadMeasurements["V4"] != null)
                    m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V4"], m_AmplitudeUnit));
                if (m_T.LeadMeasurements["V4R"] != null)
                    m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V4R"], m_AmplitudeUnit));
                if (m_T.LeadMeasurements["V5"] != null)
                    m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V5"], m_AmplitudeUnit));
                if (m_T.LeadMeasurements["V5R"] != null)
                    m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V5R"], m_AmplitudeUnit));
                if (m_T.LeadMeasurements["V6"] != null)
                    m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V6"], m_AmplitudeUnit));
                if (m_T.LeadMeasurements["V6R"] != null)
                    m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V6R"], m_AmplitudeUnit));
                // V7 closes the list; any lead not named in this method never reaches
                // Measurements.
                if (m_T.LeadMeasurements["V7"] != null)
                    m_Measurements.Add(new Measurement(m_T.LeadMeasurements["V7"], m_AmplitudeUnit));
            }
        }
        
        /// <summary>
        /// Integer division, so fractions are dropped toward zero (e.g. -1500 / 1000 gives -1). A
        /// value equal to nullval is returned as is, so the sentinel survives scaling.
        /// </summary>
        private int Scale(int val, int factor, int nullval)
        {
            int retval = nullval;
            // Only an exact match with nullval skips division; other negative values are divided
            // normally.
            if (val != nullval)
                retval = val / factor;
            return retval;
        }
        #endregion  

    }

    /// <summary>
    /// Measurements of one lead, with amplitudes already converted to the unit chosen by the owning
    /// RECGTestClass.
    /// </summary>
    [ComVisible(false)]
    public class Measurement
    {
        #region Private fields
        private string m_LeadID = "";
        private string m_QRSType = "";
        private double m_PPos = 0.0;
        private double m_PNeg = 0.0;
        private WavePartClass m_Q = null;
        private WavePartClass m_R = null;
        private WavePartClass m_S = null;
        private WavePartClass m_RAcc = null;
        private WavePartClass m_SAcc = null;
        private WavePartClass m_R2Acc = null;
        private WavePartClass m_S2Acc = null;
        private double m_ST0 = 0.0;
        private double m_ST20 = 0.0;
        private double m_ST40 = 0.0;
        private double m_ST60 = 0.0;
        private double m_ST80 = 0.0;
        private double m_TPos = 0.0;
        private double m_TNeg = 0.0;
        private WavePartClass m_I = null;
        private WavePartClass m_K = null;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Needed by XmlSerializer to rebuild list items; strings stay empty and wave parts stay
        /// null.
        /// </summary>
        public Measurement()
        { 
        }

        /// <summary>
        /// lm must be non-null, since its members are read without a check; LoadValues ensures this
        /// by testing each lookup first.
        /// </summary>
        public Measurement(LeadMeasurementClass lm, TestClass.eAmplitudeUnit amplitudeunit)
        {
            m_LeadID = "";
            m_QRSType = "";
            m_PPos = 0.0;
            m_PNeg = 0.0;
            m_Q = null;
            m_R = null;
            m_S = null;
            m_RAcc = null;
            m_SAcc = null;
            m_R2Acc = null;
            m_S2Acc = null;
            m_ST0 = 0.0;
            m_ST20 = 0.0;
            m_ST40 = 0.0;
            m_ST60 = 0.0;
            m_ST80 = 0.0;
            m_TPos = 0.0;
            m_TNeg = 0.0;
            m_I = null;
            m_K = null;

            // Lead names come from the enum except where an explicit case gives a different
            // display string.
            switch (lm.Lead)
            {
                case CcEcg.LeadID.I:
                    m_LeadID = "I";
                    break;
                // Upside Down Lead ID's
                case CcEcg.LeadID.minus_aVR:
                    // A C# enum member name cannot contain a minus sign, so this text has to be
                    // supplied here and not by ToString.
                    m_LeadID = "-aVR";
                    break;

                // Every other lead uses its enum member name, e.g. V3R becomes "V3R".
                default:
                    m_LeadID = lm.Lead.ToString();
                    break;
            }
        
            m_QRSType = lm.QrsType;
            // In mm mode, raw amplitudes are divided by 100 as doubles, e.g. 150 becomes 1.5; in
            // any other unit they are copied unchanged.
            m_PPos = amplitudeunit == TestClass.eAmplitudeUnit.mm ? (double)lm.PPos / 100.0 : (double)lm.PPos;
            m_PNeg = amplitudeunit == TestClass.eAmplitudeUnit.mm ? (double)lm.PNeg / 100.0 : (double)lm.PNeg;
            // Each wave part is wrapped with the same unit, so its amplitude follows the same
            // divide-by-100 rule as PPos.
            m_Q = new WavePartClass(lm.Q, amplitudeunit);
            m_R = new WavePartClass(lm.R, amplitudeunit);
            m_S = new WavePartClass(lm.S, amplitudeunit);
            m_RAcc = new WavePartClass(lm.RAcc, amplitudeunit);
            m_SAcc = new WavePartClass(lm.SAcc, amplitudeunit);
            m_R2Acc = new WavePartClass(lm.R2Acc, amplitudeunit);
            m_S2Acc = new WavePartClass(lm.S2Acc, amplitudeunit);
            // ST levels are read at J and at J20, J40, J60 and J80 and stored as ST0 to ST80,
            // converted like the other amplitudes.
            m_ST0 = amplitudeunit == TestClass.eAmplitudeUnit.mm ? (double)lm.ST.get_Level(STPoint.J) / 100.0 : (double)lm.ST.get_Level(STPoint.J);
            m_ST20 = amplitudeunit == TestClass.eAmplitudeUnit.mm ? (double)lm.ST.get_Level(STPoint.J20) / 100.0 : (double)lm.ST.get_Level(STPoint.J20);
            m_ST40 = amplitudeunit == TestClass.eAmplitudeUnit.mm ? (double)lm.ST.get_Level(STPoint.J40) / 100.0 : (double)lm.ST.get_Level(STPoint.J40);
            m_ST60 = amplitudeunit == TestClass.eAmplitudeUnit.mm ? (double)lm.ST.get_Level(STPoint.J60) / 100.0 : (double)lm.ST.get_Level(STPoint.J60);
            m_ST80 = amplitudeunit == TestClass.eAmplitudeUnit.mm ? (double)lm.ST.get_Level(STPoint.J80) / 100.0 : (double)lm.ST.get_Level(STPoint.J80);
            m_TPos = amplitudeunit == TestClass.eAmplitudeUnit.mm ? (double)lm.TPos / 100.0 : (double)lm.TPos;
            m_TNeg = amplitudeunit == TestClass.eAmplitudeUnit.mm ? (double)lm.TNeg / 100.0 : (double)lm.TNeg;
            m_I = new WavePartClass(lm.I, amplitudeunit);
            m_K = new WavePartClass(lm.K, amplitudeunit);
        }
        #endregion

        #region Public properties
        public string LeadID
        {
            get { return m_LeadID; }
            set { m_LeadID = value; }
        }

        public string QRSType
        {
            get { return m_QRSType; }
            set { m_QRSType = value; }
        }

        public double PPos
        {
            get { return m_PPos; }
            set { m_PPos = value; }
        }

        public double PNeg
        {
            get { return m_PNeg; }
            set { m_PNeg = value; }
        }

        public WavePartClass Q
        {
            get { return m_Q; }
            set { m_Q = value; }
        }

        public WavePartClass R
        {
            get { return m_R; }
            set { m_R = value; }
        }

        public WavePartClass S
        {
            get { return m_S; }
            set { m_S = value; }
        }

        public WavePartClass RAcc
        {
            get { return m_RAcc; }
            set { m_RAcc = value; }
        }

        public WavePartClass SAcc
        {
            get { return m_SAcc; }
            set { m_SAcc = value; }
        }

        public WavePartClass R2Acc
        {
            get { return m_R2Acc; }
            set { m_R2Acc = value; }
        }

        public WavePartClass S2Acc
        {
            get { return m_S2Acc; }
            set { m_S2Acc = value; }
        }

        public double ST0
        {
            get { return m_ST0; }
            set { m_ST0 = value; }
        }

        public double ST20
        {
            get { return m_ST20; }
            set { m_ST20 = value; }
        }

        public double ST40
        {
            get { return m_ST40; }
            set { m_ST40 = value; }
        }

        public double ST60
        {
            get { return m_ST60; }
            set { m_ST60 = value; }
        }

        public double ST80
        {
            get { return m_ST80; }
            set { m_ST80 = value; }
        }

        public double TPos
        {
            get { return m_TPos; }
            set { m_TPos = value; }
        }

        public double TNeg
        {
            get { return m_TNeg; }
            set { m_TNeg = value; }
        }

        public WavePartClass I
        {
            get { return m_I; }
            set { m_I = value; }
        }

        public WavePartClass K
        {
            get { return m_K; }
            set { m_K = value; }
        }
        #endregion                
    }

    /// <summary>
    /// Amplitude and duration of one wave component, as XML child elements of a Measurement.
    /// </summary>
    [ComVisible(false)]
    public class WavePartClass
    {
        #region Private fields
        private double m_Amplitude = 0.0;
        private double m_Duration = 0.0;       
        #endregion

        #region Public Constructor
        /// <summary>
        /// Parameterless constructor for XmlSerializer; both values stay 0.0.
        /// </summary>
        public WavePartClass()
        { 
            
        }

        /// <summary>
        /// wavepart must be non-null, because both of its members are read without a check.
        /// </summary>
        public WavePartClass(IWavePart wavepart, TestClass.eAmplitudeUnit amplitudeunit)
        {
            // Converted like the other amplitudes: in mm mode 250 becomes 2.5, otherwise the raw
            // value is kept.
            m_Amplitude = amplitudeunit == TestClass.eAmplitudeUnit.mm? (double)wavepart.Amplitude / 100.0 : (double)wavepart.Amplitude;
            // Duration is always divided by 1000 as a double, whatever the amplitude unit, so 88
            // becomes 0.088 with no truncation, unlike Scale.
            m_Duration = (double)wavepart.Duration / 1000.0;
        }
        #endregion

        #region Public properties
        public double Amplitude
        {
            get { return m_Amplitude; }
            set { m_Amplitude = value; }
        }

        public double Duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }
        #endregion
    }
}
