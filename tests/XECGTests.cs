using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CcEcg;
using CcProtocol;
using CcXEcg;
using Xunit;

namespace RenbeTor.IWS.CPWS.Serialization.Tests
{
    public class XECGTests
    {
        /// <summary>
        /// V5 gets the given end level, a fixed J level of 300 and a slope of 1.5. V1 gets the
        /// given end level and a slope of -0.5, and no other lead is measured.
        /// </summary>
        private static STStandIn St(int time, int rate, int v5, int v1)
        {
            STStandIn st = new STStandIn { Time = time, Heartrate = rate };
            STMeasurementStandIn a = new STMeasurementStandIn(LeadID.ieLeadV5) { SlopeValue = 1.5 };
            a.Levels[STPoint.end] = v5;
            a.Levels[STPoint.J] = 300;
            st.Measurements.Add(a);
            STMeasurementStandIn b = new STMeasurementStandIn(LeadID.ieLeadV1) { SlopeValue = -0.5 };
            b.Levels[STPoint.end] = v1;
            st.Measurements.Add(b);
            return st;
        }

        /// <summary>Pretest from 0 s, three exercise stages from 60, 240 and 420 s, recovery from 600 s.</summary>
        private static XECGStandIn Exercise(DeviceType device, double firstLoad, double maxLoad)
        {
            // MaxHRRate 171 against TargetHeartrate 180 gives the expected TargetPercent of 95.
            XECGStandIn x = new XECGStandIn { Device = device, Protocol = "Bruce", TargetHeartrate = 180, Duration = 900000, MaxHRTime = 540000, MaxHRRate = 171 };
            x.AddStage(PhaseType.phasePretest, 0);
            // Exercise stages start at 60000, 240000 and 420000, numbered 1 to 3. Pretest and
            // recovery events report stage 0.
            x.AddStage(PhaseType.phaseExercise, 60000);
            x.AddStage(PhaseType.phaseExercise, 240000);
            x.AddStage(PhaseType.phaseExercise, 420000);
            x.AddStage(PhaseType.phaseRecovery, 600000);
            x.PhaseDurations[PhaseType.phaseExercise] = 540000;
            x.PhaseDurations[PhaseType.phaseRecovery] = 300000;
            x.LastStageDurations[PhaseType.phaseExercise] = 180000;
            // The keys are whole seconds. The pressure at 70500 takes key 70, giving HR 95 and RPP
            // 150 × 95 = 14250, and MaxPressure at 300000 takes 140, giving 190 × 140 = 26600.
            x.Heartrates[70] = 95;
            x.Heartrates[300] = 140;
            // The keys are whole watts: 75.9 W reads 3.54, shown as 3.5, and 150.9 W reads 6.25,
            // shown as 6.3.
            x.MetsPerWatts[75] = 3.54;
            x.MetsPerWatts[150] = 6.25;
            x.Events.Add(new CommentStandIn { Time = 30000, Comment = "start" });
            // This ST event comes before any load, pressure or averages event, so those fields are
            // written as 0.
            x.Events.Add(St(40000, 80, 20, 5));
            x.Events.Add(new LoadChangeStandIn { Time = 60000, Load = firstLoad, Level = 100, METS = 4.63 });
            x.Events.Add(new AveragesStandIn { Time = 65000, PQ = 160999, QRS = 90000 });
            x.Events.Add(new PressureStandIn { Time = 70500, Systolic = 150, Diastolic = 85 });
            x.Events.Add(St(120000, 120, -150, 10));
            x.Events.Add(new CommentStandIn { Time = 250000, Comment = "stage 2" });
            // MaxLoad and MaxPressure are both assigned as maxima and added to Events, so they
            // also take part in the event-derived values.
            x.MaxLoad = new LoadChangeStandIn { Time = 420000, Load = maxLoad, Level = 35, METS = 10.17 };
            x.Events.Add(x.MaxLoad);
            x.MaxPressure = new PressureStandIn { Time = 300000, Systolic = 190, Diastolic = 90 };
            x.Events.Add(x.MaxPressure);
            x.Events.Add(St(480000, 165, -250, 15));
            x.Events.Add(St(660000, 110, -50, 0));
            return x;
        }

        private static XElement Section(XECGStandIn test)
        {
            return Export.Of(null, test).At("Test", "XECG");
        }

        private static string[] Values(XElement e, params string[] names)
        {
            // Each name is split on '/' into a path for Text, so "BP/Systolic" reads Systolic
            // under BP.
            return names.Select(n => e.Text(n.Split('/'))).ToArray();
        }

