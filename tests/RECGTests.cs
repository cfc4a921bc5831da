/*
 * Checks the RECG section of the written document. Ecg builds an ECG with fixed intervals and axes
 * and gives every lead it is asked for the same measurements, and Section writes it through
 * Export.Of. The tests compare the attributes, the intervals, the lead order and the scaled lead
 * values, first without registry settings made by the test and then with the Cardio module
 * settings changed through Settings.
 */
using System.Linq;
using System.Xml.Linq;
using CcEcg;
using Xunit;

namespace RenbeTor.IWS.CPWS.Serialization.Tests
{
    public class RECGTests
    {
        /// <summary>
        /// The leads are listed in reverse order, plus minus_aVR, so the written order must come
        /// from sorting and not from the order of insertion.
        /// </summary>
        private static readonly LeadID[] Twelve =
        {
            LeadID.V6, LeadID.V5, LeadID.V4, LeadID.V3, LeadID.V2, LeadID.V1,
            LeadID.aVF, LeadID.aVL, LeadID.aVR, LeadID.III, LeadID.II, LeadID.I, LeadID.minus_aVR
        };

        private static ECGStandIn Ecg(params LeadID[] leads)
        {
            // Time values are given in thousandths of the written unit. 101999 is written as
            // "101", which shows the division truncates. 90500 is written as "90".
            ECGStandIn ecg = new ECGStandIn { Rate = 62, P_ms = 101999, PQ_ms = 160000, QRS_ms = 90500, QT_ms = 400000, PAxis = -30, QRSAxis = 15, TAxis = 45 };
            ecg.QTc[QTcMethod.Bazett] = 410000;
            // QTd values are keyed by lead count and reference point. This entry has count 0 and
            // point Q, the ones the section reports when the test makes no settings.
            ecg.QTd[ECGStandIn.QTdKey(0, QTdReferencePoint.Q)] = 50000;
            foreach (LeadID id in leads)
            {
                LeadMeasurementClass lead = new LeadMeasurementClass(id) { QrsType = "qRs", PPos = 150, PNeg = -20, TPos = 300, TNeg = -10 };
                lead.Q.Amplitude = -50;
                lead.Q.Duration = 30000;
                lead.S2Acc.Amplitude = 25;
                lead.K.Duration = 1500;
                lead.ST.Levels[STPoint.J] = 100;
                lead.ST.Levels[STPoint.J40] = 40;
                lead.ST.Levels[STPoint.J80] = -75;
                ecg.Leads.Add(lead);
            }
            return ecg;
        }

        private static XElement Section(ECGStandIn ecg)
        {
            return Export.Of(null, ecg).At("Test", "RECG");
        }

        private static string Leads(XElement recg)
        {
            return string.Join(" ", recg.All("Measurements").Select(m => m.Text("LeadID")));
        }

        [Fact]
        public void RestingECGIsWrittenWithItsIntervalsAxesAndLeads()
        {
            XElement recg = Section(Ecg(Twelve));

            Assert.Equal(new[] { "Bazett", "0", "Q", "mm", "Standard" },
                new[] { "QTcMethod", "QTdLeads", "QTdReferencePoint", "AmplitudeUnit", "LeadOrder" }.Select(a => recg.Attribute(a).Value));
            // QTc is the Bazett entry divided by 1000, and QTd is the (0, Q) entry divided by
            // 1000.
            Assert.Equal(new[] { "62", "101", "160", "90", "400", "410", "50", "-30", "15", "45" },
                new[] { "HR", "P", "PQ", "QRS", "QT", "QTc", "QTd", "PAxis", "QRSAxis", "TAxis" }.Select(e => recg.Text(e)));
            Assert.Equal("I II III aVR aVL aVF V1 V2 V3 V4 V5 V6", Leads(recg));

            // Index 7 is V2 in the standard order I, II, III, aVR, aVL, aVF, V1, V2. minus_aVR is
            // not written in that order.
            XElement v2 = recg.All("Measurements")[7];
            // With the mm unit, amplitudes are divided by 100: PPos 150 becomes 1.5 and ST at J80
            // -75 becomes -0.75. Durations are divided by 1000: the Q duration 30000 becomes 30.
            // ST20 and ST60 were never set and are written as 0.
            Assert.Equal(new[] { "V2", "qRs", "1.5", "-0.2", "3", "-0.1", "-0.5", "30", "0.25", "1.5", "1", "0", "0.4", "0", "-0.75" },
                new[] { v2.Text("LeadID"), v2.Text("QRSType"), v2.Text("PPos"), v2.Text("PNeg"), v2.Text("TPos"), v2.Text("TNeg"),
                        v2.Text("Q", "Amplitude"), v2.Text("Q", "Duration"), v2.Text("S2Acc", "Amplitude"), v2.Text("K", "Duration"),
                        v2.Text("ST0"), v2.Text("ST20"), v2.Text("ST40"), v2.Text("ST60"), v2.Text("ST80") });
        }

