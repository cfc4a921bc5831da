/*
 * Builds a serializable summary of an exercise ECG test from a COM test object, for XML output
 * under the XECG root. The constructor that takes a test stores it and calls LoadValues once.
 * LoadValues reads unit and ST settings from RegSettingsClass, then fills in the maxima, durations
 * and highest-ST values. It then walks the test's event list in order to produce comment, blood
 * pressure and ST rows, carrying the latest load, METS, PQ/QRS and blood pressure forward into
 * each following ST row. BPEvent, CommentEvent and STEvent are plain property holders, and only
 * BPEvent derives a value, its rate pressure product, in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using RenbeTor.IWS.CPWS.Serialization.Properties;

namespace RenbeTor.IWS.CPWS.Serialization
{
    #region XECG (Main Class Set)

    /// <summary>
    /// Properties marked XmlAttribute become attributes of the root element, and the other public
    /// read/write properties become child elements. Values come only from the constructor that
    /// takes a test; the parameterless one leaves every field at its default.
    /// </summary>
    [ComVisible(false)]
    [XmlRoot("XECG", Namespace = "http://www.renbetor.com/iws/cpw")]
    public class XECGTestClass
    {
        /// <summary>
        /// The COM test object read by LoadValues. It stays null when the instance is built through
        /// the parameterless constructor, so LoadValues must only run after it is set.
        /// </summary>
        private CcXEcg.XECGClass mT = null;

        private string mDevice = "";
        private string mProtocol = "";
        private int mTargetHR = 0;

        /// <summary>
        /// These placeholders hold zeros and phaseNone, so the XML still holds complete elements
        /// when the test yields no blood pressure, workload or highest-ST result. LoadValues
        /// overwrites their members in place rather than replacing the objects.
        /// </summary>
        private MaxHRClass mMaxHR = new MaxHRClass(0, 0, CcProtocol.PhaseType.phaseNone, 0, 0);
        private MaxBPClass mMaxBP = new MaxBPClass(0, 0, CcProtocol.PhaseType.phaseNone, new BPClass(0, 0));
        private MaxWLClass mMaxWL = new MaxWLClass(0, 0, CcProtocol.PhaseType.phaseNone, new WLClass(0.0, 0.0, 0.0));

        private int mTestDuration = 0;
        private int mExercisePhaseDuration = 0;
        private int mExercisePhaseStages = 0;
        private int mLastStageDuration = 0;
        private int mRecoveryPhaseDuration = 0;

        private HighestSTEventClass mHighestST = new HighestSTEventClass(0, 0, CcProtocol.PhaseType.phaseNone, 0.0, "");

        /// <summary>
        /// These stay null until LoadValues creates them, so an instance built with the
        /// parameterless constructor keeps them null unless they are assigned.
        /// </summary>
        private List<CommentEvent> mCommentEvents = null;
        private List<BPEvent> mBPEvents = null;
        private List<STEvent> mSTEvents = null;

        private CcEcg.STPoint mSTPoint = CcEcg.STPoint.end;
        /// <summary>
        /// Multiplied into raw treadmill loads before rounding. When a maximum workload exists,
        /// LoadValues sets it to 0.0006215 for mph, 0.001 for kph or 1.0 for other devices. The
        /// event loop reuses whatever value is current, so with no maximum workload event the
        /// default shown here stays in force.
        /// </summary>
        private Double mLoadFactor = 0.0006215; //km to miles conversion

        private eWorkLoadUnit mWorkLoadUnit = eWorkLoadUnit.Watt;
        /// <summary>
        /// Read from settings and used only to choose the treadmill unit and load factor. It has no
        /// property, so it is not serialized.
        /// </summary>
        private eSpeedUnit mSpeedUnit = eSpeedUnit.mph;
        private TestClass.eAmplitudeUnit mAmplitudeUnit = TestClass.eAmplitudeUnit.mm;

        [ComVisible(false)]
        public enum eSpeedUnit { kph, mph};
        [ComVisible(false)]
        public enum eWorkLoadUnit { Watt, kph, mph};

        /// <summary>
        /// XmlSerializer creates instances through a parameterless constructor when deserializing,
        /// so this one must stay public.
        /// </summary>
        public XECGTestClass()
        { 
        }

        /// <summary>
        /// All values are loaded at construction, and t must be non-null because LoadValues reads
        /// its members immediately.
        /// </summary>
        public XECGTestClass(CcXEcg.XECGClass t)
        {
            mT = t;
            this.LoadValues();
        }

        /// <summary>
        /// Stays Watt unless LoadValues finds a maximum workload on a treadmill test, where it
        /// becomes mph or kph to match the speed unit setting.
        /// </summary>
        [XmlAttribute]
        public eWorkLoadUnit WorkLoadUnit
        {
            get { return mWorkLoadUnit; }
            set { mWorkLoadUnit = value; }
        }
        [XmlAttribute]
        public TestClass.eAmplitudeUnit AmplitudeUnit
        {
            get { return mAmplitudeUnit; }
            set { mAmplitudeUnit = value; }
        }
        [XmlAttribute]
        public CcEcg.STPoint STPoint
        {
            get { return mSTPoint; }
            set { mSTPoint = value; }
        }

        public string Device
        {
            get { return mDevice; }
            set { mDevice = value; }
        }
        public string Protocol
        {
            get { return mProtocol; }
            set { mProtocol = value; }
        }
        public int TargetHR
        {
            get { return mTargetHR; }
            set { mTargetHR = value; }
        }
        public int TestDuration
        {
            get { return mTestDuration; }
            set { mTestDuration = value; }
        }
        public int ExercisePhaseDuration
        {
            get { return mExercisePhaseDuration; }
            set { mExercisePhaseDuration = value; }
        }
        public int ExercisePhaseStages
        {
            get { return mExercisePhaseStages; }
            set { mExercisePhaseStages = value; }
        }
        public int LastStageDuration
        {
            get { return mLastStageDuration; }
            set { mLastStageDuration = value; }
        }
        public int RecoveryPhaseDuration
        {
            get { return mRecoveryPhaseDuration; }
            set { mRecoveryPhaseDuration = value; }
        }
        public MaxHRClass MaxHR
        {
            get { return mMaxHR; }
            set { mMaxHR = value; }
        }
        public MaxBPClass MaxBP
        {
            get { return mMaxBP; }
            set { mMaxBP = value; }
        }
        public MaxWLClass MaxWL
        {
            get { return mMaxWL; }
            set { mMaxWL = value; }
        }
        public HighestSTEventClass HighestST
        {
            get { return mHighestST; }
            set { mHighestST = value; }
        }
        public List<CommentEvent> CommentEvents
        {
            get { return mCommentEvents; }
            set { mCommentEvents = value; }
        }
        public List<BPEvent> BPEvents
        {
            get { return mBPEvents; }
            set { mBPEvents = value; }
        }
        public List<STEvent> STEvents
        {
            get { return mSTEvents; }
            set { mSTEvents = value; }
        }

        /// <summary>
        /// Runs once from the constructor. It fills the fields in order: settings, device and
        /// protocol, maxima, durations, highest ST, and finally the event rows. The event walk
        /// depends on mLoadFactor having been chosen by the maximum workload block first.
        /// </summary>
        private void LoadValues()
        {

            // Settings are read before anything else because the amplitude unit, ST point and
            // speed unit drive the conversions below.
            RegSettingsClass rs = new RegSettingsClass();
            mAmplitudeUnit = rs.AmplitudeUnit;
            CcEcg.LeadID stLead = rs.HighestSTLead;
            int highestSTMethod = rs.HighestSTMethod;
            mSpeedUnit = rs.SpeedUnit;
            mSTPoint = rs.STPoint;
            // Maps the device type to display text, and any device type not listed is written as
            // "Unknown".
            switch (mT.Device)
            {
                case CcProtocol.DeviceType.devTreadmill:
                    mDevice = "Treadmill";
                    break;
                case CcProtocol.DeviceType.devErgonmeter:
                    mDevice = "Ergometer";
                    break;
                case CcProtocol.DeviceType.devBP:
                    mDevice = "Blood Pressure";
                    break;
                case CcProtocol.DeviceType.devPrinter:
                    mDevice = "Printer";
                    break;
                default:
                    mDevice = "Unknown";
                    break;
            }

            mProtocol = mT.Protocol;
            mTargetHR = mT.TargetHeartrate;

            int maxHR_Heartrate = 0;
            int maxHR_Time = 0;
            // MaxHeartrate returns the time and rate through out parameters. RelativeTime then
            // gives the relative time and the phase for that absolute time.
            mT.MaxHeartrate(out maxHR_Time, out maxHR_Heartrate);
            int maxHR_RelTime;
            CcProtocol.PhaseType maxHR_Phase;
            mT.RelativeTime(maxHR_Time, out maxHR_RelTime, out maxHR_Phase);
            mMaxHR.Time = maxHR_Time;
            mMaxHR.RelTime = maxHR_RelTime;
            mMaxHR.Phase = maxHR_Phase;
            mMaxHR.Rate = maxHR_Heartrate;
            // Percent of target, rounded to one decimal through the string round trip. A rate of
            // 152 with a target of 160 gives 95.0, and 145 of 160 gives 90.625, stored as 90.6.
            mMaxHR.TargetPercent = double.Parse(((double)maxHR_Heartrate / mTargetHR * 100.0).ToString("#0.0"));

            // When MaxBP returns null, mMaxBP keeps its zero placeholder with phaseNone.
            CcXEcg.BPEvent maxBP = mT.MaxBP();
            int maxBP_Time = 0;
            int maxBP_RelTime = 0;
            CcProtocol.PhaseType maxBP_Phase = CcProtocol.PhaseType.phaseNone;
            if (maxBP != null)
            {
                maxBP_Time = maxBP.Time;
                mT.RelativeTime(maxBP_Time, out maxBP_RelTime, out maxBP_Phase);
                mMaxBP.BP.Systolic = maxBP.Systolic;
                mMaxBP.BP.Diastolic = maxBP.Diastolic;
                mMaxBP.Time = maxBP_Time;
                mMaxBP.RelTime = maxBP_RelTime;
                mMaxBP.Phase = maxBP_Phase;
            }

            // When MaxWorkload returns null, mMaxWL keeps its placeholder, and the work load unit
            // and load factor keep their defaults.
            CcXEcg.LoadChangeEvent maxWL = mT.MaxWorkload();
            int maxWL_Time = 0;
            int maxWL_RelTime = 0;
            Double maxWL_Load = 0.0;
            Double maxWL_Level = 0.0;
            Double maxWL_METS = 0.0;
            CcProtocol.PhaseType maxWL_Phase = CcProtocol.PhaseType.phaseNone;
            if (maxWL != null)
            {
                maxWL_Time = maxWL.Time;
                mT.RelativeTime(maxWL_Time, out maxWL_RelTime, out maxWL_Phase);
                maxWL_Load = maxWL.Load;
                // The level arrives as an integer in tenths, so 35 becomes 3.5.
                maxWL_Level = (double)maxWL.Level / 10.0;

                // Treadmill tests take METS from the event itself. Other devices compute METS from
                // the load cast to int, which truncates it, so 99.9 is passed as 99.
                if (mT.Device == CcProtocol.DeviceType.devTreadmill)
                {
                    if (mSpeedUnit == eSpeedUnit.mph)
                    {
                        mWorkLoadUnit = eWorkLoadUnit.mph;
                        mLoadFactor = 0.0006215;
                    }
                    else
                    {
                        mWorkLoadUnit = eWorkLoadUnit.kph;
                        mLoadFactor = 0.001;
                    }
                    maxWL_METS = maxWL.Mets();
                }
                else
                {
                    mLoadFactor = 1.0;
                    maxWL_METS = mT.CalcMetsFromWatts((int)maxWL_Load);
                }

                // The string round trip through "#0.0" rounds to one decimal, so the XML holds the
                // figure as displayed: 12.345 becomes "12.3" and then 12.3. ToString and Parse both
                // use the current culture, so the decimal separator matches in both steps.
                mMaxWL.WL.Load = double.Parse((maxWL_Load * mLoadFactor).ToString("#0.0")); //displayed float is different than actual float
                // Level and METS get the same one-decimal rounding as the load, so 3.46 is stored
                // as 3.5.
                mMaxWL.WL.Level = double.Parse(maxWL_Level.ToString("#0.0"));
                mMaxWL.WL.METS = double.Parse(maxWL_METS.ToString("#0.0"));
                mMaxWL.Time = maxWL_Time;
                mMaxWL.RelTime = maxWL_RelTime;
                mMaxWL.Phase = maxWL_Phase;
            }

            // Durations come straight from the test. The exercise stage count is not read here; it
            // is set at the end from the ST events.
            mTestDuration = mT.Duration;
            mExercisePhaseDuration = mT.PhaseDuration(CcProtocol.PhaseType.phaseExercise);
            mLastStageDuration = mT.LastStageDuration(CcProtocol.PhaseType.phaseExercise);
            mRecoveryPhaseDuration = mT.PhaseDuration(CcProtocol.PhaseType.phaseRecovery);

            CcXEcg.STEvent highestST = null;
            int highestST_Time = 0;
            int highestST_RelTime = 0;
            CcProtocol.PhaseType highestST_Phase = CcProtocol.PhaseType.phaseNone;
            int highestST_Stage = 0;
            double highestST_Level = 0.0;
            // The method comes from settings. With 0 all highest-ST values stay zero. With 1 the
            // code finds the highest ST for the configured lead and reads that lead's level. With
            // 2 it asks without a lead and keeps only the time, phase and relative time, so the
            // level stays 0. Any other value behaves like 0.
            switch (highestSTMethod)
            {
                case 0:
                    break;
                case 1:
                    highestST = mT.HighestST(stLead, mSTPoint);
                    if (highestST != null)
                    {
                        // Scans the event's measurements for the configured lead. If none matches,
                        // the time, phase and level stay zero even though an event was returned.
                        foreach (CcXEcg.STMeasurement m in highestST.STMeasurements)
                        {
                            CcXEcg.STMeasurementClass m2 = (CcXEcg.STMeasurementClass)Marshal.CreateWrapperOfType(m, typeof(CcXEcg.STMeasurementClass));
                            if (m2.Lead == stLead)
                            {
                                highestST_Time = highestST.Time;
                                // PhaseAndStageAt fills the phase and stage, but RelativeTime runs
                                // next and overwrites the phase. The stage is not stored in
                                // mHighestST.
                                mT.PhaseAndStageAt(highestST_Time, out highestST_Phase, out highestST_Stage);
                                mT.RelativeTime(highestST_Time, out highestST_RelTime, out highestST_Phase);
                                highestST_Level = m2.get_Level(mSTPoint);
                                break;
                            }
                        }
                    }
                    break;
                case 2:
                    highestST = mT.HighestST(CcEcg.LeadID.undefined, mSTPoint); //i just want the time
                    if (highestST != null)
                    {
                        highestST_Time = highestST.Time;
                        mT.PhaseAndStageAt(highestST_Time, out highestST_Phase, out highestST_Stage);
                        mT.RelativeTime(highestST_Time, out highestST_RelTime, out highestST_Phase);
                    }
                    break;
            }

            // In mm mode the raw level is divided by 100, so 150 becomes 1.5; otherwise it is kept
            // unchanged. The lead name is written from the setting even when method 0 or 2 leaves
            // no lead-specific level.
            mHighestST.Level = mAmplitudeUnit == TestClass.eAmplitudeUnit.mm ? highestST_Level / 100.0 : highestST_Level; //convert to mm
            mHighestST.Lead = stLead.ToString();
            mHighestST.Time = highestST_Time;
            mHighestST.RelTime = highestST_RelTime;
            mHighestST.Phase = highestST_Phase;

            //now process all data events
            int reltime;
            // These locals carry state across events in list order. Load, speed, METS, PQ and QRS
            // keep their last values until another event of their kind arrives. SYS and DIA are
            // cleared after each ST event.
            int exercisePhaseStages = 0;
            int PQ = 0;
            int QRS = 0;
            int SYS = 0;
            int DIA = 0;
            int stage = 0;
            Double load = 0.0;
            Double speed = 0.0;
            CcProtocol.PhaseType phase;
            Double mets = 0.0;

            mCommentEvents = new List<CommentEvent>();
            mBPEvents = new List<BPEvent>();
            mSTEvents = new List<STEvent>();
            // Events are handled in the order XEvents yields them, and event types not named in
            // the switch are ignored.
            foreach (CcXEcg.IXEcgEvent xEvent in mT.XEvents)
            {
                switch (xEvent.EventType)
                {
                    case CcXEcg.TXEcgEventType.xeCommentEvent:
                        // CreateWrapperOfType wraps the generic COM event in the specific class
                        // type so that its type-specific members, such as Comment, can be read.
                        CcXEcg.CommentEventClass c = (CcXEcg.CommentEventClass)Marshal.CreateWrapperOfType(xEvent, typeof(CcXEcg.CommentEventClass));

                        mT.PhaseAndStageAt(xEvent.Time, out phase, out stage);
                        mT.RelativeTime(xEvent.Time, out reltime, out phase);

                        // The phase tested here is the one from RelativeTime, which overwrote the
                        // phase from PhaseAndStageAt. Only exercise-phase stages are shifted up by
                        // one, so stage 0 in exercise becomes 1, while other phases keep the stage
                        // as returned.
                        if (phase == CcProtocol.PhaseType.phaseExercise) stage++;

                        mCommentEvents.Add(new CommentEvent(xEvent.Time, reltime, phase, stage, c.Comment));
                        break;
                    case CcXEcg.TXEcgEventType.xeLoadChange:
                        CcXEcg.LoadChangeEventClass lc = (CcXEcg.LoadChangeEventClass)Marshal.CreateWrapperOfType(xEvent, typeof(CcXEcg.LoadChangeEventClass));

                        // Load change events produce no row of their own. They only update the
                        // load, speed and METS copied into later ST rows.
                        mT.RelativeTime(lc.Time, out reltime, out phase);

                        load = lc.Load;
                        speed = (double)lc.Level / 10.0;

                        if (mT.Device == CcProtocol.DeviceType.devTreadmill)
                        {
                            // Treadmill loads are scaled by mLoadFactor and rounded to one
                            // decimal. For other devices the load stays as read, and only the METS
                            // value is rounded.
                            load = double.Parse((load * mLoadFactor).ToString("#0.0"));
                            mets = double.Parse(lc.Mets().ToString("#0.0"));
                        }
                        else
                        {
                            mets = mT.CalcMetsFromWatts((int)load);
                            mets = double.Parse(mets.ToString("#0.0"));
                        }
                        break;
                    case CcXEcg.TXEcgEventType.xeXAverages:
                        CcXEcg.XAveragesEventClass xa = (CcXEcg.XAveragesEventClass)Marshal.CreateWrapperOfType(xEvent, typeof(CcXEcg.XAveragesEventClass));
                        // Averages is cast to IXAverages2 to reach the duration calls. Integer
                        // division drops the remainder, so a duration of 123456 gives 123.
                        PQ = ((CcXEcg.IXAverages2)xa.Averages).PQDuration() / 1000;
                        QRS = ((CcXEcg.IXAverages2)xa.Averages).QRSDuration() / 1000;
                        break;
                    case CcXEcg.TXEcgEventType.xeBPEvent:
                        CcXEcg.BPEventClass bp = (CcXEcg.BPEventClass)Marshal.CreateWrapperOfType(xEvent, typeof(CcXEcg.BPEventClass));
                        SYS = bp.Systolic;
                        DIA = bp.Diastolic;

                        mT.PhaseAndStageAt(xEvent.Time, out phase, out stage);
                        mT.RelativeTime(xEvent.Time, out reltime, out phase);

                        if (phase == CcProtocol.PhaseType.phaseExercise) stage++;

                        // Heart rate is looked up at the event time divided by 1000 with integer
                        // division, so 65432 gives 65. The BPEvent constructor derives the rate
                        // pressure product from these values.
                        mBPEvents.Add(new BPEvent(bp.Time, reltime, phase, stage, new BPClass(bp.Systolic, bp.Diastolic), mT.get_Heartrate(xEvent.Time / 1000)));
                        break;
                    case CcXEcg.TXEcgEventType.xeSTEvent:
                        CcXEcg.STEventClass st = (CcXEcg.STEventClass)Marshal.CreateWrapperOfType(xEvent, typeof(CcXEcg.STEventClass));

                        // Unlike comment and BP events, the stage shift here tests the phase from
                        // PhaseAndStageAt, before RelativeTime replaces it.
                        mT.PhaseAndStageAt(xEvent.Time, out phase, out stage);

                        if (phase == CcProtocol.PhaseType.phaseExercise)  //evaluate stages
                        {
                            stage++;  //start at 1
                            // Overwritten on every exercise-phase ST event, so it ends as the
                            // stage of the last such event in list order, or 0 if there is none.
                            exercisePhaseStages = stage;
                        }
  
                        mT.RelativeTime(xEvent.Time, out reltime, out phase);

                        STEvent stE = new STEvent();
                        stE.Time = xEvent.Time;
                        stE.RelTime = reltime;
                        stE.Phase = phase;
                        stE.Stage = stage;

                        // Copies of the latest load change values, or zeros if no load change came
                        // before this ST event.
                        stE.WorkLoad.Load = load;
                        stE.WorkLoad.Level = speed;
                        stE.WorkLoad.METS = mets;
                        // A blood pressure reading appears only in the first ST row after it,
                        // because SYS and DIA are reset below once that row is added.
                        stE.BP.Systolic = SYS;
                        stE.BP.Diastolic = DIA;


                        // Heart rate comes from the ST event itself, not from get_Heartrate as in
                        // the BP rows.
                        stE.HR = st.Heartrate;
                        
                        stE.PQ = PQ;
                        stE.QRS = QRS;

                        foreach (CcXEcg.STMeasurement m in st.STMeasurements)
                        {
                            CcXEcg.STMeasurementClass m2 = (CcXEcg.STMeasurementClass)Marshal.CreateWrapperOfType(m, typeof(CcXEcg.STMeasurementClass));
                            // Each level is read at the configured ST point and gets the same mm
                            // conversion as the highest ST. Leads not named in the switch are
                            // skipped, and a lead missing from the measurements keeps level and
                            // slope 0.
                            double ST = m2.get_Level(mSTPoint);
                            switch (m2.Lead)
                            {
                                case CcEcg.LeadID.ieLeadI:
                                    stE.I.Level = mAmplitudeUnit == TestClass.eAmplitudeUnit.mm ? ST / 100.0 : ST; //convert to mm
                                    stE.I.Slope = m2.Slope();
                                    break;
                                case CcEcg.LeadID.ieLeadII:
                                    stE.II.Level = mAmplitudeUnit == TestClass.eAmplitudeUnit.mm ? ST / 100.0 : ST;
                                    stE.II.Slope = m2.Slope();
                                    break;
                                case CcEcg.LeadID.ieLeadIII:
                                    stE.III.Level = mAmplitudeUnit == TestClass.eAmplitudeUnit.mm ? ST / 100.0 : ST;
                                    stE.III.Slope = m2.Slope();
                                    break;
                                case CcEcg.LeadID.ieLeadaVR:
                                    stE.aVR.Level = mAmplitudeUnit == TestClass.eAmplitudeUnit.mm ? ST / 100.0 : ST;
                                    stE.aVR.Slope = m2.Slope();
                                    break;
                                case CcEcg.LeadID.ieLeadaVL:
                                    stE.aVL.Level = mAmplitudeUnit == TestClass.eAmplitudeUnit.mm ? ST / 100.0 : ST;
                                    stE.aVL.Slope = m2.Slope();
                                    break;
                                case CcEcg.LeadID.ieLeadaVF:
                                    stE.aVF.Level = mAmplitudeUnit == TestClass.eAmplitudeUnit.mm ? ST / 100.0 : ST;
                                    stE.aVF.Slope = m2.Slope();
                                    break;
                                case CcEcg.LeadID.ieLeadV1:
                                    stE.V1.Level = mAmplitudeUnit == TestClass.eAmplitudeUnit.mm ? ST / 100.0 : ST;
                                    stE.V1.Slope = m2.Slope();
                                    break;
                                case CcEcg.LeadID.ieLeadV2:
                                    stE.V2.Level = mAmplitudeUnit == TestClass.eAmplitudeUnit.mm ? ST / 100.0 : ST;
                                    stE.V2.Slope = m2.Slope();
                                    break;
                                case CcEcg.LeadID.ieLeadV3:
                                    stE.V3.Level = mAmplitudeUnit == TestClass.eAmplitudeUnit.mm ? ST / 100.0 : ST;
                                    stE.V3.Slope = m2.Slope();
                                    break;
                                case CcEcg.LeadID.ieLeadV4:
                                    stE.V4.Level = mAmplitudeUnit == TestClass.eAmplitudeUnit.mm ? ST / 100.0 : ST;
                                    stE.V4.Slope = m2.Slope();
                                    break;
                                case CcEcg.LeadID.ieLeadV5:
                                    stE.V5.Level = mAmplitudeUnit == TestClass.eAmplitudeUnit.mm ? ST / 100.0 : ST;
                                    stE.V5.Slope = m2.Slope();
                                    break;
                                case CcEcg.LeadID.ieLeadV6:
                                    stE.V6.Level = mAmplitudeUnit == TestClass.eAmplitudeUnit.mm ? ST / 100.0 : ST;
                                    stE.V6.Slope = m2.Slope();
                                    break;
                            }
                        }
                        mSTEvents.Add(stE);
                        // Cleared so that one blood pressure reading is not repeated in later ST
                        // rows.
                        SYS = 0;
                        DIA = 0;
                        break;
                }
            }

            // Zero when no ST event fell in the exercise phase.
            mExercisePhaseStages = exercisePhaseStages;
        }
    }

    #endregion XECG Classes

    #region Individual Event Classes
    /// <summary>
    /// Holds one blood pressure reading with its time, relative time, phase, stage and heart rate.
    /// </summary>
    [ComVisible(false)]
    public class BPEvent
    {
        private int mTime = 0;
        private int mRelTime = 0;
        private CcProtocol.PhaseType mPhase = CcProtocol.PhaseType.phaseNone;
        private int mStage = 0;
        private BPClass mBP = new BPClass(0, 0);
        private int mHR = 0;
        private long mRPP = 0; //rate pressure product

        /// <summary>
        /// Used by XmlSerializer; RPP stays 0 unless it is set directly.
        /// </summary>
        public BPEvent()
        { 
        }
        public BPEvent(int time, int reltime, CcProtocol.PhaseType phase, int stage, BPClass bp, int hr)
        {
            mTime = time;
            mRelTime = reltime;
            mPhase = phase;
            mStage = stage;
            mBP = bp;
            mHR = hr;
            // The product is derived only here, so systolic 180 at heart rate 150 gives 27000.
            // Changing BP or HR later through the setters leaves RPP unchanged.
            mRPP = mBP.Systolic * mHR;
        }

        public int Time
        {
            get { return mTime; }
            set { mTime = value; }
        }
        public int RelTime
        {
            get { return mRelTime; }
            set { mRelTime = value; }
        }
        public CcProtocol.PhaseType Phase
        {
            get { return mPhase; }
            set { mPhase = value; }
        }
        public int Stage
        {
            get { return mStage; }
            set { mStage = value; }
        }
        public BPClass BP
        {
            get { return mBP; }
            set { mBP = value; }
        }

        public int HR
        {
            get { return mHR; }
            set { mHR = value; }
        }
        public long RPP
        {
            get { return mRPP; }
            set { mRPP = value; }
        }
    }

    /// <summary>
    /// Holds one text comment with the time, relative time, phase and stage that LoadValues
    /// computed for it.
    /// </summary>
    [ComVisible(false)]
    public class CommentEvent
    {
        private int mTime = 0;
        private int mRelTime = 0;
        private CcProtocol.PhaseType mPhase = CcProtocol.PhaseType.phaseNone;
        private int mStage = 0;
        private string mComment = "";

        /// <summary>
        /// Parameterless so that XmlSerializer can create instances.
        /// </summary>
        public CommentEvent()
        { 
        }
        public CommentEvent(int time, int reltime, CcProtocol.PhaseType phase, int stage, string comment)
        {
            mTime = time;
            mRelTime = reltime;
            mPhase = phase;
            mStage = stage;
            mComment = comment;
        }

        public int Time
        {
            get { return mTime; }
            set { mTime = value; }
        }
        public int RelTime
        {
            get { return mRelTime; }
            set { mRelTime = value; }
        }
        public CcProtocol.PhaseType Phase
        {
            get { return mPhase; }
            set { mPhase = value; }
        }
        public int Stage
        {
            get { return mStage; }
            set { mStage = value; }
        }
        public string Comment
        {
            get { return mComment; }
            set { mComment = value; }
        }
    }

    /// <summary>
    /// Holds one row per ST event. LoadValues fills it through the parameterless constructor and
    /// the setters, and relies on the default WLClass, BPClass and LeadClass instances existing so
    /// it can set their members directly.
    /// </summary>
    [ComVisible(false)]
    public class STEvent
    {
        private int mTime = 0;
        private int mRelTime = 0;
        private CcProtocol.PhaseType mPhase = CcProtocol.PhaseType.phaseNone;
        private int mStage = 0;
        private WLClass mWorkLoad = new WLClass(0.0, 0.0, 0.0);
        private int mHR = 0;
        private BPClass mBP = new BPClass(0, 0);
        private int mPQ = 0;
        private int mQRS = 0;
        private LeadClass mI = new LeadClass(0.0, 0.0);
        private LeadClass mII = new LeadClass(0.0, 0.0);
        private LeadClass mIII = new LeadClass(0.0, 0.0);
        private LeadClass maVR = new LeadClass(0.0, 0.0);
        private LeadClass maVL = new LeadClass(0.0, 0.0);
        private LeadClass maVF = new LeadClass(0.0, 0.0);
        private LeadClass mV1 = new LeadClass(0.0, 0.0);
        private LeadClass mV2 = new LeadClass(0.0, 0.0);
        private LeadClass mV3 = new LeadClass(0.0, 0.0);
        private LeadClass mV4 = new LeadClass(0.0, 0.0);
        private LeadClass mV5 = new LeadClass(0.0, 0.0);
        private LeadClass mV6 = new LeadClass(0.0, 0.0);

        public STEvent()
        { 
        }

        /// <summary>
        /// Stores the given objects by reference in place of the default instances. LoadValues does
        /// not use this constructor.
        /// </summary>
        public STEvent(int time
                , int reltime
                , CcProtocol.PhaseType phase
                , int stage
                , WLClass workload
                , int hr
                , BPClass bp
                , int pq
                , int qrs
                , LeadClass i
                , LeadClass ii
                , LeadClass iii
                , LeadClass avr
                , LeadClass avl
                , LeadClass avf
                , LeadClass v1
                , LeadClass v2
                , LeadClass v3
                , LeadClass v4
                , LeadClass v5
                , LeadClass v6)
        {
            mTime = time;
            mRelTime = reltime;
            mPhase = phase;
            mStage = stage;
            mWorkLoad = workload;
            mHR = hr;
            mBP = bp;
            mPQ = pq;
            mQRS = qrs;
            mI = i;
            mII = ii;
            mIII = iii;
            maVR = avr;
            maVL = avl;
            maVF = avf;
            mV1 = v1;
            mV2 = v2;
            mV3 = v3;
            mV4 = v4;
            mV5 = v5;
            mV6 = v6;
        }

        public int Time
        {
            get { return mTime; }
            set { mTime = value; }
        }
        public int RelTime
        {
            get { return mRelTime; }
            set { mRelTime = value; }
        }
        public CcProtocol.PhaseType Phase
        {
            get { return mPhase; }
            set { mPhase = value; }
        }
        public int Stage
        {
            get { return mStage; }
            set { mStage = value; }
        }
        public WLClass WorkLoad
        {
            get { return mWorkLoad; }
            set { mWorkLoad = value; }
        }
        public int HR
        {
            get { return mHR; }
            set { mHR = value; }
        }
        public BPClass BP
        {
            get { return mBP; }
            set { mBP = value; }
        }
        public int PQ
        {
            get { return mPQ; }
            set { mPQ = value; }
        }
        public int QRS
        {
            get { return mQRS; }
            set { mQRS = value; }
        }
        public LeadClass I
        {
            get { return mI; }
            set { mI = value; }
        }
        public LeadClass II
        {
            get { return mII; }
            set { mII = value; }
        }
        public LeadClass III
        {
            get { return mIII; }
            set { mIII = value; }
        }
        public LeadClass aVR
        {
            get { return maVR; }
            set { maVR = value; }
        }
        public LeadClass aVL
        {
            get { return maVL; }
            set { maVL = value; }
        }
        public LeadClass aVF
        {
            get { return maVF; }
            set { maVF = value; }
        }
        public LeadClass V1
        {
            get { return mV1; }
            set { mV1 = value; }
        }
        public LeadClass V2
        {
            get { return mV2; }
            set { mV2 = value; }
        }
        public LeadClass V3
        {
            get { return mV3; }
            set { mV3 = value; }
        }
        public LeadClass V4
        {
            get { return mV4; }
            set { mV4 = value; }
        }
        public LeadClass V5
        {
            get { return mV5; }
            set { mV5 = value; }
        }
        public LeadClass V6
        {
            get { return mV6; }
            set { mV6 = value; }
        }
    }
    #endregion
}
