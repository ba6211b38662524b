/*
 * Tests the two protocol layers directly. The first is panel_protocol's data-link framing:
 * escaping, CRC-32, and STX/ETX reception one byte at a time. The second is computer_protocol's
 * handling of PC-protocol messages. pc_frame builds a bare message, line adds a CRC and escapes it
 * as the panel would, and feed pushes the result through ib_comms_dl_receive while counting
 * completed frames. panel_protocol.process_message then decodes the last completed frame and
 * passes PC frames on. state takes a copy of the configuration and panel status as JSON, so a test
 * can show that a rejected message changed nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xunit;
using messages = pc_Configuration_Control.computer_protocol.protocol_messages;

namespace pc_Configuration_Control.Tests
{
    public class protocol_tests
    {
        static protocol_tests()
        {
            // process_message raises these, and raising one that nobody subscribed throws
            static_routines.OnCommsRxChange += value => { };
            static_routines.OnRefreshRequest += () => { };
        }

        // a PC-protocol message as computer_protocol.process_message takes it: 7-byte header, payload
        private static List<byte> pc_frame(messages type, params byte[] payload)
        {
            // The message type sits at index 5 and the payload starts at index 7.
            List<byte> frame = new List<byte> { 240, 1, 0, 0, 1, (byte)type, 0 };
            frame.AddRange(payload);
            return frame;
        }

        // the data-link frame as the panel sends it: content, CRC-32 big-endian (xor-ed with
        // damage), escaped between STX and ETX
        private static List<byte> line(List<byte> content, uint damage = 0)
        {
            // reset gives the CRC's starting value, and each content byte is then folded in order.
            uint crc = crc32.Instance.reset();
            foreach (byte b in content)
            {
                crc = crc32.Instance.calculate(crc, b);
            }
            // A damage value of zero leaves the CRC valid; 0x100 flips one bit of the third CRC
            // byte sent, so the frame fails its check.
            crc ^= damage;
            // The CRC goes most significant byte first. content is extended in place, which is why
            // the damaged welcome is built from a copy.
            content.AddRange(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
            // Escaping runs after the CRC is added, so CRC bytes that are reserved are escaped
            // too, and the result is wrapped in STX 0x02 and ETX 0x03.
            return panel_protocol.Instance.check_esc_characters(content);
        }

        // what process_message may change
        private static string state()
        {
            // Newtonsoft serializes both objects field by field, so a change to any field shows up
            // as a different string.
            return JsonConvert.SerializeObject(conf_cont.Instance.curr_config) + JsonConvert.SerializeObject(panel_protocol.Instance.panel_status);
        }

        private static int feed(IEnumerable<byte> line, out int completed_at)
        {
            int completions = 0, index = 0;
            completed_at = -1;
            foreach (byte b in line)
            {
                // A true return marks the byte that completed a frame. completed_at keeps the last
                // such index, so a test can check that the frame ended on ETX.
                if (panel_protocol.Instance.ib_comms_dl_receive(b))
                {
                    completions++;
                    completed_at = index;
                }
                index++;
            }
            return completions;
        }

        [Fact]
        public void reserved_bytes_go_escaped_and_come_back_restored()
        {
            // no panel is on the line while the receive buffer is under test
            Communications.Instance.stop_comms();
            conf_cont.Instance.curr_config.set_defaults();
            conf_cont.Instance.curr_config.ventZoneSettings.openingTime[0] = 0x02;
            conf_cont.Instance.curr_config.ventZoneSettings.closingTime[0] = 0x03;
            conf_cont.Instance.curr_config.ventZoneSettings.thermOpeningPos[0] = 0x1b;
            // current_zone selects the vent whose settings build_pc_message encodes.
            panel_protocol.Instance.current_zone = 0;

            List<byte> line = panel_protocol.Instance.build_pc_message(messages.MSG_AOV_ZONE_CONFIG);
            // inside drops the leading STX and the trailing ETX.
            List<byte> inside = line.GetRange(1, line.Count - 2);

            Assert.Equal(0x02, line.First());
            Assert.Equal(0x03, line.Last());
            Assert.DoesNotContain((byte)0x02, inside);
            Assert.DoesNotContain((byte)0x03, inside);
            // the opening time, closing time and opening position, each ESC and its follower
            string text = string.Join(",", inside);
            // Each follower is the reserved byte plus 0x80: 2 gives 130, 3 gives 131, and 27 gives
            // 155.
            Assert.Contains("27,130,27,131,27,155", text);

            int completed_at;
            // Exactly one frame completes, on its last byte, and msg_data holds it unescaped, so
            // 0x02, 0x03 and 0x1b come back as sent.
            Assert.Equal(1, feed(line, out completed_at));
            Assert.Equal(line.Count - 1, completed_at);
            // STX, data-link header, PC header, then the vent number and its settings
            Assert.Equal(new byte[] { 0, 0x02, 0x03, 0x1b }, panel_protocol.Instance.msg_data.Skip(13).Take(4));
        }

        [Fact]
        public void process_message_hands_pc_protocol_frames_on()
        {
            Communications.Instance.stop_comms();
            // Starting from NONE lets a processed welcome show as a changed board type.
            panel_protocol.Instance.panel_status.curr_board_type = panel_data.BOARD_TYPES.BOARD_TYPE_NONE;
            int completed_at;

            // a key message is not for computer_protocol
            List<byte> keys = new List<byte> { 9, 240, 1, 0x02, 0 };
            keys.AddRange(pc_frame(messages.MSG_WELCOME, 21, 5));
            feed(panel_protocol.Instance.check_esc_characters(keys), out completed_at);
            Assert.False(panel_protocol.Instance.process_message());
            Assert.Equal(panel_data.BOARD_TYPES.BOARD_TYPE_NONE, panel_protocol.Instance.panel_status.curr_board_type);

            // In each frame here the first byte equals the PC frame's length: 9 = 7 + 2, 15 = 7 +
            // 8, 13 = 7 + 6.
            List<byte> welcome = new List<byte> { 9, 240, 1, 0x0f, 0 };
            welcome.AddRange(pc_frame(messages.MSG_WELCOME, 21, 5));
            // a frame whose CRC does not match is dropped
            feed(line(new List<byte>(welcome), 0x100), out completed_at);
            Assert.False(panel_protocol.Instance.process_message());
            Assert.Equal(panel_data.BOARD_TYPES.BOARD_TYPE_NONE, panel_protocol.Instance.panel_status.curr_board_type);

            feed(line(welcome), out completed_at);
            // The undamaged welcome with payload 21, 5 is accepted and gives the AOV panel at
            // address 5.
            Assert.True(panel_protocol.Instance.process_message());
            Assert.Equal(panel_data.BOARD_TYPES.BOARD_TYPE_AOV_PANEL, panel_protocol.Instance.panel_status.curr_board_type);
            Assert.Equal(5u, panel_protocol.Instance.panel_status.address);

            // a reply one output short is not made up from the bytes of the frame before it
            conf_cont.Instance.curr_config.set_defaults();
            List<byte> outputs = new List<byte> { 15, 240, 1, 0x0f, 0 };
            // Four outputs, each two bytes low first: 1, 2, 3, 4.
            outputs.AddRange(pc_frame(messages.MSG_PANEL_OUTPUT_CONFIG_REQ, 1, 0, 2, 0, 3, 0, 4, 0));
            feed(line(outputs), out completed_at);
            Assert.True(panel_protocol.Instance.process_message());
            List<byte> short_outputs = new List<byte> { 13, 240, 1, 0x0f, 0 };
            short_outputs.AddRange(pc_frame(messages.MSG_PANEL_OUTPUT_CONFIG_REQ, 9, 0, 9, 0, 9, 0));
            feed(line(short_outputs), out completed_at);
            Assert.False(panel_protocol.Instance.process_message());
            // sounder1 still holds 1 from the full reply, so the reply with three outputs wrote
            // nothing.
            Assert.Equal(1, conf_cont.Instance.curr_config.outputSettings.sounder1);
        }

        [Fact]
        public void short_frames_and_numbers_out_of_range_are_dropped()
        {
            conf_cont.Instance.curr_config.set_defaults();
            string before = state();
            // Every frame is one byte short of a length accepted elsewhere: a six-byte header, and
            // payloads of 1, 7, 25, 32 and 7 bytes against 2, 8, 26, 33 and 8; the last two have
            // the right length but name vent or zone 8.
            List<List<byte>> frames = new List<List<byte>>
            {
                null,
                new List<byte> { 240, 1, 0, 0, 1, 1 },
                pc_frame(messages.MSG_WELCOME, 21),
                pc_frame(messages.MSG_AOV_ZONE_CONFIG_REQ, new byte[7]),
                pc_frame(messages.MSG_AOV_VENT_CONFIG_REQ, new byte[25]),
                pc_frame(messages.MSG_PANEL_CONFIG_REQ, new byte[32]),
                pc_frame(messages.MSG_PANEL_OUTPUT_CONFIG_REQ, new byte[7]),
                // vent or zone 8 of 0 to 7
                pc_frame(messages.MSG_AOV_ZONE_CONFIG_REQ, 8, 1, 1, 1, 1, 1, 1, 1),
                pc_frame(messages.MSG_AOV_VENT_CONFIG_REQ, Enumerable.Repeat((byte)8, 26).ToArray())
            };

            foreach (List<byte> frame in frames)
            {
                Assert.False(computer_protocol.Instance.process_message(frame));
            }
            // The JSON is unchanged, so no rejected frame altered the configuration or the panel
            // status.
            Assert.Equal(before, state());
        }

        [Fact]
        public void panel_and_output_configuration_replies_are_applied()
        {
            conf_cont.Instance.curr_config.set_defaults();
            // Traced from this 33-byte payload: byte 4 is monitoring 0x15. Bytes 8 to 19 give the
            // three codes as four decimal digits each, 1,2,3,4 becoming 1234. The next eight bytes
            // give the day and night start times high byte first, and the last byte is the
            // investigation time 6.
            byte[] panel = {
                2, 33, 1, 2, 0x15, 3, 4, 5,
                1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 1, 2,
                0x00, 0x01, 0x02, 0x03, 0x10, 0x20, 0x30, 0x40,
                1, 2, 3, 4, 6 };

            Assert.True(computer_protocol.Instance.process_message(pc_frame(messages.MSG_PANEL_CONFIG_REQ, panel)));
            // Output values arrive low byte first: 0x05, 0x80 gives 0x8005 and 0x34, 0x12 gives
            // 0x1234.
            Assert.True(computer_protocol.Instance.process_message(pc_frame(messages.MSG_PANEL_OUTPUT_CONFIG_REQ, 0x05, 0x80, 0x34, 0x12, 0, 0, 0x40, 0x40)));

            panel_configuration.GeneralPanelSettings general = conf_cont.Instance.curr_config.panelSettings.genPanelSettings;
            Assert.Equal(1234, general.level2AccessCode);
            Assert.Equal(5678, general.level3AccessCode);
            Assert.Equal(9012, general.level4AccessCode);
            Assert.Equal(0x00010203, general.dayStartTime);
            Assert.Equal(0x10203040, general.nightStartTime);
            Assert.Equal(0x15, general.monitoring);
            Assert.Equal(6, general.invetigationTime);
            Assert.Equal(0x8005, conf_cont.Instance.curr_config.outputSettings.sounder1);
            Assert.Equal(0x1234, conf_cont.Instance.curr_config.outputSettings.sounder2);
            Assert.Equal(0, conf_cont.Instance.curr_config.outputSettings.fireRelay);
        }

        [Fact]
        public void welcome_sets_board_and_address_and_ack_returns_false()
        {
            // Board byte 13 gives the 12-zone main board, and 7 is the address.
            Assert.True(computer_protocol.Instance.process_message(pc_frame(messages.MSG_WELCOME, 13, 7)));
            Assert.Equal(panel_data.BOARD_TYPES.BOARD_TYPE_12_ZONE_MAIN_BOARD, panel_protocol.Instance.panel_status.curr_board_type);
            Assert.Equal(7u, panel_protocol.Instance.panel_status.address);

            // A well-formed ACK still returns false.
            Assert.False(computer_protocol.Instance.process_message(pc_frame(messages.MSG_ACK)));
        }
    }
}
