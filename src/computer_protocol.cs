/*
 * Builds and parses the byte messages exchanged between the PC and a panel. Each build_* method
 * gets a seven-byte header from build_pc_prot_header, taking the next value of the shared
 * sequence_number, then appends a payload read mostly from conf_cont.Instance.curr_config.
 * process_message reads the type from byte 5 of a received list and copies the payload from byte 7
 * onward into configuration and panel_status objects. The welcome reply stores the panel address
 * that null polls, text-name reads and disablement messages later use, so those messages carry
 * whatever address that reply last stored. One shared instance is reached through Instance.
 */
using System;
using System.Collections.Generic;

namespace pc_Configuration_Control
{
    public class computer_protocol
    {
        /// <summary>
        /// Sent as the kind byte in build_read_text_name, where implicit numbering makes company
        /// name 0, panel name 1 and zone name 2.
        /// </summary>
        public enum TEXT_NAME_T
        {
            TEXT_NAME_TYPE_COMPANY_NAME,
            TEXT_NAME_TYPE_PANEL_NAME,
            TEXT_NAME_TYPE_ZONE_NAME
        };
        /// <summary>
        /// Holds the type of the most recent received message. set_last_message_rx updates it and
        /// uses it to send a UI notification only when the type changes.
        /// </summary>
        private protocol_messages last_message;
        private static volatile computer_protocol instance;
        private static object syncRoot = new Object();
        /// <summary>
        /// One byte shared by every builder. Each build_* call post-increments it, so the header
        /// carries the old value, and after 255 it wraps to 0 because byte arithmetic is unchecked
        /// by default.
        /// </summary>
        private byte sequence_number;

        /// <summary>
        /// Numbered implicitly from 0, and the numeric value is the message-type byte at header
        /// index 5. Inserting or reordering a member therefore changes wire codes, and
        /// protocol_message_strings is indexed by the same numbers.
        /// </summary>
        public enum protocol_messages
        {
            MSG_NOT_HANDLED = 0,
            MSG_WELCOME,
            MSG_ISOLATION_MESSAGE,
            MSG_ACK,
            MSG_TEST_MODE_MESSAGE,
            MSG_TIME_DATE,
            MSG_ANALOGUES,
            MSG_TEXT_NAMES,
            MSG_DST_SETTINGS,
            MSG_LCD,
            MSG_TEXT_NAMES_UPLOAD,
            MSG_REPEATER_CONFIGURATION,
            MSG_SPECIAL_EVENT,
            MSG_LOOP_DEVICE_CONFIG,
            MSG_LOOP_DEVICE_CONFIG_REQ,
            MSG_LOOP_DEVICE_STATUS_REQ,
            MSG_PANEL_CONFIG,
            MSG_PANEL_CONFIG_REQ,
            MSG_RING_TONES,
            MSG_RING_TONES_REQ,
            MSG_GROUP_CONFIG,
            MSG_GROUP_CONFIG_REQ,
            MSG_ZONE_CONFIG,
            MSG_ZONE_CONFIG_REQ,
            MSG_DST_SETTINGS_REQ,
            MSG_END_SESSION,
            MSG_LEDS_REQ,
            MSG_PANEL_OUTPUT_CONFIG,
            MSG_PANEL_OUTPUT_CONFIG_REQ,
            MSG_AOV_ZONE_CONFIG,
            MSG_AOV_ZONE_CONFIG_REQ,
            MSG_AOV_VENT_CONFIG,
            MSG_AOV_VENT_CONFIG_REQ,
            MSG_CUSTOM_LOGO,
            MSG_CUSTOM_LOGO_REQ,
            MSG_OUT_RANGE
        };
        /// <summary>
        /// Indexed by protocol_messages value, with entries for the first 13 types only
        /// (MSG_NOT_HANDLED through MSG_SPECIAL_EVENT). Adding a display name for a later type
        /// means extending this array in enum order.
        /// </summary>
        public string[] protocol_message_strings = {
                                            "No Message",
                                            "Welcome msg",
                                            "Isolation Msg",
                                            "Acknowledgement",
                                            "Test Mode Message" ,
                                            "Time And Date",
                                            "Analogues",
                                            "Text Names",
                                            "DST Settings",
                                            "Mimic Display",
                                            "Text Name Upload",
                                            "Repeater Configuration",
                                            "Special Event"
                                        };

        /// <summary>
        /// Returns the enum member name, such as "MSG_ACK". A received type byte with no matching
        /// member gives its number as text instead.
        /// </summary>
        public string get_last_message()
        {
            return last_message.ToString();
        }

        /// <summary>
        /// Records a received message type and, when it differs from the previous one, sends its
        /// display name to the UI via static_routines. Repeated messages of the same type cause no
        /// notification.
        /// </summary>
        private void set_last_message_rx(protocol_messages value)
        {
            if (value != last_message)
            {
                last_message = value;
                // Types at or beyond the string array's length (13 entries), such as
                // MSG_PANEL_CONFIG_REQ, are still recorded but send no UI notification, and an
                // out-of-range byte cannot index past the array.
                if ((int)value < protocol_message_strings.Length)
                {
                    static_routines.ThreadSafeComms_rx_change(protocol_message_strings[(int)value]);
                }

            }
        }
        /// <summary>
        /// Private so that Instance is the only way to obtain the object and the sequence counter
        /// stays shared.
        /// </summary>
        private computer_protocol()
        {
            // Sequence numbering starts at 1, so the first message built carries 1 and the next
            // carries 2.
            sequence_number = 1;
            // last_message already starts at its default value 0, which is MSG_NOT_HANDLED, so
            // this call sees no change and sends no notification.
            set_last_message_rx(protocol_messages.MSG_NOT_HANDLED);
        }

