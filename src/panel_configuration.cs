/*
 * Holds a fire and vent panel's configuration as four shared settings objects and decodes the
 * bit-packed fields inside them. Each settings class keeps a single lazily created instance behind
 * a lock, so every panel_configuration built in the process works on the same VentControl,
 * OutputSettings, VentZoneSettings and PanelSettings objects. Vent routing is stored as per-vent
 * byte arrays where each bit stands for one zone, external input or switch; the get_* methods turn
 * a number into a byte index and bit mask and test it. Output behaviour is packed into one ushort
 * per output, and panel options are set from combo boxes whose Tag picks the field.
 */
using System;
using System.Windows.Forms;

[Serializable]
public class panel_configuration
{
    /// <summary>
    /// These four fields hold references to the shared singletons, so a change made through one
    /// panel_configuration is seen through every other one.
    /// </summary>
    public VentControl ventControl;
    public OutputSettings outputSettings;
    public PanelSettings panelSettings;
    public VentZoneSettings ventZoneSettings;    
    public revision_version_format_t version;
    public revision_date_format_t date;

    /// <summary>
    /// Only fetches the singletons and applies no defaults. OutputSettings and PanelSettings stay
    /// all zero and VentZoneSettings stays zero-filled until set_defaults is called. VentControl's
    /// arrays are already defaulted by the VentConfig constructors.
    /// </summary>
    public panel_configuration()
    {
        ventControl = VentControl.Instance;
        panelSettings = PanelSettings.Instance;
        outputSettings = OutputSettings.Instance;
        ventZoneSettings = VentZoneSettings.Instance;
    }

    /// <summary>
    /// Looks up the zone's bit in both the opening and closing registers of one vent. vent must be
    /// 0 to 7, since VentControl holds eight configs. zone must be 0 to 39, because each register
    /// is five bytes and a larger zone indexes past the array and throws IndexOutOfRangeException.
    /// </summary>
    public vent_open_close_t get_zone_vent_opening_close_type(int zone, int vent)
    {
        vent_open_close_t ReturnValue = vent_open_close_t.VENT_DISABLED;

        // Example: zone 11 gives byte 1 and bit 3, so check is 0x08 and the test reads bit 3 of
        // zoneOpeningVent[1] and zoneClosingVent[1].
        int byte_test_val = zone / 8;
        int bit_test_val = zone % 8;

        byte check = (byte)(1 << bit_test_val);

        bool test1 = (ventControl.ventConfig[vent].zoneOpeningVent[byte_test_val] & check) == check;
        bool test2 = (ventControl.ventConfig[vent].zoneClosingVent[byte_test_val] & check) == check;

        // A zone flagged as both opening and closing the same vent is reported as INVALID. A zone
        // flagged as neither keeps the initial VENT_DISABLED.
        if (test1 && test2)
        {
            ReturnValue = vent_open_close_t.INVALID;
        }
        else if (test1)
        {
            ReturnValue = vent_open_close_t.VENT_OPENING;
        }
        else if (test2)
        {
            ReturnValue = vent_open_close_t.VENT_CLOSING;
        }

        return ReturnValue;
    }

    /// <summary>
    /// Restores every shared settings object. Because they are singletons, this resets the data
    /// seen by all configurations, not just this one.
    /// </summary>
    public void set_defaults()
    {
        ventControl.set_defaults();
        ventZoneSettings.set_defaults();
        outputSettings.set_defaults();
        panelSettings.set_defaults();
    }

