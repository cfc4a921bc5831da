/*
 * Checks the ABP section of the written document. Each test builds a recording of readings and
 * events, passes it through Export.Of with no patient, and reads back the "Test/ABP" element by
 * local names. The first test covers the device, the protocol, the three blocks of averages, the
 * written readings and the events. The second test covers how averages are rounded and how the
 * total time is counted.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using CcAbp;
using Xunit;

namespace RenbeTor.IWS.CPWS.Serialization.Tests
{
    public class ABPTests
    {
        private static readonly DateTime Start = new DateTime(2026, 5, 1, 8, 0, 0);

        /// <summary>
        /// Builds a reading the given number of minutes after Start. Excluded, IsManual and Comment
        /// keep their defaults, so a reading built here counts in every average its Awake flag puts
        /// it in.
        /// </summary>
        private static ReadingStandIn Reading(int minutes, int systolic, int diastolic, int map, int rate, bool awake)
        {
            return new ReadingStandIn { DateTime = Start.AddMinutes(minutes), Systolic = systolic, Diastolic = diastolic, MAP = map, HeartRate = rate, Awake = awake };
        }

        private static XElement Section(ABPStandIn test)
        {
            return Export.Of(null, test).At("Test", "ABP");
        }

        [Fact]
        public void RecordingIsWrittenWithItsAveragesReadingsAndEvents()
        {
            ABPStandIn test = new ABPStandIn { DeviceName = "Cuff 9", ProtocolName = "24h" };
            test.Readings.Add(Reading(0, 120, 80, 95, 70, true));
            // This reading is marked Excluded, so it must be left out of both the averages and the
            // written measurements; that is why only three of the four readings show up below.
            test.Readings.Add(new ReadingStandIn { DateTime = Start.AddMinutes(10), Systolic = 220, Diastolic = 130, MAP = 160, HeartRate = 120, Awake = true, Excluded = true });
            test.Readings.Add(Reading(30, 130, 84, 101, 74, true));
            // Awake is left false, so this is the only asleep reading. Below, the test checks PP
            // 110 - 70 = 40 and RPP 110 * 60 = 6600 on it.
            test.Readings.Add(new ReadingStandIn { DateTime = Start.AddMinutes(600), Systolic = 110, Diastolic = 70, MAP = 84, HeartRate = 60, IsManual = true, Comment = "woke" });
            test.EventList.Add(new EventStandIn { DateTime = Start.AddMinutes(5), Code = AbpMeasurementCode.Retry, EventType = AbpEventType.Marker, Comment = "pill" });
            // The code 77 lies outside the enum, so the test expects it to be written as "None".
            test.EventList.Add(new EventStandIn { DateTime = Start.AddMinutes(6), Code = (AbpMeasurementCode)77, EventType = AbpEventType.Measurement });

            XElement abp = Section(test);

            Assert.Equal("Cuff 9", abp.Text("Device"));
            Assert.Equal("24h", abp.Text("Protocol"));
            // Overall takes the three kept readings. Systolic is (120+130+110)/3 = 120 and MAP is
            // 280/3, which rounds to 93. TotalTime runs from minute 0 to minute 600, which is
            // 36000 seconds. Awake holds the readings at minutes 0 and 30, which gives 1800
            // seconds.
            Assert.Equal(new[] { "3", "36000", "120", "78", "93", "68" }, Average(abp, "OverallAverages"));
            Assert.Equal(new[] { "2", "1800", "125", "82", "98", "72" }, Average(abp, "AwakeAverages"));
            // A block with a single reading has a TotalTime of 0.
            Assert.Equal(new[] { "1", "0", "110", "70", "84", "60" }, Average(abp, "AsleepAverages"));

            List<XElement> readings = abp.All("Measurements");
            Assert.Equal(3, readings.Count);
            XElement last = readings[2];
            Assert.Equal(new[] { "2026-05-01T18:00:00", "110", "70", "84", "60", "40", "6600", "woke", "false", "true" },
                new[] { last.Text("MeasDateTime"), last.Text("BP", "Systolic"), last.Text("BP", "Diastolic"), last.Text("MAP"), last.Text("HR"),
                        last.Text("PP"), last.Text("RPP"), last.Text("Comment"), last.Text("Awake"), last.Text("Manual") });
            Assert.Equal("2026-05-01T08:30:00", readings[1].Text("MeasDateTime"));

            List<XElement> events = abp.All("Events");
            Assert.Equal(new[] { "2026-05-01T08:05:00", "Retry", "Marker", "pill" },
                new[] { events[0].Text("EventDateTime"), events[0].Text("MeasurementCode"), events[0].Text("EventType"), events[0].Text("Comment") });
            Assert.Equal("None", events[1].Text("MeasurementCode"));
        }

        private static string[] Average(XElement abp, string name)
        {
            XElement a = abp.At(name);
            return new[] { a.Text("NumMeas"), a.Text("TotalTime"), a.Text("BP", "Systolic"), a.Text("BP", "Diastolic"), a.Text("MAP"), a.Text("HR") };
        }

        [Fact]
        public void AveragesRoundHalvesToEvenAndTotalTimeIsInWholeSeconds()
        {
            ABPStandIn test = new ABPStandIn();
            test.Readings.Add(Reading(0, 120, 81, 90, 60, true));
            test.Readings.Add(Reading(0, 121, 82, 91, 61, true));
            // Moves the second reading 2 h 30 min 15 s after the first, which is 2*3600 + 30*60 +
            // 15 = 9015 seconds.
            test.Readings[1].DateTime = Start.Add(new TimeSpan(2, 30, 15));

            XElement overall = Section(test).At("OverallAverages");

            Assert.Equal("9015", overall.Text("TotalTime"));
            // Each pair averages to an exact half. 120.5 gives 120, 81.5 gives 82, 90.5 gives 90
            // and 60.5 gives 60, so a half goes to the even neighbour.
            Assert.Equal("120", overall.Text("BP", "Systolic"));
            Assert.Equal("82", overall.Text("BP", "Diastolic"));
            Assert.Equal("90", overall.Text("MAP"));
            Assert.Equal("60", overall.Text("HR"));
        }
    }
}
