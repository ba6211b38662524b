/*
 * Drives the real MainForm on top of the configuration singleton. The New tool button restores the
 * defaults, a grid check box sets or clears one model bit, and a settings combo box writes
 * genPanelSettings. The assembly attribute turns off xUnit's parallel runs for every test class
 * here, so tests sharing Communications.Instance and conf_cont.Instance.curr_config never run at
 * the same time. find locates a control by name anywhere in the form.
 */
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace pc_Configuration_Control.Tests
{
    // Each test drives the real main window; disposing it clears static_routines.MainWin.
    public class window_tests
    {
        private static T find<T>(Form form, string name) where T : class
        {
            // Find with true searches nested controls. Indexing [0] throws when no control has the
            // name, and as T yields null for a control of another type.
            return form.Controls.Find(name, true)[0] as T;
        }

        [Fact]
        public void new_restores_the_defaults()
        {
            using (MainForm form = new MainForm())
            {
                panel_configuration config = conf_cont.Instance.curr_config;
                // Each section gets a value moved off its default, so the New button has something
                // to restore.
                config.ventZoneSettings.openingTime[3] = 99;
                config.ventControl.ventConfig[5].zoneOpeningVent[0] = 0;
                config.outputSettings.sounder2 = 0;
                config.panelSettings.genPanelSettings.level2AccessCode = 9876;

                find<ToolStrip>(form, "tool_strip").Items["new_button"].PerformClick();

                // Defaults expected: opening time 0x0C, vent 5's own bit 0x20, sounder 2 0x8005
                // and level 2 code 1111.
                Assert.Equal(0x0C, config.ventZoneSettings.openingTime[3]);
                Assert.Equal(0x20, config.ventControl.ventConfig[5].zoneOpeningVent[0]);
                Assert.Equal(0x8005, config.outputSettings.sounder2);
                Assert.Equal(1111, config.panelSettings.genPanelSettings.level2AccessCode);
            }
            Assert.Null(static_routines.MainWin);
        }

        [Fact]
        public void vent_zone_check_box_reaches_the_model_bit()
        {
            using (MainForm form = new MainForm())
            {
                DataGridView grid = find<DataGridView>(form, "vent_zone_grid");
                panel_configuration.VentZoneSettings settings = conf_cont.Instance.curr_config.ventZoneSettings;

                // Writing a cell's Value directly is enough to reach the model, with no click on
                // the grid.
                grid.Rows[2].Cells["VS_INVERT"].Value = true;
                grid.Rows[4].Cells["CS_TRIG_SC"].Value = true;
                grid.Rows[6].Cells["ZS_LATCH_ALARM"].Value = false;

                Assert.Equal(30 | 0x20, settings.ventSttings[2]);
                Assert.Equal(0x80, settings.circuitSettings[4]);
                // Unticking latch alarm clears bit 2 from the default 50, giving 48.
                Assert.Equal(50 & ~2, settings.zoneSettings[6]);
                // Row 3 keeps its default 30, so only the edited row changes.
                Assert.Equal(30, settings.ventSttings[3]);
            }
        }

        [Fact]
        public void panel_settings_box_reaches_gen_panel_settings()
        {
            using (MainForm form = new MainForm())
            {
                // Tag 12, the buzzer volume, defaults to 5
                find<ComboBox>(form, "panel_setting_12").SelectedIndex = 9;

                // The selected index is stored as the volume itself: index 9 gives buzzVol 9.
                Assert.Equal(9, conf_cont.Instance.curr_config.panelSettings.genPanelSettings.buzzVol);
            }
        }
    }
}
