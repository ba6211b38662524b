/*
 * Frames, escapes and checks messages exchanged with the panel's main board over a byte link. An
 * outgoing message gets a payload from computer_protocol, a five-byte header in front and a
 * four-byte CRC from crc32 behind. check_esc_characters then adds STX and ETX and escapes special
 * bytes. Incoming bytes go one at a time to ib_comms_dl_receive, whose state machine un-escapes
 * them into msg_data. When it returns true, process_message verifies the CRC and hands the payload
 * to computer_protocol. msg_data, msg_rx_count and msg_length are shared by these steps, and the
 * next STX starts overwriting a finished frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace pc_Configuration_Control
{
    /// <summary>
    /// Created once through Instance. All receive state lives in its fields, so bytes from the link
    /// must reach it in arrival order and from one thread at a time.
    /// </summary>
    public class panel_protocol
    {
        //################################################
        // Describe the message types avaialble for IB_COMMS
        public enum IB_COMMS_MESS_TYPES
        {
            /// <summary>
            /// Values are implicit, 0 to 16 in order, matching the trailing notes. The byte at
            /// index 4 of a received frame is cast to this enum.
            /// </summary>
            PC_COMMS_MESSAGE_0             , //= 0x00,
            PC_COMMS_MESSAGE_LED_DATA      , //= 0x01,
            PC_COMMS_MESSAGE_KEYS          , //= 0x02,
            PC_COMMS_MESSAGE_EXP_BOARD_MESSAGE, //= 0x03,
            PC_COMMS_MESSAGE_EXP_CIR_STATES    , //= 0x04,
            PC_COMMS_MESSAGE_MIMIC_LEDS        , //= 0x05,
            PC_COMMS_MESSAGE_KEY_ONLINE_REQ    , //= 0x06,
            PC_COMMS_MESSAGE_NETWORK_STATUS    , //= 0x07,
            PC_COMMS_MESSAGE_NETWORK_CIRCUIT_STATUS, //= 0x08,
            PC_COMMS_MESSAGE_MIMIC_LEDS_NETWORKED  , //= 0x09,
            PC_COMMS_MESSAGE_FREE                  , //= 0x0a,
            PC_COMMS_MESSAGE_RELAYS                , //= 0x0b,
            PC_COMMS_MESSAGE_RELAYS_RESPONSE       , //= 0x0c,
            PC_COMMS_MESSAGE_POWER_SUPPLY_COMMS    , //= 0x0d,
            PC_COMMS_MESSAGE_POWER_SUPPLY_RESPONSE , //= 0x0e,
            PC_COMMS_MESSAGE_PC_PROTOCOL           , //= 0x0f,
            PC_COMMS_MESS_OUT_RANGE                  //= 0x10

    } ;

		//################################################
        // Describe message end point for IB_COMMS
        public enum REMOTE_BOARD_ADDRESS
        {
            /// <summary>
            /// Members are written into header bytes through a byte cast. Every value shown, up to
            /// 255, fits in one byte.
            /// </summary>
            REMOTE_BOARD_MAIN_BOARD         , //= 0,
            REMOTE_BOARD_FASCIA_BOARD       , //= 1,
            REMOTE_BOARD_EXP_BOARD_1        , //= 2,
            REMOTE_BOARD_EXP_BOARD_2        , //= 3,
            REMOTE_BOARD_EXP_COMMS_BOARD    , //= 4,
            REMOTE_DISPLAY_1                , //= 5,
            REMOTE_DISPLAY_2                , //= 6,
            REMOTE_DISPLAY_3                , //= 7,
            REMOTE_DISPLAY_4                , //= 8,
            REMOTE_DISPLAY_5                , //= 9,
            REMOTE_DISPLAY_6                , //= 10,
            REMOTE_DISPLAY_7                , //= 11,
            REMOTE_DISPLAY_8                , //= 12,
            REMOTE_DISPLAY_9                , //= 13,
            /// <summary>
            /// This alias shares the value 13 with REMOTE_DISPLAY_9, and the next implicit member
            /// counts on from it, so REMOTE_DISPLAY_10 is 14. NETWORKED_PANEL_LAST_POLLED works the
            /// same way, so NETWORKED_PANEL_10 is 39. Inserting a member before an alias shifts
            /// every later implicit value.
            /// </summary>
            REMOTE_DISPLAY_LAST_POLLED      = REMOTE_DISPLAY_9,
            REMOTE_DISPLAY_10               , //= 14,
            REMOTE_DISPLAY_11               , //= 15,
            REMOTE_DISPLAY_12               , //= 16,
            REMOTE_DISPLAY_13               , //= 17,
            REMOTE_DISPLAY_14               , //= 18,
            REMOTE_DISPLAY_15               , //= 19,
            REMOTE_DISPLAY_16               , //= 20,
            REMOTE_BOARD_RELAY_BOARD_1      , //= 21, 
            REMOTE_BOARD_RELAY_BOARD_2      , //= 22,
            REMOTE_BOARD_RELAY_BOARD_3      , //= 23,
            REMOTE_BOARD_RELAY_BOARD_4      , //= 24,
            REMOTE_BOARD_RELAY_BOARD_5      , //= 25,
            REMOTE_BOARD_RELAY_BOARD_6      , //= 26,
            REMOTE_BOARD_RELAY_BOARD_7      , //= 27,
            REMOTE_BOARD_RELAY_BOARD_8      , //= 28,
            REMOTE_BOARD_POWER_SUPPLY_BOARD , //= 29,
            NETWORKED_PANEL_1               , //= 30,
            NETWORKED_PANEL_2               , //= 31,
            NETWORKED_PANEL_3               , //= 32,
            NETWORKED_PANEL_4               , //= 33,
            NETWORKED_PANEL_5               , //= 34,
            NETWORKED_PANEL_6               , //= 35,
            NETWORKED_PANEL_7               , //= 36,
            NETWORKED_PANEL_8               , //= 37,
            NETWORKED_PANEL_9               , //= 38,
            NETWORKED_PANEL_LAST_POLLED     = NETWORKED_PANEL_9,
            NETWORKED_PANEL_10              , //= 39,
            NETWORKED_PANEL_11              , //= 40,
            NETWORKED_PANEL_12              , //= 41,
            NETWORKED_PANEL_13              , //= 42,
            NETWORKED_PANEL_14              , //= 43,
            NETWORKED_PANEL_15              , //= 44,
            NETWORKED_PANEL_16              , //= 45,
            REMOTE_BOARD_VDR_CARD           , //= 46,
            REMOTE_BOARD_ADDRESS_OUT_RANGE  , //= 47,
            /// <summary>
            /// Takes REMOTE_DISPLAY_10's value of 14 instead of continuing from OUT_RANGE's 47. The
            /// two members after it are assigned explicitly, so they are not affected.
            /// </summary>
            REMOTE_BOARD_LAST_REPEATER_ADDRESS = REMOTE_DISPLAY_10,
            //The next two addressesn are used by the base board display and devices which 
            // should not act as repeaters and so should never have to look at address beyond 48 when sending
            // data, and have to handle 240 and 255 only when receiveing data.
            REMOTE_ADDRESS_PC               = 240,
            REMOTE_ADDRESS_GLOBAL           = 255
        } ;



        //***********************************************
        // Define the Datalink layer states for the 
        // recived part of IB_COMMS
        public enum DATA_LINK_LAYER_STATES
        {
            /// <summary>
            /// rx_currState starts at this default 0, so the receiver discards bytes until a frame
            /// start arrives.
            /// </summary>
            DL_LAYER_RX_STX = 0,
            DL_LAYER_RX_DATA = 1
        }
        


        //####################################################
        //  Private data

        private int msg_length; //: uint;
        /// <summary>
        /// Number of bytes stored in msg_data for the frame being received, counting the leading
        /// STX. It also serves as the next write index.
        /// </summary>
        public byte msg_rx_count; //: byte;
        
        /// <summary>
        /// The limit is below 256, so a count that stays near it never wraps the byte-typed
        /// msg_rx_count.
        /// </summary>
        private const int MAX_MSG_SIZE = 200;
        /// <summary>
        /// Holds the un-escaped frame. Index 0 is STX; indexes 1 to 5 are length, to address, from
        /// address, message type and a zero byte. The payload follows, then four CRC bytes and ETX.
        /// </summary>
        public byte[] msg_data; //[MAX_MSG_SIZE] : byte;
        public panel_data panel_status;

        private static volatile panel_protocol instance;
        private static object syncRoot = new object();

        //***************************************************************
        //******
        //****** UPLOAD strings
        public int current_text_name;
        /// <summary>
        /// build_pc_message passes this zone index to the four vent control and vent zone builders
        /// in computer_protocol, so it must be set before building those message kinds.
        /// </summary>
        public int current_zone;
        public text_name_download_states current_text_name_state;

        /// <summary>
        /// The first five members take values 0 to 4 and the u_ members take 5 to 9, since
        /// numbering is implicit after zone_names = 0.
        /// </summary>
        public enum text_name_download_states
        {
            zone_names = 0,
            panel_names,
            company_name,
            configuration,
            finished,

            u_zone_names,
            u_panel_names,
            u_company_name,
            u_configurtion,
            u_finished
        }

        
        //***********************************************
        //* now build the state machine stuff
        //*
        //* functions which should work for both IO and Serial
        //* IB_COMMS_dl_receive
        //* IB_COMMS_build_msg
        //* send_byte (which is must be provided by the IO/Serial part)
        //*
        // Define the special character values we are goint to use
        private const byte IB_COMMS_STX = 0x02;
        /// <summary>
        /// STX opens a frame, ETX closes it and ESC marks that the next byte is a follower standing
        /// for one of these three. None of them is sent raw inside a frame body.
        /// </summary>
        private const byte IB_COMMS_ETX = 0x03;
        private const byte IB_COMMS_ESC = 0x1b;

        //****
        private const byte IB_COMMS_STX_FOLLOWER = 0x82;
        /// <summary>
        /// Each follower is its special byte with bit 7 set: 0x02 gives 0x82, 0x03 gives 0x83 and
        /// 0x1b gives 0x9b. A follower therefore never ends or restarts a frame itself.
        /// </summary>
        private const byte IB_COMMS_ETX_FOLLOWER = 0x83;
        private const byte IB_COMMS_ESC_FOLLOWER = 0x9b;



        public DATA_LINK_LAYER_STATES rx_currState;

        /// <summary>
        /// True between receiving ESC and the byte after it. It is cleared on each STX, so an ESC
        /// cut off by a new frame has no effect on that frame.
        /// </summary>
        public bool f_last_was_esc;
        /// <summary>
        /// Output of ib_comms_check_esc_chars: the decoded byte that ib_comms_dl_decode stores when
        /// that method returns true.
        /// </summary>
        private byte char_check;
            
        private panel_protocol() 
        {
            // Fixed buffer reused for every received frame.
            msg_data = new byte[MAX_MSG_SIZE];
            panel_status = new panel_data();
        }

        public static panel_protocol Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new panel_protocol();
                        }
                    }
                }

                return instance;
            }
        }

        //***************************************************************
        //******
        //****** UPLOAD
        //******
        //****************************************************************
        public List<byte> build_send_connect()
        {
            // The welcome message is framed like every other PC protocol message, through
            // build_pc_message.
            return build_pc_message(computer_protocol.protocol_messages.MSG_WELCOME);

        }

        /// <summary>
        /// Call once per received byte, in arrival order. A true result means msg_data holds a
        /// complete frame up to msg_length. process_message must read it before the next STX
        /// arrives, since a new frame is written from index 0.
        /// </summary>
        public bool ib_comms_dl_receive(byte rxByte)
        {
            return ib_comms_dl_decode(rxByte);
        }


        //
        // Work out if the char just in is part of a valid messages and if it is who do we 
        // send it to and or Do we inform some one that the message has ended and is valid.
        // return true if message complete and match to ours.
        private bool ib_comms_dl_decode(byte dc)
        {
            bool ret_rx_state = false;

            switch (rx_currState)
            {
                case DATA_LINK_LAYER_STATES.DL_LAYER_RX_STX:
                    // While waiting, any byte other than STX is dropped, so noise between frames
                    // is ignored.
                    if (IB_COMMS_STX == dc)
                    {
                        rx_currState = DATA_LINK_LAYER_STATES.DL_LAYER_RX_DATA;
                        msg_rx_count = 0;
                        f_last_was_esc = false;
                        // STX is kept at index 0, which puts the header at indexes 1 to 5 and the
                        // message type at index 4, where process_message reads it.
                        msg_data[msg_rx_count++] = IB_COMMS_STX;
                    }
                    break;

                case DATA_LINK_LAYER_STATES.DL_LAYER_RX_DATA:
                    // A raw ETX ends the frame before escape handling runs. Senders escape any
                    // 0x03 in the data, so a raw 0x03 can only be the terminator.
                    if (IB_COMMS_ETX == dc)
                    {
                        // If the buffer is full the ETX is not stored, but the frame still
                        // completes, with msg_length equal to the count.
                        if (msg_rx_count < MAX_MSG_SIZE)
                            msg_data[msg_rx_count++] = IB_COMMS_ETX;

                        msg_length = msg_rx_count;
                        rx_currState = DATA_LINK_LAYER_STATES.DL_LAYER_RX_STX;

                        ret_rx_state = true;
                    }
                    else
                    {
                        // Work out if the character is an escape character and 
                        // therefore we have to remove it from the rx messages 
                        // if so no chars are stored the the return value indicates how many were stored in the msg_data buffer
                        if (ib_comms_check_esc_chars(dc))
                        {
                            // Bytes beyond index 199 are not stored. When a raw STX has arrived
                            // mid-frame, the helper has reset msg_rx_count to 0, so this write
                            // puts the new STX at index 0.
                            if (msg_rx_count < MAX_MSG_SIZE)
                                msg_data[msg_rx_count] = char_check;

                            // Compares the count before the increment. At 200 the byte is dropped
                            // and the count goes on to 201. The next data byte sees 201 > 200 and
                            // abandons the frame by going back to waiting for STX.
                            if (msg_rx_count++ > MAX_MSG_SIZE)
                            {
                                rx_currState = DATA_LINK_LAYER_STATES.DL_LAYER_RX_STX;
                            }
                        }
                    }
                    break;
            }
            


            return (ret_rx_state);
        } // DL_COMMS_decode

        //****************************************
        // CheckESc characters
        // Returns true if we have a charcheck character 
        private bool ib_comms_check_esc_chars(byte charcheck)
        {
            // Starts true so that plain bytes and decoded followers are stored. It is set false
            // for an ESC, which waits for its follower, and for a non-follower after ESC, which is
            // dropped.
            bool ret_rx_state = true;

            if (f_last_was_esc == true)
            {
                f_last_was_esc = false;

                // After ESC, 0x82 decodes to STX, 0x83 to ETX and 0x9b to ESC. With any other
                // byte, both the ESC and that byte are discarded, and f_last_was_esc has already
                // been cleared.
                if (charcheck == IB_COMMS_STX_FOLLOWER)
                {
                    char_check = IB_COMMS_STX;

                }
                else
                {
                    if (charcheck == IB_COMMS_ETX_FOLLOWER)
                    {
                        char_check = IB_COMMS_ETX;

                    }
                    else
                    {
                        if (charcheck == IB_COMMS_ESC_FOLLOWER)
                        {
                            char_check = IB_COMMS_ESC;

                        }
                        else
                        {
                            //die
                            ret_rx_state = false;

                        }
                    }
                }

            }
            // the last char was NOT an ESC
            else
            {
                // The ESC itself is not stored; only the flag is set, so that the next byte gets
                // decoded.
                if (charcheck == IB_COMMS_ESC)
                {
                    f_last_was_esc = true;
                    ret_rx_state = false;

                }
                else
                {

                    if (charcheck == IB_COMMS_STX)
                    {
                        // We are receiveing an STX we should not receive an STX without termination
                        // Reset the Rx and start building a new message. we can either waite for the the 
                        //  timer output to take care of the situation or assume that a unwelcome message was sent
                        //  and its time to start again.
                        rx_currState = DATA_LINK_LAYER_STATES.DL_LAYER_RX_DATA;
                        // With the count at 0 and STX returned in char_check, the caller stores
                        // STX at index 0. The partial frame is dropped and the new frame is
                        // collected from its start.
                        msg_rx_count = 0;
                        f_last_was_esc = false;
                        ret_rx_state = true;
                        char_check = IB_COMMS_STX;

                    }
                    else
                    {
                        f_last_was_esc = false;
                        // Any other byte passes through unchanged.
                        char_check = charcheck;
                    }
                }
            }



            return (ret_rx_state);
        }

        //************************************************
        public List<byte> build_pc_message(computer_protocol.protocol_messages msg_to_build)
        {
            // Build the compuer message to the panel
            bool b_all_ok = true;
            List<byte> hedaer_crc = new List<byte>();
            // The seed comes from crc32's reset. Each header and payload byte is folded in below,
            // in the order it is sent.
            uint my_crc = crc32.Instance.reset();

            // Five bytes: length (0 until the payload is known), destination main board (0),
            // source PC (240), type PC_PROTOCOL (15), then a zero byte.
            hedaer_crc = build_header_packet(0, REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD, REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC, IB_COMMS_MESS_TYPES.PC_COMMS_MESSAGE_PC_PROTOCOL);

            // Each case asks computer_protocol for the payload, writes its count into byte 0 and
            // appends it. A message kind without a case here still yields a frame, with length 0
            // and no payload.
            switch (msg_to_build)
            {
                case computer_protocol.protocol_messages.MSG_TIME_DATE:
                    List<byte> MSG_TIME_DATE_data = computer_protocol.Instance.build_set_time();
                    // The cast keeps only the low eight bits of the count, so the length byte
                    // matches the payload size only for payloads of up to 255 bytes.
                    hedaer_crc[0] = (byte)MSG_TIME_DATE_data.Count();
                    hedaer_crc.AddRange(MSG_TIME_DATE_data);
                    break;

                case computer_protocol.protocol_messages.MSG_WELCOME:
                    List<byte> MSG_WELCOME_data = computer_protocol.Instance.build_welcome_msg();
                    hedaer_crc[0] = (byte)MSG_WELCOME_data.Count();
                    hedaer_crc.AddRange(MSG_WELCOME_data);
                    break;

                case computer_protocol.protocol_messages.MSG_NOT_HANDLED:
                    List<byte> MSG_NOT_HANDLED_data = computer_protocol.Instance.build_null_poll();
                    hedaer_crc[0] = (byte)MSG_NOT_HANDLED_data.Count();
                    hedaer_crc.AddRange(MSG_NOT_HANDLED_data);
                    break;

                case computer_protocol.protocol_messages.MSG_AOV_VENT_CONFIG:
                    // The four vent messages read current_zone at build time.
                    List<byte> MSG_VENT_CONFIG_data = computer_protocol.Instance.build_ventControl_msg(current_zone);
                    hedaer_crc[0] = (byte)MSG_VENT_CONFIG_data.Count();
                    hedaer_crc.AddRange(MSG_VENT_CONFIG_data);
                    break;

                case computer_protocol.protocol_messages.MSG_PANEL_CONFIG:
                    List<byte> MSG_PANELSETTINGS_data = computer_protocol.Instance.build_panelSettings_msg();
                     hedaer_crc[0] = (byte)MSG_PANELSETTINGS_data.Count();
                     hedaer_crc.AddRange(MSG_PANELSETTINGS_data);
                    break;

                case computer_protocol.protocol_messages.MSG_PANEL_OUTPUT_CONFIG:
                    List<byte> MSG_PANEL_OUTPUTS_data = computer_protocol.Instance.build_outputSettings_msg();
                    hedaer_crc[0] = (byte)MSG_PANEL_OUTPUTS_data.Count();
                    hedaer_crc.AddRange(MSG_PANEL_OUTPUTS_data);
                    break;


                case computer_protocol.protocol_messages.MSG_AOV_ZONE_CONFIG:
                    List<byte> MSG_VENT_ZONE_CONFIG_data = computer_protocol.Instance.build_ventZoneSettings_msg(current_zone);
                    hedaer_crc[0] = (byte)MSG_VENT_ZONE_CONFIG_data.Count();
                    hedaer_crc.AddRange(MSG_VENT_ZONE_CONFIG_data);
                    break;

                case computer_protocol.protocol_messages.MSG_AOV_VENT_CONFIG_REQ:
                    List<byte> MSG_VENT_CONFIG_REQ_data = computer_protocol.Instance.build_ventControl_request_msg(current_zone);
                    hedaer_crc[0] = (byte)MSG_VENT_CONFIG_REQ_data.Count();
                    hedaer_crc.AddRange(MSG_VENT_CONFIG_REQ_data);
                    break;

                case computer_protocol.protocol_messages.MSG_AOV_ZONE_CONFIG_REQ:
                    List<byte> MSG_VENT_ZONE_CONFIG_REQ_data = computer_protocol.Instance.build_ventZone_request_msg(current_zone);
                    hedaer_crc[0] = (byte)MSG_VENT_ZONE_CONFIG_REQ_data.Count();
                    hedaer_crc.AddRange(MSG_VENT_ZONE_CONFIG_REQ_data);
                    break;

                case computer_protocol.protocol_messages.MSG_PANEL_CONFIG_REQ:
                    List<byte> MSG_PANEL_CONFIG_REQ_data = computer_protocol.Instance.buildpanel_config_req_msg();
                    hedaer_crc[0] = (byte)MSG_PANEL_CONFIG_REQ_data.Count();
                    hedaer_crc.AddRange(MSG_PANEL_CONFIG_REQ_data);
                    break;

                case computer_protocol.protocol_messages.MSG_PANEL_OUTPUT_CONFIG_REQ:
                    List<byte> MSG_PANEL_OUTPUT_CONFIG_REQ_data = computer_protocol.Instance.buildoutput_config_req_msg();
                    hedaer_crc[0] = (byte)MSG_PANEL_OUTPUT_CONFIG_REQ_data.Count();
                    hedaer_crc.AddRange(MSG_PANEL_OUTPUT_CONFIG_REQ_data);
                    break;
            }

           
            if (b_all_ok)
            {
                foreach (byte c in hedaer_crc)
                {
                    // The CRC covers the header and payload without STX or ETX, computed before
                    // escaping. This matches what process_message recomputes after the receiver
                    // has un-escaped the frame.
                    my_crc = crc32.Instance.calculate(my_crc, c);
                }

                // The CRC is appended most significant byte first. A CRC of 0x12345678 adds 0x12,
                // 0x34, 0x56, 0x78, the order process_message reassembles.
                hedaer_crc.Add((byte)((my_crc & 0xff000000) >> 24));
                hedaer_crc.Add((byte)((my_crc & 0x00ff0000) >> 16));
                hedaer_crc.Add((byte)((my_crc & 0x0000ff00) >> 8));
                hedaer_crc.Add((byte)((my_crc & 0x000000ff)));

                // Escaping runs last, so CRC bytes equal to 0x02, 0x03 or 0x1b are escaped too.
                return check_esc_characters(hedaer_crc);
            }

            return null;
        }

        /// <summary>
        /// The length argument is written as given. Callers pass 0 and overwrite byte 0 once the
        /// payload size is known.
        /// </summary>
        public List<byte> build_header_packet(uint length, REMOTE_BOARD_ADDRESS to_addr, REMOTE_BOARD_ADDRESS from_addr, IB_COMMS_MESS_TYPES message_type)
        {
            List<byte> out_data = new List<byte>
            {
                (byte)length,
                (byte)to_addr,
                (byte)from_addr,
                (byte)message_type,
                0,
            };

            return out_data;
        }


        //***************************************************************
        //******
        //****** UPLOAD
        //******
        //****************************************************************
        public List<byte> build_send_disablements(REMOTE_BOARD_ADDRESS pnl_for, uint disablement_flags)
        {
            // Follows the same steps as build_pc_message with the disablements payload. The frame
            // is addressed to the main board whatever pnl_for holds; pnl_for only goes to the
            // payload builder.
            uint my_crc = crc32.Instance.reset();

            List<byte> hedaer_crc = build_header_packet(0, REMOTE_BOARD_ADDRESS.REMOTE_BOARD_MAIN_BOARD, REMOTE_BOARD_ADDRESS.REMOTE_ADDRESS_PC, IB_COMMS_MESS_TYPES.PC_COMMS_MESSAGE_PC_PROTOCOL);
            List<byte> disablements = computer_protocol.Instance.build_disablements(pnl_for, disablement_flags);

            hedaer_crc[0] = (byte) disablements.Count();
            hedaer_crc.AddRange(disablements);

            foreach (byte c in hedaer_crc)
            {
                my_crc = crc32.Instance.calculate(my_crc, c);
            }

            hedaer_crc.Add((byte)((my_crc & 0xff000000) >> 24));
            hedaer_crc.Add((byte)((my_crc & 0x00ff0000) >> 16));
            hedaer_crc.Add((byte)((my_crc & 0x0000ff00) >> 8));
            hedaer_crc.Add((byte)((my_crc & 0x000000ff)));
            
            return check_esc_characters(hedaer_crc);
           
        }



        /// <summary>
        /// Wraps the message in STX and ETX and replaces each special byte with ESC and its
        /// follower. For example, [0x05, 0x02, 0x1b] becomes [0x02, 0x05, 0x1b, 0x82, 0x1b, 0x9b,
        /// 0x03]. The output is two bytes longer than the input, plus one more for each special
        /// byte.
        /// </summary>
        public List<byte> check_esc_characters(List<byte> msg_to_send)
        {
            List<byte> tmp_msg_data = new List<byte>();

            tmp_msg_data.Add(IB_COMMS_STX);

            foreach (byte ptr in msg_to_send)
            {
                if (IB_COMMS_ESC == ptr)
                {
                    tmp_msg_data.Add(IB_COMMS_ESC);
                    tmp_msg_data.Add(IB_COMMS_ESC_FOLLOWER);

                }
                else
                {
                    if (IB_COMMS_STX == ptr)
                    {
                        tmp_msg_data.Add(IB_COMMS_ESC);
                        tmp_msg_data.Add(IB_COMMS_STX_FOLLOWER);

                    }
                    else
                    {
                        if (IB_COMMS_ETX == ptr)
                        {
                            tmp_msg_data.Add(IB_COMMS_ESC);
                            tmp_msg_data.Add(IB_COMMS_ETX_FOLLOWER);
                        }
                        else
                        {
                            tmp_msg_data.Add(ptr);
                        }
                    }
                }
            }

            tmp_msg_data.Add(IB_COMMS_ETX);

            return tmp_msg_data;
        }


        /// <summary>
        /// Reads the frame left in msg_data by the receiver, so call it only after
        /// ib_comms_dl_receive returned true. LED data frames return true without further checks.
        /// PC protocol frames return true only when the CRC matches and computer_protocol accepts
        /// the payload. Any other type returns false.
        /// </summary>
        public bool process_message()
        {
            bool status = false;
            // Index 4 holds the type byte because index 0 holds STX.
            IB_COMMS_MESS_TYPES mess_type = (IB_COMMS_MESS_TYPES)msg_data[4];


            switch (mess_type)
            {

                case IB_COMMS_MESS_TYPES.PC_COMMS_MESSAGE_LED_DATA:
                    status = true;
                    break;

                case IB_COMMS_MESS_TYPES.PC_COMMS_MESSAGE_PC_PROTOCOL:
                    //remove the data we created
                    List<byte> new_msg_data = new List<byte>();
                    // The frame ends with the CRC and the ETX; the CRC covers the header and payload.
                    int crc_at = msg_length - 5;
                    // A crc_at below 6 leaves no room for STX and the five header bytes, so the
                    // frame is rejected. With a 3-byte payload, msg_length is 1 + 5 + 3 + 4 + 1 =
                    // 14 and crc_at is 9. The payload then sits at 6 to 8 and the CRC at 9 to 12.
                    if (crc_at < 6)
                    {
                        break;
                    }
                    new_msg_data.AddRange(msg_data.Take(crc_at));
                    uint my_crc = crc32.Instance.reset();
                    // Skip(1) leaves out STX, matching the sender's CRC over header and payload
                    // only.
                    foreach (byte c in new_msg_data.Skip(1))
                    {
                        my_crc = crc32.Instance.calculate(my_crc, c);
                    }

                    // Removes STX plus the five header bytes, leaving the payload.
                    new_msg_data.RemoveRange(0, 6);

                    // Rebuilds the received CRC most significant byte first. Because of the &&,
                    // computer_protocol sees the payload only when the CRC matches.
                    if (my_crc == (uint)(msg_data[crc_at] << 24 | msg_data[crc_at + 1] << 16 | msg_data[crc_at + 2] << 8 | msg_data[crc_at + 3]) &&
                        computer_protocol.Instance.process_message(new_msg_data))
                    {
                        status = true;

                    }
                    break;

                default:
                    break;

            }




            return status;
        }
    }
}
