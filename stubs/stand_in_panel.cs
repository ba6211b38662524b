// STAND-IN for the AOV control panel at the far end of the serial line (a device, not to be had
// here). It is the panel's side of the protocol, written from what panel_protocol.cs and
// computer_protocol.cs send and read, without calling them: frames STX ... ETX with ESC plus
// follower for the reserved bytes, a data-link header [length, to, from, 0x0f, 0], the 7-byte PC
// header (message type at its index 5), the payload and a CRC-32 sent big-endian. A frame whose
// CRC is wrong is dropped. It keeps what it is sent, answers requests with what it holds (zeros at
// first) and prints a line for each message it takes. stubs/SerialPort.cs hands it the bytes.
using System;
using System.Collections.Generic;

namespace pc_Configuration_Control
{
    public class stand_in_panel
    {
        private const byte STX = 0x02;
        private const byte ETX = 0x03;
        private const byte ESC = 0x1b;
        private const byte PC_PROTOCOL = 0x0f;
        private const byte PC_ADDRESS = 240;
        private const byte BOARD_TYPE_AOV_PANEL = 21;

        // message types, as numbered on the wire
        private const byte MSG_WELCOME = 1;
        private const byte MSG_ISOLATION_MESSAGE = 2;
        private const byte MSG_ACK = 3;
        private const byte MSG_TIME_DATE = 5;
        private const byte MSG_PANEL_CONFIG = 16;
        private const byte MSG_PANEL_CONFIG_REQ = 17;
        private const byte MSG_PANEL_OUTPUT_CONFIG = 27;
        private const byte MSG_PANEL_OUTPUT_CONFIG_REQ = 28;
        private const byte MSG_AOV_ZONE_CONFIG = 29;
        private const byte MSG_AOV_ZONE_CONFIG_REQ = 30;
        private const byte MSG_AOV_VENT_CONFIG = 31;
        private const byte MSG_AOV_VENT_CONFIG_REQ = 32;

        private static stand_in_panel instance = new stand_in_panel();
        public static stand_in_panel Instance
        {
            get { return instance; }
        }

        public const byte panel_address = 1;

        // what the panel holds, each as it travels in its message
        public byte[][] vent_config = new byte[8][];
        public byte[][] zone_config = new byte[8][];
        public byte[] panel_config = new byte[33];
        public byte[] output_config = new byte[8];
        public DateTime clock;
        public int disablement_address;
        public uint disablement_flags;

        // receive state, carried from one write to the next
        private List<byte> frame;
        private bool last_was_esc;

        private stand_in_panel()
        {
            for (int i = 0; i < 8; i++)
            {
                vent_config[i] = new byte[25];
                zone_config[i] = new byte[7];
            }
        }

        // takes bytes off the line, and gives back the frames to send in reply
        public List<byte[]> receive(byte[] data)
        {
            List<byte[]> replies = new List<byte[]>();
            lock (this)
            {
                foreach (byte b in data)
                {
                    if (b == STX)
                    {
                        frame = new List<byte>();
                        last_was_esc = false;
                    }
                    else if (frame == null)
                    {
                    }
                    else if (b == ETX)
                    {
                        byte[] reply = take_frame(frame);
                        if (reply != null)
                        {
                            replies.Add(reply);
                        }
                        frame = null;
                    }
                    else if (b == ESC)
                    {
                        last_was_esc = true;
                    }
                    else
                    {
                        // each follower is its reserved byte with the top bit set
                        frame.Add(last_was_esc ? (byte)(b & 0x7f) : b);
                        last_was_esc = false;
                    }
                }
            }
            return replies;
        }

