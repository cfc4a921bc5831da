/*
 * Turns one SpiroClass spirometry test into an object tree that XmlSerializer can write under the
 * SPRO root element. The constructor that takes a test stores it and calls LoadValues. LoadValues
 * reads unit and calculation settings from a new RegSettingsClass, then fills, in this order, a
 * PredictionClass, one Effort per selected effort, and a FinalResultsClass. Every number goes
 * through Scale, which applies the flow factor chosen from the flow unit and rounds to five
 * decimals, but returns the missing-value sentinel unchanged. The parameterless constructors leave
 * all data at defaults so the serializer can create instances when reading XML back.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SpiroRevisited;
using RenbeTor.IWS.CPWS.Serialization;
using System.Runtime.InteropServices;


namespace RenbeTor.IWS.CPWS.Serialization
{
    /// <summary>  
    /// A wrapper class to help serialize a SPRO Test Result data
    /// </summary>         
    [Serializable]
    [XmlRoot(ElementName = "SPRO", Namespace = "http://www.renbetor.com/iws/cpw")]
    [ComVisible(false)]
    public class SPROTestClass
    {
        #region SET

        /// <summary>
        /// Unit for flow values. Lm makes LoadValues multiply every flow parameter by 60, while Ls
        /// uses a factor of 1.
        /// </summary>
        [ComVisible(false)]
        public enum eFlowUnit
        {
            Ls,
            Lm
        }

        /// <summary>
        /// Copied from settings and written as an attribute; no value in this class is converted
        /// with it.
        /// </summary>
        [ComVisible(false)]
        public enum ePressureUnit
        {
            mBar,
            mmHg,
            inHg,
            kPa
        }

        [ComVisible(false)]
        public enum eTemperatureUnit
        {
            C,
            F,
        }

        /// <summary>
        /// Chooses how final results are combined. LoadValues turns BestComposite into true for
        /// each GetFinalResult call and any other value into false.
        /// </summary>
        [ComVisible(false)]
        public enum eFinalResultsCalc
        {
            BestEffort,
            BestComposite
        }

        /// <summary>
        /// FVC and FIVC take their numbers from ParameterType, so casting a member to ParameterType
        /// gives the matching parameter. Max is fixed at 100.
        /// </summary>
        [ComVisible(false)]
        public enum eVCParameter
        {
            FVC = (int)ParameterType.FVC,
            FIVC = (int)ParameterType.FIVC,
            Max = 100,
        }


        #endregion

        #region VARIABLE

        /// <summary>
        /// Sentinel for a parameter with no value. Scale passes it through unscaled, so readers of
        /// the XML must treat -999999 as missing, not as a measurement.
        /// </summary>
        const double NULLVAL = -999999.0;
        /// <summary>
        /// Settings copied in LoadValues. With the parameterless constructor or a null test they
        /// keep each enum's zero value until a setter or the serializer assigns them.
        /// </summary>
        SPROTestClass.eFlowUnit m_FlowUnit;
        SPROTestClass.ePressureUnit m_PressureUnit;
        SPROTestClass.eFinalResultsCalc m_FinalResultsCalc;
        SPROTestClass.eVCParameter m_VCParameter;
        /// <summary>
        /// m_Prediction and m_FinalResults stay null unless LoadValues runs with a test or a caller
        /// assigns them.
        /// </summary>
        PredictionClass m_Prediction;
        FinalResultsClass m_FinalResults;

        /// <summary>
        /// Source test, read only during LoadValues. It has no public property, so it is not
        /// written to the XML.
        /// </summary>
        SpiroClass m_T = null;
        /// <summary>
        /// Multiplier for flow parameters: 1 for Ls and 60 for Lm. LoadValues sets it before its
        /// first Scale call, and it stays 1 when no test is given.
        /// </summary>
        double m_FlowFactor = 1.0f;

        /// <summary>
        /// Starts as an empty list so both LoadValues and deserialization can add to it directly;
        /// the Efforts setter can replace it.
        /// </summary>
        List<Effort> m_Efforts = new List<Effort>();

        #endregion

        #region CONSTRUCTOR/DESTRUCTOR

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; this one leaves every value at
        /// its default.
        /// </summary>
        public SPROTestClass() { }

        /// <summary>
        /// Builds the full snapshot at once. A null test makes LoadValues do nothing, leaving the
        /// instance like one from the parameterless constructor.
        /// </summary>
        public SPROTestClass(SpiroClass t)
        {
            m_T = t;

            LoadValues();
        }



        #endregion

        #region PROPERTY

        /// <summary>
        /// Enum properties marked XmlAttribute are written as attributes of the SPRO element using
        /// the member names, for example FlowUnit="Lm".
        /// </summary>
        [XmlAttribute()]
        public SPROTestClass.eFlowUnit FlowUnit
        {
            get { return m_FlowUnit; }
            set { m_FlowUnit = value; }
        }
        [XmlAttribute()]
        public SPROTestClass.ePressureUnit PressureUnit
        {
            get { return m_PressureUnit; }
            set { m_PressureUnit = value; }
        }
        [XmlAttribute()]
        public SPROTestClass.eFinalResultsCalc FinalResultsCalc
        {
            get { return m_FinalResultsCalc; }
            set { m_FinalResultsCalc = value; }
        }
        [XmlAttribute()]
        public SPROTestClass.eVCParameter VCParameter
        {
            get { return m_VCParameter; }
            set { m_VCParameter = value; }
        }
        /// <summary>
        /// Written as a child element; when it is null, XmlSerializer leaves the element out.
        /// </summary>
        public PredictionClass Prediction
        {
            get { return m_Prediction; }
            set { m_Prediction = value; }
        }
        /// <summary>
        /// Effort here is this namespace's class, not SpiroRevisited.Effort, because types in the
        /// enclosing namespace take precedence over those brought in by using directives.
        /// </summary>
        public List<Effort> Efforts
        {
            get { return m_Efforts; }
            set { m_Efforts = value; }
        }
        public FinalResultsClass FinalResults
        {
            get { return m_FinalResults; }
            set { m_FinalResults = value; }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Works in four steps: settings, prediction, efforts, final results. m_FlowFactor must be
        /// set from the flow unit before any Scale call that uses it, or flow values would go out
        /// with factor 1 regardless of the configured unit.
        /// </summary>
        void LoadValues()
        {
            if (m_T != null)
            {
                RegSettingsClass trs = new RegSettingsClass();


                m_FlowUnit = trs.FlowUnit;
                // Example: with Lm, a PEF of 7.5 becomes 7.5 × 60 = 450 in the output; with Ls it
                // stays 7.5.
                m_FlowFactor = m_FlowUnit == eFlowUnit.Lm ? 60 : 1;
                m_PressureUnit = trs.PressureUnit;
                m_FinalResultsCalc = trs.FinalResultsCalc;
                m_VCParameter = trs.VCParameter;


                // Only PEF, the FEF values and PIF get the flow factor; volumes and percentages
                // use 1.0, so they are only rounded. FEV1p passes 1.0 instead of NULLVAL as its
                // null value, so for it only an input of exactly 1.0 skips rounding. Arguments are
                // positional doubles, so their order must match the PredictionClass constructor.
                m_Prediction = new PredictionClass(m_T.PredictedValues.PredictionName,
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.FVC), 1.0, NULLVAL),
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.FEV1), 1.0, NULLVAL),
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.FEV1p), 1.0, 1.0),
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.FEV0_5), 1.0, NULLVAL),
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.FEV0_5p), 1.0, NULLVAL),
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.PEF), m_FlowFactor, NULLVAL),
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.FEF25), m_FlowFactor, NULLVAL),
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.FEF50), m_FlowFactor, NULLVAL),
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.FEF75), m_FlowFactor, NULLVAL),
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.FEF25_75), m_FlowFactor, NULLVAL),
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.FIVC), 1.0, NULLVAL),
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.FIV1), 1.0, NULLVAL),
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.FIV0_5), 1.0, NULLVAL),
                                                     Scale(m_T.PredictedValues.GetParameter(ParameterType.PIF), m_FlowFactor, NULLVAL));



                // ReversSort is called on the test's effort collection before it is enumerated, so
                // the order of m_Efforts follows the order the collection yields after this call.
                m_T.Efforts.ReversSort();
                // Fully qualified because this namespace also defines an Effort class; the
                // unqualified Effort inside the loop means the serialization class.
                foreach (SpiroRevisited.Effort e in m_T.Efforts)
                {
                    // Unselected efforts are left out of the Efforts list entirely.
                    if (e.Selected)  //only the ones we want
                    {
                        // An effort type other than FVC, SVC or MVV matches no case. It is still
                        // added, with Type left as "" and all three result objects null.
                        Effort se = new Effort();

                        se.Index = e.EffIndex;
                        se.StageType = e.Stage;

                        switch (e.EffortType)
                        {
                            case EffortType.EOT_FVC:
                                se.Type = "FVC";
                                // Debug.WriteLine is marked Conditional("DEBUG"), so these two
                                // calls are compiled only into debug builds.
                                System.Diagnostics.Debug.WriteLine(e.GetParameter(ParameterType.ePR).ToString("#0.0"));
                                System.Diagnostics.Debug.WriteLine(e.HasParameter(ParameterType.ePR).ToString());
                                // Flow-type values (PEF, FEF, FIF, PIF, eCT, ePR) get
                                // m_FlowFactor, while volumes, percentages, ratios and eDuration
                                // get 1.0. All arguments are doubles passed by position, so
                                // swapping two would still compile; the order must match the
                                // FVCClass constructor.
                                se.FVC = new FVCClass(
                                    Scale(e.GetParameter(ParameterType.FVC), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEV1), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEV1p), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEV0_5), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEV0_75), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEV2), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEV3), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEV6), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEV0_5p), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEV0_75p), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEV2p), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEV3_FVC), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEV6_FVC), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.PEF), m_FlowFactor, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEF25), m_FlowFactor, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEF50), m_FlowFactor, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEF75), m_FlowFactor, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEF0_2_1_2), m_FlowFactor, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEF75_85), m_FlowFactor, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FIF50), m_FlowFactor, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FEF25_75), m_FlowFactor, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FIF25), m_FlowFactor, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FIF75), m_FlowFactor, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.eDuration), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FIVC), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FIV1), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FIV1p), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.FIV0_5), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.PIF), m_FlowFactor, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.eCT), m_FlowFactor, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.ePR), m_FlowFactor, NULLVAL));
                                break;
                            case EffortType.EOT_SVC:
                                se.Type = "SVC";
                                // Every SVC value uses a factor of 1.0, so the flow unit does not
                                // change them; only rounding applies.
                                se.SVC = new SVCClass(
                                    Scale(e.GetParameter(ParameterType.SVC_ERV), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.TV), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.IRV), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.IC), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.VC), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.SVC_Max), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.TV_OBS), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.IRV_Obs), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.IC_Obs), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.VC_Obs), 1.0, NULLVAL));
                                break;
                            case EffortType.EOT_MVV:
                                se.Type = "MVV";
                                // MVV values also use a factor of 1.0 whatever the flow unit is.
                                se.MVV = new MVVClass(
                                    Scale(e.GetParameter(ParameterType.MVV), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.MVVvt), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.MVVrr), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.MVVTV), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.MVV_TVpctVC), 1.0, NULLVAL),
                                    Scale(e.GetParameter(ParameterType.MVV_TVpctPred), 1.0, NULLVAL));
                                break;
                        }

                        // Added after the switch, so each selected effort appears exactly once,
                        // whether or not its type matched a case.
                        m_Efforts.Add(se);
                    }
                }

                // Each call asks the effort collection for one parameter's final value, passing
                // true only when BestComposite is configured. The values run in groups: FVC-type
                // first, then SVC, then MVV, in the order FinalResultsClass takes them. Each
                // parameter uses the same factor as in the per-effort objects, so final and
                // per-effort values share units.
                m_FinalResults = new FinalResultsClass(Scale(m_T.Efforts.GetFinalResult(ParameterType.FVC, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEV1, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEV1p, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEV0_5, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEV0_75, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEV2, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEV3, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEV6, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEV0_5p, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEV0_75p, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEV2p, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEV3_FVC, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEV6_FVC, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.PEF, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), m_FlowFactor, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEF25, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), m_FlowFactor, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEF50, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), m_FlowFactor, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEF75, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), m_FlowFactor, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEF0_2_1_2, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), m_FlowFactor, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEF75_85, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), m_FlowFactor, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FIF50, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), m_FlowFactor, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FEF25_75, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), m_FlowFactor, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FIF25, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), m_FlowFactor, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FIF75, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), m_FlowFactor, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.eDuration, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FIVC, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FIV1, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FIV1p, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.FIV0_5, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.PIF, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), m_FlowFactor, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.eCT, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), m_FlowFactor, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.ePR, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), m_FlowFactor, NULLVAL),

                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.SVC_ERV, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.TV, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.IRV, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.IC, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.VC, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.SVC_Max, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.TV_OBS, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.IRV_Obs, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.IC_Obs, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.VC_Obs, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),

                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.MVV, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.MVVvt, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.MVVrr, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.MVVTV, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.MVV_TVpctVC, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL),
                                             Scale(m_T.Efforts.GetFinalResult(ParameterType.MVV_TVpctPred, m_FinalResultsCalc == eFinalResultsCalc.BestComposite), 1.0, NULLVAL));
            }
        }
        /// <summary>
        /// Returns nullval unchanged when val equals it exactly; otherwise returns val × factor
        /// rounded to five decimals by formatting and reparsing. Example: 7.1234567 with factor 60
        /// gives 427.407402, formatted as "427.40740" and parsed to 427.4074.
        /// </summary>
        private double Scale(double val, double factor, double nullval)
        {
            double dRet = nullval;

            // Exact equality is used, so only a value that is exactly the sentinel counts as
            // missing; anything else, even a nearby value, is scaled.
            if (val != nullval)
            {
                // ToString and double.Parse both use the current culture, so the decimal separator
                // written is the one read back. The rounding itself happens in the "#0.00000"
                // format.
                dRet = double.Parse((val * factor).ToString("#0.00000"));
            }

            return dRet;
        }
        #endregion
    }
    #region PredictionClass
    /// <summary>
    /// Plain holder for predicted values. The parameterless constructor serves XmlSerializer, and
    /// the other is used by LoadValues.
    /// </summary>
    [Serializable()]
    [ComVisible(false)]
    public class PredictionClass
    {
        string m_Name = "";

        /// <summary>
        /// The 0.0 defaults remain only after the parameterless constructor when the XML lacks an
        /// element; LoadValues passes every value, using -999999 for missing ones.
        /// </summary>
        double m_FVC = 0.0f;
        double m_FEV1 = 0.0f;
        double m_FEV1p = 0.0f;
        double m_FEV0_5 = 0.0f;
        double m_FEV0_5p = 0.0f;
        double m_PEF = 0.0f;
        double m_FEF25 = 0.0f;
        double m_FEF50 = 0.0f;
        double m_FEF75 = 0.0f;
        double m_FEF25_75 = 0.0f;
        double m_FIVC = 0.0f;
        double m_FIV1 = 0.0f;
        double m_FIV0_5 = 0.0f;
        double m_PIF = 0.0f;

        public PredictionClass() { }
        /// <summary>
        /// All parameters are doubles taken by position, so a swapped argument compiles silently;
        /// LoadValues passes them in exactly this order.
        /// </summary>
        public PredictionClass(string name, double fvc, double fev1, double fev1p, double fev0_5, double fev0_5p,
                               double pef, double fef25, double fef50, double fef75, double fef25_75,
                               double fivc, double fiv1, double fiv0_5, double pif)
        {
            m_Name = name;

            m_FVC = fvc;
            m_FEV1 = fev1;
            m_FEV1p = fev1p;
            m_FEV0_5 = fev0_5;
            m_FEV0_5p = fev0_5p;
            m_PEF = pef;
            m_FEF25 = fef25;
            m_FEF50 = fef50;
            m_FEF75 = fef75;
            m_FEF25_75 = fef25_75;
            m_FIVC = fivc;
            m_FIV1 = fiv1;
            m_FIV0_5 = fiv0_5;
            m_PIF = pif;
        }

        #region PROPERTY
        /// <summary>
        /// Each public property is written as a child element named after the property.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public double FVC
        {
            get { return m_FVC; }
            set { m_FVC = value; }
        }
        public double FEV1
        {
            get { return m_FEV1; }
            set { m_FEV1 = value; }
        }
        public double FEV1p
        {
            get { return m_FEV1p; }
            set { m_FEV1p = value; }
        }
        public double FEV0_5
        {
            get { return m_FEV0_5; }
            set { m_FEV0_5 = value; }
        }
        public double FEV0_5p
        {
            get { return m_FEV0_5p; }
            set { m_FEV0_5p = value; }
        }
        public double PEF
        {
            get { return m_PEF; }
            set { m_PEF = value; }
        }
        public double FEF25
        {
            get { return m_FEF25; }
            set { m_FEF25 = value; }
        }
        public double FEF50
        {
            get { return m_FEF50; }
            set { m_FEF50 = value; }
        }
        public double FEF75
        {
            get { return m_FEF75; }
            set { m_FEF75 = value; }
        }
        public double FEF25_75
        {
            get { return m_FEF25_75; }
            set { m_FEF25_75 = value; }
        }
        public double FIVC
        {
            get { return m_FIVC; }
            set { m_FIVC = value; }
        }
        public double FIV1
        {
            get { return m_FIV1; }
            set { m_FIV1 = value; }
        }
        public double FIV0_5
        {
            get { return m_FIV0_5; }
            set { m_FIV0_5 = value; }
        }
        public double PIF
        {
            get { return m_PIF; }
            set { m_PIF = value; }
        }

        #endregion
    }
    #endregion

    #region Effort
    /// <summary>
    /// One entry per selected effort. LoadValues sets exactly one of FVC, SVC or MVV to match Type,
    /// and leaves all three null for other effort types.
    /// </summary>
    [Serializable()]
    [ComVisible(false)]
    public class Effort
    {
        /// <summary>
        /// Copied from the source effort's Stage.
        /// </summary>
        StageType m_StageType;

        /// <summary>
        /// Copied from the source effort's EffIndex, not from its position in the list.
        /// </summary>
        int m_Index = 0;
        /// <summary>
        /// "FVC", "SVC" or "MVV" as set by LoadValues, or empty for other effort types.
        /// </summary>
        string m_Type = "";
        /// <summary>
        /// XmlSerializer leaves null result objects out of the XML, so a reader finds only the
        /// element that matches Type.
        /// </summary>
        FVCClass m_FVC = null;
        SVCClass m_SVC = null;
        MVVClass m_MVV = null;

        /// <summary>
        /// Needed by XmlSerializer and by LoadValues, which fills the properties after
        /// construction.
        /// </summary>
        public Effort() { }

        #region PROPERTY
        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }
        public string Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
        public StageType StageType
        {
            get { return m_StageType; }
            set { m_StageType = value; }
        }

        public FVCClass FVC
        {
            get { return m_FVC; }
            set { m_FVC = value; }
        }
        public SVCClass SVC
        {
            get { return m_SVC; }
            set { m_SVC = value; }
        }
        public MVVClass MVV
        {
            get { return m_MVV; }
            set { m_MVV = value; }
        }

        #endregion
    }
    #endregion
}
