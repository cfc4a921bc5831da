// Stand-in of the workstation host (namespace CcAbp of its type libraries): the ambulatory blood
// pressure test, which holds its readings and events as the caller sets them and computes its
// averages over them. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CcBase;

namespace CcAbp
{
    public enum AbpFilter { afInterval, afAwake, afAsleep }

    public enum AbpMeasurementCode { None, Error, Retry }

    public enum AbpEventType { Measurement, Marker }

    [ComImport, Guid("5d7e2f10-8b3c-4e0a-9f6d-1c2b3a4d3001"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IABP
    {
        IDevice Device { get; }
        string ProtocolName { get; }
        void Average(out double systolic, out double diastolic, out double mean, out double heartrate, OleDate from, OleDate to, AbpFilter filter);
        int NrMeasurements(AbpFilter filter);
        OleDate TotalTime(AbpFilter filter);
        IABPMeasurements Measurements { get; }
        IABPEvents Events { get; }
    }

    [ComImport, Guid("5d7e2f10-8b3c-4e0a-9f6d-1c2b3a4d3002"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDevice
    {
        string DeviceName { get; }
    }

    [ComImport, Guid("5d7e2f10-8b3c-4e0a-9f6d-1c2b3a4d3003"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IABPMeasurements : IEnumerable
    {
    }

    [ComImport, Guid("5d7e2f10-8b3c-4e0a-9f6d-1c2b3a4d3004"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IABPEvents : IEnumerable
    {
    }

    public interface ABPMeasurement
    {
        DateTime DateTime { get; }
        int Systolic { get; }
        int Diastolic { get; }
        int MAP { get; }
        int HeartRate { get; }
        int PulsePressure { get; }
        int RPP { get; }
        string Comment { get; }
        bool Awake { get; }
        bool IsManual { get; }
        bool Excluded { get; }
    }

    public interface ABPEvent
    {
        DateTime DateTime { get; }
        AbpMeasurementCode Code { get; }
        AbpEventType EventType { get; }
        string Comment { get; }
    }

    [ComImport, Guid("5d7e2f10-8b3c-4e0a-9f6d-1c2b3a4d3005"), ClassInterface(ClassInterfaceType.None)]
    public class ABPClass : IABP
    {
        public virtual extern IDevice Device { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern string ProtocolName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Average(out double systolic, out double diastolic, out double mean, out double heartrate, OleDate from, OleDate to, AbpFilter filter);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int NrMeasurements(AbpFilter filter);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern OleDate TotalTime(AbpFilter filter);
        public virtual extern IABPMeasurements Measurements { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern IABPEvents Events { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    /// <summary>One reading as the caller sets it; pulse pressure and RPP follow from it.</summary>
    public class ReadingStandIn : ABPMeasurement
    {
        public DateTime DateTime { get; set; }
        public int Systolic { get; set; }
        public int Diastolic { get; set; }
        public int MAP { get; set; }
        public int HeartRate { get; set; }
        public int PulsePressure { get { return Systolic - Diastolic; } }
        public int RPP { get { return Systolic * HeartRate; } }
        public string Comment { get; set; } = "";
        public bool Awake { get; set; }
        public bool IsManual { get; set; }
        public bool Excluded { get; set; }
    }

    public class EventStandIn : ABPEvent
    {
        public DateTime DateTime { get; set; }
        public AbpMeasurementCode Code { get; set; }
        public AbpEventType EventType { get; set; }
        public string Comment { get; set; } = "";
    }

    public class ReadingList : List<ReadingStandIn>, IABPMeasurements
    {
    }

    public class EventList : List<EventStandIn>, IABPEvents
    {
    }

    /// <summary>
    /// An ABP recording. Average, NrMeasurements and TotalTime are computed over the readings that
    /// are not excluded and that the filter takes (all, awake or asleep); the window dates that
    /// Average is given are not used.
    /// </summary>
    public class ABPStandIn : TestStandIn, IABP, IDevice
    {
        public string DeviceName { get; set; }
        public string ProtocolName { get; set; }
        public ReadingList Readings = new ReadingList();
        public EventList EventList = new EventList();

        public ABPStandIn() { Kind = TestType.ttABP; }

        public override Type ComClass { get { return typeof(ABPClass); } }

        public IDevice Device { get { return DeviceName == null ? null : this; } }
        public IABPMeasurements Measurements { get { return Readings; } }
        public IABPEvents Events { get { return EventList; } }

        List<ReadingStandIn> Taken(AbpFilter filter)
        {
            return Readings.FindAll(r => !r.Excluded && (filter == AbpFilter.afInterval || r.Awake == (filter == AbpFilter.afAwake)));
        }

        public void Average(out double systolic, out double diastolic, out double mean, out double heartrate, OleDate from, OleDate to, AbpFilter filter)
        {
            List<ReadingStandIn> taken = Taken(filter);
            int n = Math.Max(taken.Count, 1);
            systolic = diastolic = mean = heartrate = 0;
            foreach (ReadingStandIn r in taken)
            {
                systolic += (double)r.Systolic / n;
                diastolic += (double)r.Diastolic / n;
                mean += (double)r.MAP / n;
                heartrate += (double)r.HeartRate / n;
            }
        }

        public int NrMeasurements(AbpFilter filter) { return Taken(filter).Count; }

        /// <summary>The time from the first to the last reading, as a date counted from 1899-12-30.</summary>
        public OleDate TotalTime(AbpFilter filter)
        {
            List<ReadingStandIn> taken = Taken(filter);
            DateTime start = new DateTime(1899, 12, 30);
            return taken.Count == 0 ? start : start + (taken[taken.Count - 1].DateTime - taken[0].DateTime);
        }
    }
}
