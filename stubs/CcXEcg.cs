// Stand-in of the workstation host (namespace CcXEcg of its type libraries): the exercise ECG test
// and its events. Plain objects that hold what the caller sets; the events and ST measurements are
// stored as COM objects in the collections that yield them, as the library unwraps them. See
// README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CcBase;
using CcEcg;
using CcProtocol;

namespace CcXEcg
{
    public enum TXEcgEventType { xeCommentEvent, xeLoadChange, xeXAverages, xeBPEvent, xeSTEvent }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4001"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IXEcg
    {
        DeviceType Device { get; }
        string Protocol { get; }
        int TargetHeartrate { get; }
        void MaxHeartrate(out int time, out int rate);
        void RelativeTime(int time, out int reltime, out PhaseType phase);
        BPEvent MaxBP();
        LoadChangeEvent MaxWorkload();
        double CalcMetsFromWatts(int watts);
        int Duration { get; }
        int PhaseDuration(PhaseType phase);
        int LastStageDuration(PhaseType phase);
        STEvent HighestST(LeadID lead, STPoint point);
        void PhaseAndStageAt(int time, out PhaseType phase, out int stage);
        IXEcgEvents XEvents { get; }
        int get_Heartrate(int second);
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4002"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IXEcgEvents : IEnumerable
    {
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4003"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IXEcgEvent
    {
        TXEcgEventType EventType { get; }
        int Time { get; }
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4004"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface CommentEvent
    {
        string Comment { get; }
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4005"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface LoadChangeEvent
    {
        int Time { get; }
        double Load { get; }
        int Level { get; }
        double Mets();
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4006"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface XAveragesEvent
    {
        IXAverages2 Averages { get; }
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4007"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IXAverages2
    {
        int PQDuration();
        int QRSDuration();
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4008"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface BPEvent
    {
        int Time { get; }
        int Systolic { get; }
        int Diastolic { get; }
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4009"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface STEvent
    {
        int Time { get; }
        int Heartrate { get; }
        ISTMeasurements STMeasurements { get; }
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4010"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISTMeasurements : IEnumerable
    {
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4011"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface STMeasurement
    {
        LeadID Lead { get; }
        int get_Level(STPoint point);
        double Slope();
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4012"), ClassInterface(ClassInterfaceType.None)]
    public class XECGClass : IXEcg
    {
        public virtual extern DeviceType Device { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern string Protocol { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern int TargetHeartrate { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void MaxHeartrate(out int time, out int rate);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void RelativeTime(int time, out int reltime, out PhaseType phase);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern BPEvent MaxBP();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern LoadChangeEvent MaxWorkload();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern double CalcMetsFromWatts(int watts);
        public virtual extern int Duration { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int PhaseDuration(PhaseType phase);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int LastStageDuration(PhaseType phase);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern STEvent HighestST(LeadID lead, STPoint point);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void PhaseAndStageAt(int time, out PhaseType phase, out int stage);
        public virtual extern IXEcgEvents XEvents { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int get_Heartrate(int second);
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4013"), ClassInterface(ClassInterfaceType.None)]
    public class CommentEventClass : CommentEvent
    {
        public virtual extern string Comment { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4014"), ClassInterface(ClassInterfaceType.None)]
    public class LoadChangeEventClass : LoadChangeEvent
    {
        public virtual extern int Time { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern double Load { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern int Level { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern double Mets();
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4015"), ClassInterface(ClassInterfaceType.None)]
    public class XAveragesEventClass : XAveragesEvent
    {
        public virtual extern IXAverages2 Averages { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4016"), ClassInterface(ClassInterfaceType.None)]
    public class BPEventClass : BPEvent
    {
        public virtual extern int Time { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern int Systolic { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern int Diastolic { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4017"), ClassInterface(ClassInterfaceType.None)]
    public class STEventClass : STEvent
    {
        public virtual extern int Time { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern int Heartrate { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern ISTMeasurements STMeasurements { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    [ComImport, Guid("2a6c1e4f-7b9d-4c3e-8f1a-0d5e6b7c4018"), ClassInterface(ClassInterfaceType.None)]
    public class STMeasurementClass : STMeasurement
    {
        public virtual extern LeadID Lead { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int get_Level(STPoint point);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern double Slope();
    }

    /// <summary>An event of the recording; Time is in milliseconds from the start.</summary>
    public abstract class XEventStandIn : IXEcgEvent
    {
        public int Time { get; set; }
        public abstract TXEcgEventType EventType { get; }
        /// <summary>The COM class type that the event is handed as.</summary>
        public abstract Type ComClass { get; }
    }

    public class CommentStandIn : XEventStandIn, CommentEvent
    {
        public string Comment { get; set; }
        public override TXEcgEventType EventType { get { return TXEcgEventType.xeCommentEvent; } }
        public override Type ComClass { get { return typeof(CommentEventClass); } }
    }

    /// <summary>A load change: Load in watts, or on a treadmill the speed in metres per hour; Level in tenths.</summary>
    public class LoadChangeStandIn : XEventStandIn, LoadChangeEvent
    {
        public double Load { get; set; }
        public int Level { get; set; }
        public double METS;
        public double Mets() { return METS; }
        public override TXEcgEventType EventType { get { return TXEcgEventType.xeLoadChange; } }
        public override Type ComClass { get { return typeof(LoadChangeEventClass); } }
    }

    /// <summary>Averages; PQ and QRS durations in microseconds.</summary>
    public class AveragesStandIn : XEventStandIn, XAveragesEvent, IXAverages2
    {
        public int PQ, QRS;
        public IXAverages2 Averages { get { return this; } }
        public int PQDuration() { return PQ; }
        public int QRSDuration() { return QRS; }
        public override TXEcgEventType EventType { get { return TXEcgEventType.xeXAverages; } }
        public override Type ComClass { get { return typeof(XAveragesEventClass); } }
    }

    public class PressureStandIn : XEventStandIn, BPEvent
    {
        public int Systolic { get; set; }
        public int Diastolic { get; set; }
        public override TXEcgEventType EventType { get { return TXEcgEventType.xeBPEvent; } }
        public override Type ComClass { get { return typeof(BPEventClass); } }
    }

    public class STStandIn : XEventStandIn, STEvent
    {
        public int Heartrate { get; set; }
        public STMeasurementList Measurements = new STMeasurementList();
        public ISTMeasurements STMeasurements { get { return Measurements; } }
        public override TXEcgEventType EventType { get { return TXEcgEventType.xeSTEvent; } }
        public override Type ComClass { get { return typeof(STEventClass); } }
    }

    /// <summary>One lead's ST measurement: its level (µV) at each point, and its slope.</summary>
    public class STMeasurementStandIn : STLevels, STMeasurement
    {
        public STMeasurementStandIn(LeadID lead) { Lead = lead; }
        public LeadID Lead { get; private set; }
        public double SlopeValue;
        public double Slope() { return SlopeValue; }
    }

    /// <summary>Holds the ST measurements; it yields them as COM objects.</summary>
    public class STMeasurementList : ComItems<STMeasurementStandIn>, ISTMeasurements
    {
        public void Add(STMeasurementStandIn m) { Add(m, typeof(STMeasurement), typeof(STMeasurementClass)); }
    }

    /// <summary>Holds the events in order; it yields them as COM objects.</summary>
    public class XEventList : ComItems<XEventStandIn>, IXEcgEvents
    {
        public void Add(XEventStandIn e) { Add(e, typeof(IXEcgEvent), e.ComClass); }
    }

    /// <summary>
    /// An exercise ECG as the caller sets it. RelativeTime and PhaseAndStageAt answer from the
    /// table of stages (AddStage, in order of start time): the stage that holds the time, its
    /// phase, its number within the phase from 0, and the time from the phase's start. HighestST
    /// is the ST event with the largest deviation (level above or below 0) at the point in the lead
    /// (any lead for undefined).
    /// </summary>
    public class XECGStandIn : TestStandIn, IXEcg
    {
        public DeviceType Device { get; set; }
        public string Protocol { get; set; }
        public int TargetHeartrate { get; set; }
        public int Duration { get; set; }
        public int MaxHRTime, MaxHRRate;
        public PressureStandIn MaxPressure;
        public LoadChangeStandIn MaxLoad;
        public Dictionary<int, double> MetsPerWatts = new Dictionary<int, double>();
        public Dictionary<int, int> Heartrates = new Dictionary<int, int>();
        public Dictionary<PhaseType, int> PhaseDurations = new Dictionary<PhaseType, int>();
        public Dictionary<PhaseType, int> LastStageDurations = new Dictionary<PhaseType, int>();
        public XEventList Events = new XEventList();
        List<KeyValuePair<PhaseType, int>> m_Stages = new List<KeyValuePair<PhaseType, int>>();

        public XECGStandIn() { Kind = TestType.ttXECG; }

        public override Type ComClass { get { return typeof(XECGClass); } }

        public void AddStage(PhaseType phase, int start) { m_Stages.Add(new KeyValuePair<PhaseType, int>(phase, start)); }

        public void MaxHeartrate(out int time, out int rate) { time = MaxHRTime; rate = MaxHRRate; }
        public BPEvent MaxBP() { return MaxPressure; }
        public LoadChangeEvent MaxWorkload() { return MaxLoad; }
        public double CalcMetsFromWatts(int watts) { return Get(MetsPerWatts, watts); }
        public int PhaseDuration(PhaseType phase) { return Get(PhaseDurations, phase); }
        public int LastStageDuration(PhaseType phase) { return Get(LastStageDurations, phase); }
        public int get_Heartrate(int second) { return Get(Heartrates, second); }

        /// <summary>What the caller set for the key, else 0.</summary>
        static V Get<K, V>(Dictionary<K, V> set, K key)
        {
            V value;
            set.TryGetValue(key, out value);
            return value;
        }
        public IXEcgEvents XEvents { get { return Events; } }

        public void PhaseAndStageAt(int time, out PhaseType phase, out int stage)
        {
            int at = m_Stages.FindLastIndex(s => s.Value <= time);
            phase = at < 0 ? PhaseType.phaseNone : m_Stages[at].Key;
            PhaseType p = phase;
            stage = at < 0 ? 0 : at - m_Stages.FindIndex(s => s.Key == p);
        }

        public void RelativeTime(int time, out int reltime, out PhaseType phase)
        {
            int stage;
            PhaseAndStageAt(time, out phase, out stage);
            PhaseType p = phase;
            int first = m_Stages.FindIndex(s => s.Key == p);
            reltime = first < 0 ? time : time - m_Stages[first].Value;
        }

        public STEvent HighestST(LeadID lead, STPoint point)
        {
            STStandIn highest = null;
            int level = -1;
            foreach (XEventStandIn e in Events.Items)
            {
                STStandIn st = e as STStandIn;
                if (st == null)
                    continue;
                foreach (STMeasurementStandIn m in st.Measurements.Items)
                {
                    if ((lead == LeadID.undefined || m.Lead == lead) && Math.Abs(m.get_Level(point)) > level)
                    {
                        highest = st;
                        level = Math.Abs(m.get_Level(point));
                    }
                }
            }
            return highest;
        }
    }
}