        [Fact]
        public void LeadsFollowTheLeadOrderAndV3RPlacement()
        {
            using (Settings settings = new Settings())
            {
                settings.Set(Settings.Cardio, "LeadOrder", "Cabrera");
                Assert.Equal("aVL I -aVR II aVF III V1 V2 V3 V4 V5 V6", Leads(Section(Ecg(Twelve))));
                Assert.Equal("aVL I II", Leads(Section(Ecg(LeadID.II, LeadID.I, LeadID.aVL))));

                // Sets an integer, which Settings stores as a number. Standard order comes back,
                // and minus_aVR is dropped again.
                settings.Set(Settings.Cardio, "LeadOrder", 0);
                Assert.Equal("I II", Leads(Section(Ecg(LeadID.minus_aVR, LeadID.II, LeadID.I))));
                // When all six right leads are present, each one follows its V lead.
                Assert.Equal("V1 V1R V2 V2R V3 V3R V4 V4R V5 V5R V6 V6R",
                    Leads(Section(Ecg(LeadID.V6R, LeadID.V6, LeadID.V5R, LeadID.V5, LeadID.V4R, LeadID.V4, LeadID.V3R, LeadID.V3, LeadID.V2R, LeadID.V2, LeadID.V1R, LeadID.V1))));
                // With only some of them present, V3R comes first. V7 is written here, while V9
                // and V8 are left out in the next two cases.
                Assert.Equal("V3R V1 V3 V7", Leads(Section(Ecg(LeadID.V1, LeadID.V3, LeadID.V3R, LeadID.V7))));
                Assert.Equal("V3R V3", Leads(Section(Ecg(LeadID.V3, LeadID.V3R, LeadID.V9))));
                Assert.Equal("V3R", Leads(Section(Ecg(LeadID.V3R, LeadID.V8))));
            }
        }

        [Fact]
        public void AmplitudesAreInMillimetresOnlyForTheMmUnit()
        {
            using (new Settings().Set(Settings.Cardio, "AmplitudeUnit", "uV"))
            {
                XElement recg = Section(Ecg(LeadID.I));
                XElement lead = recg.All("Measurements")[0];

                Assert.Equal("uV", recg.Attribute("AmplitudeUnit").Value);
                // With the uV unit, amplitudes are written unscaled (150, -75), while the Q
                // duration is still divided by 1000 and written as 30.
                Assert.Equal(new[] { "150", "300", "-50", "30", "100", "-75" },
                    new[] { lead.Text("PPos"), lead.Text("TPos"), lead.Text("Q", "Amplitude"), lead.Text("Q", "Duration"), lead.Text("ST0"), lead.Text("ST80") });
            }
        }

        [Fact]
        public void QTcAndQTdFollowTheSettingsAndUnavailableValuesStayMinus999()
        {
            ECGStandIn ecg = Ecg();
            // -999 marks a value as unavailable. It must stay -999 and not be divided by 1000.
            ecg.PQ_ms = -999;
            ecg.QRSAxis = -999;
            ecg.QTc[QTcMethod.Fridericia] = 405000;
            ecg.QTd[ECGStandIn.QTdKey(12, QTdReferencePoint.R)] = -999;

            // Settings chains calls, so all three values are set here and restored in reverse
            // order. The lowercase "fridericia" is written as "Fridericia", and the reference
            // point 1 is written as "R".
            using (new Settings().Set(Settings.Cardio, "QTcMethod", "fridericia").Set(Settings.Cardio, "QTdLeadCount", 12).Set(Settings.Cardio, "QTdReferencePoint", 1))
            {
                XElement recg = Section(ecg);
                Assert.Equal(new[] { "Fridericia", "12", "R" }, new[] { "QTcMethod", "QTdLeads", "QTdReferencePoint" }.Select(a => recg.Attribute(a).Value));
                // The Fridericia entry is chosen, and 405000 becomes 405. The QTd entry keyed (12,
                // R) holds -999, so it stays -999. An ECG built with no leads writes an empty
                // Measurements list.
                Assert.Equal(new[] { "-999", "405", "-999", "-999" }, new[] { "PQ", "QTc", "QTd", "QRSAxis" }.Select(e => recg.Text(e)));
                Assert.Empty(recg.All("Measurements"));
            }
        }
    }
}
