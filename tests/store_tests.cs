/*
 * Checks the configuration file through conf_cont. A save followed by an open brings back values
 * changed in each section, and a file that does not parse returns false and leaves the current
 * configuration object in place.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace pc_Configuration_Control.Tests
{
    public class store_tests
    {
        [Fact]
        public void save_then_open_brings_a_changed_configuration_back()
        {
            // GetTempFileName creates an empty file, which serialize_it then writes over.
            string path = Path.GetTempFileName();
            panel_configuration config = conf_cont.Instance.curr_config;
            config.set_defaults();
            config.ventZoneSettings.closingTime[1] = 42;
            config.ventControl.ventConfig[2].switchControlVent[4] = 0x81;
            config.outputSettings.fireRelay = 0x1234;
            config.panelSettings.genPanelSettings.level3AccessCode = 2468;
            // The configuration is saved with one changed value in each of the four sections.
            conf_cont.Instance.serialize_it(path);

            // every section is [Serializable], so the binary serializer takes it as well
            new BinaryFormatter().Serialize(new MemoryStream(), config);

            // Resetting before the open means the checked values can only come from the file.
            config.set_defaults();
            Assert.True(conf_cont.Instance.deserialize_it(path));

            // curr_config is read again after the open instead of reusing the earlier reference.
            config = conf_cont.Instance.curr_config;
            Assert.Equal(42, config.ventZoneSettings.closingTime[1]);
            Assert.Equal(0x81, config.ventControl.ventConfig[2].switchControlVent[4]);
            Assert.Equal(0x1234, config.outputSettings.fireRelay);
            Assert.Equal(2468, config.panelSettings.genPanelSettings.level3AccessCode);

            // the defaults after an open still give each vent its own bit
            config.set_defaults();
            // Vent 2 gets bit 1 << 2 = 0x04 in byte 0.
            Assert.Equal(0x04, config.ventControl.ventConfig[2].zoneOpeningVent[0]);
            File.Delete(path);
        }

        [Fact]
        public void a_file_that_is_not_json_leaves_the_previous_configuration()
        {
            string path = Path.GetTempFileName();
            // This text is not JSON, so deserialize_it fails to parse it.
            File.WriteAllText(path, "this is not a configuration");
            panel_configuration config = conf_cont.Instance.curr_config;
            config.set_defaults();
            config.ventZoneSettings.openingTime[0] = 77;

            Assert.False(conf_cont.Instance.deserialize_it(path));

            // On failure the same object stays installed, with its edited value kept.
            Assert.Same(config, conf_cont.Instance.curr_config);
            Assert.Equal(77, conf_cont.Instance.curr_config.ventZoneSettings.openingTime[0]);
            File.Delete(path);
        }
    }
}
