using System.Linq;
using System.Xml.Linq;
using SpiroRevisited;
using Xunit;

namespace RenbeTor.IWS.CPWS.Serialization.Tests
{
    public class SPROTests
    {
        /// <summary>
        /// The values are read as alternating ParameterType and double pairs. Each value must be a
        /// boxed double, because the (double) cast unboxes and throws InvalidCastException for an
        /// int such as 4. An odd count throws on values[i + 1]. Every effort built here has the
        /// Post stage.
        /// </summary>
        private static EffortStandIn Effort(int index, bool selected, EffortType type, params object[] values)
        {
            EffortStandIn e = new EffortStandIn { EffIndex = index, Selected = selected, EffortType = type, Stage = StageType.Post };
            for (int i = 0; i < values.Length; i += 2)
                e.Set[(ParameterType)values[i]] = (double)values[i + 1];
            return e;
        }

        private static SpiroStandIn Spiro()
        {
            SpiroStandIn s = new SpiroStandIn();
            s.Prediction.PredictionName = "ECCS";
            s.Prediction.Set[ParameterType.FVC] = 4.1;
            s.Prediction.Set[ParameterType.PEF] = 8.5;
            // Efforts 1 and 3 are selected FVC efforts. Effort 2 is not selected even though its
            // values are the largest, and effort 1 alone carries FEF25, which is used to check
            // rounding and scaling.
            s.EffortList.Add(Effort(1, true, EffortType.EOT_FVC, ParameterType.FVC, 4.0, ParameterType.FEV1, 3.2, ParameterType.PEF, 8.0, ParameterType.FEF25, 1.234567));
            s.EffortList.Add(Effort(2, false, EffortType.EOT_FVC, ParameterType.FVC, 5.0, ParameterType.FEV1, 4.0, ParameterType.PEF, 9.9));
            s.EffortList.Add(Effort(3, true, EffortType.EOT_FVC, ParameterType.FVC, 3.9, ParameterType.FEV1, 3.5, ParameterType.PEF, 8.7));
            s.EffortList.Add(Effort(4, true, EffortType.EOT_SVC, ParameterType.SVC_ERV, 1.1));
            s.EffortList.Add(Effort(5, true, EffortType.EOT_MVV, ParameterType.MVV, 120.123456));
            return s;
        }

        private static XElement Section(SpiroStandIn test)
        {
            // Navigates to the SPRO section nested inside Test. The first argument of Export.Of is
            // left null in every test.
            return Export.Of(null, test).At("Test", "SPRO");
        }

        [Fact]
        public void SpirometryIsWrittenWithPredictionSelectedEffortsAndFinalResults()
        {
            XElement spro = Section(Spiro());

            Assert.Equal(new[] { "Ls", "mBar", "BestEffort", "FVC" },
                new[] { "FlowUnit", "PressureUnit", "FinalResultsCalc", "VCParameter" }.Select(a => spro.Attribute(a).Value));
            // FEV1 is never set on the prediction, so it is written as -999999.
            Assert.Equal(new[] { "ECCS", "4.1", "-999999", "8.5" }, new[] { "Name", "FVC", "FEV1", "PEF" }.Select(p => spro.Text("Prediction", p)));

            var efforts = spro.All("Efforts");
            // Efforts appear in descending index order, and effort 2 is absent because it is not
            // selected.
            Assert.Equal(new[] { "5 MVV", "4 SVC", "3 FVC", "1 FVC" }, efforts.Select(e => e.Text("Index") + " " + e.Text("Type")));
            Assert.Equal("Post", efforts[0].Text("StageType"));
            // 120.123456 is written as 120.12346, and 1.234567 as 1.23457 below, which is five
            // decimal places.
            Assert.Equal("120.12346", efforts[0].Text("MVV", "MVV"));
            // An MVV effort carries only its MVV section, not an FVC one.
            Assert.Null(efforts[0].At("FVC"));
            Assert.Equal("1.1", efforts[1].Text("SVC", "SVC"));
            Assert.Equal(new[] { "4", "3.2", "8", "1.23457", "-999999" }, new[] { "FVC", "FEV1", "PEF", "FEF25", "FEV1p" }.Select(p => efforts[3].Text("FVC", p)));

            // BestEffort yields effort 3's FVC, FEV1 and PEF (3.9, 3.5, 8.7) rather than effort
            // 1's (4.0, 3.2, 8.0), and ignores the unselected effort 2. MVV comes from the MVV
            // effort.
            Assert.Equal(new[] { "3.9", "3.5", "8.7", "120.12346", "-999999" }, new[] { "FVC", "FEV1", "PEF", "MVV", "FEV1p" }.Select(p => spro.Text("FinalResults", p)));
        }

