/*
 * Tests how RegSettingsClass resolves its properties. A property falls back to a built-in default
 * when nothing is stored, and takes a SetDefault value when one exists. A Set value for the same
 * key wins over both. Enum properties parse names without regard to case, as well as numbers,
 * while integer properties need a value written as a number.
 */
using System;
using CcBase;
using CcEcg;
using Xunit;

namespace RenbeTor.IWS.CPWS.Serialization.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The Windows regional-settings key, whose iMeasure value supplies MeasurementSystem.
        /// </summary>
        private const string International = @"Control Panel\International";

        [Fact]
        public void WithoutRegistryValuesEverySettingHasItsDefault()
        {
            // No settings are written before reading, so every property reports its built-in
            // value.
            RegSettingsClass s = new RegSettingsClass();

            Assert.Equal(NameOrder.FirstLast, s.NameOrder);
            Assert.Equal(TitlePlacement.Before, s.TitlePlacement);
            Assert.Equal(QTcMethod.Bazett, s.QTcMethod);
            Assert.Equal(0, s.QTdLeadCount);
            Assert.Equal(QTdReferencePoint.Q, s.QTdReferencePoint);
            Assert.Equal(LeadID.ieLeadV5, s.HighestSTLead);
            Assert.Equal(0, s.HighestSTMethod);
            Assert.Equal(STPoint.end, s.STPoint);
            Assert.Equal(TestClass.eAmplitudeUnit.mm, s.AmplitudeUnit);
            Assert.Equal(TestClass.eLeadOrder.Standard, s.LeadOrder);
            Assert.Equal(XECGTestClass.eSpeedUnit.mph, s.SpeedUnit);
            Assert.Equal(SPROTestClass.eFlowUnit.Ls, s.FlowUnit);
            Assert.Equal(SPROTestClass.ePressureUnit.mBar, s.PressureUnit);
            Assert.Equal(SPROTestClass.eTemperatureUnit.C, s.TemperatureUnit);
            Assert.Equal(SPROTestClass.eFinalResultsCalc.BestEffort, s.FinalResultsCalc);
            Assert.Equal(SPROTestClass.eVCParameter.FVC, s.VCParameter);
            // The built-in values are 50 for Humidity, 1013 for Pressure and 3 for SyringeVolume.
            Assert.Equal(new[] { 50, 1013, 3 }, new[] { s.Humidity, s.Pressure, s.SyringeVolume });
            Assert.Equal("ECCS", s.PredictionName);
            Assert.Equal("1", s.MeasurementSystem);
        }

        [Fact]
        public void CurrentUserComesBeforeTheDefaultProfileWhichComesBeforeTheDefault()
        {
            RegSettingsClass s = new RegSettingsClass();
            using (Settings settings = new Settings())
            {
                // With only SetDefault values present, those values are what the properties
                // return, including iMeasure "0" from the regional key.
                settings.SetDefault(Settings.Spiro, "PredictionName", "ERS").SetDefault(Settings.Spiro, "Humidity", 40).SetDefault(International, "iMeasure", "0");
                Assert.Equal("ERS", s.PredictionName);
                Assert.Equal(40, s.Humidity);
                Assert.Equal("0", s.MeasurementSystem);

                // Set values for the same keys take precedence over the SetDefault ones written
                // above.
                settings.Set(Settings.Spiro, "PredictionName", "NHANES").Set(Settings.Spiro, "Humidity", 55).Set(International, "iMeasure", "2");
                Assert.Equal("NHANES", s.PredictionName);
                Assert.Equal(55, s.Humidity);
                Assert.Equal("2", s.MeasurementSystem);

                // An empty Set value does not count as a value: PredictionName falls back to the
                // SetDefault "ERS" instead of returning "".
                settings.Set(Settings.Spiro, "PredictionName", "");
                Assert.Equal("ERS", s.PredictionName);
            }
        }

        [Fact]
        public void EnumsParseFromNamesInAnyCaseOrNumbersAndIntegersNeedADword()
        {
            RegSettingsClass s = new RegSettingsClass();
            using (Settings settings = new Settings())
            {
                // A mix of lower-case names, numeric strings and plain integers, to cover each
                // parsing path.
                settings.Set(Settings.Cardio, "LeadOrder", "cabrera").Set(Settings.Spiro, "PressureUnit", "3").Set(Settings.ST, "STPoint", 2)
                        .Set(Settings.ST, "HighestSTLead", "V4").Set(Settings.Spiro, "SyringeVolume", 7).Set(Settings.Spiro, "Pressure", "1000");

                // The name "cabrera" matches Cabrera even though the case differs.
                Assert.Equal(TestClass.eLeadOrder.Cabrera, s.LeadOrder);
                // The numeric string "3" is parsed as the enum value 3, which is kPa.
                Assert.Equal(SPROTestClass.ePressureUnit.kPa, s.PressureUnit);
                Assert.Equal(STPoint.J40, s.STPoint);
                Assert.Equal(LeadID.V4, s.HighestSTLead);
                Assert.Equal(7, s.SyringeVolume);
                // SyringeVolume was written as an int and reads back as 7. Pressure was written as
                // the string "1000", so reading it throws InvalidCastException instead of parsing.
                Assert.Throws<InvalidCastException>(() => s.Pressure);
            }
        }
    }
}