    /// <summary>
    /// Uses the same byte/bit split and the same four-way result as the zone lookup, but reads the
    /// external-input registers.
    /// </summary>
    public vent_open_close_t get_zone_external_opening_close_type(int ext_input, int vent)
    {
        vent_open_close_t ReturnValue = vent_open_close_t.VENT_DISABLED;

        int byte_test_val = ext_input / 8;
        int bit_test_val = ext_input % 8;

        byte check = (byte)(1 << bit_test_val);

        bool test1 = (ventControl.ventConfig[vent].extInputOpeningVent[byte_test_val] & check) == check;
        bool test2 = (ventControl.ventConfig[vent].extInputClosingVent[byte_test_val] & check) == check;

        if (test1 && test2)
        {
            ReturnValue = vent_open_close_t.INVALID;
        }
        else if (test1)
        {
            ReturnValue = vent_open_close_t.VENT_OPENING;
        }
        else if (test2)
        {
            ReturnValue = vent_open_close_t.VENT_CLOSING;
        }

        return ReturnValue;
    }

    /// <summary>
    /// Switch control has one register rather than an opening/closing pair, so the result is only
    /// whether the switch's bit is set for this vent.
    /// </summary>
    public bool get_vent_switch_opening_close_type(int switch_input, int vent)
    {
        int byte_test_val = switch_input / 8;
        int bit_test_val = switch_input % 8;

        byte check = (byte)(1 << bit_test_val);

        if ((ventControl.ventConfig[vent].switchControlVent[byte_test_val] & check) != check)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Holds the routing registers of a single vent. Each array is one bit per zone or input, least
    /// significant bit first within each byte.
    /// </summary>
    [Serializable]
    public class VentConfig
    {
        /// <summary>
        /// Five bytes give 40 bit positions, so zone and input numbers 0 to 39 are addressable.
        /// </summary>
        [NonSerialized]
        const int NUMBER_VENTS_DIVIDE_8 = 5; // Number of vents devided by 8.

        // kept in the saved file, so that an opened configuration still defaults each vent to its own bit
        [Newtonsoft.Json.JsonProperty]
        byte ventNumber;

        // Bit register of which zone will control this vent. ONE means the zone will control the vent.
        // 8 Bits per byte == 8 zones.
        // Opening Vents
        public byte[] zoneOpeningVent;
        /// <summary>
        /// The closing, switch and external-input registers use the same five-byte,
        /// one-bit-per-input layout as the opening register.
        /// </summary>
        public byte[] zoneClosingVent;
        public byte[] switchControlVent;
        public byte[] extInputOpeningVent;
        public byte[] extInputClosingVent;

        /// <summary>
        /// Leaves ventNumber at 0, so defaults built by this constructor route bit 0 of every byte
        /// to opening.
        /// </summary>
        public VentConfig()
        { 
            setup_initial();
        }

        private void setup_initial()
        {
            zoneOpeningVent = new byte[NUMBER_VENTS_DIVIDE_8];
            zoneClosingVent = new byte[NUMBER_VENTS_DIVIDE_8];
            switchControlVent = new byte[NUMBER_VENTS_DIVIDE_8];
            extInputOpeningVent = new byte[NUMBER_VENTS_DIVIDE_8];
            extInputClosingVent = new byte[NUMBER_VENTS_DIVIDE_8];

            set_defaults();
        }

        /// <summary>
        /// Fills every byte with the same pattern, based on ventNumber. Example for vent 2: the
        /// opening registers get 0x04 and the closing register gets 0xFB. So zones 2, 10, 18, 26
        /// and 34 open the vent and every other zone closes it, and no zone ends up INVALID or
        /// DISABLED.
        /// </summary>
        public void set_defaults()
        {
            for (byte i = 0; i < NUMBER_VENTS_DIVIDE_8; i++)
            {
                zoneOpeningVent[i] = (byte)(1 << ventNumber);
                // The complement makes the closing register the exact opposite of the opening one,
                // so each bit is set in one of the two and never both. The cast back to byte drops
                // the sign bits that ~ produces on the int.
                zoneClosingVent[i] = (byte)~(1 << ventNumber);
                switchControlVent[i] = (byte)(1 << ventNumber);
                extInputOpeningVent[i] = (byte)(1 << ventNumber);
                extInputClosingVent[i] = (byte)~(1 << ventNumber);
            }
        }

        /// <summary>
        /// ventNumber must be 0 to 7 for 1 &lt;&lt; ventNumber to fit in a byte. VentControl passes
        /// its loop index, which stays in that range.
        /// </summary>
        public VentConfig(byte zone)
        {
            ventNumber = zone;
            setup_initial();
        }
    }

    /// <summary>
    /// Owns the eight VentConfig objects, indexed by vent number, behind a lazily created shared
    /// instance.
    /// </summary>
    [Serializable]
    public class VentControl
    {
        private static VentControl instance;
        public VentConfig[] ventConfig;

        public VentControl()
        {
            // Each config receives its own index as ventNumber, so vent i's defaults put bit i in
            // its opening registers.
            ventConfig = new VentConfig[8];
            for (byte i = 0; i < 8; i++)
            {
                ventConfig[i] = new VentConfig(i);
            }
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from each creating one.
        /// </summary>
        public static VentControl Instance
        {
            get
            {
                 if (instance == null)
                 {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new VentControl();
                        }
                    }
                }
                return instance;
            }
        }

        public void set_defaults()
        {
            for (byte i = 0; i < 8; i++ )
            {
                ventConfig[i].set_defaults();
            }
        }

        /// <summary>
        /// Static field initializers run before the class's first static member is used, so this
        /// lock object exists before Instance can be read, even though it is declared last.
        /// </summary>
        private static object syncRoot = new Object();

    }

