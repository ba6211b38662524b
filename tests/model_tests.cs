/*
 * Checks the bit-level rules of the configuration model without any communications. Zone bitmasks
 * are classified per vent as opening, closing, disabled or invalid, and the defaults give each
 * vent its own bit. Default output settings are decoded per output and condition, single vent
 * setting bits are set and cleared, general settings are edited through a combo box, and a board
 * type name has a fallback. Each test calls set_defaults on conf_cont.Instance.curr_config first,
 * so every expected number is a default value with one change applied.
 */
using System.Windows.Forms;
using Xunit;
using output_settings = panel_configuration.OutputSettings;
using vent_zone_settings = panel_configuration.VentZoneSettings;

namespace pc_Configuration_Control.Tests
{
    public class model_tests
    {
        [Fact]
        public void zone_bits_give_the_opening_or_closing_type()
        {
            panel_configuration config = conf_cont.Instance.curr_config;
            config.set_defaults();
            // Vent 3's masks are edited through this reference.
            panel_configuration.VentConfig vent = config.ventControl.ventConfig[3];

            // zone 11 is byte 1, mask 0x08
            vent.zoneOpeningVent = new byte[] { 0, 0x08, 0, 0, 0 };
            // An all-zero closing mask leaves the opening mask alone to decide the result.
            vent.zoneClosingVent = new byte[5];
            Assert.Equal(panel_configuration.vent_open_close_t.VENT_OPENING, config.get_zone_vent_opening_close_type(11, 3));
            // Zones 10 and 3 have no bit set in either mask, so both read as disabled.
            Assert.Equal(panel_configuration.vent_open_close_t.VENT_DISABLED, config.get_zone_vent_opening_close_type(10, 3));
            Assert.Equal(panel_configuration.vent_open_close_t.VENT_DISABLED, config.get_zone_vent_opening_close_type(3, 3));

            vent.zoneClosingVent[1] = 0x08;
            // The same zone bit set in both the opening and the closing mask is reported as
            // INVALID.
            Assert.Equal(panel_configuration.vent_open_close_t.INVALID, config.get_zone_vent_opening_close_type(11, 3));
            vent.zoneOpeningVent[1] = 0;
            // Clearing the opening bit leaves only the closing bit, so zone 11 now reads as
            // closing.
            Assert.Equal(panel_configuration.vent_open_close_t.VENT_CLOSING, config.get_zone_vent_opening_close_type(11, 3));
        }

        [Fact]
        public void defaults_give_each_vent_its_own_bit()
        {
            panel_configuration config = conf_cont.Instance.curr_config;
            config.set_defaults();

            for (int vent = 0; vent < 8; vent++)
            {
                // For vent 3 this expects 0x08 in byte 4 of zoneOpeningVent, and its complement
                // 0xF7, every bit but its own, in byte 0 of extInputClosingVent.
                Assert.Equal((byte)(1 << vent), config.ventControl.ventConfig[vent].zoneOpeningVent[4]);
                Assert.Equal((byte)~(1 << vent), config.ventControl.ventConfig[vent].extInputClosingVent[0]);
                // Switch vent+8 is set for each vent and the next one is not: vent 0 has switch 8
                // but not 9, and vent 7 has 15 but not 16.
                Assert.True(config.get_vent_switch_opening_close_type(vent + 8, vent));
                Assert.False(config.get_vent_switch_opening_close_type(vent + 9, vent));
            }
        }

