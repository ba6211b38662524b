/*
 * Describes one board on the panel: its type, an address and an LCD line number. The BOARD_TYPES
 * values double as indexes into Board_type_strings, which get_board_type uses to turn the current
 * type into display text. inc_lcd_line_number steps the line number between two values.
 */
namespace pc_Configuration_Control
{
    public class panel_data
    {
        /// <summary>
        /// The values run from 0 to 26 with no gaps, which is what lets them index
        /// Board_type_strings directly.
        /// </summary>
        public enum BOARD_TYPES
        {
            BOARD_TYPE_NONE = 0,
            BOARD_TYPE_BASE_BOARD_2_ZONE=1,
            BOARD_TYPE_BASE_BOARD_4_ZONE=2,
            BOARD_TYPE_BASE_BOARD_12_ZONE=3,
            BOARD_TYPE_FASCIA=4,
            BOARD_TYPE_FASCIA_12_ZONE=5,
	        BOARD_TYPE_EXPANSION_BOARD=6,
	        BOARD_TYPE_EXPANSION_BOARD_1 =7,  		        //Old V1 expansion board. Can never be used with the new 4G bootstrap loader xxxDTR.
	        BOARD_TYPE_NETWORK_CARD =8,
	        BOARD_TYPE_BASE_BOARD_10_ZONE =9,
            BOARD_TYPE_FASCIA_12_ZONE_EXTENDED=10,
            BOARD_TYPE_RELAY_EXPANDER=11,
            BOARD_TYPE_36_ZONE_FASCIA = 12,
            BOARD_TYPE_12_ZONE_MAIN_BOARD = 13,
            BOARD_TYPE_16_ZONE_MAIN_BOARD = 14,
            BOARD_TYPE_24_ZONE_MAIN_BOARD = 15,
            BOARD_TYPE_32_ZONE_MAIN_BOARD = 16,
            BOARD_TYPE_POWER_SUPPLY_3_AMP = 17,
            BOARD_TYPE_POWER_SUPPLY_5_AMP = 18,
            BOARD_TYPE_VDR_CARD = 19,
            BOARD_TYPE_LCD_MIMIC = 20,
            BOARD_TYPE_AOV_PANEL = 21,
            BOARD_TYPE_AOV_CUTDOWN=22,
            BOARD_TYPE_VDR_RELAY_CARD=23,
            BOARD_TYPE_GAS_CARD=24,
            BOARD_TYPE_ANLOGUE_POWER_SUPPLY=25,
            BOARD_TYPE_ANALOGUE_DISPLAY_BOARD=26

        }
        public BOARD_TYPES curr_board_type;

        /// <summary>
        /// Must stay in the same order as BOARD_TYPES, with one entry per value: 27 entries for
        /// values 0 to 26. So BOARD_TYPE_GAS_CARD (24) maps to "GAS CARD" and
        /// BOARD_TYPE_ANLOGUE_POWER_SUPPLY (25) maps to "PSU CARD". A new enum value needs its text
        /// appended at the matching index.
        /// </summary>
        public string[] Board_type_strings = { "None",
                         "BASE BOARD 2 ZONE", 
                         "BASE BOARD 4 ZONE",
                         "BASE BOARD 12 ZONE",
                         "FASCIA",
                         "FASCIA 12 ZONE",
                         "EXPANSION BOARD",
                         "EXPANSION BOARD 1",
                         "NETWORK CARD",
                         "BASE BOARD 10 ZONE",
                         "FASCIA 12 ZONE EXTENDED",
                         "RELAY EXPANDER",
                         "36 ZONE FASCIA",
                         "12 ZONE MAIN BOARD",
                         "16 ZONE MAIN BOARD",
                         "24 ZONE MAIN BOARD",
                         "32 ZONE MAIN BOARD",
                         "POWER SUPPLY 3 AMP",
                         "POWER SUPPLY 5 AMP",
                         "VDR CARD",
                         "LCD MIMIC",
                         "AOV PANEL",
                         "AOV_CUTDOWN",
                         "VDR RELAY CARD",
                         "GAS CARD",
                         "PSU CARD",
                         "DIsplay Board"};

        public uint address;
        public byte lcd_line_number;


        public string get_board_type()
        {
            // A value at or past the end of the table, such as a raw 27 held in curr_board_type,
            // falls through to the fixed fallback text instead of indexing past the array.
            if ((int)curr_board_type < Board_type_strings.Length)
            {
                return Board_type_strings[(int)curr_board_type];
            }

            return "UNknown";
        }
        
        
        public void inc_lcd_line_number()
        {
            // Toggles between 1 and 3. Any other value, including the default 0, becomes 1, so a
            // fresh object gives 1, 3, 1, 3 on successive calls.
            if (lcd_line_number == 1)
            {
                lcd_line_number = 3;
            }
            else
            {
                lcd_line_number = 1;
            }
        }
    }

}