        private byte[] take_frame(List<byte> content)
        {
            // data-link header, PC header, CRC
            if (content.Count < 5 + 7 + 4 || content[3] != PC_PROTOCOL)
            {
                return null;
            }
            int crc_at = content.Count - 4;
            uint sent_crc = (uint)(content[crc_at] << 24 | content[crc_at + 1] << 16 | content[crc_at + 2] << 8 | content[crc_at + 3]);
            if (crc(content, crc_at) != sent_crc)
            {
                return null;
            }

            byte sequence = content[5 + 4];
            byte type = content[5 + 5];
            List<byte> payload = content.GetRange(12, crc_at - 12);
            int number = (payload.Count > 0) ? payload[0] : 0;

            switch (type)
            {
                case MSG_WELCOME:
                    Console.WriteLine("stand-in panel: welcome");
                    return build_reply(MSG_WELCOME, sequence, new byte[] { BOARD_TYPE_AOV_PANEL, panel_address });
                case MSG_AOV_VENT_CONFIG:
                    return keep(payload, vent_config, number, "vent config, vent " + number, sequence);
                case MSG_AOV_ZONE_CONFIG:
                    return keep(payload, zone_config, number, "vent zone settings, vent " + number, sequence);
                case MSG_PANEL_CONFIG:
                    return keep(payload, new byte[][] { panel_config }, number, "panel settings", sequence);
                case MSG_PANEL_OUTPUT_CONFIG:
                    return keep(payload, new byte[][] { output_config }, number, "output settings", sequence);
                case MSG_TIME_DATE:
                    if (payload.Count < 8)
                    {
                        return null;
                    }
                    clock = new DateTime(2000 + payload[7], payload[5], payload[4], payload[0], payload[1], payload[2]);
                    Console.WriteLine("stand-in panel: clock set to " + clock.ToString("HH:mm:ss dd/MM/yyyy"));
                    return build_reply(MSG_ACK, sequence, new byte[0]);
                case MSG_ISOLATION_MESSAGE:
                    if (payload.Count < 7)
                    {
                        return null;
                    }
                    // the address is the PC header's network destination; the flags go little-endian
                    disablement_address = content[5];
                    disablement_flags = (uint)(payload[3] | payload[4] << 8 | payload[5] << 16 | payload[6] << 24);
                    Console.WriteLine("stand-in panel: disablements for address " + disablement_address + ", flags 0x" + disablement_flags.ToString("X8"));
                    return build_reply(MSG_ACK, sequence, new byte[0]);
                case MSG_AOV_VENT_CONFIG_REQ:
                    return answer(MSG_AOV_VENT_CONFIG_REQ, vent_config, number, "vent config, vent " + number, sequence);
                case MSG_AOV_ZONE_CONFIG_REQ:
                    return answer(MSG_AOV_ZONE_CONFIG_REQ, zone_config, number, "vent zone settings, vent " + number, sequence);
                case MSG_PANEL_CONFIG_REQ:
                    return answer(MSG_PANEL_CONFIG_REQ, new byte[][] { panel_config }, number, "panel settings", sequence);
                case MSG_PANEL_OUTPUT_CONFIG_REQ:
                    return answer(MSG_PANEL_OUTPUT_CONFIG_REQ, new byte[][] { output_config }, number, "output settings", sequence);
            }
            return null;
        }

        // a store of one entry per vent is reached by the vent number that leads the message;
        // a store of one entry holds a whole section and takes no number
        private static bool per_vent(byte[][] store)
        {
            return store.Length > 1;
        }

        // stores a configuration message into its entry; answers MSG_ACK
        private byte[] keep(List<byte> payload, byte[][] store, int number, string what, byte sequence)
        {
            int skip = per_vent(store) ? 1 : 0;
            int index = per_vent(store) ? number : 0;
            if (index >= store.Length || payload.Count < skip + store[index].Length)
            {
                return null;
            }
            payload.CopyTo(skip, store[index], 0, store[index].Length);
            Console.WriteLine("stand-in panel: got " + what);
            return build_reply(MSG_ACK, sequence, new byte[0]);
        }

        // answers a request with the same type and what the panel holds, after the vent number
        // where the store is per vent
        private byte[] answer(byte type, byte[][] store, int number, string what, byte sequence)
        {
            int index = per_vent(store) ? number : 0;
            if (index >= store.Length)
            {
                return null;
            }
            List<byte> payload = new List<byte>();
            if (per_vent(store))
            {
                payload.Add((byte)index);
            }
            payload.AddRange(store[index]);
            Console.WriteLine("stand-in panel: sent " + what);
            return build_reply(type, sequence, payload.ToArray());
        }

        private static byte[] build_reply(byte type, byte sequence, byte[] payload)
        {
            List<byte> content = new List<byte>
            {
                (byte)(7 + payload.Length), PC_ADDRESS, panel_address, PC_PROTOCOL, 0,
                PC_ADDRESS, panel_address, 0, 0, sequence, type, 0
            };
            content.AddRange(payload);
            uint value = crc(content, content.Count);
            content.Add((byte)(value >> 24));
            content.Add((byte)(value >> 16));
            content.Add((byte)(value >> 8));
            content.Add((byte)value);

            List<byte> line = new List<byte> { STX };
            foreach (byte b in content)
            {
                if (b == STX || b == ETX || b == ESC)
                {
                    line.Add(ESC);
                    line.Add((byte)(b | 0x80));
                }
                else
                {
                    line.Add(b);
                }
            }
            line.Add(ETX);
            return line.ToArray();
        }

        // CRC-32, polynomial 0x04C11DB7, MSB first, from 0xFFFFFFFF, each byte folded in as one 32-bit word
        private static uint crc(List<byte> data, int count)
        {
            uint value = 0xFFFFFFFF;
            for (int i = 0; i < count; i++)
            {
                value ^= data[i];
                for (int bit = 0; bit < 32; bit++)
                {
                    value = ((value & 0x80000000) != 0) ? (value << 1) ^ 0x04C11DB7 : value << 1;
                }
            }
            return value;
        }
    }
}
