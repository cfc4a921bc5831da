// Stand-in of the workstation host (namespace CcEcg of its type libraries): the resting ECG test,
// its lead measurements, and the lead and ST point enums that the exercise ECG shares. Plain
// objects that hold what the caller sets. See README.md.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CcBase;

namespace CcEcg
{
    /// <summary>
    /// The resting ECG names its leads I … V9 and V1R … V6R, the exercise ECG ieLeadI … ieLeadV6:
    /// both spellings, each with a value of its own.
    /// </summary>
    public enum LeadID
    {
        undefined, I, II, III, aVR, aVL, aVF, minus_aVR, V1, V2, V3, V4, V5, V6, V7, V8, V9,
        V1R, V2R, V3R, V4R, V5R, V6R,
        ieLeadI, ieLeadII, ieLeadIII, ieLeadaVR, ieLeadaVL, ieLeadaVF,
        ieLeadV1, ieLeadV2, ieLeadV3, ieLeadV4, ieLeadV5, ieLeadV6
    }

    public enum QTcMethod { Bazett, Fridericia }

    public enum QTdReferencePoint { Q, R }

    public enum STPoint { J, J20, J40, J60, J80, end }

    [ComImport, Guid("f3a4c3e0-51d2-4d55-8a43-2f7c1c0e2001"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IECG
    {
        int HeartRate { get; }
        int PDuration();
        int PQDuration();
        int QRSDuration();
        int QTDuration();
        int QTcDuration(QTcMethod method);
        int QTdDuration(int leads, QTdReferencePoint point);
        IWave P { get; }
        IWave QRS { get; }
        IWave T { get; }
        ILeadMeasurements LeadMeasurements { get; }
    }

    [ComImport, Guid("f3a4c3e0-51d2-4d55-8a43-2f7c1c0e2002"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWave
    {
        int Axis { get; }
    }

    [ComImport, Guid("f3a4c3e0-51d2-4d55-8a43-2f7c1c0e2003"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILeadMeasurements
    {
        LeadMeasurementClass this[string name] { get; }
        LeadMeasurementClass MinaVR();
        bool HasLead(LeadID lead);
    }

    public interface IWavePart
    {
        int Amplitude { get; }
        int Duration { get; }
    }

    [ComImport, Guid("f3a4c3e0-51d2-4d55-8a43-2f7c1c0e2004"), ClassInterface(ClassInterfaceType.None)]
    public class ECGClass : IECG
    {
        public virtual extern int HeartRate { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int PDuration();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int PQDuration();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int QRSDuration();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int QTDuration();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int QTcDuration(QTcMethod method);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int QTdDuration(int leads, QTdReferencePoint point);
        public virtual extern IWave P { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern IWave QRS { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern IWave T { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern ILeadMeasurements LeadMeasurements { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    /// <summary>One lead's measurements as the caller sets them; amplitudes in µV, durations in ms.</summary>
    public class LeadMeasurementClass
    {
        public LeadMeasurementClass(LeadID lead) { Lead = lead; ST = new STLevels(); }
        public LeadID Lead { get; private set; }
        public string QrsType { get; set; }
        public int PPos { get; set; }
        public int PNeg { get; set; }
        public int TPos { get; set; }
        public int TNeg { get; set; }
        public WavePart Q { get; set; } = new WavePart();
        public WavePart R { get; set; } = new WavePart();
        public WavePart S { get; set; } = new WavePart();
        public WavePart RAcc { get; set; } = new WavePart();
        public WavePart SAcc { get; set; } = new WavePart();
        public WavePart R2Acc { get; set; } = new WavePart();
        public WavePart S2Acc { get; set; } = new WavePart();
        public WavePart I { get; set; } = new WavePart();
        public WavePart K { get; set; } = new WavePart();
        public STLevels ST { get; private set; }
    }

    public class WavePart : IWavePart
    {
        public int Amplitude { get; set; }
        public int Duration { get; set; }
    }

    /// <summary>The ST level at each point, as the caller sets it.</summary>
    public class STLevels
    {
        public Dictionary<STPoint, int> Levels = new Dictionary<STPoint, int>();

        public int get_Level(STPoint point)
        {
            int level;
            return Levels.TryGetValue(point, out level) ? level : 0;
        }
    }

    /// <summary>
    /// A resting ECG as the caller sets it; leads are looked up by name. A QTc or QTd that was not
    /// set for the arguments asked is unavailable (-999).
    /// </summary>
    public class ECGStandIn : TestStandIn, IECG, ILeadMeasurements
    {
        public int Rate, P_ms, PQ_ms, QRS_ms, QT_ms, PAxis, QRSAxis, TAxis;
        public Dictionary<QTcMethod, int> QTc = new Dictionary<QTcMethod, int>();
        public Dictionary<string, int> QTd = new Dictionary<string, int>();
        public List<LeadMeasurementClass> Leads = new List<LeadMeasurementClass>();

        public ECGStandIn() { Kind = TestType.ttECG; }

        public override Type ComClass { get { return typeof(ECGClass); } }

        /// <summary>The key under which QTd is set for a lead count and reference point.</summary>
        public static string QTdKey(int leads, QTdReferencePoint point) { return leads + "/" + point; }

        public int HeartRate { get { return Rate; } }
        public int PDuration() { return P_ms; }
        public int PQDuration() { return PQ_ms; }
        public int QRSDuration() { return QRS_ms; }
        public int QTDuration() { return QT_ms; }
        public int QTcDuration(QTcMethod method) { int v; return QTc.TryGetValue(method, out v) ? v : -999; }
        public int QTdDuration(int leads, QTdReferencePoint point) { int v; return QTd.TryGetValue(QTdKey(leads, point), out v) ? v : -999; }
        public IWave P { get { return new Wave(PAxis); } }
        public IWave QRS { get { return new Wave(QRSAxis); } }
        public IWave T { get { return new Wave(TAxis); } }
        public ILeadMeasurements LeadMeasurements { get { return this; } }
        LeadMeasurementClass ILeadMeasurements.this[string name] { get { return Leads.Find(l => l.Lead.ToString() == name); } }
        LeadMeasurementClass ILeadMeasurements.MinaVR() { return Leads.Find(l => l.Lead == LeadID.minus_aVR); }
        bool ILeadMeasurements.HasLead(LeadID lead) { return Leads.Exists(l => l.Lead == lead); }

        class Wave : IWave
        {
            public Wave(int axis) { Axis = axis; }
            public int Axis { get; private set; }
        }
    }
}
