using System.Collections.Generic;
using CDSystem.Parameter;

namespace CDSystem.Driver.Core.Interface
{
    /// <summary>
    /// A device with sensors, reached through a SendManager
    /// </summary>
    public abstract class DeviceWithSensorBase
    {
        protected SendManager _sendManager;

        /// <summary>
        /// endFlag becomes the port's NewLine, so it ends every line read; timeout is each Send's
        /// wait in milliseconds.
        /// </summary>
        protected DeviceWithSensorBase(CommunicateMode mode, string endFlag, int timeout)
        {
            _sendManager = new SendManager(mode, endFlag, timeout);
        }

        /// <summary>
        /// Data lines a second that the device pushes
        /// </summary>
        public virtual int Frequency { get; set; } = 1;

        public abstract DeviceConfig ReadConfig();

        public abstract List<SignalData> ResolveData();

        public abstract bool CheckExist();

        public abstract void StartRead();

        public abstract void StopRead();

        /// <summary>
        /// Called once the port is open
        /// </summary>
        public virtual void HaveConnected()
        {
        }

        /// <summary>
        /// Opens the port and lets the device know
        /// </summary>
        public void Connect(string portName)
        {
            _sendManager.Open(portName);
            // Runs after the reader thread has started, so an override can already Send and get
            // replies.
            HaveConnected();
        }

        /// <summary>
        /// Closes the port
        /// </summary>
        public void Disconnect()
        {
            _sendManager.Close();
        }
    }
}
