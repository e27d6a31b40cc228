/*
 * Round-trips PresetCondition through JSON with DateTimeNullableModelConverter and checks that
 * shootingEndDateTime survives in five cases: unset, explicit null, an empty DateTimeModel, a raw
 * digit string, and an already converted value. Each case serializes the same presetCondition,
 * which is changed between cases, writes it to a test data file, reads the file back and
 * deserializes it. Before each write the existing file is moved aside to a .backup name, replacing
 * any earlier backup, and the method does not restore it.
 */
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using HP.Render.Plan;
using HP.Render.Plan.Model;
using Microsoft.VisualStudio.TestTools.UnitTesting;
namespace CYLAREX.EDIUS.Hub.RenderService.Tests
{
    [TestClass()]
    public class DateTimeModelConvertersTests
    {
        [TestMethod()]
        public void ReadTest()
        {
            //=============================================================================================
            PresetCondition? val;
            var presetCondition = new PresetCondition();
            // Each TestData key must name an existing file, because File.Move throws when the
            // source is missing.
            var file = TestData.Data["testJson_90"];
            var options = new JsonSerializerOptions();
            // Only this converter is registered, so the assertions test how it handles the
            // nullable DateTimeModel property.
            options.Converters.Add(new DateTimeNullableModelConverter());

            File.Move(file, file + ".backup", true);
            File.WriteAllText(file,
                JsonSerializer.Serialize(presetCondition, options));
               
            val = JsonSerializer.Deserialize<PresetCondition>(File.ReadAllText(file), options);
            Assert.IsNull(val!.shootingEndDateTime);
            //=============================================================================================
            presetCondition.shootingEndDateTime = null;
            // An explicit null must read back the same as the default of a new PresetCondition.
            file = TestData.Data["testJson_91"];

            File.Move(file, file + ".backup", true);
            File.WriteAllText(file,
                JsonSerializer.Serialize(presetCondition, options));

            val = JsonSerializer.Deserialize<PresetCondition>(File.ReadAllText(file), options);
            Assert.IsNull(val!.shootingEndDateTime);
            //=============================================================================================
            presetCondition.shootingEndDateTime = new DateTimeModel();
            // An empty DateTimeModel is expected to come back with a null dateTime, equal to the
            // unset value on the source.
            file = TestData.Data["testJson_92"];

            File.Move(file, file + ".backup", true);
            File.WriteAllText(file,
                JsonSerializer.Serialize(presetCondition, options));

            val = JsonSerializer.Deserialize<PresetCondition>(File.ReadAllText(file), options);
            Assert.AreEqual(presetCondition.shootingEndDateTime.dateTime, val!.shootingEndDateTime?.dateTime);

            Assert.AreEqual(val!.shootingEndDateTime?.dateTime, null);
            //=============================================================================================
            presetCondition.shootingEndDateTime = new DateTimeModel()
            {
                dateTime = "19600607090504"
            };
            // The raw fourteen-digit string is assigned directly. The read value is expected to
            // equal both that source value and ConvertToYYYYMMDDhhmmss applied to the same digits.
            file = TestData.Data["testJson_93"];

            File.Move(file, file + ".backup", true);
            File.WriteAllText(file,
                JsonSerializer.Serialize(presetCondition, options));

            val = JsonSerializer.Deserialize<PresetCondition>(File.ReadAllText(file), options);
            Assert.AreEqual(presetCondition.shootingEndDateTime.dateTime, val?.shootingEndDateTime?.dateTime);
            Assert.AreEqual(val!.shootingEndDateTime?.dateTime, DateTimeModel.ConvertToYYYYMMDDhhmmss("19600607090504"));
            //=============================================================================================

            presetCondition.shootingEndDateTime.dateTime = DateTimeModel.ConvertToYYYYMMDDhhmmss("20130905234512");
            // Reuses the DateTimeModel from the previous case, now holding the converted form, and
            // expects it to survive the round trip unchanged.
            file = TestData.Data["testJson_94"];

            File.Move(file, file + ".backup", true);
            File.WriteAllText(file,
                JsonSerializer.Serialize(presetCondition, options));

            val = JsonSerializer.Deserialize<PresetCondition>(File.ReadAllText(file), options);
            Assert.AreEqual(presetCondition.shootingEndDateTime.dateTime, val?.shootingEndDateTime?.dateTime);
            Assert.AreEqual(val!.shootingEndDateTime?.dateTime, DateTimeModel.ConvertToYYYYMMDDhhmmss("20130905234512"));
            //=============================================================================================

        }


    }
}