        [Fact]
        public void TreadmillTestIsWrittenWithItsMaximaAndEvents()
        {
            XElement x = Section(Exercise(DeviceType.devTreadmill, 2700, 8000));

            Assert.Equal(new[] { "mph", "mm", "end" }, new[] { "WorkLoadUnit", "AmplitudeUnit", "STPoint" }.Select(a => x.Attribute(a).Value));
            Assert.Equal(new[] { "Treadmill", "Bruce", "180", "900000", "540000", "3", "180000", "300000" },
                Values(x, "Device", "Protocol", "TargetHR", "TestDuration", "ExercisePhaseDuration", "ExercisePhaseStages", "LastStageDuration", "RecoveryPhaseDuration"));
            // RelTime 480000 = 540000 − 60000, the start of the exercise phase rather than of
            // stage 3.
            Assert.Equal(new[] { "540000", "480000", "phaseExercise", "171", "95" }, Values(x.At("MaxHR"), "Time", "RelTime", "Phase", "Rate", "TargetPercent"));
            Assert.Equal(new[] { "300000", "240000", "phaseExercise", "190", "90" }, Values(x.At("MaxBP"), "Time", "RelTime", "Phase", "BP/Systolic", "BP/Diastolic"));
            // In mph the load of 8000 shows as 5 (it shows as 8 in kph). Level 35 is written as
            // 3.5, and METS 10.17 as 10.2.
            Assert.Equal(new[] { "420000", "360000", "5", "3.5", "10.2" }, Values(x.At("MaxWL"), "Time", "RelTime", "WL/Load", "WL/Level", "WL/METS"));
            // The default HighestSTMethod of 0 leaves HighestST at time 0, phaseNone and level 0,
            // with the default lead V5.
            Assert.Equal(new[] { "0", "phaseNone", "0", "ieLeadV5" }, Values(x.At("HighestST"), "Time", "Phase", "Level", "Lead"));

            List<XElement> comments = x.All("CommentEvents");
            Assert.Equal(new[] { "30000", "30000", "phasePretest", "0", "start" }, Values(comments[0], "Time", "RelTime", "Phase", "Stage", "Comment"));
            // 250000 falls in the second exercise stage, and its RelTime is 250000 − 60000 =
            // 190000.
            Assert.Equal(new[] { "250000", "190000", "phaseExercise", "2", "stage 2" }, Values(comments[1], "Time", "RelTime", "Phase", "Stage", "Comment"));

            List<XElement> pressures = x.All("BPEvents");
            Assert.Equal(new[] { "70500", "10500", "phaseExercise", "1", "150", "85", "95", "14250" },
                Values(pressures[0], "Time", "RelTime", "Phase", "Stage", "BP/Systolic", "BP/Diastolic", "HR", "RPP"));
            Assert.Equal(new[] { "140", "26600" }, Values(pressures[1], "HR", "RPP"));

            List<XElement> st = x.All("STEvents");
            Assert.Equal(4, st.Count);
            Assert.Equal(new[] { "40000", "phasePretest", "0", "0", "80", "0", "0", "0.2", "1.5", "0.05", "-0.5", "0" },
                Values(st[0], "Time", "Phase", "Stage", "WorkLoad/Load", "HR", "BP/Systolic", "PQ", "V5/Level", "V5/Slope", "V1/Level", "V1/Slope", "I/Level"));
            // At 120000 the event uses the 60000 load (2700 → 1.7 mph, level 100 → 10, METS 4.63 →
            // 4.6), the 70500 pressure 150/85, and PQ 160999 → 160 and QRS 90000 → 90. V5's -150
            // becomes -1.5.
            Assert.Equal(new[] { "60000", "phaseExercise", "1", "1.7", "10", "4.6", "150", "85", "160", "90", "-1.5" },
                Values(st[1], "RelTime", "Phase", "Stage", "WorkLoad/Load", "WorkLoad/Level", "WorkLoad/METS", "BP/Systolic", "BP/Diastolic", "PQ", "QRS", "V5/Level"));
            // At 480000 the event is in stage 3, with the max load and MaxPressure's 190. HR is
            // the ST event's own 165.
            Assert.Equal(new[] { "3", "5", "3.5", "10.2", "190", "165" }, Values(st[2], "Stage", "WorkLoad/Load", "WorkLoad/Level", "WorkLoad/METS", "BP/Systolic", "HR"));
            // In recovery the stage is 0, and load 5 and PQ 160 still appear while the systolic
            // value is 0.
            Assert.Equal(new[] { "phaseRecovery", "0", "5", "0", "160" }, Values(st[3], "Phase", "Stage", "WorkLoad/Load", "BP/Systolic", "PQ"));
        }