        [Fact]
        public void FlowsAreScaledForLitresPerMinuteAndMissingValuesAreNot()
        {
            using (new Settings().Set(Settings.Spiro, "FlowUnit", "Lm").Set(Settings.Spiro, "PressureUnit", "kPa").Set(Settings.Spiro, "PercentageParameter", "FIVC"))
            {
                XElement spro = Section(Spiro());

                Assert.Equal(new[] { "Lm", "kPa", "FIVC" }, new[] { "FlowUnit", "PressureUnit", "VCParameter" }.Select(a => spro.Attribute(a).Value));
                // In Lm mode flows are multiplied by 60, so the predicted PEF of 8.5 becomes 510.
                // The FVC volume stays 4.1, and the missing FEF25 stays -999999 instead of being
                // scaled.
                Assert.Equal(new[] { "4.1", "510", "-999999" }, new[] { "FVC", "PEF", "FEF25" }.Select(p => spro.Text("Prediction", p)));
                XElement fvc = spro.All("Efforts")[3].At("FVC");
                // PEF 8.0 × 60 = 480 and FEF25 1.234567 × 60 = 74.07402. FEF50 was never set, so
                // it remains -999999.
                Assert.Equal(new[] { "4", "480", "74.07402", "-999999" }, new[] { "FVC", "PEF", "FEF25", "FEF50" }.Select(p => fvc.Text(p)));
                Assert.Equal(new[] { "3.9", "522", "-999999" }, new[] { "FVC", "PEF", "FEF50" }.Select(p => spro.Text("FinalResults", p)));
            }
        }

        [Fact]
        public void BestCompositeTakesTheBestValueOfAnySelectedEffort()
        {
            // A FinalResult value of 1 selects the BestComposite method.
            using (new Settings().Set(Settings.Spiro, "FinalResult", 1))
            {
                XElement spro = Section(Spiro());

                Assert.Equal("BestComposite", spro.Attribute("FinalResultsCalc").Value);
                // Each parameter takes its best value across the selected efforts: FVC 4 from
                // effort 1, and FEV1 3.5 and PEF 8.7 from effort 3. The 5.0 of the unselected
                // effort 2 is not used.
                Assert.Equal(new[] { "4", "3.5", "8.7" }, new[] { "FVC", "FEV1", "PEF" }.Select(p => spro.Text("FinalResults", p)));
            }
        }

        [Fact]
        public void AnEffortOfAnotherTypeHasAnEmptyTypeAndNoValues()
        {
            SpiroStandIn s = new SpiroStandIn();
            // The type is cast from the number 9, and the effort's FVC value of 3.0 must not
            // appear in any section.
            s.EffortList.Add(Effort(7, true, (EffortType)9, ParameterType.FVC, 3.0));

            XElement effort = Section(s).All("Efforts").Single();

            Assert.Equal(new[] { "7", "" }, new[] { effort.Text("Index"), effort.Text("Type") });
            Assert.Null(effort.At("FVC"));
            Assert.Null(effort.At("SVC"));
            Assert.Null(effort.At("MVV"));
        }
    }
}
