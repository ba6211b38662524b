using System;
using System.Threading;
using Xunit;

namespace pc_Configuration_Control.Tests
{
    // Drives Communications.Instance as the window does, over stubs/SerialPort.cs to the stand-in panel.
    public class comms_tests
    {
        /// <summary>
        /// Written on the comms threads and read on the test thread; volatile makes each read see
        /// the latest write rather than a cached value.
        /// </summary>
        private static volatile string last_status;
        // "Idle" is shown when an ACK is taken
        private static volatile int acks;
        /// <summary>
        /// Counts every "Trying To Open Port" status; the connect test compares it before and after
        /// a stop to show that no further opening attempts follow.
        /// </summary>
        private static volatile int opening_tries;

        static comms_tests()
        {
            // the comms threads raise these, and raising one that nobody subscribed throws
            static_routines.OnCommsStatusChange += value =>
            {
                // Every status is recorded here, so last_status always holds the most recent one
                // whichever counter moved.
                last_status = value;
                acks += (value == "Idle") ? 1 : 0;
                opening_tries += (value == "Trying To Open Port") ? 1 : 0;
            };
            static_routines.OnCommsRxChange += value => { };
            static_routines.OnRefreshRequest += () => { };
        }

        private static void wait_until(Func<bool> condition)
        {
            // The deadline is 20 seconds from now. On timeout the loop just ends without throwing,
            // so the assertion that follows the wait reports the failure.
            DateTime give_up = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < give_up)
            {
                // Sleeping 20 ms between checks keeps the poll from spinning while the comms
                // thread does the work.
                Thread.Sleep(20);
            }
        }

        private static void connect()
        {
            // Removes PANEL_PORT from the process environment, so a blank value left by the
            // failure test never reaches start_comms.
            Environment.SetEnvironmentVariable("PANEL_PORT", null);
            // Starting only when not yet connected lets every test call connect, whatever state
            // the previous test left the singleton in.
            if (!Communications.Instance.connected)
            {
                Communications.Instance.start_comms();
                wait_until(() => Communications.Instance.connected);
            }
            // A connect that timed out in wait_until fails here.
            Assert.True(Communications.Instance.connected);
        }

        // as the Connect button does when connected
        private static void disconnect()
        {
            if (Communications.Instance.connected)
            {
                // stop_comms is called only on a live connection, so disconnect can be called in
                // any state.
                Communications.Instance.stop_comms();
            }
        }

        [Fact]
        public void connect_finds_the_panel_and_fails_without_a_port()
        {
            disconnect();
            connect();
            Assert.Equal("AOV PANEL", panel_protocol.Instance.panel_status.get_board_type());

            // The count is copied before the stop, so any port opening after disconnect would
            // raise opening_tries above it.
            int tries = opening_tries;
            disconnect();
            // the stopped state machine opens no port again
            Thread.Sleep(1500);
            Assert.Equal(tries, opening_tries);

            // With a blank port name, start_comms must fail at once: the assertions follow the
            // call with no wait, expecting connected false and "Failed To Connect".
            Environment.SetEnvironmentVariable("PANEL_PORT", " ");
            try
            {
                Communications.Instance.start_comms();
                Assert.False(Communications.Instance.connected);
                Assert.Equal("Failed To Connect", last_status);
            }
            finally
            {
                // Removing the variable in finally keeps a failed assertion from leaving the blank
                // port for later connect calls.
                Environment.SetEnvironmentVariable("PANEL_PORT", null);
            }
        }

        [Fact]
        public void upload_brings_back_what_the_download_wrote()
        {
            connect();
            // The test edits the live configuration object; the download reads from it and the
            // upload writes back into it.
            panel_configuration config = conf_cont.Instance.curr_config;
            config.set_defaults();
            config.ventControl.ventConfig[6].extInputClosingVent[3] = 0x5A;
            config.panelSettings.genPanelSettings.level4AccessCode = 1357;
            config.panelSettings.genPanelSettings.nightStartTime = 0x01020304;
            // reserved bytes on the line: they go escaped
            config.outputSettings.faultRelay = 0x1B03;
            config.ventZoneSettings.thermClosingPos[7] = 0x02;

            ManualResetEvent downloaded = new ManualResetEvent(false);
            // Only state 255 sets the event, so intermediate download states are ignored.
            EventHandler<int> on_download = (s, state) => { if (state == 255) downloaded.Set(); };
            Communications.Instance.download_status_changed += on_download;
            Communications.Instance.set_maov_config();
            Assert.True(downloaded.WaitOne(20000));
            // Unsubscribing keeps this handler from firing on downloads made by other tests.
            Communications.Instance.download_status_changed -= on_download;

            // Resetting to defaults before the upload means the changed values can only come back
            // from the panel.
            config.set_defaults();
            Communications.Instance.set_maov_request();
            // the vent zone settings of vent 8 come back last
            wait_until(() => config.ventZoneSettings.thermClosingPos[7] == 0x02);

            Assert.Equal(0x02, config.ventZoneSettings.thermClosingPos[7]);
            Assert.Equal(0x5A, config.ventControl.ventConfig[6].extInputClosingVent[3]);
            Assert.Equal(1357, config.panelSettings.genPanelSettings.level4AccessCode);
            Assert.Equal(0x01020304, config.panelSettings.genPanelSettings.nightStartTime);
            Assert.Equal(0x1B03, config.outputSettings.faultRelay);
            // uploading reads 255 once the upload has finished.
            Assert.Equal(255, Communications.Instance.uploading);
        }

        [Fact]
        public void download_while_not_connected_sends_nothing()
        {
            disconnect();
            // Called while disconnected, the download must leave all four section request flags
            // false.
            Communications.Instance.set_maov_config();

            Assert.False(Communications.Instance.vent_control_requested);
            Assert.False(Communications.Instance.panel_settings_requested);
            Assert.False(Communications.Instance.output_settings_requested);
            Assert.False(Communications.Instance.vent_zone_setttings_requested);
        }

        [Fact]
        public void set_clock_gives_the_panel_the_time_and_date()
        {
            connect();
            // MinValue ensures that any date seen afterwards was written by set_clock.
            stand_in_panel.Instance.clock = DateTime.MinValue;
            int acked = acks;

            Communications.Instance.set_clock();
            // An ACK shows as an "Idle" status, so a higher count means the panel answered the
            // clock command.
            wait_until(() => acks > acked);

            Assert.Equal(DateTime.Today, stand_in_panel.Instance.clock.Date);
            // Allows 5 seconds of drift between the sent time and the check.
            Assert.True(Math.Abs((DateTime.Now - stand_in_panel.Instance.clock).TotalSeconds) < 5);
        }

        [Fact]
        public void disablements_reach_the_panel_for_its_address()
        {
            connect();
            // Zeroing the flags means 0x0F0F can only arrive through send_disablements.
            stand_in_panel.Instance.disablement_flags = 0;
            int acked = acks;

            Assert.True(Communications.Instance.send_disablements(2, 0x0F0F));
            wait_until(() => acks > acked);

            Assert.Equal(32, stand_in_panel.Instance.disablement_address);
            Assert.Equal(0x0F0Fu, stand_in_panel.Instance.disablement_flags);
        }
    }
}
