using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Timers;
using System.Threading;
using System.Windows.Forms;

namespace pc_Configuration_Control
{
    public class Communications
    {
        // singleton instance variable
        private static volatile Communications instance;
        // lock object for the singleton
        private static object syncRoot = new Object();
        // serial port data
        private static SerialPort comms_serial_port;

        // communications timer
        private static System.Timers.Timer comms_timer;
        private static int comms_time_out_counter;
        // held by the timer and the receive handler while either moves the state machine
        private static object comms_lock = new Object();

        // text strings to help with debugging the state machine
        private static string[] comms_state_strings =
        {
             "Idle"
            ,"Getting List of Com Ports"
            ,"Trying To Open Port"
            ,"Port Opened"
            ,"Connecting"
            ,"Received Response"
            ,"Processing"
            ,"Sending"
            ,"Awaiting Ack"
            ,"Awaiting Ack"
            ,"Awaiting Response"
            ,"TimeOut"
            ,"Failed To Connect"
        };

        // cache the list of com ports
        private List<string> com_ports;

        // Current state of the communications process
        // comms state machine
        private enum comms_state_t
        {
            IDLE = 0
            , GETTING_COM_PORTS_LIST
            , OPENING_PORT
            , PORT_OPENED
            , CONNECT_COMMAND
            , RECEIVE_RESPONSE
            , PROCESSING
            , SEND_COMMAND
            , AWAITING_ACK
            , AWAITING_ACK_POLL
            , AWAITING_RESPONSE
            , TIMEOUT
            , FAILED_TO_CONNECT
        };
        // current state of the state machine 
        static comms_state_t comms_curr_state;

        // set the current state and send a message to the screen...
        static void change_current_comms_state(comms_state_t value)
        {
            // The status text is looked up by the enum's integer value, so comms_state_strings
            // must list its 13 entries in the same order as comms_state_t. The message is raised
            // only on a real change, so repeating the same state sends nothing to the screen.
            if (value != comms_curr_state)
            {
                comms_curr_state = value;
                static_routines.ThreadSafeComms_status_change(comms_state_strings[(int)value]);
            }
        }

        // return codes from the methods that open the comm port
        private enum COM_PORT_RESPONSE
        {
            GENERAL_ERROR = -3
            , NO_MORE_COMM_PORTS = -2
            , COM_PORT_FAILED_TO_OPEN = -1
            , COM_PORT_OK = 0
        };

        // flags for menus and screens and stuff
        private int com_ports_itr;

        // flags for send request for processing by the comms processor in the state machine
        private int current_send_message;
        private bool text_upload_requested;
        private bool set_time_requested;
        private bool text_download_requested;
        private bool configuration_download_requested;
        // key to send from the message line
        private Queue<Keys> keys_to_send;
        // disablements to send
        private int disbalements_zones;
        private panel_protocol.REMOTE_BOARD_ADDRESS disablements_for;
        private bool disablements_to_send;

        /// variables and events to generate comports found and com status changed
        public bool connected;

        public event EventHandler<bool> comport_connection_changed_Completed;

        protected virtual void OnConnectionChanged(Boolean IsSuccessful)
        {

            // connected is updated before subscribers are invoked, so handlers read the new value.
            this.connected = IsSuccessful;

            comport_connection_changed_Completed?.Invoke(this, IsSuccessful);
        }

        // autoo vent configuraion
        public int uploading;
        public event EventHandler<int> upload_status_changed;

        protected virtual void Onupload_status_changed(int state)
        {
            // uploading holds the last reported state, including the 255 completion value.
            this.uploading = state;

            upload_status_changed?.Invoke(this, state);
        }
        public int downloading;
        public event EventHandler<int> download_status_changed;

        protected virtual void Ondownload_status_changed(int state)
        {
            this.downloading = state;

            download_status_changed?.Invoke(this, state);
        }

        /// upload and download transfers
        public bool vent_control_requested;
        public bool panel_settings_requested;
        public bool output_settings_requested;
        public bool vent_zone_setttings_requested;
        public bool req_vent_control_requested;
        public bool req_panel_settings_requested;
        public bool req_output_settings_requested;
        public bool req_vent_zone_setttings_requested;
        private int msg_number;
        public int current_dl_state;
        public int current_ul_state;

