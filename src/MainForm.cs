/*
 * Shows the model held in conf_cont.Instance.curr_config across four tabs and edits part of it.
 * The vent zone check boxes and the panel setting boxes write straight back into the model, while
 * the vent control and outputs grids are read only. redraw copies the whole model into every view,
 * and the redrawing flag keeps the change handlers from writing that copy back. The file buttons
 * replace or save the model and then redraw. The comms buttons call Communications.Instance, whose
 * connection and transfer events, together with static_routines' status events, update the status
 * strip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace pc_Configuration_Control
{
    /// <summary>
    /// The main window, built in code. It shows conf_cont.Instance.curr_config in four tabs through
    /// the model's own helpers, and drives Communications.Instance from the tool strip.
    /// </summary>
    public class MainForm : Form
    {
        // labels of the panel setting boxes, in Tag order (Tag 1 first)
        private static string[] panel_setting_names =
        {
            "Number of relay cards",
            "Number of active cards",
            "Monitoring Sounders",
            "Monitoring Fire Relay",
            "Monitoring Fault Relay",
            "Monitor 0-1k Zones",
            "Monitor 1k - 2k Zones",
            "Monitor 2k - 3k Zones",
            "Monitor 3k - 4k zones",
            "Backlight brightness",
            "LCD contrast",
            "Buzzer volume",
            "Dependency mode",
            "Type A reset time",
            "Type B inhibit time",
            "Type B confirmation time",
            "Investigation time"
        };

        // the download and upload report steps 0 to 18, then 255 when finished
        private const int LAST_TRANSFER_STEP = 18;

        /// <summary>
        /// Its image is swapped between the connected and disconnected pictures by
        /// connection_changed.
        /// </summary>
        private ToolStripButton connect_button;
        private ToolStripStatusLabel comms_status_label;
        private ToolStripStatusLabel comms_rx_label;
        private ToolStripStatusLabel board_type_label;
        /// <summary>
        /// Its Maximum is LAST_TRANSFER_STEP, so each reported step number maps straight onto the
        /// bar.
        /// </summary>
        private ToolStripProgressBar transfer_progress;
        private DataGridView vent_control_grid;
        private DataGridView vent_zone_grid;
        private DataGridView outputs_grid;
        /// <summary>
        /// Sized to the 17 setting names; a box with Tag t sits at index t - 1, the same order
        /// redraw's stored array uses.
        /// </summary>
        private ComboBox[] panel_setting_boxes = new ComboBox[panel_setting_names.Length];

        // set while redraw fills the views, so that their change events write nothing back
        private bool redrawing;

        public MainForm()
        {
            Text = "AOV Panel Configuration";
            Size = new Size(1100, 700);

            // Each grid is stored in its field by the assignment inside the call, because redraw
            // and the change handlers reach the grids through those fields rather than through the
            // tabs.
            TabControl tabs = new TabControl { Name = "tabs", Dock = DockStyle.Fill };
            tabs.TabPages.Add(make_tab("vent_control_tab", "Vent control", vent_control_grid = make_vent_control_grid()));
            tabs.TabPages.Add(make_tab("vent_zone_tab", "Vent zone settings", vent_zone_grid = make_vent_zone_grid()));
            tabs.TabPages.Add(make_tab("outputs_tab", "Outputs", outputs_grid = make_outputs_grid()));
            // The panel settings table is not kept; its boxes are reached through
            // panel_setting_boxes instead.
            tabs.TabPages.Add(make_tab("panel_settings_tab", "Panel settings", make_panel_settings()));

            ToolStrip tool_strip = new ToolStrip { Name = "tool_strip", ImageScalingSize = new Size(32, 32) };
            tool_strip.Items.Add(make_button("new_button", "New", Properties.Resources.NewFile_6276_32, new_click));
            tool_strip.Items.Add(make_button("open_button", "Open", Properties.Resources.Open_6529_32, open_click));
            tool_strip.Items.Add(make_button("save_button", "Save", Properties.Resources.Save_6530_32, save_click));
            tool_strip.Items.Add(new ToolStripSeparator());
            tool_strip.Items.Add(connect_button = make_button("connect_button", "Connect", Properties.Resources.dis_connection, connect_click));
            // These handlers give nothing back to the form; transfer progress arrives later
            // through the two transfer events, which both feed transfer_status_changed.
            tool_strip.Items.Add(make_button("download_button", "Download", Properties.Resources.download, (s, e) => Communications.Instance.set_maov_config()));
            tool_strip.Items.Add(make_button("upload_button", "Upload", Properties.Resources.upload, (s, e) => Communications.Instance.set_maov_request()));
            // A null image makes make_button show this button as text only.
            tool_strip.Items.Add(make_button("set_clock_button", "Set clock", null, (s, e) => Communications.Instance.set_clock()));

            StatusStrip status_strip = new StatusStrip { Name = "status_strip" };
            status_strip.Items.Add(comms_status_label = new ToolStripStatusLabel("Idle") { Name = "comms_status_label" });
            status_strip.Items.Add(comms_rx_label = new ToolStripStatusLabel("") { Name = "comms_rx_label" });
            status_strip.Items.Add(board_type_label = new ToolStripStatusLabel("") { Name = "board_type_label" });
            status_strip.Items.Add(transfer_progress = new ToolStripProgressBar { Name = "transfer_progress", Maximum = LAST_TRANSFER_STEP });

            // the filled tabs go in first, so that the strips dock around them
            Controls.Add(tabs);
            Controls.Add(tool_strip);
            Controls.Add(status_strip);

            // the comms threads raise these events, and raising one that nobody subscribed throws
            static_routines.MainWin = this;
            static_routines.OnCommsStatusChange += comms_status_changed;
            static_routines.OnCommsRxChange += comms_rx_changed;
            static_routines.OnRefreshRequest += redraw;
            Communications.Instance.comport_connection_changed_Completed += connection_changed;
            Communications.Instance.download_status_changed += transfer_status_changed;
            Communications.Instance.upload_status_changed += transfer_status_changed;

            // Comms are stopped as the window closes, before Dispose removes the event handlers.
            FormClosed += (s, e) => Communications.Instance.stop_comms();

            // The model gets defaults before the first redraw, so every view starts from defined
            // values.
            conf_cont.Instance.curr_config.set_defaults();
            redraw();
        }

        // a disposed window takes no more events from the comms threads
        protected override void Dispose(bool disposing)
        {
            static_routines.OnCommsStatusChange -= comms_status_changed;
            static_routines.OnCommsRxChange -= comms_rx_changed;
            static_routines.OnRefreshRequest -= redraw;
            Communications.Instance.comport_connection_changed_Completed -= connection_changed;
            Communications.Instance.download_status_changed -= transfer_status_changed;
            Communications.Instance.upload_status_changed -= transfer_status_changed;
            // MainWin is only cleared while it still points at this window, so a window that has
            // since taken its place keeps it.
            if (static_routines.MainWin == this)
            {
                static_routines.MainWin = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// With no image the button shows its text alone; otherwise the image sits above the text.
        /// </summary>
        private static ToolStripButton make_button(string name, string text, Image image, EventHandler click)
        {
            ToolStripButton button = new ToolStripButton(text, image, click) { Name = name };
            button.DisplayStyle = (image == null) ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
            button.TextImageRelation = TextImageRelation.ImageAboveText;
            return button;
        }

        private static TabPage make_tab(string name, string text, Control content)
        {
            TabPage page = new TabPage(text) { Name = name };
            content.Dock = DockStyle.Fill;
            page.Controls.Add(content);
            return page;
        }

        /// <summary>
        /// Users can neither add nor delete rows, so the row counts stay as built; redraw indexes
        /// rows by position and relies on that. The first column is a read only label.
        /// </summary>
        private static DataGridView make_grid(string name, string first_column)
        {
            DataGridView grid = new DataGridView
            {
                Name = name,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
            };
            grid.Columns.Add(first_column, first_column);
            grid.Columns[0].ReadOnly = true;
            return grid;
        }

        // one row per input bit (0 to 39), three read only columns per vent
        private static DataGridView make_vent_control_grid()
        {
            // The grid has 25 columns: the label, then three per vent. Vent index v uses columns 1
            // + v*3 to 3 + v*3; vent index 2, for example, uses columns 7, 8 and 9.
            DataGridView grid = make_grid("vent_control_grid", "Input");
            grid.ReadOnly = true;
            for (int vent = 1; vent <= 8; vent++)
            {
                grid.Columns.Add("zone_" + vent, "Vent " + vent + " zone");
                grid.Columns.Add("external_" + vent, "Vent " + vent + " external");
                grid.Columns.Add("switch_" + vent, "Vent " + vent + " switch");
            }
            grid.Rows.Add(40);
            return grid;
        }

        // one row per vent; the times and positions read only, then a check box per setting bit
        private DataGridView make_vent_zone_grid()
        {
            // Columns 0 to 4 are the label, the times and the positions, so the setting columns
            // start at index 5, where redraw begins its loop.
            DataGridView grid = make_grid("vent_zone_grid", "Vent");
            foreach (string column in new string[] { "Opening time", "Closing time", "Opening position", "Closing position" })
            {
                grid.Columns.Add(column, column);
                grid.Columns[column].ReadOnly = true;
            }
            // The vent settings come first, then the circuit settings, then the zone settings,
            // each in Enum.GetValues order; the enum type held in each column's Tag tells the
            // handlers which getter or setter to use.
            foreach (object setting in Enum.GetValues(typeof(panel_configuration.VentZoneSettings.VENT_SETTING_T)))
            {
                add_setting_column(grid, setting);
            }
            foreach (object setting in Enum.GetValues(typeof(panel_configuration.VentZoneSettings.CIRCUIT_SETTING_T)))
            {
                add_setting_column(grid, setting);
            }
            foreach (object setting in Enum.GetValues(typeof(panel_configuration.VentZoneSettings.ZONE_SETTING_T)))
            {
                add_setting_column(grid, setting);
            }
            grid.Rows.Add(8);

            // a check box commits at once, so that its change reaches the model on the click
            grid.CellContentClick += (s, e) => grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            grid.CellValueChanged += vent_zone_setting_changed;
            return grid;
        }

        private static void add_setting_column(DataGridView grid, object setting)
        {
            // The Tag holds the boxed enum value; the name and header both come from the enum
            // name.
            grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = setting.ToString(), HeaderText = setting.ToString(), Tag = setting });
        }

        // one row per output state, one read only column per output
        private static DataGridView make_outputs_grid()
        {
            DataGridView grid = make_grid("outputs_grid", "State");
            grid.ReadOnly = true;
            foreach (object output in Enum.GetValues(typeof(panel_configuration.OutputSettings.output_t)))
            {
                grid.Columns.Add(output.ToString(), output.ToString());
            }
            // There is one row per output_type_t value. redraw fills outputs 0 to 3 into columns 1
            // to 4 of each row.
            grid.Rows.Add(Enum.GetValues(typeof(panel_configuration.OutputSettings.output_type_t)).Length);
            return grid;
        }

        // a label and a ComboBox per general panel setting, the box's Tag (1 to 17) as generalSettings expects
        // (the 18th row stays empty and takes the free space)
        private Control make_panel_settings()
        {
            // The 17 settings take rows 0 to 16, plus one more row.
            TableLayoutPanel table = new TableLayoutPanel { Name = "panel_settings_table", ColumnCount = 2, RowCount = panel_setting_names.Length + 1, AutoScroll = true };
            for (int tag = 1; tag <= panel_setting_names.Length; tag++)
            {
                ComboBox box = new ComboBox { Name = "panel_setting_" + tag, Tag = tag, DropDownStyle = ComboBoxStyle.DropDownList };
                // Tags 3 to 9 are the seven monitoring bits; "Off" is index 0 and "On" index 1, so
                // the index equals the bit.
                if (tag >= 3 && tag <= 9)
                {
                    box.Items.AddRange(new object[] { "Off", "On" });
                }
                else
                {
                    // Tag 1 lists 0 to 8 and Tag 2 lists 1 to 8, so box 2's index is its value
                    // minus one, which is why redraw stores numOfActiveCards - 1. Every other box
                    // lists 0 to 15, where the index equals the value.
                    int first = (tag == 2) ? 1 : 0;
                    int last = (tag <= 2) ? 8 : 15;
                    for (int i = first; i <= last; i++)
                    {
                        box.Items.Add(i.ToString());
                    }
                }
                // The handler is attached before the first redraw; it is the redrawing flag that
                // stops redraw's selections from reaching the model.
                box.SelectedIndexChanged += panel_setting_changed;
                panel_setting_boxes[tag - 1] = box;
                table.Controls.Add(new Label { Text = panel_setting_names[tag - 1], AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(box);
            }
            return table;
        }

        /// <summary>
        /// Reads the changed check box back into the model. The row index is passed as the vent
        /// index. Convert.ToBoolean turns a null cell into false. Header rows (RowIndex -1) and
        /// edits made during redraw are ignored, and a column without an enum Tag, such as columns
        /// 0 to 4, matches no branch and writes nothing.
        /// </summary>
        private void vent_zone_setting_changed(object sender, DataGridViewCellEventArgs e)
        {
            if (redrawing || e.RowIndex < 0)
            {
                return;
            }
            object setting = vent_zone_grid.Columns[e.ColumnIndex].Tag;
            bool state = Convert.ToBoolean(vent_zone_grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            panel_configuration.VentZoneSettings settings = conf_cont.Instance.curr_config.ventZoneSettings;

            if (setting is panel_configuration.VentZoneSettings.VENT_SETTING_T)
            {
                settings.set_vent_setting(e.RowIndex, (panel_configuration.VentZoneSettings.VENT_SETTING_T)setting, state);
            }
            else if (setting is panel_configuration.VentZoneSettings.CIRCUIT_SETTING_T)
            {
                settings.set_circuit_setting(e.RowIndex, (panel_configuration.VentZoneSettings.CIRCUIT_SETTING_T)setting, state);
            }
            else if (setting is panel_configuration.VentZoneSettings.ZONE_SETTING_T)
            {
                settings.set_zone_setting(e.RowIndex, (panel_configuration.VentZoneSettings.ZONE_SETTING_T)setting, state);
            }
        }

        private void panel_setting_changed(object sender, EventArgs e)
        {
            if (redrawing)
            {
                return;
            }
            panel_configuration.PanelSettings panelSettings = conf_cont.Instance.curr_config.panelSettings;
            // generalSettings is handed the box that changed, whose Tag names the setting,
            // together with the current general settings; the settings it returns are stored back
            // in place of the old ones.
            panelSettings.genPanelSettings = panelSettings.generalSettings(sender, panelSettings.genPanelSettings);
        }

        // redraws every view from conf_cont.Instance.curr_config
        private void redraw()
        {
            panel_configuration config = conf_cont.Instance.curr_config;
            // This is set before any cell or box is written, because each write can raise
            // CellValueChanged or SelectedIndexChanged.
            redrawing = true;

            for (int bit = 0; bit < 40; bit++)
            {
                DataGridViewRow row = vent_control_grid.Rows[bit];
                // Inputs are shown from 1, so bit 0 is labelled 1.
                row.Cells[0].Value = bit + 1;
                for (int vent = 0; vent < 8; vent++)
                {
                    // Columns come in threes per vent; vent index 1, for example, fills columns 4,
                    // 5 and 6.
                    row.Cells[1 + vent * 3].Value = config.get_zone_vent_opening_close_type(bit, vent).ToString();
                    row.Cells[2 + vent * 3].Value = config.get_zone_external_opening_close_type(bit, vent).ToString();
                    row.Cells[3 + vent * 3].Value = config.get_vent_switch_opening_close_type(bit, vent) ? "On" : "Off";
                }
            }

            panel_configuration.VentZoneSettings zones = config.ventZoneSettings;
            for (int vent = 0; vent < 8; vent++)
            {
                DataGridViewRow row = vent_zone_grid.Rows[vent];
                // Vents are shown from 1, matching the row index plus one.
                row.Cells[0].Value = vent + 1;
                row.Cells[1].Value = zones.get_opening_time(vent);
                row.Cells[2].Value = zones.get_closing_time(vent);
                row.Cells[3].Value = zones.get_opening_pos(vent);
                row.Cells[4].Value = zones.get_closing_pos(vent);
                // Every column from index 5 on is a setting check box; its Tag picks the getter.
                for (int column = 5; column < vent_zone_grid.Columns.Count; column++)
                {
                    object setting = vent_zone_grid.Columns[column].Tag;
                    if (setting is panel_configuration.VentZoneSettings.VENT_SETTING_T)
                    {
                        row.Cells[column].Value = zones.get_vent_setting(vent, (panel_configuration.VentZoneSettings.VENT_SETTING_T)setting);
                    }
                    else if (setting is panel_configuration.VentZoneSettings.CIRCUIT_SETTING_T)
                    {
                        row.Cells[column].Value = zones.get_circuit_setting(vent, (panel_configuration.VentZoneSettings.CIRCUIT_SETTING_T)setting);
                    }
                    else
                    {
                        // The remaining columns hold ZONE_SETTING_T values, whose getter takes the
                        // setting as an int.
                        row.Cells[column].Value = zones.get_zone_setting(vent, (int)setting);
                    }
                }
            }

            // Row i holds the i-th output_type_t value in Enum.GetValues order, the same order
            // that make_outputs_grid used to count the rows.
            Array states = Enum.GetValues(typeof(panel_configuration.OutputSettings.output_type_t));
            for (int i = 0; i < states.Length; i++)
            {
                panel_configuration.OutputSettings.output_type_t state = (panel_configuration.OutputSettings.output_type_t)states.GetValue(i);
                DataGridViewRow row = outputs_grid.Rows[i];
                row.Cells[0].Value = state.ToString();
                for (int output = 0; output < 4; output++)
                {
                    row.Cells[1 + output].Value = config.outputSettings.get_output_setting(state, (panel_configuration.OutputSettings.output_t)output).ToString();
                }
            }

            // the index of each box's stored value; a value with no item selects nothing
            panel_configuration.GeneralPanelSettings general = config.panelSettings.genPanelSettings;
            // A monitoring value of 5 (binary 101), for example, gives 1, 0, 1, 0, 0, 0, 0 for
            // boxes 3 to 9, so they show On, Off, On and then Off.
            int[] stored =
            {
                general.numOfRelayCards,
                general.numOfActiveCards - 1,
                general.monitoring & 1,
                (general.monitoring >> 1) & 1,
                (general.monitoring >> 2) & 1,
                (general.monitoring >> 3) & 1,
                (general.monitoring >> 4) & 1,
                (general.monitoring >> 5) & 1,
                (general.monitoring >> 6) & 1,
                general.backlightBrightness,
                general.lcdContrast,
                general.buzzVol,
                general.dependencyMode,
                general.typeAResetTime,
                general.typeBInhibitTime,
                general.typeBConfirmationTime,
                general.invetigationTime
            };
            for (int i = 0; i < panel_setting_boxes.Length; i++)
            {
                // A value with no matching item selects nothing. A brightness of 20 against 16
                // items gives -1, and so does a numOfActiveCards of 0, which is already -1 after
                // the subtraction.
                panel_setting_boxes[i].SelectedIndex = (stored[i] < panel_setting_boxes[i].Items.Count) ? stored[i] : -1;
            }

            // The views are filled, so user edits from here on reach the model again.
            redrawing = false;
        }

        /// <summary>
        /// Resets the model to its defaults and shows it.
        /// </summary>
        private void new_click(object sender, EventArgs e)
        {
            conf_cont.Instance.curr_config.set_defaults();
            redraw();
        }

        private void open_click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Configuration (*.json)|*.json|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // A failed load shows an error, and the views are redrawn either way, so they
                    // show whatever the model now holds.
                    if (!conf_cont.Instance.deserialize_it(dialog.FileName))
                    {
                        MessageBox.Show(this, "The file does not hold a configuration.", "Open", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    redraw();
                }
            }
        }

        private void save_click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Configuration (*.json)|*.json|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    conf_cont.Instance.serialize_it(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// The connected flag decides the direction: a connected click disconnects and any other
        /// click connects.
        /// </summary>
        private void connect_click(object sender, EventArgs e)
        {
            if (Communications.Instance.connected)
            {
                Communications.Instance.stop_comms();
            }
            else
            {
                Communications.Instance.start_comms();
            }
        }

        /// <summary>
        /// Raised through static_routines.OnCommsStatusChange; the text is shown as given.
        /// </summary>
        private void comms_status_changed(string value)
        {
            comms_status_label.Text = value;
        }

        private void comms_rx_changed(string value)
        {
            comms_rx_label.Text = value;
        }

        /// <summary>
        /// This can run on a comms thread, so the controls are changed inside this.UIThread.
        /// </summary>
        private void connection_changed(object sender, bool is_connected)
        {
            this.UIThread(() =>
            {
                connect_button.Image = is_connected ? Properties.Resources.connnection : Properties.Resources.dis_connection;
                // The board type is read from panel_protocol's status only while connected; when
                // disconnected the label is cleared.
                board_type_label.Text = is_connected ? panel_protocol.Instance.panel_status.get_board_type() : "";
            });
        }

        private void transfer_status_changed(object sender, int state)
        {
            this.UIThread(() =>
            {
                // 255 means finished and fills the bar; any other step above 18 is held at 18,
                // since a Value above Maximum would throw.
                transfer_progress.Value = (state == 255) ? LAST_TRANSFER_STEP : Math.Min(state, LAST_TRANSFER_STEP);
            });
        }
    }
}