        [Fact]
        public void HighestSTFollowsItsMethodAndLead()
        {
            using (Settings settings = new Settings())
            {
                // Method 1 picks the event with the lowest V5 end level: -250 at 480000, relative
                // 420000, shown as -2.5.
                settings.Set(Settings.ST, "HighestSTMethod", 1);
                Assert.Equal(new[] { "480000", "420000", "phaseExercise", "-2.5", "ieLeadV5" },
                    Values(Section(Exercise(DeviceType.devTreadmill, 0, 0)).At("HighestST"), "Time", "RelTime", "Phase", "Level", "Lead"));

                // No event measures lead II, so HighestST stays at 0. AmplitudeUnit 0 selects uV,
                // so levels are not divided and V5's J level reads 300.
                settings.Set(Settings.ST, "STPoint", "J").Set(Settings.ST, "HighestSTLead", "ieLeadII").Set(Settings.Cardio, "AmplitudeUnit", 0);
                XElement x = Section(Exercise(DeviceType.devTreadmill, 0, 0));
                Assert.Equal(new[] { "J", "uV" }, new[] { x.Attribute("STPoint").Value, x.Attribute("AmplitudeUnit").Value });
                Assert.Equal(new[] { "0", "0", "ieLeadII" }, Values(x.At("HighestST"), "Time", "Level", "Lead"));
                Assert.Equal("300", x.All("STEvents")[0].Text("V5", "Level"));

                settings.Set(Settings.ST, "HighestSTLead", "ieLeadV5");
                // Every event has a V5 J level of 300, and the earliest one at 40000 is the one
                // reported.
                Assert.Equal(new[] { "40000", "phasePretest", "300" }, Values(Section(Exercise(DeviceType.devTreadmill, 0, 0)).At("HighestST"), "Time", "Phase", "Level"));

                settings.Set(Settings.ST, "HighestSTMethod", 2).Set(Settings.ST, "STPoint", "end").Set(Settings.ST, "HighestSTLead", "ieLeadV1");
                // Method 2 with lead V1 at the end point resolves to the event at 480000 in the
                // exercise phase.
                Assert.Equal(new[] { "480000", "420000", "phaseExercise", "0", "ieLeadV1" },
                    Values(Section(Exercise(DeviceType.devTreadmill, 0, 0)).At("HighestST"), "Time", "RelTime", "Phase", "Level", "Lead"));
            }
        }

        [Fact]
        public void WorkloadIsScaledBySpeedUnitOnATreadmillAndGivesMetsFromWattsOtherwise()
        {
            using (new Settings().Set(Settings.ST, "SpeedUnit", "kph"))
            {
                XElement kph = Section(Exercise(DeviceType.devTreadmill, 2700, 8000));
                Assert.Equal("kph", kph.Attribute("WorkLoadUnit").Value);
                // In kph the load 8000 shows as 8, and 2700 as 2.7 below. METS still come from the
                // load event.
                Assert.Equal(new[] { "8", "10.2" }, Values(kph.At("MaxWL", "WL"), "Load", "METS"));
                Assert.Equal(new[] { "2.7", "8" }, new[] { kph.All("STEvents")[1].Text("WorkLoad", "Load"), kph.All("STEvents")[2].Text("WorkLoad", "Load") });
            }

            // Ergometer loads are written in watts without scaling.
            XElement ergometer = Section(Exercise(DeviceType.devErgonmeter, 75.9, 150.9));
            Assert.Equal("Watt", ergometer.Attribute("WorkLoadUnit").Value);
            Assert.Equal("Ergometer", ergometer.Text("Device"));
            // Level 35 is still divided by 10. METS 6.3 comes from the watts table, not from the
            // event's 10.17.
            Assert.Equal(new[] { "150.9", "3.5", "6.3" }, Values(ergometer.At("MaxWL", "WL"), "Load", "Level", "METS"));
            Assert.Equal(new[] { "75.9", "3.5" }, Values(ergometer.All("STEvents")[1], "WorkLoad/Load", "WorkLoad/METS"));
        }

        [Theory]
        [InlineData(DeviceType.devBP, "Blood Pressure")]
        [InlineData(DeviceType.devPrinter, "Printer")]
        [InlineData((DeviceType)9, "Unknown")]
        public void WithoutPressureOrWorkloadTheMaximaStayZero(DeviceType device, string name)
        {
            // No stages, events or maxima are added, and the target and maximum heart rates are
            // equal.
            XECGStandIn test = new XECGStandIn { Device = device, TargetHeartrate = 150, MaxHRRate = 150 };

            XElement x = Section(test);

            Assert.Equal(name, x.Text("Device"));
            Assert.Equal("Watt", x.Attribute("WorkLoadUnit").Value);
            // 150 of a target of 150 gives 100 percent.
            Assert.Equal("100", x.Text("MaxHR", "TargetPercent"));
            // Without MaxPressure or MaxLoad, both maxima keep time 0, phaseNone and zero values.
            Assert.Equal(new[] { "0", "phaseNone", "0", "0" }, Values(x.At("MaxBP"), "Time", "Phase", "BP/Systolic", "BP/Diastolic"));
            Assert.Equal(new[] { "0", "phaseNone", "0", "0" }, Values(x.At("MaxWL"), "Time", "Phase", "WL/Load", "WL/METS"));
            // Without any stages, the stage count is 0.
            Assert.Equal("0", x.Text("ExercisePhaseStages"));
        }
    }
}
