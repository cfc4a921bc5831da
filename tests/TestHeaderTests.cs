/*
 * Tests the common Test header that Export.Of writes for every test kind: its ID, type code,
 * recording time, user, location, comment, confirmation, interpretation and physician name parts.
 * Only the ABP, RECG, XECG and SPRO kinds also get their own detail section inside Test. Every
 * other kind, including unknown values, writes just its code. The physician's FullName follows the
 * NameOrder and TitlePlacement settings, and header parts that have no source are written as empty
 * elements rather than left out.
 */
using System;
using System.Xml.Linq;
using CcBase;
using Xunit;

namespace RenbeTor.IWS.CPWS.Serialization.Tests
{
    public class TestHeaderTests
    {
        /// <summary>
        /// No middle name is given, so MiddleName must come out empty.
        /// </summary>
        private static PhysicianStandIn House()
        {
            return new PhysicianStandIn { Last = "House", First = "Greg", Title = "Dr." };
        }

        [Fact]
        public void HeaderIsCopiedFromTheTestAndItsDetailSectionFollows()
        {
            CcEcg.ECGStandIn ecg = new CcEcg.ECGStandIn
            {
                Id = "E-5", Recorded = new DateTime(2026, 1, 2, 3, 4, 5), User = "jdoe", LocationName = "Room 3",
                Note = "resting", IsConfirmed = true, Doctor = House()
            };
            ecg.Texts.Add("first reading");
            ecg.Texts.Add("final reading");

            XElement test = Export.Of(null, ecg).At("Test");

            Assert.Equal("E-5", test.Text("TestID"));
            Assert.Equal("RECG", test.Text("TestType"));
            // The recording time is written in yyyy-MM-ddTHH:mm:ss form, without fractional
            // seconds or offset.
            Assert.Equal("2026-01-02T03:04:05", test.Text("Recorded"));
            Assert.Equal("jdoe", test.Text("RecordedBy"));
            Assert.Equal("Room 3", test.Text("Location"));
            Assert.Equal("resting", test.Text("Comment"));
            // The boolean is written in lower case, as XML expects.
            Assert.Equal("true", test.Text("Confirmed"));
            // Interpretation takes the last entry of Texts, not the first.
            Assert.Equal("final reading", test.Text("Interpretation"));
            // With default settings FullName is title, first name, then last name.
            Assert.Equal(new[] { "House", "Greg", "", "Dr.", "Dr. Greg House" },
                new[] { test.Text("Physician", "LastName"), test.Text("Physician", "FirstName"), test.Text("Physician", "MiddleName"),
                        test.Text("Physician", "Title"), test.Text("Physician", "FullName") });
            Assert.NotNull(test.At("RECG"));
        }

        [Theory]
        [InlineData(TestType.ttBP, "BP")]
        [InlineData(TestType.ttHolter, "HLTR")]
        [InlineData(TestType.ttODG, "RECO")]
        [InlineData(TestType.ttSpO2, "SPO2")]
        [InlineData(TestType.ttNull, "UNK")]
        [InlineData((TestType)42, "UNK")]
        public void TypesWithoutDetailWriteTheirCodeOnly(TestType type, string code)
        {
            // (TestType)42 has no code of its own and falls back to "UNK", as ttNull does.
            XElement test = Export.Of(null, new TestStandIn { Kind = type }).At("Test");
            Assert.Equal(code, test.Text("TestType"));
            foreach (string detail in new[] { "ABP", "RECG", "XECG", "SPRO" })
                Assert.Null(test.At(detail));
        }

        [Fact]
        public void DetailTypesWriteTheirCodeAndTheirOwnSectionOnly()
        {
            TestStandIn[] tests = { new CcAbp.ABPStandIn(), new CcEcg.ECGStandIn(), new CcXEcg.XECGStandIn(), new SpiroRevisited.SpiroStandIn() };
            string[] codes = { "ABP", "RECG", "XECG", "SPRO" };
            for (int i = 0; i < tests.Length; i++)
            {
                XElement test = Export.Of(null, tests[i]).At("Test");
                Assert.Equal(codes[i], test.Text("TestType"));
                foreach (string detail in codes)
                    Assert.Equal(detail == codes[i], test.At(detail) != null);
            }
        }

        [Theory]
        [InlineData(null, null, "Dr. Greg House")]
        [InlineData("LastFirst", null, "Dr. House, Greg")]
        [InlineData(null, 1, "Greg House, Dr.")]
        [InlineData(1, "after", "House, Greg, Dr.")]
        public void FullNameFollowsTheNameOrderAndTitlePlacementSettings(object nameOrder, object titlePlacement, string expected)
        {
            // Each setting is given as a name, a number or null, and null leaves the default.
            // "LastFirst" and 1 both select last-first order. 1 and "after" both move the title
            // behind the name: (null, 1) gives "Greg House, Dr.".
            using (new Settings().Set(Settings.Base, "NameOrder", nameOrder).Set(Settings.Base, "TitlePlacement", titlePlacement))
                Assert.Equal(expected, Export.Of(null, new TestStandIn { Doctor = House() }).Text("Test", "Physician", "FullName"));
        }

        [Fact]
        public void MissingPartsOfTheHeaderAreWrittenEmpty()
        {
            // A test with no user, location, texts or physician.
            XElement test = Export.Of(null, new TestStandIn { Kind = TestType.ttBP }).At("Test");

            Assert.Equal("", test.Text("RecordedBy"));
            Assert.Equal("", test.Text("Location"));
            Assert.Equal("", test.Text("Interpretation"));
            // Each physician part is still written as an element, so Text reads "" instead of
            // finding nothing.
            foreach (string part in new[] { "LastName", "FirstName", "MiddleName", "Title", "FullName" })
                Assert.Equal("", test.Text("Physician", part));
        }
    }
}
