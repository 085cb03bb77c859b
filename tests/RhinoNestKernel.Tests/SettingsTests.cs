using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using CurveHelpers;
using Rhino;
using Rhino.ApplicationSettings;
using RhinoNestKernel.Nesting;
using Xunit;

namespace RhinoNestKernel.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "rn-settings-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void NestingParametersRoundTrip()
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "parameters.xml");
            var saved = new RhinoNestNestingParameters
            {
                DistanceItemToItem = 2.5,
                DistanceItemToSheet = 1.25,
                TimeOut = 30,
                LimitVariants = 7,
                Criterion = GlobalNestingCriterion.MaxFreeSpace,
                AutomaticNesting = true,
                RectangularShape = true,
                DeleteOriginal = true,
                DistancePrecision = 0.5,
                PolylineTolerance = 0.05,
                PolylineAngleTolerance = 5,
                OptimizeTolerance = true,
            };
            NestingXmlStore.SaveNestingParameters(file, saved);

            Assert.True(NestingXmlStore.ReadNestingParameters(file, out RhinoNestNestingParameters read));
            Assert.Equal(2.5, read.DistanceItemToItem);
            Assert.Equal(1.25, read.DistanceItemToSheet);
            Assert.Equal(30, read.TimeOut);
            Assert.Equal(7, read.LimitVariants);
            Assert.Equal(GlobalNestingCriterion.MaxFreeSpace, read.Criterion);
            Assert.True(read.AutomaticNesting && read.RectangularShape && read.DeleteOriginal && read.OptimizeTolerance);
            Assert.Equal(0.5, read.DistancePrecision);
            Assert.Equal(0.05, read.PolylineTolerance);
            Assert.Equal(5, read.PolylineAngleTolerance);
        }

        [Fact]
        public void NestingParametersFromAMissingOrFaultyFile()
        {
            Assert.False(NestingXmlStore.ReadNestingParameters(Path.Combine(folder, "none.xml"), out RhinoNestNestingParameters missing));
            Assert.Null(missing);

            string xml = "<root><" + StringResources.ReadString(3276) + ">soon</" + StringResources.ReadString(3276) + "><"
                + StringResources.ReadString(3291) + ">9</" + StringResources.ReadString(3291) + "></root>";
            using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
            {
                Assert.False(NestingXmlStore.ReadNestingParameters(stream, out RhinoNestNestingParameters faulty));
                Assert.Equal(90, faulty.TimeOut);
                Assert.Equal(9, faulty.LimitVariants);
            }
        }

        [Fact]
        public void SheetListsRoundTrip()
        {
            string file = Path.Combine(folder, "sheets", "sheets.xml");
            var sheets = new List<RhinoNestSheet>
            {
                new RhinoNestSheet(1220.456, 2440) { PanelThickness = 18, Comments = "birch", Color = Color.FromArgb(255, 10, 20, 30) },
                null,
                new RhinoNestSheet(500, 300) { MultiSheet = false },
            };
            Assert.True(NestingXmlStore.SaveSheets(file, sheets));

            Assert.True(NestingXmlStore.LoadSheets(file, out List<RhinoNestSheet> read));
            Assert.Equal(2, read.Count);
            Assert.Equal(1220.46, read[0].LenX(), 2);
            Assert.Equal(2440, read[0].LenY());
            Assert.Equal(18, read[0].PanelThickness);
            Assert.Equal("birch", read[0].Comments);
            Assert.Equal(Color.FromArgb(255, 10, 20, 30), read[0].Color);
            Assert.True(read[0].MultiSheet);
            Assert.False(read[1].MultiSheet);
            Assert.Equal(string.Empty, read[1].Comments);
        }

        [Fact]
        public void SheetListsRefuseABareFileNameAndAFaultyFile()
        {
            Assert.False(NestingXmlStore.SaveSheets("sheets.xml", new List<RhinoNestSheet>()));
            Assert.False(NestingXmlStore.LoadSheets(Path.Combine(folder, "none.xml"), out List<RhinoNestSheet> missing));
            Assert.Empty(missing);

            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "bad.xml");
            string sheet = StringResources.ReadString(3601), lengthX = StringResources.ReadString(3612);
            File.WriteAllText(file, "<root><" + sheet + "><" + lengthX + ">wide</" + lengthX + "></" + sheet + "></root>");
            Assert.False(NestingXmlStore.LoadSheets(file, out List<RhinoNestSheet> faulty));
            Assert.Single(faulty);
            File.WriteAllText(file, "<root><unclosed></root>");
            Assert.False(NestingXmlStore.LoadSheets(file, out faulty));
        }

        [Fact]
        public void RegistryStoreKeepsUserValues()
        {
            Assert.True(RegistryStore.SetUserRegistryValue(RegistryStore.DynamicTabsLengthName, "12.5"));
            Assert.Equal("12.5", RegistryStore.GetUserRegistryValue(RegistryStore.DynamicTabsLengthName));
            Assert.False(RegistryStore.SetUserRegistryValue(RegistryStore.DynamicTabsLengthName, string.Empty));
            Assert.Equal("12.5", RegistryStore.GetUserRegistryValue(RegistryStore.DynamicTabsLengthName));
            Assert.Equal(string.Empty, RegistryStore.GetUserRegistryValue("never-written-" + Guid.NewGuid()));
        }

        [Fact]
        public void RegistryStoreKeepsMachineValuesInTheMachineHive()
        {
            string name = "machine-" + Guid.NewGuid();
            Assert.True(RegistryStore.SetMachineRegistryValue(name, "7"));
            Assert.Equal("7", RegistryStore.GetMachineRegistryValue(name));
            Assert.Equal(string.Empty, RegistryStore.GetUserRegistryValue(name));
        }

        [Fact]
        public void EnvironmentChecksReadTheDebugFlag()
        {
            Environment.SetEnvironmentVariable("TDMDEBUG", "1");
            Assert.True(EnvironmentChecks.HasEnvironmentFlag);
            Environment.SetEnvironmentVariable("TDMDEBUG", null);
            Assert.False(EnvironmentChecks.HasEnvironmentFlag);
        }

        [Fact]
        public void WritePermissionNeedsADirectoryThatTakesAFile()
        {
            Assert.True(EnvironmentChecks.HasWritePermission(Path.GetTempPath()));
            Assert.False(EnvironmentChecks.HasWritePermission(folder));
        }

        [Theory]
        [InlineData(1031, "part", "_-RunRhinoScript \"aus Skript holen\"(\"part)\"\"")]
        [InlineData(1036, null, "_-RunRhinoScript \"Impression profil script\"")]
        public void ScriptRunnerBuildsTheCommandForTheHostLanguage(int language, string input, string command)
        {
            int before = AppearanceSettings.LanguageIdentifier;
            AppearanceSettings.LanguageIdentifier = language;
            RhinoApp.ClearCommandHistoryWindow();
            try
            {
                LocalizedScriptRunner.RunLocalizedScript(input);
                Assert.Equal(command + Environment.NewLine, RhinoApp.CommandHistoryWindowText);
            }
            finally
            {
                AppearanceSettings.LanguageIdentifier = before;
            }
        }

        [Fact]
        public void SheetSizeFormatsThroughTheSharedTemplate()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("12.50 x .50", new SheetSize(12.5, 0.5).ToString());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
