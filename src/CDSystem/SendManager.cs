using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Threading;

namespace CDSystem.Driver.Core.Interface
{
    /// <summary>
    /// Sends commands over a serial port and takes the replies; any other line the device sends is queued as a DataSon
    /// </summary>
    public class SendManager
    {
        private readonly SerialPort _port = new SerialPort();
        private readonly int _timeout;
        private readonly object _sendLock = new object();
        private readonly ConcurrentQueue<DataSon> _dataSons = new ConcurrentQueue<DataSon>();
        private string _respect;
        private string _reply;

        public SendManager(CommunicateMode mode, string endFlag, int timeout)
        {
            // Write does not add NewLine, so each cmd passed to Send must end with endFlag itself.
            _port.NewLine = endFlag;
            _timeout = timeout;
        }

        public void Open(string portName)
        {
            _port.PortName = portName;
            _port.Open();
            // The reader starts only once the port is open; as a background thread it never keeps
            // the process alive.
            new Thread(ReadLines) { IsBackground = true }.Start();
        }

        public void Close()
        {
            // A pending ReadLine then throws, which ends the reader thread.
            _port.Close();
        }

        /// <summary>
        /// Writes cmd and returns the first line that then arrives starting with respect, or null when none arrives in time
        /// </summary>
        public string Send(string cmd, string respect)
        {
            lock (_sendLock)
            {
                // _respect is set and cmd written while holding the lock, so the reader cannot
                // pass over the reply before it knows to look for it; Monitor.Wait releases the
                // lock.
                lock (_dataSons)
                {
                    _respect = respect;
                    _reply = null;
                    _port.Write(cmd);
                    var deadline = DateTime.Now.AddMilliseconds(_timeout);
                    // A wait can wake without a reply, so loop until the reply or the deadline.
                    while (null == _reply && DateTime.Now < deadline)
                    {
                        // Math.Max keeps the timeout at 0 or more, since Monitor.Wait throws on a
                        // negative one other than -1.
                        Monitor.Wait(_dataSons, Math.Max(0, (int)(deadline - DateTime.Now).TotalMilliseconds));
                    }

                    // Lines matching after this go to the queue, not to a later Send.
                    _respect = null;
                    return _reply;
                }
            }
        }

        public string SendWithRespect(string cmd, string respect)
        {
            return Send(cmd, respect);
        }

        /// <summary>
        /// Takes the oldest line that the device pushed by itself
        /// </summary>
        public bool TryFetchDataSon(out DataSon dataSon)
        {
            // Never blocks; false when nothing is queued.
            return _dataSons.TryDequeue(out dataSon);
        }

        private void ReadLines()
        {
            try
            {
                while (_port.IsOpen)
                {
                    var line = _port.ReadLine();
                    lock (_dataSons)
                    {
                        // Only the first matching line after a Send is its reply; later lines,
                        // even with the same prefix, are queued in arrival order.
                        if (null != _respect && null == _reply && line.StartsWith(_respect))
                        {
                            _reply = line;
                            Monitor.Pulse(_dataSons);
                        }
                        else
                        {
                            _dataSons.Enqueue(new DataSon() { Data = line, DateTime = DateTime.Now });
                        }
                    }
                }
            }
            catch (Exception)
            {
                // the port was closed
            }
        }
    }
}
