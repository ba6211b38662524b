/*
 * Keys holds one key code from the nested Key_codes enum and starts as KEY_UNDEFINED when built
 * without an argument. Many names in Key_codes share a number, so a numbered key and its function
 * alias, such as KEY_ONE and KEY_DISABLE, are the same value. The enum is laid out in blocks: base
 * keys 0 to 27, three mimic levels of 22 codes starting at 28, 50 and 72, and network codes 94 to
 * 97.
 */
namespace pc_Configuration_Control
{
    public class Keys
    {
        /// <summary>
        /// Public and settable, with no range check, so a cast integer outside the named codes can
        /// be stored here.
        /// </summary>
        public Key_codes curr_key { get; set; }


        /// <summary>
        /// KEY_UNDEFINED (18) is set on purpose, because default(Key_codes) is 0, which is
        /// KEY_RESOUND; without this line a new Keys would read as a resound press.
        /// </summary>
        public Keys()
        {
            curr_key = Key_codes.KEY_UNDEFINED;
        }

        public Keys(Key_codes key_to_add)
        {
            curr_key = key_to_add;
        }

        /// <summary>
        /// Aliases compare equal, so KEY_ENTER == KEY_FIVE is true. A switch cannot list two
        /// aliases of one value as separate case labels. ToString on a shared value returns one of
        /// its names, and .NET does not say which one.
        /// </summary>
        public enum Key_codes
        {
            KEY_RESOUND = 0,
            KEY_SILENCE = 1,
            KEY_RESET = 2,
            KEY_ONE = 3,
            KEY_DISABLE = 3,
            KEY_TWO = 4,
            KEY_TEST_MODE = 4,
            KEY_THREE = 5,
            KEY_MUTE_BUZZER = 5,
            KEY_FOUR = 6,
            KEY_LED_TEST = 6,
            KEY_FIVE = 7,
            KEY_ENTER = 7,
            /// <summary>
            /// KEY_END_REAL_KEYS shares 7 with KEY_FIVE and KEY_ENTER, which is the last value in
            /// the block 0 to 7.
            /// </summary>
            KEY_END_REAL_KEYS = 7,
            KEY_SWITCH_ON = 8,
            KEY_SWITCH_OFF = 9,
            /// <summary>
            /// KEY_DOWN_TABLE_OFFSET shares 9 with KEY_SWITCH_OFF, so the two cannot be told apart
            /// at run time.
            /// </summary>
            KEY_DOWN_TABLE_OFFSET = 9,
            KEY_RESOUND_HELD = 10,
            /// <summary>
            /// Equals 10, which is the gap between each key from KEY_RESOUND to KEY_ENTER and its
            /// _HELD form: KEY_SILENCE 1 plus 10 gives KEY_SILENCE_HELD 11, and KEY_ENTER 7 plus 10
            /// gives KEY_ENTER_HELD 17.
            /// </summary>
            KEY_UP_TABLE_OFFSET = 10,
            KEY_SILENCE_HELD = 11,
            KEY_RESET_HELD = 12,
            KEY_ONE_HELD = 13,
            KEY_DISABLE_HELD = 13,
            KEY_TWO_HELD = 14,
            KEY_TEST_MODE_HELD = 14,
            KEY_THREE_HELD = 15,
            KEY_MUTE_BUZZER_HELD = 15,
            KEY_FOUR_HELD = 16,
            KEY_LED_TEST_HELD = 16,
            KEY_FIVE_HELD = 17,
            KEY_ENTER_HELD = 17,
            /// <summary>
            /// This is the value the parameterless constructor assigns.
            /// </summary>
            KEY_UNDEFINED = 18,
            KEY_MENU_EXIT = 19,
            KEY_UPDATE_DISPLAY = 20,
            KEY_BEEP = 21,
            /// <summary>
            /// The codes from 22 to 27 have no MIMIC_LEVEL counterparts; each mimic block stops at
            /// its BEEP entry.
            /// </summary>
            KEY_UP = 22,
            KEY_DOWN = 23,
            KEY_UP_HELD = 24,
            KEY_DOWN_HELD = 25,
            KEY_EXTRA_4 = 26,
            KEY_EXTRA_5 = 27,
            /// <summary>
            /// Mimic level 1 is base values 0 to 21 shifted by 28: KEY_RESET 2 becomes 30, and
            /// KEY_BEEP 21 becomes 49. MIMIC_LEVEL_1_KEY_FIRST_KEY aliases the start of the block.
            /// </summary>
            MIMIC_LEVEL_1_KEY_RESOUND = 28,
            MIMIC_LEVEL_1_KEY_FIRST_KEY = 28,
            MIMIC_LEVEL_1_KEY_SILENCE = 29,
            MIMIC_LEVEL_1_KEY_RESET = 30,
            MIMIC_LEVEL_1_KEY_ONE = 31,
            MIMIC_LEVEL_1_KEY_DISABLE = 31,
            MIMIC_LEVEL_1_KEY_TWO = 32,
            MIMIC_LEVEL_1_KEY_TEST_MODE = 32,
            MIMIC_LEVEL_1_KEY_THREE = 33,
            MIMIC_LEVEL_1_KEY_MUTE_BUZZER = 33,
            MIMIC_LEVEL_1_KEY_FOUR = 34,
            MIMIC_LEVEL_1_KEY_LED_TEST = 34,
            MIMIC_LEVEL_1_KEY_FIVE = 35,
            MIMIC_LEVEL_1_KEY_ENTER = 35,
            MIMIC_LEVEL_1_KEY_END_REAL_KEYS = 35,
            MIMIC_LEVEL_1_KEY_SWITCH_ON = 36,
            MIMIC_LEVEL_1_KEY_SWITCH_OFF = 37,
            MIMIC_LEVEL_1_KEY_RESOUND_HELD = 38,
            MIMIC_LEVEL_1_KEY_SILENCE_HELD = 39,
            MIMIC_LEVEL_1_KEY_RESET_HELD = 40,
            MIMIC_LEVEL_1_KEY_ONE_HELD = 41,
            MIMIC_LEVEL_1_KEY_DISABLE_HELD = 41,
            MIMIC_LEVEL_1_KEY_TWO_HELD = 42,
            MIMIC_LEVEL_1_KEY_TEST_MODE_HELD = 42,
            MIMIC_LEVEL_1_KEY_THREE_HELD = 43,
            MIMIC_LEVEL_1_KEY_MUTE_BUZZER_HELD = 43,
            MIMIC_LEVEL_1_KEY_FOUR_HELD = 44,
            MIMIC_LEVEL_1_KEY_LED_TEST_HELD = 44,
            MIMIC_LEVEL_1_KEY_FIVE_HELD = 45,
            MIMIC_LEVEL_1_KEY_ENTER_HELD = 45,
            MIMIC_LEVEL_1_KEY_UNDEFINED = 46,
            MIMIC_LEVEL_1_KEY_MENU_EXIT = 47,
            MIMIC_LEVEL_1_KEY_UPDATE_DISPLAY = 48,
            MIMIC_LEVEL_1_KEY_BEEP = 49,
            /// <summary>
            /// Level 2 uses the same layout with an offset of 50, which is 22 past level 1; for
            /// example KEY_SWITCH_ON 8 becomes 58.
            /// </summary>
            MIMIC_LEVEL_2_KEY_RESOUND = 50,
            MIMIC_LEVEL_2_KEY_FIRST_KEY = 50,
            MIMIC_LEVEL_2_KEY_SILENCE = 51,
            MIMIC_LEVEL_2_KEY_RESET = 52,
            MIMIC_LEVEL_2_KEY_ONE = 53,
            MIMIC_LEVEL_2_KEY_DISABLE = 53,
            MIMIC_LEVEL_2_KEY_TWO = 54,
            MIMIC_LEVEL_2_KEY_TEST_MODE = 54,
            MIMIC_LEVEL_2_KEY_THREE = 55,
            MIMIC_LEVEL_2_KEY_MUTE_BUZZER = 55,
            MIMIC_LEVEL_2_KEY_FOUR = 56,
            MIMIC_LEVEL_2_KEY_LED_TEST = 56,
            MIMIC_LEVEL_2_KEY_FIVE = 57,
            MIMIC_LEVEL_2_KEY_ENTER = 57,
            MIMIC_LEVEL_2_KEY_END_REAL_KEYS = 57,
            MIMIC_LEVEL_2_KEY_SWITCH_ON = 58,
            MIMIC_LEVEL_2_KEY_SWITCH_OFF = 59,
            MIMIC_LEVEL_2_KEY_RESOUND_HELD = 60,
            MIMIC_LEVEL_2_KEY_SILENCE_HELD = 61,
            MIMIC_LEVEL_2_KEY_RESET_HELD = 62,
            MIMIC_LEVEL_2_KEY_ONE_HELD = 63,
            MIMIC_LEVEL_2_KEY_DISABLE_HELD = 63,
            MIMIC_LEVEL_2_KEY_TWO_HELD = 64,
            MIMIC_LEVEL_2_KEY_TEST_MODE_HELD = 64,
            MIMIC_LEVEL_2_KEY_THREE_HELD = 65,
            MIMIC_LEVEL_2_KEY_MUTE_BUZZER_HELD = 65,
            MIMIC_LEVEL_2_KEY_FOUR_HELD = 66,
            MIMIC_LEVEL_2_KEY_LED_TEST_HELD = 66,
            MIMIC_LEVEL_2_KEY_FIVE_HELD = 67,
            MIMIC_LEVEL_2_KEY_ENTER_HELD = 67,
            MIMIC_LEVEL_2_KEY_UNDEFINED = 68,
            MIMIC_LEVEL_2_KEY_MENU_EXIT = 69,
            MIMIC_LEVEL_2_KEY_UPDATE_DISPLAY = 70,
            MIMIC_LEVEL_2_KEY_BEEP = 71,
            /// <summary>
            /// Level 3 has an offset of 72, and its last entry, MIMIC_LEVEL_3_KEY_BEEP, is 93,
            /// right before the network codes.
            /// </summary>
            MIMIC_LEVEL_3_KEY_RESOUND = 72,
            MIMIC_LEVEL_3_KEY_FIRST_KEY = 72,
            MIMIC_LEVEL_3_KEY_SILENCE = 73,
            MIMIC_LEVEL_3_KEY_RESET = 74,
            MIMIC_LEVEL_3_KEY_ONE = 75,
            MIMIC_LEVEL_3_KEY_DISABLE = 75,
            MIMIC_LEVEL_3_KEY_TWO = 76,
            MIMIC_LEVEL_3_KEY_TEST_MODE = 76,
            MIMIC_LEVEL_3_KEY_THREE = 77,
            MIMIC_LEVEL_3_KEY_MUTE_BUZZER = 77,
            MIMIC_LEVEL_3_KEY_FOUR = 78,
            MIMIC_LEVEL_3_KEY_LED_TEST = 78,
            MIMIC_LEVEL_3_KEY_FIVE = 79,
            MIMIC_LEVEL_3_KEY_ENTER = 79,
            MIMIC_LEVEL_3_KEY_END_REAL_KEYS = 79,
            MIMIC_LEVEL_3_KEY_SWITCH_ON = 80,
            MIMIC_LEVEL_3_KEY_SWITCH_OFF = 81,
            MIMIC_LEVEL_3_KEY_RESOUND_HELD = 82,
            MIMIC_LEVEL_3_KEY_SILENCE_HELD = 83,
            MIMIC_LEVEL_3_KEY_RESET_HELD = 84,
            MIMIC_LEVEL_3_KEY_ONE_HELD = 85,
            MIMIC_LEVEL_3_KEY_DISABLE_HELD = 85,
            MIMIC_LEVEL_3_KEY_TWO_HELD = 86,
            MIMIC_LEVEL_3_KEY_TEST_MODE_HELD = 86,
            MIMIC_LEVEL_3_KEY_THREE_HELD = 87,
            MIMIC_LEVEL_3_KEY_MUTE_BUZZER_HELD = 87,
            MIMIC_LEVEL_3_KEY_FOUR_HELD = 88,
            MIMIC_LEVEL_3_KEY_LED_TEST_HELD = 88,
            MIMIC_LEVEL_3_KEY_FIVE_HELD = 89,
            MIMIC_LEVEL_3_KEY_ENTER_HELD = 89,
            MIMIC_LEVEL_3_KEY_UNDEFINED = 90,
            MIMIC_LEVEL_3_KEY_MENU_EXIT = 91,
            MIMIC_LEVEL_3_KEY_UPDATE_DISPLAY = 92,
            MIMIC_LEVEL_3_KEY_BEEP = 93,
            /// <summary>
            /// The four network codes have no _HELD or mimic forms, and they sit after every mimic
            /// block.
            /// </summary>
            KEY_RESOUND_NETWORK = 94,
            KEY_SILENCE_NETWORK = 95,
            KEY_RESET_NETWORK = 96,
            KEY_MUTE_NETWORK = 97,
        }

      
    }
}
