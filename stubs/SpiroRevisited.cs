// Stand-in of the workstation host (namespace SpiroRevisited of its type libraries): the
// spirometry test, its predicted values and its efforts. Plain objects that hold what the caller
// sets; the efforts are stored as COM objects in the collection that yields them, as the library
// unwraps them. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CcBase;

namespace SpiroRevisited
{
    public enum ParameterType
    {
        FVC, FEV1, FEV1p, FEV0_5, FEV0_5p, FEV0_75, FEV0_75p, FEV2, FEV2p, FEV3, FEV3_FVC, FEV6, FEV6_FVC,
        PEF, FEF25, FEF50, FEF75, FEF25_75, FEF0_2_1_2, FEF75_85, FIF25, FIF50, FIF75,
        FIVC, FIV1, FIV1p, FIV0_5, PIF, eDuration, eCT, ePR,
        SVC_ERV, TV, IRV, IC, VC, SVC_Max, TV_OBS, IRV_Obs, IC_Obs, VC_Obs,
        MVV, MVVvt, MVVrr, MVVTV, MVV_TVpctVC, MVV_TVpctPred
    }

    public enum EffortType { EOT_FVC, EOT_SVC, EOT_MVV }

    public enum StageType { Pre, Post }

    [ComImport, Guid("9e8d7c6b-5a49-4382-a1b0-c9d8e7f65001"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISpiro
    {
        IPredictedValues PredictedValues { get; }
        IEfforts Efforts { get; }
    }

    [ComImport, Guid("9e8d7c6b-5a49-4382-a1b0-c9d8e7f65002"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPredictedValues
    {
        string PredictionName { get; }
        double GetParameter(ParameterType parameter);
    }

    [ComImport, Guid("9e8d7c6b-5a49-4382-a1b0-c9d8e7f65003"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEfforts : IEnumerable
    {
        void ReversSort();
        double GetFinalResult(ParameterType parameter, bool composite);
    }

    [ComImport, Guid("9e8d7c6b-5a49-4382-a1b0-c9d8e7f65004"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Effort
    {
        bool Selected { get; }
        int EffIndex { get; }
        StageType Stage { get; }
        EffortType EffortType { get; }
        double GetParameter(ParameterType parameter);
        bool HasParameter(ParameterType parameter);
    }

    [ComImport, Guid("9e8d7c6b-5a49-4382-a1b0-c9d8e7f65005"), ClassInterface(ClassInterfaceType.None)]
    public class SpiroClass : ISpiro
    {
        public virtual extern IPredictedValues PredictedValues { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        public virtual extern IEfforts Efforts { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    [ComImport, Guid("9e8d7c6b-5a49-4382-a1b0-c9d8e7f65006"), ClassInterface(ClassInterfaceType.None)]
    public class EffortClass
    {
    }

    /// <summary>Values by parameter as the caller sets them; one not set has no value (-999999).</summary>
    public class Values
    {
        public const double NoValue = -999999.0;
        public Dictionary<ParameterType, double> Set = new Dictionary<ParameterType, double>();

        public double GetParameter(ParameterType parameter)
        {
            double value;
            return Set.TryGetValue(parameter, out value) ? value : NoValue;
        }

        public bool HasParameter(ParameterType parameter) { return Set.ContainsKey(parameter); }
    }

    public class PredictionStandIn : Values, IPredictedValues
    {
        public string PredictionName { get; set; }
    }

    public class EffortStandIn : Values, Effort
    {
        public bool Selected { get; set; }
        public int EffIndex { get; set; }
        public StageType Stage { get; set; }
        public EffortType EffortType { get; set; }
    }

    /// <summary>
    /// Holds the efforts; it yields them as COM objects. ReversSort orders them by EffIndex from
    /// high to low. GetFinalResult looks at the selected efforts that hold the parameter: the
    /// highest value when composite, else the value of the best effort, the one with the largest
    /// FVC + FEV1 (the first of equals).
    /// </summary>
    public class EffortList : ComItems<EffortStandIn>, IEfforts
    {
        public void Add(EffortStandIn e) { Add(e, typeof(Effort), typeof(EffortClass)); }

        public void ReversSort()
        {
            List<EffortStandIn> sorted = new List<EffortStandIn>(Items);
            sorted.Sort((a, b) => b.EffIndex.CompareTo(a.EffIndex));
            Items = sorted;
        }

        public double GetFinalResult(ParameterType parameter, bool composite)
        {
            EffortStandIn best = null;
            double result = Values.NoValue;
            foreach (EffortStandIn e in Items.FindAll(x => x.Selected && x.HasParameter(parameter)))
            {
                if (composite ? e.GetParameter(parameter) > result : best == null || Score(e) > Score(best))
                {
                    best = e;
                    result = e.GetParameter(parameter);
                }
            }
            return result;
        }

        static double Score(EffortStandIn e)
        {
            return (e.HasParameter(ParameterType.FVC) ? e.GetParameter(ParameterType.FVC) : 0) + (e.HasParameter(ParameterType.FEV1) ? e.GetParameter(ParameterType.FEV1) : 0);
        }
    }

    public class SpiroStandIn : TestStandIn, ISpiro
    {
        public PredictionStandIn Prediction = new PredictionStandIn();
        public EffortList EffortList = new EffortList();

        public SpiroStandIn() { Kind = TestType.ttSpiro; }

        public override Type ComClass { get { return typeof(SpiroClass); } }

        public IPredictedValues PredictedValues { get { return Prediction; } }
        public IEfforts Efforts { get { return EffortList; } }
    }
}