        [Fact]
        public void default_outputs_decode_per_output()
        {
            output_settings outputs = conf_cont.Instance.curr_config.outputSettings;
            outputs.set_defaults();

            // Defaults expected: sounder 1 is continuous in alarm and evacuate but off in delay,
            // sounder 2 is silencable, the fire relay is not, the fault relay is fail-safe and on
            // in fault, and sounder 1 is not fail-safe.
            Assert.Equal(output_settings.OUTPUT_SETTINGS.CONTINUOUS, outputs.get_output_setting(output_settings.output_type_t.OP_IN_ALARM, output_settings.output_t.OP_TYPE_SOUNDER_1));
            Assert.Equal(output_settings.OUTPUT_SETTINGS.CONTINUOUS, outputs.get_output_setting(output_settings.output_type_t.OP_IN_EVAC, output_settings.output_t.OP_TYPE_SOUNDER_1));
            Assert.Equal(output_settings.OUTPUT_SETTINGS.OFF, outputs.get_output_setting(output_settings.output_type_t.OP_IN_DELAY, output_settings.output_t.OP_TYPE_SOUNDER_1));
            Assert.Equal(output_settings.OUTPUT_SETTINGS.CONTINUOUS, outputs.get_output_setting(output_settings.output_type_t.OP_SILENCABLE, output_settings.output_t.OP_TYPE_SOUNDER_2));
            Assert.Equal(output_settings.OUTPUT_SETTINGS.OFF, outputs.get_output_setting(output_settings.output_type_t.OP_SILENCABLE, output_settings.output_t.OP_TYPE_FIRE_RELAY));
            Assert.Equal(output_settings.OUTPUT_SETTINGS.CONTINUOUS, outputs.get_output_setting(output_settings.output_type_t.OP_FAIL_SAFE, output_settings.output_t.OP_TYPE_FAULT_RELAY));
            Assert.Equal(output_settings.OUTPUT_SETTINGS.CONTINUOUS, outputs.get_output_setting(output_settings.output_type_t.OP_IN_FAULT, output_settings.output_t.OP_TYPE_FAULT_RELAY));
            Assert.Equal(output_settings.OUTPUT_SETTINGS.OFF, outputs.get_output_setting(output_settings.output_type_t.OP_FAIL_SAFE, output_settings.output_t.OP_TYPE_SOUNDER_1));
        }

        [Fact]
        public void vent_setting_sets_and_clears_one_bit()
        {
            vent_zone_settings settings = conf_cont.Instance.curr_config.ventZoneSettings;
            settings.set_defaults();

            // The default of 30 (0x1E) plus the 0x20 invert bit gives 62.
            settings.set_vent_setting(5, vent_zone_settings.VENT_SETTING_T.VS_INVERT, true);
            Assert.Equal(30 | 0x20, settings.ventSttings[5]);
            settings.set_vent_setting(5, vent_zone_settings.VENT_SETTING_T.VS_PIR_ENABLE, false);
            // Clearing PIR enable removes 0x08: 62 & ~8 = 54, with the invert bit kept.
            Assert.Equal((30 | 0x20) & ~0x08, settings.ventSttings[5]);
            // Vent 4 keeps its default, so only the named vent is touched.
            Assert.Equal(30, settings.ventSttings[4]);
        }

        [Fact]
        public void general_settings_monitoring_bits_and_active_cards()
        {
            panel_configuration.PanelSettings panel = conf_cont.Instance.curr_config.panelSettings;
            panel.set_defaults();
            // The box's Tag selects which general setting it edits; here it is the int 7.
            using (ComboBox box = new ComboBox { Tag = 7 })
            {
                box.Items.AddRange(new object[] { "Off", "On" });

                box.SelectedIndex = 1;
                // Selecting "On" sets 0x10 in monitoring, which turns the default 11 into 27.
                panel.genPanelSettings = panel.generalSettings(box, panel.genPanelSettings);
                Assert.Equal(11 | 16, panel.genPanelSettings.monitoring);

                box.SelectedIndex = 0;
                // Selecting "Off" clears that bit only, back to 11.
                panel.genPanelSettings = panel.generalSettings(box, panel.genPanelSettings);
                Assert.Equal(11, panel.genPanelSettings.monitoring);

                // A string Tag "2" is accepted as well and selects the active card count.
                box.Tag = "2";
                box.Items.AddRange(new object[] { "3", "4" });
                box.SelectedIndex = 3;
                // The fourth item, "4", gives numOfActiveCards 4.
                panel.genPanelSettings = panel.generalSettings(box, panel.genPanelSettings);
                Assert.Equal(4, panel.genPanelSettings.numOfActiveCards);
            }
        }

        [Fact]
        public void board_type_past_the_table_gives_the_fallback()
        {
            // 27 is outside the named BOARD_TYPES values, and get_board_type returns "UNknown"
            // rather than failing.
            panel_data board = new panel_data { curr_board_type = (panel_data.BOARD_TYPES)27 };
            Assert.Equal("UNknown", board.get_board_type());
        }
    }
}