        // properties
        // per the singleton design pattern, this returns the current instance
        public static Communications Instance
        {
            get
            {
                if (instance == null)
                {
                    // Double-checked locking: instance is volatile, and it is checked again under
                    // the lock so that only one object is ever built.
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Communications();
                    }
                }

                return instance;
            }
        }


        // methods implementing the state machine that controls communications with the panel

        // this marks the last message as ack'd and continues messaging
        public bool ACk_last_msg()
        {
            // Returns false and changes nothing unless the machine is waiting for an ack.
            bool res = false;

            // check that we are awating a responce...
            if ((comms_curr_state == comms_state_t.AWAITING_ACK) ||
                (comms_curr_state == comms_state_t.AWAITING_ACK_POLL))
            {
                // go back to the top of the state machine
                change_current_comms_state(comms_state_t.IDLE);

                res = true;
                // find the next message to send...
                build_and_send_next_message();
                // send_message already resets the counter. This reset also covers the path where
                // nothing was sent.
                comms_time_out_counter = 0;
            }

            return res;
        }

        // generate a list of the current comm ports, returning a list of the comm
        // port names where -1 means an error was encountered
        // and 0 means successful, and -2 means there are no more comports left
        // to try
        private COM_PORT_RESPONSE check_comm_port()
        {
            COM_PORT_RESPONSE res = COM_PORT_RESPONSE.GENERAL_ERROR;

            // if there are no comm ports, just exit with a failure
            if (com_ports.Count > 0)
            {
                // starting again or trying again?
                change_current_comms_state(comms_state_t.OPENING_PORT);

                // Once a port opens, the state becomes PORT_OPENED and the loop ends.
                // com_ports_itr is a field and keeps its value, so the next call carries on from
                // the port after the last one tried instead of starting over.
                while (comms_curr_state == comms_state_t.OPENING_PORT && com_ports_itr < com_ports.Count)
                {
                    // The index is post-incremented, so each port is tried once per pass, even
                    // when the open fails.
                    if (com_port_configure_and_open(com_ports.ElementAt(com_ports_itr++)))
                    {
                        res = COM_PORT_RESPONSE.COM_PORT_OK;
                        change_current_comms_state(comms_state_t.PORT_OPENED);
                    }
                    else
                    {
                        res = COM_PORT_RESPONSE.COM_PORT_FAILED_TO_OPEN;
                    }
                }

                // cant open any of the ports
                if (res != COM_PORT_RESPONSE.COM_PORT_OK)
                    res = COM_PORT_RESPONSE.NO_MORE_COMM_PORTS;
            }
            else
            {
                res = COM_PORT_RESPONSE.NO_MORE_COMM_PORTS;
            }

            return res;
        }

        // configure and open the selected serial port
        // name is the name of the port to open on e.g. COM4
        private bool com_port_configure_and_open(string name)
        {
            bool res = true;

            // The state is set directly rather than through change_current_comms_state, so this
            // step sends no status message.
            comms_curr_state = comms_state_t.OPENING_PORT;
            

            try
            {
                comms_serial_port.PortName = name;
                comms_serial_port.BaudRate = 115200;
                comms_serial_port.Parity = Parity.None;
                comms_serial_port.StopBits = StopBits.One;
                comms_serial_port.DataBits = 8;
                comms_serial_port.DtrEnable = false;

                comms_serial_port.ErrorReceived -= new SerialErrorReceivedEventHandler(ErrorReceivedHandler);
                comms_serial_port.ErrorReceived += new SerialErrorReceivedEventHandler(ErrorReceivedHandler);
                comms_serial_port.Open();


                // data received interrupt...? set the interrupt routine and away we go...
                comms_serial_port.DataReceived -= new SerialDataReceivedEventHandler(DataReceivedHandler);
                comms_serial_port.DataReceived += new SerialDataReceivedEventHandler(DataReceivedHandler);
            }
            catch (Exception)
            {
                res = false;
            }

            return res;
        }

