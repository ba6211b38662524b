// STAND-IN for System.IO.Ports.SerialPort, compiled into the program where the build is not on
// Windows. Mono's SerialPort never raises DataReceived and cannot open a pseudo-terminal, so no
// panel can be reached there. This one holds only the members Communications.cs calls; its line
// leads to stand_in_panel (the panel's side of the protocol), and each reply comes back after its
// line time, as on a real line.
using System.Collections.Generic;
using System.Threading;

namespace System.IO.Ports
{
    public class SerialPort
    {
        // the panel's turnaround, before its reply starts on the line
        private const int TURNAROUND_MS = 10;

        private readonly Queue<byte> rx_bytes = new Queue<byte>();
        // replies on their way back, each with the time its last byte arrives
        private readonly Queue<KeyValuePair<DateTime, byte[]>> replies = new Queue<KeyValuePair<DateTime, byte[]>>();
        private Thread delivery_thread;

        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }
        public int DataBits { get; set; }
        public bool DtrEnable { get; set; }
        public bool IsOpen { get; private set; }

        public event SerialErrorReceivedEventHandler ErrorReceived;
        public event SerialDataReceivedEventHandler DataReceived;

        public SerialPort()
        {
            BaudRate = 9600;
            DataBits = 8;
        }

        // the one port named by PANEL_PORT (COM1 when unset); set empty or blank, there are none,
        // as with no cable (.NET Framework unsets a variable set to "", so a test sets " ")
        public static string[] GetPortNames()
        {
            string port = Environment.GetEnvironmentVariable("PANEL_PORT") ?? "COM1";
            return (port.Trim() == "") ? new string[0] : new string[] { port };
        }

        public void Open()
        {
            if (Array.IndexOf(GetPortNames(), PortName) < 0)
            {
                throw new IOException("The port '" + PortName + "' does not exist.");
            }
            lock (replies)
            {
                IsOpen = true;
                if (delivery_thread == null)
                {
                    delivery_thread = new Thread(deliver_replies) { IsBackground = true, Name = "stand-in serial line" };
                    delivery_thread.Start();
                }
            }
        }

        // drops what is still on the line; it does not wait for a DataReceived handler to return
        public void Close()
        {
            lock (replies)
            {
                IsOpen = false;
                replies.Clear();
                rx_bytes.Clear();
            }
        }

        public int BytesToRead
        {
            get
            {
                lock (replies)
                {
                    return rx_bytes.Count;
                }
            }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (replies)
            {
                int read = 0;
                while (read < count && rx_bytes.Count > 0)
                {
                    buffer[offset + read++] = rx_bytes.Dequeue();
                }
                return read;
            }
        }

        // hands the bytes to the panel and puts its replies on the way back
        public void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The port is closed.");
            }
            byte[] data = new byte[count];
            Array.Copy(buffer, offset, data, 0, count);

            foreach (byte[] reply in pc_Configuration_Control.stand_in_panel.Instance.receive(data))
            {
                // 10 bits a byte: start, 8 data, stop
                double line_ms = reply.Length * 10 * 1000.0 / BaudRate;
                lock (replies)
                {
                    replies.Enqueue(new KeyValuePair<DateTime, byte[]>(DateTime.UtcNow.AddMilliseconds(TURNAROUND_MS + line_ms), reply));
                    Monitor.PulseAll(replies);
                }
            }
        }

        // one DataReceived per reply, one at a time, each once its last byte has arrived
        private void deliver_replies()
        {
            while (true)
            {
                lock (replies)
                {
                    while (replies.Count == 0)
                    {
                        Monitor.Wait(replies);
                    }
                    TimeSpan wait = replies.Peek().Key - DateTime.UtcNow;
                    if (wait > TimeSpan.Zero)
                    {
                        Monitor.Wait(replies, wait);
                        continue;
                    }
                    foreach (byte b in replies.Dequeue().Value)
                    {
                        rx_bytes.Enqueue(b);
                    }
                }
                SerialDataReceivedEventHandler handler = DataReceived;
                if (handler != null)
                {
                    handler(this, null);
                }
            }
        }
    }
}
