/*
 * Checks how the patient is written. One test does a full round trip through Write and Read. The
 * others look at the written XML for empty parts, gender letters, height and weight under each
 * measurement system, and the split of the city into city and state. Tests that depend on units
 * set the "iMeasure" value under the current user's international settings through Settings, which
 * restores it afterwards.
 */
using System;
using System.Xml.Linq;
using CcBase;
using Xunit;

namespace RenbeTor.IWS.CPWS.Serialization.Tests
{
    public class PatientTests
    {
        /// <summary>
        /// A registry path relative to the current user; Settings.Set is used with it instead of
        /// one of Settings' own module paths.
        /// </summary>
        private const string International = @"Control Panel\International";

        private static PatientClass Full()
        {
            return new PatientClass
            {
                Number = "N1", AlternateNumber = "A1", InsuranceNumber = "I1", Last = "Smith", First = "Ann", Middle = "B",
                Birthdate = new DateTime(1950, 1, 2), Gender = Gender.Female, Race = "Asian",
                Height = new Length(180.9, HeightUnit.Centimeter), Weight = new Mass(80.5, WeightUnit.Kilogram),
                Street = "1 Main St", City = "Springfield, IL", ZipCode = "62701", Country = "US", Phone1 = "555-0100"
            };
        }

        [Fact]
        public void ExportedDocumentReadsBackWithTheSameValues()
        {
            // "iMeasure" is set to "0", which the tests below pair with centimetres and kilograms,
            // so Full's metric height and weight keep their units.
            using (new Settings().Set(International, "iMeasure", "0"))
            using (CPWSSerializer written = new CPWSSerializer(Full(), Workstation.Hand(new TestStandIn { Id = "T9", Kind = TestType.ttSpO2 }), "scan.png"))
            {
                CPWSSerializer read = Export.Read(Export.Write(written));

                Patient p = read.Patient;
                Assert.Equal(new[] { "N1", "A1", "I1", "Smith", "Ann", "B", "F", "Asian", "555-0100" },
                    new[] { p.Number, p.AltNumber, p.InsNumber, p.LastName, p.FirstName, p.MiddleName, p.Gender, p.Race, p.Phone });
                Assert.Equal(new DateTime(1950, 1, 2), p.DOB);
                // Height 180.9 comes back as 180, so the written height drops the fraction rather
                // than rounding it to 181.
                Assert.Equal(180, p.Height.Value);
                Assert.Equal(HeightUnit.Centimeter, p.Height.Unit);
                Assert.Equal(80.5, p.Weight.Value);
                Assert.Equal(WeightUnit.Kilogram, p.Weight.Unit);
                Assert.Equal(new[] { "1 Main St", "Springfield", "IL", "62701", "US" },
                    new[] { p.Address.Street, p.Address.City, p.Address.State, p.Address.Zip, p.Address.Country });
                Assert.Equal("T9", read.Test.TestID);
                Assert.Equal("SPO2", read.Test.TestType);
                Assert.Equal("scan.png", read.Test.ImageFile);

                // Disposing the read document is expected to clear Height and Weight, while
                // Patient itself stays readable.
                read.Dispose();
                Assert.Null(read.Patient.Height);
                Assert.Null(read.Patient.Weight);
            }
        }

        [Fact]
        public void NullPartsStayEmptyAndAnUnreadableBirthdateOrNoHeightLeavesTheRest()
        {
            XElement patient = Export.Of(new PatientClass { Number = "N2", Last = "Roe" }, null).At("Patient");

            foreach (string part in new[] { "AltNumber", "InsNumber", "FirstName", "MiddleName", "Phone" })
                Assert.Equal("", patient.Text(part));
            foreach (string part in new[] { "Street", "City", "State", "Zip", "Country" })
                Assert.Equal("", patient.Text("Address", part));
            // With no birthdate set, DOB is written as the default DateTime value in its sortable
            // form.
            Assert.Equal("0001-01-01T00:00:00", patient.Text("DOB"));
            Assert.Equal("Roe", patient.Text("LastName"));
            using (new Settings().Set(International, "iMeasure", "0"))
            {
                XElement none = Export.Of(new PatientClass(), null).At("Patient");
                // With neither height nor weight set, both are written as 0 in inches and pounds,
                // even though the setting asks for metric units.
                Assert.Equal(new[] { "0", "Inch", "0", "Pound" }, new[] { none.At("Height").Attribute("Value").Value, none.At("Height").Attribute("Unit").Value,
                    none.At("Weight").Attribute("Value").Value, none.At("Weight").Attribute("Unit").Value });
            }
        }

        [Theory]
        [InlineData(Gender.Male, "M")]
        [InlineData(Gender.Female, "F")]
        [InlineData((Gender)9, "U")]
        public void GenderIsWrittenAsOneLetter(Gender gender, string expected)
        {
            Assert.Equal(expected, Export.Of(new PatientClass { Gender = gender }, null).Text("Patient", "Gender"));
        }

        [Theory]
        [InlineData("1", "70", "Inch", "154", "Pound")]
        [InlineData("0", "180", "Centimeter", "70", "Kilogram")]
        public void HeightAndWeightFollowTheMeasurementSystem(string system, string height, string heightUnit, string weight, string weightUnit)
        {
            PatientClass patient = new PatientClass { Height = new Length(70.9, HeightUnit.Inch), Weight = new Mass(70, WeightUnit.Kilogram) };
            using (new Settings().Set(International, "iMeasure", system))
            {
                XElement p = Export.Of(patient, null).At("Patient");
                Assert.Equal(new[] { height, heightUnit }, new[] { p.At("Height").Attribute("Value").Value, p.At("Height").Attribute("Unit").Value });
                Assert.Equal(weightUnit, p.At("Weight").Attribute("Unit").Value);
                // 70.9 inches becomes 180 cm when metric (70.9 * 2.54 = 180.09) and 70 when
                // imperial. 70 kg becomes about 154 pounds, and the weight is rounded here before
                // the comparison because it can be fractional.
                Assert.Equal(weight, ((int)Math.Round(double.Parse(p.At("Weight").Attribute("Value").Value))).ToString());
            }
        }

        /// <summary>
        /// Only the last comma splits the value. "A, B, C" gives city "A, B" and state "C", with
        /// the space after the comma removed. Without a comma the city stays as it is, spaces
        /// included, and the state is empty.
        /// </summary>
        [Theory]
        [InlineData("Springfield, IL", "Springfield", "IL")]
        [InlineData("A, B, C", "A, B", "C")]
        [InlineData(" Paris ", " Paris ", "")]
        public void CityIsSplitAtTheLastComma(string city, string expectedCity, string expectedState)
        {
            XElement address = Export.Of(new PatientClass { City = city }, null).At("Patient", "Address");
            Assert.Equal(expectedCity, address.Text("City"));
            Assert.Equal(expectedState, address.Text("State"));
        }
    }
}