    /// <summary>
    /// Packs each output's behaviour for each panel state into one ushort.
    /// </summary>
    [Serializable]
    public class OutputSettings
    {
        /// <summary>
        /// The order of these members matches the order of the packed fields in get_output_setting,
        /// from the lowest bits upward.
        /// </summary>
        public enum output_type_t
        {
            OP_IN_ALARM = 0,
            OP_IN_EVAC,
            OP_IN_DELAY,
            OP_IN_FAULT,
            OP_IN_CLASS_CHANGE,
            OP_IN_PULSE,
            OP_IN_MUSTER,
            OP_FAIL_SAFE,
            OP_SILENCABLE,
        };

        public enum output_t
        {
            OP_TYPE_SOUNDER_1 = 0,
            OP_TYPE_SOUNDER_2,
            OP_TYPE_FIRE_RELAY,
            OP_TYPE_FAULT_RELAY,
        };

        /// <summary>
        /// Each ushort is one output's packed word. Bits 0 to 13 are seven two-bit fields, and bits
        /// 14 and 15 are single flags.
        /// </summary>
        public ushort sounder1;
        public ushort sounder2;
        public ushort fireRelay;
        public ushort faultRelay;

        #region syncing

        private static OutputSettings instance;

        /// <summary>
        /// Unlike VentControl, this takes the lock on every read, not only while the instance is
        /// still null.
        /// </summary>
        public static OutputSettings Instance
        {
            get
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new OutputSettings();
                    }
                }
                return instance;
            }
        }
        private static object syncRoot = new Object();
        #endregion


        public OutputSettings()
        {
        }     

        /// <summary>
        /// Decoded with get_output_setting, 0x8005 sets alarm and evac to CONTINUOUS and the
        /// silenceable bit on. 0x0005 sets alarm and evac only. 0x4040 sets fault to CONTINUOUS and
        /// the fail-safe bit.
        /// </summary>
        public void set_defaults()
        {
            sounder1 = 0x8005;
            sounder2 = 0x8005;
            fireRelay = 0x0005;
            faultRelay = 0x4040;
        }

        public enum OUTPUT_SETTINGS
        {
            OFF = 0,
            CONTINUOUS,
            PULSING
        };

        /// <summary>
        /// First picks which output's word to read, then masks and shifts the field for the
        /// requested state. The result is cast straight to OUTPUT_SETTINGS.
        /// </summary>
        public OUTPUT_SETTINGS get_output_setting(output_type_t OP_TYPE, output_t type_to_test)
        {
            OUTPUT_SETTINGS ReturnValue = OUTPUT_SETTINGS.OFF;

            // sounder1 is preloaded, so a type_to_test outside the four named outputs reads
            // sounder1.
            ushort data = sounder1;

            switch (type_to_test)
            {
                case output_t.OP_TYPE_SOUNDER_1:
                    data = sounder1;
                    break;
                case output_t.OP_TYPE_SOUNDER_2:
                    data = sounder2;
                    break;
                case output_t.OP_TYPE_FIRE_RELAY:
                    data = fireRelay;
                    break;
                case output_t.OP_TYPE_FAULT_RELAY:
                    data = faultRelay;
                    break;
            }

            switch (OP_TYPE)
            {
                case output_type_t.OP_IN_ALARM:
                    // Two-bit fields: 0 is OFF, 1 is CONTINUOUS and 2 is PULSING. A field holding
                    // 3 casts to a value with no named member.
                    ReturnValue = (OUTPUT_SETTINGS)(data & 3);
                    break;
                case output_type_t.OP_IN_EVAC:
                    ReturnValue = (OUTPUT_SETTINGS)((data & 12)>>2);
                    break;
                case output_type_t.OP_IN_DELAY:
                    ReturnValue = (OUTPUT_SETTINGS)((data & 48)>>4);
                    break;
                case output_type_t.OP_IN_FAULT:
                    ReturnValue = (OUTPUT_SETTINGS)((data & 192)>>6);
                    break;
                case output_type_t.OP_IN_CLASS_CHANGE:
                    ReturnValue = (OUTPUT_SETTINGS)((data & 768)>>8);
                    break;
                case output_type_t.OP_IN_PULSE:
                    ReturnValue = (OUTPUT_SETTINGS)((data & 3072)>>10);
                    break;
                case output_type_t.OP_IN_MUSTER:
                    ReturnValue = (OUTPUT_SETTINGS)((data & 12288)>>12);
                    break;
                case output_type_t.OP_FAIL_SAFE:
                    // Fail-safe and silenceable are one bit each, so after the shift they can only
                    // give OFF (0) or CONTINUOUS (1).
                    ReturnValue = (OUTPUT_SETTINGS)((data & 16384)>>14);
                    break;
                case output_type_t.OP_SILENCABLE:
                    ReturnValue = (OUTPUT_SETTINGS)((data & 32768)>>15);
                    break;

            }

            return ReturnValue;
        }
    }

    /// <summary>
    /// Keeps eight per-index timing, position and flag bytes. The flag bytes use the enum values
    /// below as bit positions.
    /// </summary>
    [Serializable]
    public class VentZoneSettings
    {

        public enum VENT_SETTING_T
        {
            VS_LOCAL_FIREMAN = 0,
            VS_RAIN_ENABLE,
            VS_MANUAL_ENABLE,
            VS_PIR_ENABLE,
            VS_BMS_ENABLE,
            VS_INVERT,
            VS_MAINTAIN,
            VS_INVERT_AUX
        };

        public enum CIRCUIT_SETTING_T
        {
            CS_ZN_NIS = 0,
            CS_TRIG_NIS,
            CS_VENT_NIS,
            CS_MAN_NIS,
            CS_PIR_NIS,
            CS_RAIN_NIS,
            CS_TRIG_LATCH,
            CS_TRIG_SC

        };

        public enum ZONE_SETTING_T
        {
            ZS_TWIN_WIRE = 0,
            ZS_LATCH_ALARM,
            ZS_SC_TRIG_ALARM,
            ZS_IS_ENABLE,
            ZS_PRIORITY_ALARM,
            ZS_HEAD_REMOVAL,
            ZS_DEPENDENCY
        };

        public byte ventNumber;
        public byte[] openingTime;
        public byte[] closingTime;
        public byte[] thermOpeningPos;
        public byte[] thermClosingPos;
        public byte[] ventSttings;
        public byte[] circuitSettings;
        public byte[] zoneSettings;

        #region syncing

        private static VentZoneSettings instance;

        /// <summary>
        /// The arrays start zero-filled, and set_defaults must be called to load the default times
        /// and flags.
        /// </summary>
        public VentZoneSettings()
        {
            openingTime = new byte[8];
            closingTime = new byte[8];
            thermOpeningPos = new byte[8];
            thermClosingPos = new byte[8];
            ventSttings = new byte[8];
            circuitSettings = new byte[8];
            zoneSettings = new byte[8];
        }

        public static VentZoneSettings Instance
        {
            get
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new VentZoneSettings();
                    }
                }
                return instance;
            }
        }
        private static object syncRoot = new Object();
        #endregion


        /// <summary>
        /// Writes the same defaults to all eight indexes.
        /// </summary>
        public void set_defaults()
        {
            for (int i=0;i<8;i++)
            {
                openingTime[i] = 0x0C;
                closingTime[i] = 0x0C;
                thermOpeningPos[i] = 0; // Default thermal opening pos.
                thermClosingPos[i] = 0; // Default thermal closing pos.
                // 30 is binary 00011110, which sets bits 1 to 4 and leaves local fireman (bit 0)
                // and the invert and maintain bits clear.
                ventSttings[i] = 30; // Rain, manual, PIR and BMS enabled.
                circuitSettings[i] = 0; // dependent on preference of uses.
                // 50 is binary 00110010, so only bits 1, 4 and 5 are set and twin wire,
                // short-circuit trigger, IS enable and dependency start off.
                zoneSettings[i] = 50; // Latch, priority alarm and head removal.
            }
        }

        /// <summary>
        /// Sets or clears one bit of ventSttings[zone] and leaves the other bits alone. zone must
        /// be 0 to 7.
        /// </summary>
        public bool set_vent_setting(int zone, VENT_SETTING_T setting, bool state)
        {
            // Nothing assigns this flag, so every set_* method returns false.
            bool imutable = false;
            byte check = (byte)(1 << (int)setting);
            byte inverse_check = (byte)~check;

            if (state)
            {
                ventSttings[zone] |= check;
            }
            else
            {
                ventSttings[zone] &= inverse_check;
            }

            return imutable;
        }

        /// <summary>
        /// Returns true only when the enum's bit is set in ventSttings[zone].
        /// </summary>
        public bool get_vent_setting(int zone, VENT_SETTING_T setting)
        {
            int setting_loc = (int)setting;
            byte check = (byte)(1 << setting_loc);

            if ((ventSttings[zone] & check) != check)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same set/clear pattern as set_vent_setting, applied to circuitSettings.
        /// </summary>
        public bool set_circuit_setting(int zone, CIRCUIT_SETTING_T setting, bool state)
        {
            bool imutable = false;
            byte check = (byte)(1 << (int)setting);
            byte inverse_check = (byte)~check;

            if (state)
            {
                circuitSettings[zone] |= check;
            }
            else
            {
                circuitSettings[zone] &= inverse_check;
            }

            return imutable;
        }

        public bool get_circuit_setting(int zone, CIRCUIT_SETTING_T setting)
        {
            int setting_loc = (int)setting;
            byte check = (byte)(1 << setting_loc);

            if ((circuitSettings[zone] & check) != check)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same set/clear pattern, applied to zoneSettings, with ZONE_SETTING_T values as
        /// bit positions 0 to 6.
        /// </summary>
        public bool set_zone_setting(int zone, ZONE_SETTING_T setting, bool state)
        {
            bool imutable = false;
            byte check = (byte)(1 << (int)setting);
            byte inverse_check = (byte)~check;

            if (state)
            {
                zoneSettings[zone] |= check;
            }
            else
            {
                zoneSettings[zone] &= inverse_check;
            }

            return imutable;
        }

        /// <summary>
        /// Takes a raw bit position rather than the enum, so callers pass a ZONE_SETTING_T cast to
        /// int, in the range 0 to 7.
        /// </summary>
        public bool get_zone_setting(int zone, int setting)
        {
            int setting_loc = setting;
            byte check = (byte)(1 << setting_loc);

            if ((zoneSettings[zone] & check) != check)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// These accessors index the eight-entry arrays directly, so vent must be 0 to 7. The
        /// position getters widen the stored byte to int.
        /// </summary>
        public byte get_closing_time(int vent)
        {
            return closingTime[vent];
        }

        public byte get_opening_time(int vent)
        {
            return openingTime[vent];
        }

        public int get_opening_pos(int vent)
        {
            return thermOpeningPos[vent];
        }

        public int get_closing_pos(int vent)
        {
            return thermClosingPos[vent];
        }

    }

    /// <summary>
    /// Holds the panel type, a byte named maov and a GeneralPanelSettings struct, behind a locked
    /// lazily created instance.
    /// </summary>
    [Serializable]
    public class PanelSettings
    {
        public byte panelType;
        public byte maov;

        /// <summary>
        /// This is a struct held in a field, so set_defaults can assign its members in place. A
        /// copy read out of this field and then changed would not affect it.
        /// </summary>
        public GeneralPanelSettings genPanelSettings;

        #region syncing

        private static PanelSettings instance;

        public static PanelSettings Instance
        {
            get
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new PanelSettings();
                    }
                }
                return instance;
            }
        }
        private static object syncRoot = new Object();
        #endregion



        public PanelSettings()
        {
        }

        /// <summary>
        /// Writes defaults straight into the genPanelSettings field, including the three
        /// access-level codes.
        /// </summary>
        public void set_defaults()
        {
            genPanelSettings.numOfRelayCards = 0;
            genPanelSettings.numOfActiveCards = 1;
            // 11 is binary 0001011, which turns on monitoring of the sounders (bit 0), the fire
            // relay (bit 1) and the 0-1k zones (bit 3).
            genPanelSettings.monitoring = 11;
            genPanelSettings.backlightBrightness = 1;
            genPanelSettings.lcdContrast = 5;
            genPanelSettings.buzzVol = 5;
            genPanelSettings.level2AccessCode = 1111;
            genPanelSettings.level3AccessCode = 3333;
            genPanelSettings.level4AccessCode = 4444;
            genPanelSettings.dayStartTime = 0;
            genPanelSettings.nightStartTime = 0;
            genPanelSettings.dependencyMode = 0;
            genPanelSettings.typeAResetTime = 0;
            genPanelSettings.typeBInhibitTime = 0;
            genPanelSettings.typeBConfirmationTime = 0;
            genPanelSettings.invetigationTime = 0;
            panelType = 2;	
            maov = 33;
        }

        /// <summary>
        /// The struct is passed by value, so this edits a copy and returns it. Callers must store
        /// the result to keep the change. The sender must be a ComboBox, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public GeneralPanelSettings generalSettings(object sender, GeneralPanelSettings panelGenSettings)
        {
            ComboBox ctl = (ComboBox)sender;

            // The control's Tag chooses the field to update. A Tag that is not an integer makes
            // int.Parse throw, and a number with no case returns the struct unchanged.
            switch (int.Parse(ctl.Tag.ToString()))
            {
                case 1:
                    panelGenSettings.numOfRelayCards = (byte)ctl.SelectedIndex;
                    break;
                case 2:
                    // Index 0 means one active card, which matches the default of 1.
                    panelGenSettings.numOfActiveCards = (byte)(ctl.SelectedIndex + 1);
                    break;

                case 3: // Monitorng Sounders
                    // Each monitoring case turns one bit on when SelectedIndex is 1 and off for
                    // any other index. The AND masks 254, 253, 251, 247, 239, 223 and 191 are the
                    // complements of 1, 2, 4, 8, 16, 32 and 64.
                    if (ctl.SelectedIndex == 1)
                    {
                        panelGenSettings.monitoring |= 1;
                    }
                    else
                    {
                        panelGenSettings.monitoring &= 254;
                    }
                    break;
                case 4: // Monitoring Fire Relay
                    if (ctl.SelectedIndex == 1)
                    {
                        panelGenSettings.monitoring |= 2;
                    }
                    else
                    {
                        panelGenSettings.monitoring &= 253;
                    }
                    break;
                case 5: // Monitoring Fault Relay
                    if (ctl.SelectedIndex == 1)
                    {
                        panelGenSettings.monitoring |= 4;
                    }
                    else
                    {
                        panelGenSettings.monitoring &= 251;
                    }
                    break;
                case 6: // Monitor 0-1k Zones.
                    if (ctl.SelectedIndex == 1)
                    {
                        panelGenSettings.monitoring |= 8;
                    }
                    else
                    {
                        panelGenSettings.monitoring &= 247;
                    }
                    break;
                case 7: // Monitor 1k - 2k Zones
                    if (ctl.SelectedIndex == 1)
                    {
                        panelGenSettings.monitoring |= 16;
                    }
                    else
                    {
                        panelGenSettings.monitoring &= 239;
                    }
                    break;
                case 8: // Monitor 2k - 3k Zones.
                    if (ctl.SelectedIndex == 1)
                    {
                        panelGenSettings.monitoring |= 32;
                    }
                    else
                    {
                        panelGenSettings.monitoring &= 223;
                    }
                    break;
                case 9: // Monitor 3k - 4k zones.
                    if (ctl.SelectedIndex == 1)
                    {
                        panelGenSettings.monitoring |= 64;
                    }
                    else
                    {
                        panelGenSettings.monitoring &= 191;
                    }
                    break;
                case 10:
                    panelGenSettings.backlightBrightness = (byte)ctl.SelectedIndex;
                    break;
                case 11:
                    panelGenSettings.lcdContrast = (byte)ctl.SelectedIndex;
                    break;
                case 12:
                    panelGenSettings.buzzVol = (byte)ctl.SelectedIndex;
                    break;
                case 13:
                    panelGenSettings.dependencyMode = (byte)ctl.SelectedIndex;
                    break;
                case 14:
                    panelGenSettings.typeAResetTime = (byte)ctl.SelectedIndex;
                    break;
                case 15:
                    panelGenSettings.typeBInhibitTime = (byte)ctl.SelectedIndex;
                    break;
                case 16:
                    panelGenSettings.typeBConfirmationTime = (byte)ctl.SelectedIndex;
                    break;
                case 17:
                    panelGenSettings.invetigationTime = (byte)ctl.SelectedIndex;
                    break;


            }

            return panelGenSettings;
        }
    }

    /// <summary>
    /// A value type: assignment, parameter passing and return all copy every field, which is why
    /// generalSettings hands back its result.
    /// </summary>
    [Serializable]
    public struct GeneralPanelSettings
    {
        public byte numOfRelayCards;
        public byte numOfActiveCards;
        public byte monitoring;
        public byte backlightBrightness;
        public byte lcdContrast;
        public byte buzzVol;
        public int level2AccessCode;
        public int level3AccessCode;
        public int level4AccessCode;
        public int dayStartTime;
        public int nightStartTime;
        public byte dependencyMode;
        public byte typeAResetTime;
        public byte typeBInhibitTime;
        public byte typeBConfirmationTime;
        public byte invetigationTime;         
    }

    /// <summary>
    /// INVALID is set apart at 255, outside the run of 0 to 2 used by the three normal states.
    /// </summary>
    public enum vent_open_close_t
    {
        VENT_OPENING = 0,
        VENT_CLOSING,
        VENT_DISABLED,
        INVALID = 255
    }
}