        // only one state machine is allowed to run...
        // this is the interrupt routine that gets called when there is data in the interrupt...
        // it retrievs all the data...
        private static void DataReceivedHandler(
            object sender,
            SerialDataReceivedEventArgs e)
        {
            SerialPort dev = (SerialPort)sender;

            bool got_complete = false;
            byte[] byte_buffer = new byte[10];

            try
            {
                // one frame at a time, until no bytes are left
                while (dev.IsOpen && dev.BytesToRead > 0)
                {
                    got_complete = false;
                    // grab all the bytes...
                    while ((!got_complete) &&
                        (dev.BytesToRead > 0))
                    {
                        dev.Read(byte_buffer, 0, 1);

                        got_complete = panel_protocol.Instance.ib_comms_dl_receive(byte_buffer[0]);

                    }

                    lock (comms_lock)
                    if (got_complete == true)
                    {
                        // save off the message type before we do the message, just in case we send an ack back 
                        bool is_sending_ack = false;
                        
                        // call process message and generate the 'output' data
                        if (panel_protocol.Instance.process_message())
                            is_sending_ack = true;

                        // next state is to process the response received
                        if (comms_curr_state == comms_state_t.AWAITING_ACK)
                            change_current_comms_state(comms_state_t.AWAITING_ACK_POLL);
                        else
                            change_current_comms_state(comms_state_t.RECEIVE_RESPONSE);
                        // start the timer
                        Instance.timer_start(is_sending_ack);

                        // we are receiving data... therfore we are connected...
                        Instance.OnConnectionChanged(true);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static void ErrorReceivedHandler(
            object sender,
            SerialErrorReceivedEventArgs e)
        {
        }

        // add the message to the outgoing buffer so tranmsisions
        // will send out eventually, also tidies up the interface to
        // across different versions by only sending to one place
        public bool send_message(List<byte> msg)
        {
            bool res = false;

            try
            {
                if (comms_serial_port.IsOpen)
                {
                    // The whole frame is written at once. Each successful write resets the timeout
                    // counter and restarts the 500 ms timer.
                    comms_serial_port.Write(msg.ToArray(), 0, msg.Count);

                    StringBuilder data = new StringBuilder();

                    data.Clear();
                    // msg_number counts only frames actually written, for the console trace.
                    data.Append("send mn:" + this.msg_number++.ToString());
                    foreach (byte d in msg)
                    {
                        data.Append(" " + d.ToString());
                    }
                    System.Console.WriteLine(data.ToString());

                    comms_time_out_counter = 0;

                    timer_start(false);

                    res = true;
                }
            }
            catch (Exception)
            {
                // A write failure returns false and leaves the state unchanged. Callers decide
                // what that means, for example dropping a transfer.
                res = false;
            }

            return res;
        }

        // send out the next message, based on the flags that text...
        // this just sends the outgoing message, but puts it on a tiemr
        // to catch the response
        // uses the order of priority
        // 1. vent config download
        // 2. panel settings download
        // 3. output settings download
        // 4. vent zone settings download
        // 5. the same four requests, in the same order
        // 6. the time and date
        // 7. disablements
       private void build_and_send_next_message()
       {
            bool use_timer = true;

            if (connected)
            {
                // While connected and still in AWAITING_ACK, a connect message is sent instead of
                // the next queued transfer.
                if (comms_curr_state == comms_state_t.AWAITING_ACK)
                {
                    // need to send a connect message to get back into the state
                    send_message(panel_protocol.Instance.build_send_connect());
                }
                else
                {
                        // The flags are served in a fixed priority order, one message per call.
                        // The panel_protocol.Instance.current_zone counter is shared by every
                        // per-zone transfer, so only one of them can be in progress at a time.
                        if (vent_control_requested == true)
                        {
                            // clear for restart at first one
                            if (panel_protocol.Instance.current_zone == 0)
                            {
                                current_dl_state = 0;
                            }

                            if (send_message(panel_protocol.Instance.build_pc_message(computer_protocol.protocol_messages.MSG_AOV_VENT_CONFIG)))
                            {
                                // code to send vent config
                                Ondownload_status_changed(current_dl_state);

                                // move onto next zone and check if we are complete
                                if (++panel_protocol.Instance.current_zone == 8)
                                {
                                    panel_protocol.Instance.current_zone = 0;
                                    vent_control_requested = false;
                                }

                                change_current_comms_state(comms_state_t.AWAITING_ACK);
                                current_dl_state++;
                            }
                            else
                            {
                                // If the send fails, the whole vent-config transfer is dropped and
                                // current_zone keeps its value.
                                vent_control_requested = false;
                            }
                        }
                        else if (panel_settings_requested == true)
                        {
                            // The flag is cleared before sending, so a failed send is not retried.
                            // The progress count still advances either way.
                            panel_settings_requested = false;
                            // code to send panel settings
                            if (send_message(panel_protocol.Instance.build_pc_message(computer_protocol.protocol_messages.MSG_PANEL_CONFIG)))
                            {
                                change_current_comms_state(comms_state_t.AWAITING_ACK);
                            }
                            Ondownload_status_changed(++this.current_dl_state);
                        }
                        else if (output_settings_requested == true)
                        {
                            output_settings_requested = false;
                            // code to send output settings
                            if (send_message(panel_protocol.Instance.build_pc_message(computer_protocol.protocol_messages.MSG_PANEL_OUTPUT_CONFIG)))
                            {
                                change_current_comms_state(comms_state_t.AWAITING_ACK);
                            }
                            Ondownload_status_changed(++this.current_dl_state);
                        }
                        else if (vent_zone_setttings_requested == true)
                        {
                            if (send_message(panel_protocol.Instance.build_pc_message(computer_protocol.protocol_messages.MSG_AOV_ZONE_CONFIG)))
                            {
                            // code to send vent zone info - 8 sepearate messages...
                            Ondownload_status_changed(++this.current_dl_state);

                                // move onto next zone and check if we are complete
                                if (++panel_protocol.Instance.current_zone == 8)
                                {
                                    // 255 is the value that signals the download is finished to
                                    // download_status_changed subscribers. It follows the last
                                    // zone's own progress report.
                                    this.current_dl_state = 255;
                                    Ondownload_status_changed(this.current_dl_state);

                                    panel_protocol.Instance.current_zone = 0;
                                    vent_zone_setttings_requested = false;
                                }

                                change_current_comms_state(comms_state_t.AWAITING_ACK);
                            }
                            else
                            {
                                vent_zone_setttings_requested = false;
                            }
                        }
                        else if (req_vent_control_requested == true)
                        {
                            // clear for restart at first one
                            if (panel_protocol.Instance.current_zone == 0)
                            {
                                current_ul_state = 0;
                            }

                            // code to send vent config
                            if (send_message(panel_protocol.Instance.build_pc_message(computer_protocol.protocol_messages.MSG_AOV_VENT_CONFIG_REQ)))
                            {
                                Onupload_status_changed(current_ul_state);

                                // move onto next zone and check if we are complete
                                if (++panel_protocol.Instance.current_zone == 8)
                                {
                                    panel_protocol.Instance.current_zone = 0;
                                    req_vent_control_requested = false;
                                }

                                current_ul_state++;

                                // Requests go to SEND_COMMAND rather than AWAITING_ACK. The timer
                                // then moves on after about 3 s whether a reply came or not.
                                change_current_comms_state(comms_state_t.SEND_COMMAND);
                            }
                            else
                            {
                                req_vent_control_requested = false;
                            }
                        }
                        else if (req_panel_settings_requested == true)
                        {
                            // code to send panel settings
                            if (send_message(panel_protocol.Instance.build_pc_message(computer_protocol.protocol_messages.MSG_PANEL_CONFIG_REQ)))
                            {
                            Onupload_status_changed(++this.current_ul_state);

                                req_panel_settings_requested = false;

                                change_current_comms_state(comms_state_t.SEND_COMMAND);
                            }
                        }
                        else if (req_output_settings_requested == true)
                        {
                            // code to send output settings
                            if (send_message(panel_protocol.Instance.build_pc_message(computer_protocol.protocol_messages.MSG_PANEL_OUTPUT_CONFIG_REQ)))
                            {
                                Onupload_status_changed(++this.current_ul_state);

                                req_output_settings_requested = false;

                                change_current_comms_state(comms_state_t.SEND_COMMAND);
                             }
                        }
                        else if (req_vent_zone_setttings_requested == true)
                        {
                            // code to send vent zone info - 8 sepearate messages...
                            if (send_message(panel_protocol.Instance.build_pc_message(computer_protocol.protocol_messages.MSG_AOV_ZONE_CONFIG_REQ)))
                            {
                                Onupload_status_changed(++this.current_ul_state);

                                // move onto next zone and check if we are complete
                                if (++panel_protocol.Instance.current_zone == 8)
                                {
                                    // 255 marks the upload as finished, in the same way as the
                                    // download path.
                                    this.current_ul_state = 255;
                                    Onupload_status_changed(this.current_ul_state);
                                    panel_protocol.Instance.current_zone = 0;
                                    req_vent_zone_setttings_requested = false;
                                }



                                change_current_comms_state(comms_state_t.SEND_COMMAND);
                            }
                            else
                            {
                                req_vent_zone_setttings_requested = false;
                            }
                        }
                        else if (set_time_requested == true)
                        {
                            set_time_requested = false;
                            // code to send the time and date
                            if (send_message(panel_protocol.Instance.build_pc_message(computer_protocol.protocol_messages.MSG_TIME_DATE)))
                            {
                                change_current_comms_state(comms_state_t.AWAITING_ACK);
                            }
                        }
                        else if (disablements_to_send == true)
                        {
                            disablements_to_send = false;
                            // code to send the disablements
                            if (send_message(panel_protocol.Instance.build_send_disablements(disablements_for, (uint)disbalements_zones)))
                            {
                                change_current_comms_state(comms_state_t.AWAITING_ACK);
                            }
                        }
                }
            }
            else
            {
                // we should not do this if we are in the process of connecting...
                // try connect...
                if (send_message(panel_protocol.Instance.build_send_connect()))
                {
                    // sent connect message
                    change_current_comms_state(comms_state_t.CONNECT_COMMAND);
                    // send_message has already started the 500 ms timer, so it is not restarted
                    // here.
                    use_timer = false;
                }
                else
                {
                    // go back and reopen the port... or something
                    change_current_comms_state(comms_state_t.OPENING_PORT);
                }
            }

            // When nothing was sent from IDLE, the timer still restarts. The IDLE case then does
            // nothing on that tick and does not restart it again.
            if (use_timer)
                timer_start(false);
       }

        public void set_clock()
        {
            if (connected)
            {
                set_time_requested = true;
            }
        }

        // sets the configuration download flag
        public void set_maov_config()
        {
            // Requests are ignored while not connected. current_zone is reset so that the per-zone
            // sends start at zone 0.
            if (connected)
            {
                // clear for run
                panel_protocol.Instance.current_zone = 0;

                vent_control_requested = true;
                panel_settings_requested = true;
                output_settings_requested = true;
                vent_zone_setttings_requested = true;
            }

        }
        // requests a configuration 
        public void set_maov_request()
        {
            // Same as set_maov_config, but these flags ask the panel for its settings instead of
            // sending them.
            if (connected)
            {
                // clear for run
                panel_protocol.Instance.current_zone = 0;

                req_vent_control_requested = true;
                req_panel_settings_requested = true;
                req_output_settings_requested = true;
                req_vent_zone_setttings_requested = true;
            }
        }
        
        // constructor, starts up the timer only (not the port)
        private Communications()
        {
            // set the state machine
            change_current_comms_state(comms_state_t.IDLE);

            com_ports = new List<string>();

            comms_serial_port = new SerialPort();

            comms_timer = new System.Timers.Timer();
            // This 1000 ms value only lasts until timer_start first sets 25 or 500 ms.
            comms_timer.Interval = 1000.0;    // 1000 mSec
            comms_timer.Elapsed += new ElapsedEventHandler(comms_timer_Elapsed);

            keys_to_send = new Queue<Keys>();

            current_send_message = 0;
            // No handler can be attached yet while the constructor runs, so this call in effect
            // only sets connected to false.
            OnConnectionChanged(false);
            text_upload_requested = false;
        }

        // called on interval in the timer, this is the entry point for the state machine that controls all the communications with the panel/remote board
        // every state that times out etc must eventually come back to this method only
        private void comms_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // stop the timer
            comms_timer.Stop();

            lock (comms_lock)
            switch (comms_curr_state)
            {
                case comms_state_t.IDLE:
                    break;
                case comms_state_t.OPENING_PORT:
                    // find and open the port ready, closing an existing port if it exists
                    if (check_comm_port() == COM_PORT_RESPONSE.COM_PORT_OK)
                    {
                        // port opened OK
                        change_current_comms_state(comms_state_t.PORT_OPENED);

                        // drop back to the main loop
                        timer_start(false);
                    }
                    else
                    {
                        // The machine stops here. Only start_comms, or a call that starts the
                        // timer, gets it going again.
                        change_current_comms_state(comms_state_t.FAILED_TO_CONNECT);
                    }

                    break;
                case comms_state_t.PORT_OPENED:
                    // port is open go and find the panel and send the connect message
                    // should never get here as we alert the other processes that the port is open, not the state machine

                    // try and send a connect message
                    if (send_message(panel_protocol.Instance.build_send_connect()))
                    {
                        // sent connect message
                        change_current_comms_state(comms_state_t.CONNECT_COMMAND);
                    }
                    else
                    {
                        // go back and reopen the port... or something
                        change_current_comms_state(comms_state_t.OPENING_PORT);
                        timer_start(false);
                    }

                    break;
                case comms_state_t.CONNECT_COMMAND:

                    // The post-increment means the restart happens when the counter reaches 11, on
                    // the 12th tick. At 500 ms per tick that is about 6 s of unanswered connect
                    // attempts before the port is closed and reopening begins.
                    if (comms_time_out_counter++ > 10)
                    {
                        // time out and restart
                        change_current_comms_state(comms_state_t.OPENING_PORT);
                        comms_time_out_counter = 0;

                        // close any currently open comm ports
                        try
                        {
                            // The port is closed so that OPENING_PORT can reuse the same
                            // SerialPort object with a new name.
                            if (comms_serial_port.IsOpen)
                                comms_serial_port.Close();
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine("error trying to close open port " + ex.ToString());
                        }
                    }
                    // go back to the top and continue sending connect message until we go to found panel state
                    timer_start(false);
                    break;
                case comms_state_t.RECEIVE_RESPONSE:
                        // send next message and wait some more...
                        // find the next message to send...
                        build_and_send_next_message();

                    break;
                case comms_state_t.PROCESSING:
                    break;
                case comms_state_t.SEND_COMMAND:
                    // send a command - we have sent and awaiting response
                    if (++comms_time_out_counter > 5)
                    {
                        // reset
                        comms_time_out_counter = 0;

                        // find the next message to send...
                        build_and_send_next_message();
                    }
                    else
                    {
                        timer_start(false);
                    }

                    break;
                case comms_state_t.AWAITING_ACK:
                    // waiting for a response
                    if (++comms_time_out_counter > 20)
                    {
                        // no polls sent in 10 seconds...
                        // send the next message
                        build_and_send_next_message();

                        // reset
                        comms_time_out_counter = 0;
                    }
                    else
                    {
                        timer_start(false);
                    }
                    break;
                case comms_state_t.AWAITING_ACK_POLL:
                    // This returns to AWAITING_ACK before building the next message, so
                    // build_and_send_next_message sees AWAITING_ACK and takes its connect-message
                    // branch.
                    change_current_comms_state(comms_state_t.AWAITING_ACK);
                    build_and_send_next_message();

                    break;
                case comms_state_t.AWAITING_RESPONSE:
                    // waiting for a response
                    if (++comms_time_out_counter > 5)
                    {
                        // reset
                        comms_time_out_counter = 0;

                        // sent...
                        change_current_comms_state(comms_state_t.RECEIVE_RESPONSE);
                    }
                    // The timer restarts in both branches, so the RECEIVE_RESPONSE set after 6
                    // ticks is handled on the following tick.
                    timer_start(false);
                    break;
                case comms_state_t.TIMEOUT:
                    break;
                case comms_state_t.FAILED_TO_CONNECT:
                    break;
                default:
                    break;
            }
        }

        // called when the port is closed, try and log off the panel and close down everything
        public void stop_comms()
        {
            // change state
            comms_timer.Stop();
            change_current_comms_state(comms_state_t.IDLE);
            // send low power message and close port
            if (comms_serial_port.IsOpen)
            {
                try
                {
                    // Errors on closing are ignored, so the connected flag is still cleared below.
                    comms_serial_port.Close();
                }
                catch (Exception)
                {
                }
            }

            // if we are connected, let the others know it is dead....
            if (connected)
                OnConnectionChanged(false);
        }

        // starts up comms as they werent read on program initialisation
        public void start_comms()
        {
            // com_ports is replaced with a fresh list below and com_ports_itr is reset to 0, so
            // the search always starts again at the first port the system reports.
            com_ports.Clear();

            // start automatic process...
            change_current_comms_state(comms_state_t.GETTING_COM_PORTS_LIST);

            com_ports_itr = 0;

            com_ports = get_available_com_port_list();
            
            // close any currently open comm ports
            if (comms_serial_port.IsOpen)
            {
                try
                {
                    comms_serial_port.Close();
                }
                catch (Exception)
                {
                }
            }


            // Every listed port is tried right away on the calling thread, and the search stops at
            // the first one that opens.
            if (check_comm_port() == COM_PORT_RESPONSE.COM_PORT_OK)
            {
                // port opened OK, next state
                change_current_comms_state(comms_state_t.PORT_OPENED);

                // start ths state machine off
                timer_start(true);
            }
            else
            {
                // we watched this one fail the first time around...
                change_current_comms_state(comms_state_t.FAILED_TO_CONNECT);
            }
        }

        // get the list of avialable comm ports for the computer
        // return keep the names in strings
        public List<string> get_available_com_port_list()
        {
            List<string> available_ports = new List<string>();

            // SerialPort.GetPortNames reads the names the system currently reports. With no ports
            // the list is empty, and check_comm_port then returns NO_MORE_COMM_PORTS.
            foreach (string s in SerialPort.GetPortNames())
            {
                available_ports.Add(s);
            }

            return available_ports;
        }

        /// public methods, controlling the timer

        // start, but also change interval during the trickle process on start up
        public void timer_start(bool short_time)
        {
            if (short_time)
            {
                // The interval is changed before Start, and it takes effect on the next tick.
                comms_timer.Interval = 25;    // 25 mSec
            }
            else
            {
                comms_timer.Interval = 500;    // 500 mSec
            }
            comms_timer.Start();
        }

        /// send the actual data messages
        // send and move to upload...
        public bool start_text_name_download()
        {
            // assume failure...
            bool res = false;

            if (connected)
            {
                text_download_requested = true;
                // Text-name transfers begin at index 1, not 0.
                panel_protocol.Instance.current_text_name = 1;
                panel_protocol.Instance.current_text_name_state = panel_protocol.text_name_download_states.zone_names;
                res = true;
            }

            return res;
        }

        public bool start_text_name_upload()
        {
            // assume failure...
            bool res = false;
            if (connected)
            {
                text_upload_requested = true;
                panel_protocol.Instance.current_text_name = 1;
                panel_protocol.Instance.current_text_name_state = panel_protocol.text_name_download_states.u_zone_names;
                res = true;
            }

            return res;
        }

        public bool send_disablements(int panel_number, int disablements)
        {
            bool res = false;
            // assume failure...
            if (!disablements_to_send)
            {
                res = true;
                // For example, panel_number 2 becomes address value 32.
                disablements_for = (panel_protocol.REMOTE_BOARD_ADDRESS)(panel_number + 30);
                disbalements_zones = disablements;
                disablements_to_send = true;
            }

            return res;
        }

        // sets textname etc?
        public bool start_configuration_download()
        {
            // assume failure...
            bool res = false;
            // assume failure...
            if (connected)
            {
                configuration_download_requested = true;
                res = true;
            }

            return res;
        }
    }
}