        public static computer_protocol Instance
        {
            get
            {
                // The first null test avoids taking the lock once the instance exists. The second,
                // inside the lock, stops two threads that both passed the first test from each
                // creating an object.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new computer_protocol();
                    }
                }

                return instance;
            }
        }
        /// <summary>
        /// Numbered implicitly from 0. Only ISOL_TYPE_ZONE_FLAGS, value 5, is sent here, as the
        /// first payload byte of build_disablements.
        /// </summary>
        public enum PC_PROTOCOL_ISOL_TYPE
        {
            ISOL_TYPE_ZONE,
            ISOL_TYPE_SOUNDERS,
            ISOL_TYPE_AUX,
            ISOL_TYPE_FARE,
            ISOL_TYPE_DELAYS,
            ISOL_TYPE_ZONE_FLAGS,
            ISOL_TYPE_MISC
        };

        /// <summary>
        /// Returns a time-and-date message for all panels, with an 8-byte payload taken from the PC
        /// clock: hour, minute, second, a zero byte, day, month, day of week and two-digit year.
        /// </summary>
        public List<byte> build_set_time()
        {
            DateTime MyDateTime;

            // DateTime.Now is local time, so the panel receives the PC's local clock, not UTC.
            MyDateTime = System.DateTime.Now;

            protocol_messages msg_type = protocol_messages.MSG_TIME_DATE;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_GLOBAL;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            bool acked_flag = false;
            bool first_msg = false;
            bool last_msg = false;
            // The header is built before the payload so the payload bytes follow the seven header
            // bytes, matching the offset 7 that process_message reads from.
            List<byte> string_to_send = build_pc_prot_header(msg_type, remote_address_to, remote_address_from, board_address_to, board_address_from, acked_flag, first_msg, last_msg, sequence_number++);

            string_to_send.Add((byte)MyDateTime.Hour);
            string_to_send.Add((byte)MyDateTime.Minute);
            string_to_send.Add((byte)MyDateTime.Second);
            // A fixed zero fills the fourth payload byte, between seconds and day.
            string_to_send.Add(0);
            string_to_send.Add((byte)MyDateTime.Day);
            string_to_send.Add((byte)MyDateTime.Month);
            // DayOfWeek is numbered Sunday = 0 through Saturday = 6, so the byte is 0 to 6.
            string_to_send.Add((byte)MyDateTime.DayOfWeek);
            // Only the offset from 2000 is sent, and the cast keeps the low 8 bits. Years from
            // 2000 to 2255 fit in the byte.
            string_to_send.Add((byte)(MyDateTime.Year-2000));

            return string_to_send;
        }
        /// <summary>
        /// Header-only message with no payload. The panel's MSG_WELCOME reply is handled in
        /// process_message, which stores the board type and the panel address.
        /// </summary>
        public List<byte> build_welcome_msg()
        {
            protocol_messages msg_type = protocol_messages.MSG_WELCOME;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_GLOBAL;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            bool acked_flag = false;
            bool first_msg = false;
            bool last_msg = false;
            List<byte> string_to_send = build_pc_prot_header(msg_type, remote_address_to, remote_address_from, board_address_to, board_address_from, acked_flag, first_msg, last_msg, sequence_number++);

            return string_to_send;
        }

        /// <summary>
        /// Sends one vent's configuration: the zone byte, then the five arrays of ventConfig[zone]
        /// in a fixed order. Total length depends on the array sizes. The receive path reads five
        /// bytes per array, so the layouts agree when each array holds five entries.
        /// </summary>
        public List<byte> build_ventControl_msg(int zone)
        {
            protocol_messages msg_type = protocol_messages.MSG_AOV_VENT_CONFIG;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_GLOBAL;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            bool acked_flag = false;
            bool first_msg = false;
            bool last_msg = false;
            List<byte> string_to_send = build_pc_prot_header(msg_type, remote_address_to, remote_address_from, board_address_to, board_address_from, acked_flag, first_msg, last_msg, sequence_number++);

            // The cast keeps only the low 8 bits, while the full int indexes ventConfig below. A
            // zone outside the array throws when indexed, after this byte and the header are
            // already in the list.
            string_to_send.Add((byte)zone);
            string_to_send.AddRange(conf_cont.Instance.curr_config.ventControl.ventConfig[zone].zoneOpeningVent);
            string_to_send.AddRange(conf_cont.Instance.curr_config.ventControl.ventConfig[zone].zoneClosingVent);
            string_to_send.AddRange(conf_cont.Instance.curr_config.ventControl.ventConfig[zone].switchControlVent);
            string_to_send.AddRange(conf_cont.Instance.curr_config.ventControl.ventConfig[zone].extInputOpeningVent);
            string_to_send.AddRange(conf_cont.Instance.curr_config.ventControl.ventConfig[zone].extInputClosingVent);

            return string_to_send;
        }
        /// <summary>
        /// Header plus one zone byte. The reply of this type is parsed in the
        /// MSG_AOV_VENT_CONFIG_REQ case of process_message.
        /// </summary>
        public List<byte> build_ventControl_request_msg(int zone)
        {
            protocol_messages msg_type = protocol_messages.MSG_AOV_VENT_CONFIG_REQ;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_GLOBAL;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            bool acked_flag = false;
            bool first_msg = false;
            bool last_msg = false;
            List<byte> string_to_send = build_pc_prot_header(msg_type, remote_address_to, remote_address_from, board_address_to, board_address_from, acked_flag, first_msg, last_msg, sequence_number++);

            string_to_send.Add((byte)zone);

            return string_to_send;
        }
        /// <summary>
        /// Header-only request. The reply of the same type carries the 33-byte panel-settings
        /// payload parsed in process_message.
        /// </summary>
        public List<byte> buildpanel_config_req_msg()
        {
            protocol_messages msg_type = protocol_messages.MSG_PANEL_CONFIG_REQ;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_GLOBAL;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            bool acked_flag = false;
            bool first_msg = false;
            bool last_msg = false;
            List<byte> string_to_send = build_pc_prot_header(msg_type, remote_address_to, remote_address_from, board_address_to, board_address_from, acked_flag, first_msg, last_msg, sequence_number++);

            return string_to_send;
        }

        /// <summary>
        /// Header-only request. The reply of the same type carries the 8-byte output payload that
        /// process_message decodes as four 16-bit values.
        /// </summary>
        public List<byte> buildoutput_config_req_msg()
        {
            protocol_messages msg_type = protocol_messages.MSG_PANEL_OUTPUT_CONFIG_REQ;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_GLOBAL;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            bool acked_flag = false;
            bool first_msg = false;
            bool last_msg = false;
            List<byte> string_to_send = build_pc_prot_header(msg_type, remote_address_to, remote_address_from, board_address_to, board_address_from, acked_flag, first_msg, last_msg, sequence_number++);

            return string_to_send;
        }
        /// <summary>
        /// Header plus one zone byte. The reply of this type carries the zone's seven settings
        /// bytes, parsed in process_message.
        /// </summary>
        public List<byte> build_ventZone_request_msg(int zone)
        {
            protocol_messages msg_type = protocol_messages.MSG_AOV_ZONE_CONFIG_REQ;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_GLOBAL;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            bool acked_flag = false;
            bool first_msg = false;
            bool last_msg = false;
            List<byte> string_to_send = build_pc_prot_header(msg_type, remote_address_to, remote_address_from, board_address_to, board_address_from, acked_flag, first_msg, last_msg, sequence_number++);

            string_to_send.Add((byte)zone);

            return string_to_send;
        }
        /// <summary>
        /// Sends the panel settings as a 33-byte payload: eight single-byte settings, three access
        /// codes as four decimal digits each, day and night start times as four big-endian bytes
        /// each, then five timing and mode bytes. The MSG_PANEL_CONFIG_REQ case of process_message
        /// decodes the same layout.
        /// </summary>
        public List<byte> build_panelSettings_msg()
        {



            byte[] genPanelSettings_level2AccessCode = new byte[4];
            byte[] genPanelSettings_level3AccessCode = new byte[4];
            byte[] genPanelSettings_level4AccessCode = new byte[4];
            byte[] genPanelSettings_dayStartTime = new byte[4];
            byte[] genPanelSettings_nightStartTime = new byte[4];

            // Splits the code into thousands, hundreds, tens and units digits. For example, 4721
            // gives 4, 7, 2, 1. temp % 1000 % 100 equals temp % 100. A code above 9999, such as
            // 12345, puts 12 in the first byte.
            int temp = conf_cont.Instance.curr_config.panelSettings.genPanelSettings.level2AccessCode;
            genPanelSettings_level2AccessCode[0] = (byte)(temp / 1000);
            genPanelSettings_level2AccessCode[1] = (byte)((temp % 1000) / 100);
            genPanelSettings_level2AccessCode[2] = (byte)((temp % 1000 % 100) / 10);
            genPanelSettings_level2AccessCode[3] = (byte)(temp % 10);

            temp = conf_cont.Instance.curr_config.panelSettings.genPanelSettings.level3AccessCode;
            genPanelSettings_level3AccessCode[0] = (byte)(temp / 1000);
            genPanelSettings_level3AccessCode[1] = (byte)((temp % 1000) / 100);
            genPanelSettings_level3AccessCode[2] = (byte)((temp % 1000 % 100) / 10);
            genPanelSettings_level3AccessCode[3] = (byte)(temp % 10);

            temp = conf_cont.Instance.curr_config.panelSettings.genPanelSettings.level4AccessCode;
            genPanelSettings_level4AccessCode[0] = (byte)(temp / 1000);
            genPanelSettings_level4AccessCode[1] = (byte)((temp % 1000) / 100);
            genPanelSettings_level4AccessCode[2] = (byte)((temp % 1000 % 100) / 10);
            genPanelSettings_level4AccessCode[3] = (byte)(temp % 10);

            // Most significant byte first. For example, 0x00010203 gives 00 01 02 03.
            // process_message reassembles it with matching shifts of 24, 16, 8 and 0.
            genPanelSettings_dayStartTime[0] = (byte)(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.dayStartTime >> 24);
            genPanelSettings_dayStartTime[1] = (byte)(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.dayStartTime >> 16);
            genPanelSettings_dayStartTime[2] = (byte)(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.dayStartTime >> 8);
            genPanelSettings_dayStartTime[3] = (byte)(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.dayStartTime);

            genPanelSettings_nightStartTime[0] = (byte)(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.nightStartTime >> 24);
            genPanelSettings_nightStartTime[1] = (byte)(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.nightStartTime >> 16);
            genPanelSettings_nightStartTime[2] = (byte)(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.nightStartTime >> 8);
            genPanelSettings_nightStartTime[3] = (byte)(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.nightStartTime);


            // The header is built only after the digit and time arrays are prepared, but its
            // position is still first in the list because it is the list that the payload bytes
            // are appended to.
            protocol_messages msg_type = protocol_messages.MSG_PANEL_CONFIG;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_GLOBAL;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            bool acked_flag = false;
            bool first_msg = false;
            bool last_msg = false;
            List<byte> string_to_send = build_pc_prot_header(msg_type, remote_address_to, remote_address_from, board_address_to, board_address_from, acked_flag, first_msg, last_msg, sequence_number++);

            // The order of these Add calls is the wire layout. It must match the read order in the
            // MSG_PANEL_CONFIG_REQ case of process_message, byte for byte.
            string_to_send.Add(conf_cont.Instance.curr_config.panelSettings.panelType);
            string_to_send.Add(conf_cont.Instance.curr_config.panelSettings.maov);
            string_to_send.Add(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.numOfRelayCards);
            string_to_send.Add(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.numOfActiveCards);
            string_to_send.Add(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.monitoring);
            string_to_send.Add(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.backlightBrightness);
            string_to_send.Add(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.lcdContrast);
            string_to_send.Add(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.buzzVol);
            // Access-code digits go out in thousands-to-units order, level 2 first, then levels 3
            // and 4.
            string_to_send.Add(genPanelSettings_level2AccessCode[0]);
            string_to_send.Add(genPanelSettings_level2AccessCode[1]);
            string_to_send.Add(genPanelSettings_level2AccessCode[2]);
            string_to_send.Add(genPanelSettings_level2AccessCode[3]);
            string_to_send.Add(genPanelSettings_level3AccessCode[0]);
            string_to_send.Add(genPanelSettings_level3AccessCode[1]);
            string_to_send.Add(genPanelSettings_level3AccessCode[2]);
            string_to_send.Add(genPanelSettings_level3AccessCode[3]);
            string_to_send.Add(genPanelSettings_level4AccessCode[0]);
            string_to_send.Add(genPanelSettings_level4AccessCode[1]);
            string_to_send.Add(genPanelSettings_level4AccessCode[2]);
            string_to_send.Add(genPanelSettings_level4AccessCode[3]);
            string_to_send.Add(genPanelSettings_dayStartTime[0]);
            string_to_send.Add(genPanelSettings_dayStartTime[1]);
            string_to_send.Add(genPanelSettings_dayStartTime[2]);
            string_to_send.Add(genPanelSettings_dayStartTime[3]);
            string_to_send.Add(genPanelSettings_nightStartTime[0]);
            string_to_send.Add(genPanelSettings_nightStartTime[1]);
            string_to_send.Add(genPanelSettings_nightStartTime[2]);
            string_to_send.Add(genPanelSettings_nightStartTime[3]);
            // The last five bytes are single-byte fields, which brings the payload to 8 + 12 + 8 +
            // 5 = 33 bytes.
            string_to_send.Add(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.dependencyMode);
            string_to_send.Add(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.typeAResetTime);
            string_to_send.Add(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.typeBInhibitTime);
            string_to_send.Add(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.typeBConfirmationTime);
            string_to_send.Add(conf_cont.Instance.curr_config.panelSettings.genPanelSettings.invetigationTime);

            return string_to_send;
        }
        /// <summary>
        /// Sends four 16-bit output settings as an 8-byte payload, low byte first. process_message
        /// rebuilds them in the same order.
        /// </summary>
        public List<byte> build_outputSettings_msg()
        {
            protocol_messages msg_type = protocol_messages.MSG_PANEL_OUTPUT_CONFIG;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_GLOBAL;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            bool acked_flag = false;
            bool first_msg = false;
            bool last_msg = false;
            List<byte> string_to_send = build_pc_prot_header(msg_type, remote_address_to, remote_address_from, board_address_to, board_address_from, acked_flag, first_msg, last_msg, sequence_number++);

            // Masking and shifting splits each value into low then high byte. For example, 0x1234
            // goes out as 0x34, 0x12.
            string_to_send.Add((byte)(conf_cont.Instance.curr_config.outputSettings.sounder1 & 0x00FF));
            string_to_send.Add((byte)((conf_cont.Instance.curr_config.outputSettings.sounder1 & 0xFF00) >> 8));
            string_to_send.Add((byte)(conf_cont.Instance.curr_config.outputSettings.sounder2 & 0x00FF));
            string_to_send.Add((byte)((conf_cont.Instance.curr_config.outputSettings.sounder2 & 0xFF00) >> 8));
            string_to_send.Add((byte)(conf_cont.Instance.curr_config.outputSettings.fireRelay & 0x00FF));
            string_to_send.Add((byte)((conf_cont.Instance.curr_config.outputSettings.fireRelay & 0xFF00) >> 8));
            string_to_send.Add((byte)(conf_cont.Instance.curr_config.outputSettings.faultRelay & 0x00FF));
            string_to_send.Add((byte)((conf_cont.Instance.curr_config.outputSettings.faultRelay & 0xFF00) >> 8));

            return string_to_send;
        }
        /// <summary>
        /// Sends one vent zone's seven setting bytes after the zone byte, taken from index zone of
        /// each ventZoneSettings array.
        /// </summary>
        public List<byte> build_ventZoneSettings_msg(int zone)
        {
            protocol_messages msg_type = protocol_messages.MSG_AOV_ZONE_CONFIG;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_GLOBAL;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            bool acked_flag = false;
            bool first_msg = false;
            bool last_msg = false;
            // Zone 7 is the only case that differs from the defaults above: it sets last_msg, so
            // the header flag byte becomes 4 instead of 0. On receipt, process_message redraws the
            // screens when zone 7 arrives.
            if (zone == 7)
            {
                msg_type = protocol_messages.MSG_AOV_ZONE_CONFIG;
                remote_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_GLOBAL;
                remote_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
                board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
                board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
                acked_flag = false;
                first_msg = false;
                last_msg = true;
            }
            List<byte> string_to_send = build_pc_prot_header(msg_type, remote_address_to, remote_address_from, board_address_to, board_address_from, acked_flag, first_msg, last_msg, sequence_number++);

            // As in the other zone builders, the byte holds the low 8 bits of zone, while the full
            // value indexes the seven arrays that follow.
            string_to_send.Add((byte)zone);
            string_to_send.Add(conf_cont.Instance.curr_config.ventZoneSettings.openingTime[zone]);
            string_to_send.Add(conf_cont.Instance.curr_config.ventZoneSettings.closingTime[zone]);
            string_to_send.Add(conf_cont.Instance.curr_config.ventZoneSettings.thermOpeningPos[zone]);
            string_to_send.Add(conf_cont.Instance.curr_config.ventZoneSettings.thermClosingPos[zone]);
            string_to_send.Add(conf_cont.Instance.curr_config.ventZoneSettings.ventSttings[zone]);
            string_to_send.Add(conf_cont.Instance.curr_config.ventZoneSettings.circuitSettings[zone]);
            string_to_send.Add(conf_cont.Instance.curr_config.ventZoneSettings.zoneSettings[zone]);

            return string_to_send;
        }

        /// <summary>
        /// Sends a zone-flags isolation message to address_to. The payload is the
        /// ISOL_TYPE_ZONE_FLAGS type byte, two zero bytes, then the 32-bit flags, low byte first.
        /// </summary>
        public List<byte> build_disablements(panel_protocol.REMOTE_BOARD_ADDRESS address_to, uint disablement_flags)
        {
            protocol_messages msg_type = protocol_messages.MSG_ISOLATION_MESSAGE;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_to = address_to;
            // The source address is the panel address stored from the last welcome reply, not
            // REMOTE_ADDRESS_PC, and REMOTE_ADDRESS_PC is used as the source board value instead.
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_from = (panel_protocol.REMOTE_BOARD_ADDRESS)panel_protocol.Instance.panel_status.address;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
            bool acked_flag = false;
            bool first_msg = false;
            bool last_msg = false;
            List<byte> string_to_send = build_pc_prot_header(msg_type, remote_address_to, remote_address_from, board_address_to, board_address_from, acked_flag, first_msg, last_msg, sequence_number++);

            string_to_send.Add((byte)PC_PROTOCOL_ISOL_TYPE.ISOL_TYPE_ZONE_FLAGS);
            string_to_send.Add(0);
            string_to_send.Add(0);
            // Each mask and shift takes one byte, least significant first. For example, flags
            // 0x00000102 go out as 02 01 00 00.
            string_to_send.Add((byte)(disablement_flags & 0x000000FF));
            string_to_send.Add((byte)((disablement_flags & 0x0000FF00) >> 8));
            string_to_send.Add((byte)((disablement_flags & 0x00FF0000) >> 16));
            string_to_send.Add((byte)((disablement_flags & 0xFF000000) >> 24));
            return string_to_send;
        }

        /// <summary>
        /// Header-only message of type MSG_NOT_HANDLED (code 0) addressed to the stored panel
        /// address. A reply of that type falls to the default case of process_message and returns
        /// false.
        /// </summary>
        public List<byte> build_null_poll()
        {
            protocol_messages msg_type = protocol_messages.MSG_NOT_HANDLED;
            // Uses the address learned from the MSG_WELCOME reply. Before any welcome reply is
            // processed, this is whatever panel_status.address holds by default.
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_to = (panel_protocol.REMOTE_BOARD_ADDRESS)panel_protocol.Instance.panel_status.address;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            bool acked_flag = false;
            bool first_msg = false;
            bool last_msg = false;
            List<byte> string_to_send = build_pc_prot_header(msg_type, remote_address_to, remote_address_from, board_address_to, board_address_from, acked_flag, first_msg, last_msg, sequence_number++);

            return string_to_send;
        }

        /// <summary>
        /// Requests one text name. The kind and number depend on panel_protocol's current download
        /// state, and the payload is kind, number and a trailing zero byte.
        /// </summary>
        public List<byte> build_read_text_name(int text_name_number)
        {
            TEXT_NAME_T which_kind = TEXT_NAME_T.TEXT_NAME_TYPE_ZONE_NAME;
            // Zone names are the default kind. Only the panel-names and company-name states change
            // it.
            switch (panel_protocol.Instance.current_text_name_state)
            {
                case panel_protocol.text_name_download_states.u_panel_names:
                    {
                        which_kind = TEXT_NAME_T.TEXT_NAME_TYPE_PANEL_NAME;
                        // Panel names are numbered from 30 upward on the wire. For example, panel
                        // name 2 is requested as number 32.
                        text_name_number += 30;
                        break;
                    }
                case panel_protocol.text_name_download_states.u_company_name:
                    which_kind = TEXT_NAME_T.TEXT_NAME_TYPE_COMPANY_NAME;
                    break;
                default:
                    {
                        break;
                    }
            }
            protocol_messages msg_type = protocol_messages.MSG_TEXT_NAMES_UPLOAD;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_to = (panel_protocol.REMOTE_BOARD_ADDRESS)panel_protocol.Instance.panel_status.address;
            panel_protocol.REMOTE_BOARD_ADDRESS remote_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_to = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            panel_protocol.REMOTE_BOARD_ADDRESS board_address_from = panel_protocol.REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD;
            bool acked_flag = false;
            bool first_msg = false;
            bool last_msg = false;
            List<byte> string_to_send = build_pc_prot_header(msg_type, remote_address_to, remote_address_from, board_address_to, board_address_from, acked_flag, first_msg, last_msg, sequence_number++);

            string_to_send.Add((byte)which_kind);
            // Only the low 8 bits are sent, so numbers above 255 wrap. For example, 260 becomes 4.
            string_to_send.Add((byte)text_name_number);
            string_to_send.Add(0);
            return string_to_send;
        }

        /// <summary>
        /// Builds the seven-byte header shared by every message: destination network address,
        /// source network address, destination board, source board, sequence number, message type,
        /// then a flag byte. process_message relies on the type at index 5 and the payload starting
        /// at index 7.
        /// </summary>
        public List<byte> build_pc_prot_header(protocol_messages msg_type, panel_protocol.REMOTE_BOARD_ADDRESS nw_to, panel_protocol.REMOTE_BOARD_ADDRESS nw_from, panel_protocol.REMOTE_BOARD_ADDRESS board_to, panel_protocol.REMOTE_BOARD_ADDRESS board_from, bool acked_flag, bool first_config, bool last_config, byte sequence_no)
        {
            List<byte> return_value = new List<byte>
            {
                (byte)nw_to,
                (byte)nw_from,
                (byte)board_to,
                (byte)board_from,
                sequence_no,
                (byte)msg_type
            };
            // Flag bits: 1 means acknowledged, 2 means first configuration message, 4 means last
            // configuration message. For example, first and last together give 6, and none gives
            // 0.
            byte temp = 0;

            if (acked_flag == true)
            {
                temp |= 1;
            }
            if (first_config == true)
            {
                temp |= 2;
            }
            if (last_config == true)
            {
                temp |= 4;
            }
            return_value.Add(temp);


            return return_value;
        }
        /// <summary>
        /// Decodes one received message and returns true when it is a recognised type that was long
        /// enough to parse, or a welcome, LCD or text-name upload message. An acknowledgement is
        /// passed to Communications but returns false, as do unknown types and messages that are
        /// too short.
        /// </summary>
        public bool process_message(List<byte> msg_to_proc)
        {
            bool return_value = false;
            // Seven bytes is the header length, so anything shorter has no type byte or flag byte
            // and is rejected before any state changes.
            if (msg_to_proc == null || msg_to_proc.Count < 7)
            {
                return return_value;
            }
            // The byte is cast without checking, so an undefined code becomes an enum value with
            // no name and reaches the default case.
            protocol_messages vMsgType = (protocol_messages)msg_to_proc[5];
            // Recorded before the type is handled, so the UI reflects even messages that are later
            // rejected as too short.
            set_last_message_rx(vMsgType);
            switch (vMsgType)
            {
                // The reply carries the board type at byte 7 and the panel address at byte 8. The
                // stored address is then used as the destination by null polls and text-name
                // reads, and as the source by disablement messages.
                case protocol_messages.MSG_WELCOME:
                    {
                        if (msg_to_proc.Count < 9)
                        {
                            break;
                        }
                        panel_protocol.Instance.panel_status.curr_board_type = (panel_data.BOARD_TYPES)msg_to_proc[7];
                        panel_protocol.Instance.panel_status.address = msg_to_proc[8];
                        return_value = true;
                        break;

                    }
                case protocol_messages.MSG_LCD:
                    {
                        return_value = true;
                        break;
                    }

                // Tells Communications that the last sent message was acknowledged. The return
                // value stays false.
                case protocol_messages.MSG_ACK:
                    {
                        Communications.Instance.ACk_last_msg();
                        break;
                    }
                case protocol_messages.MSG_TEXT_NAMES_UPLOAD:
                    {
                        return_value = true;
                        break;
                    }
                // Payload: zone byte, then opening time, closing time, thermal opening position,
                // thermal closing position, vent settings, circuit settings and zone settings. The
                // values are written into the VentZoneSettings.Instance object.
                case protocol_messages.MSG_AOV_ZONE_CONFIG_REQ:
                    {
                        int msg_idx = 7;
                        panel_configuration.VentZoneSettings vent_config = panel_configuration.VentZoneSettings.Instance;
                        // The message needs 7 header bytes, 1 zone byte and 7 setting bytes, which
                        // is 15 bytes in all.
                        if (msg_to_proc.Count < msg_idx + 8)
                        {
                            break;
                        }
                        int zoneNum = msg_to_proc[msg_idx++];
                        // A zone number past the end of any of the seven arrays is ignored, so no
                        // array is partly updated.
                        if (zoneNum >= vent_config.openingTime.Length ||
                            zoneNum >= vent_config.closingTime.Length ||
                            zoneNum >= vent_config.thermOpeningPos.Length ||
                            zoneNum >= vent_config.thermClosingPos.Length ||
                            zoneNum >= vent_config.ventSttings.Length ||
                            zoneNum >= vent_config.circuitSettings.Length ||
                            zoneNum >= vent_config.zoneSettings.Length)
                        {
                            break;
                        }
                        vent_config.openingTime[zoneNum] = msg_to_proc[msg_idx++];
                        vent_config.closingTime[zoneNum] = msg_to_proc[msg_idx++];
                        vent_config.thermOpeningPos[zoneNum] = msg_to_proc[msg_idx++];
                        vent_config.thermClosingPos[zoneNum] = msg_to_proc[msg_idx++];
                        vent_config.ventSttings[zoneNum] = msg_to_proc[msg_idx++];
                        vent_config.circuitSettings[zoneNum] = msg_to_proc[msg_idx++];
                        vent_config.zoneSettings[zoneNum] = msg_to_proc[msg_idx++];
                        return_value = true;
                        // Zone 7 arriving triggers a screen redraw. build_ventZoneSettings_msg
                        // also treats zone 7 as the last message.
                        if (zoneNum == 7)
                        {
                            static_routines.redraw_screens();
                        }
                        break;
                    }
                // Payload: vent byte, then five blocks of five bytes, one block for each array:
                // zone opening, zone closing, switch control, external-input opening and
                // external-input closing.
                case protocol_messages.MSG_AOV_VENT_CONFIG_REQ:
                    {
                        int msg_idx = 7;
                        // The message needs 7 header bytes, 1 vent byte and 25 data bytes, which
                        // is 33 bytes in all.
                        if (msg_to_proc.Count < msg_idx + 1 + 25)
                        {
                            break;
                        }
                        int ventNum = msg_to_proc[msg_idx++];
                        panel_configuration.VentControl vent_config = panel_configuration.VentControl.Instance;
                        if (ventNum >= vent_config.ventConfig.Length)
                        {
                            break;
                        }

                        // msg_idx advances by one each pass, and the fixed offsets 5, 10, 15 and
                        // 20 select the block. On the first pass bytes 8, 13, 18, 23 and 28 are
                        // read, and on the fifth pass bytes 12, 17, 22, 27 and 32.
                        for (int i = 0; i < 5; i++)
                        {
                            vent_config.ventConfig[ventNum].zoneOpeningVent[i] = msg_to_proc[msg_idx];
                            vent_config.ventConfig[ventNum].zoneClosingVent[i] = msg_to_proc[msg_idx + 5];
                            vent_config.ventConfig[ventNum].switchControlVent[i] = msg_to_proc[msg_idx + 10];
                            vent_config.ventConfig[ventNum].extInputOpeningVent[i] = msg_to_proc[msg_idx + 15];
                            vent_config.ventConfig[ventNum].extInputClosingVent[i] = msg_to_proc[msg_idx + 20];
                            msg_idx = msg_idx + 1;
                        }

                        return_value = true;
                        // As with zone settings, vent 7 arriving triggers a redraw of the screens.
                        if (ventNum == 7)
                        {
                            static_routines.redraw_screens();
                        }
                        break;
                    }
                // Decodes the same 33-byte layout that build_panelSettings_msg sends, directly
                // into curr_config.panelSettings.
                case protocol_messages.MSG_PANEL_CONFIG_REQ:
                    {
                        int msg_idx = 7;
                        // 7 header bytes plus 33 payload bytes gives 40 bytes in all.
                        if (msg_to_proc.Count < msg_idx + 33)
                        {
                            break;
                        }
                        panel_configuration.PanelSettings panelSettings = conf_cont.Instance.curr_config.panelSettings;
                        panelSettings.panelType = msg_to_proc[msg_idx++];
                        panelSettings.maov = msg_to_proc[msg_idx++];
                        panelSettings.genPanelSettings.numOfRelayCards = msg_to_proc[msg_idx++];
                        panelSettings.genPanelSettings.numOfActiveCards = msg_to_proc[msg_idx++];
                        panelSettings.genPanelSettings.monitoring = msg_to_proc[msg_idx++];
                        panelSettings.genPanelSettings.backlightBrightness = msg_to_proc[msg_idx++];
                        panelSettings.genPanelSettings.lcdContrast = msg_to_proc[msg_idx++];
                        panelSettings.genPanelSettings.buzzVol = msg_to_proc[msg_idx++];

                        // Rebuilds a decimal code from four digit bytes. For example, 4, 7, 2, 1
                        // gives 4721. The bytes are not checked to be 0 to 9, so a byte of 12 in
                        // the first place adds 12000.
                        int tempCode = 0;
                        tempCode = msg_to_proc[msg_idx++] * 1000;
                        tempCode = msg_to_proc[msg_idx++] * 100 + tempCode;
                        tempCode = msg_to_proc[msg_idx++] * 10 + tempCode;
                        tempCode = msg_to_proc[msg_idx++] + tempCode;
                        panelSettings.genPanelSettings.level2AccessCode = tempCode;

                        tempCode = msg_to_proc[msg_idx++] * 1000;
                        tempCode = msg_to_proc[msg_idx++] * 100 + tempCode;
                        tempCode = msg_to_proc[msg_idx++] * 10 + tempCode;
                        tempCode = msg_to_proc[msg_idx++] + tempCode;
                        panelSettings.genPanelSettings.level3AccessCode = tempCode;

                        tempCode = msg_to_proc[msg_idx++] * 1000;
                        tempCode = msg_to_proc[msg_idx++] * 100 + tempCode;
                        tempCode = msg_to_proc[msg_idx++] * 10 + tempCode;
                        tempCode = msg_to_proc[msg_idx++] + tempCode;
                        panelSettings.genPanelSettings.level4AccessCode = tempCode;

                        // Big-endian reassembly. Each new byte is shifted into place and ORed with
                        // the bytes already stored, so 00 01 02 03 gives 0x00010203.
                        panelSettings.genPanelSettings.dayStartTime = msg_to_proc[msg_idx++] << 24;
                        panelSettings.genPanelSettings.dayStartTime = msg_to_proc[msg_idx++] << 16 | panelSettings.genPanelSettings.dayStartTime;
                        panelSettings.genPanelSettings.dayStartTime = msg_to_proc[msg_idx++] << 8 | panelSettings.genPanelSettings.dayStartTime;
                        panelSettings.genPanelSettings.dayStartTime = msg_to_proc[msg_idx++] | panelSettings.genPanelSettings.dayStartTime;

                        panelSettings.genPanelSettings.nightStartTime = msg_to_proc[msg_idx++] << 24;
                        panelSettings.genPanelSettings.nightStartTime = msg_to_proc[msg_idx++] << 16 | panelSettings.genPanelSettings.nightStartTime;
                        panelSettings.genPanelSettings.nightStartTime = msg_to_proc[msg_idx++] << 8 | panelSettings.genPanelSettings.nightStartTime;
                        panelSettings.genPanelSettings.nightStartTime = msg_to_proc[msg_idx++] | panelSettings.genPanelSettings.nightStartTime;

                        panelSettings.genPanelSettings.dependencyMode = msg_to_proc[msg_idx++];
                        panelSettings.genPanelSettings.typeAResetTime = msg_to_proc[msg_idx++];
                        panelSettings.genPanelSettings.typeBInhibitTime = msg_to_proc[msg_idx++];
                        panelSettings.genPanelSettings.typeBConfirmationTime = msg_to_proc[msg_idx++];
                        panelSettings.genPanelSettings.invetigationTime = msg_to_proc[msg_idx++];

                        return_value = true;
                        break;
                    }
                // Decodes the 8-byte output payload into four 16-bit values, each sent low byte
                // first.
                case protocol_messages.MSG_PANEL_OUTPUT_CONFIG_REQ:
                    {
                        int msg_idx = 7;
                        if (msg_to_proc.Count < msg_idx + 8)
                        {
                            break;
                        }
                        panel_configuration.OutputSettings output_config = conf_cont.Instance.curr_config.outputSettings;
                        // The low byte is stored first, then the high byte is shifted up and ORed
                        // in. For example, 0x34 then 0x12 gives 0x1234.
                        output_config.sounder1 = msg_to_proc[msg_idx++];
                        output_config.sounder1 = (ushort)(msg_to_proc[msg_idx++] << 8 | output_config.sounder1);
                        output_config.sounder2 = msg_to_proc[msg_idx++];
                        output_config.sounder2 = (ushort)(msg_to_proc[msg_idx++] << 8 | output_config.sounder2);
                        output_config.fireRelay = msg_to_proc[msg_idx++];
                        output_config.fireRelay = (ushort)(msg_to_proc[msg_idx++] << 8 | output_config.fireRelay);
                        output_config.faultRelay = msg_to_proc[msg_idx++];
                        output_config.faultRelay = (ushort)(msg_to_proc[msg_idx++] << 8 | output_config.faultRelay);

                        return_value = true;
                        break;
                    }
                // Covers MSG_NOT_HANDLED, all other types without a case, and codes with no enum
                // member. None of these change any stored configuration.
                default:
                    {
                        return_value = false;
                        break;
                    }
            }
            return return_value;
        }
    }
}
