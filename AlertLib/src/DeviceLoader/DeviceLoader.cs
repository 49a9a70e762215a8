using System;
using System.ComponentModel;
using AlertLib.Commands;
using AlertLib.DeviceProtocol;
using VelroRia;

namespace AlertLib.DeviceLoader
{
    /// <summary>
    /// Loads firmware from an Intel HEX file into the internal flash of a docked dosimeter. The
    /// dosimeter is switched to its boot loader (OperatingMode.RunBootLoader) before its flash is
    /// changed, and the flash is read and written through the socket's internal-flash commands,
    /// which address the processor's 16-bit space. One operation runs at a time on the worker
    /// thread and reports its steps through ProgressInfo; Stop (CancelAsync) ends it between
    /// blocks.
    /// </summary>
    public class DeviceLoader : BackgroundWorker, INotifyPropertyChanged
    {
        /// <summary>
        /// The target processors, as FirmwareVersion.ProcessorType reports them.
        /// </summary>
        public enum DeviceTypes
        {
            MSP430F22XX = ProcessorType.MSP430F22XX,
            MSP430F1611 = ProcessorType.MSP430F1611,
        }

        public delegate void ProgressInfoHandler(object sender, ProgressInfoEventArgs e);

        public class ProgressInfoEventArgs : EventArgs
        {
            public string info;
        }

        /// <summary>
        /// Info memory lies at 0x1000-0x10FF on both processors; code memory runs to the top of
        /// the address space from 0x8000 (F22XX) or 0x4000 (F1611).
        /// </summary>
        private const int InfoStart = 0x1000, InfoSize = 0x100, Block = 0x100;

        private readonly DeviceSocket socket;
        private DeviceTypes targetDevice;
        private uint deviceId;
        private string sourcepath;
        public MemoryBuffer sourcebuffer = new MemoryBuffer();
        public MemoryBuffer targetbuffer = new MemoryBuffer();

        public DeviceLoader(DeviceSocket socket)
        {
            this.socket = socket;
            WorkerSupportsCancellation = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event ProgressInfoHandler ProgressInfo;
        public event EventHandler BusyChanged;

        public bool ProgramCodeMemory { get; set; }
        public bool ProgramInfoMemory { get; set; }
        public bool AutoReloadSource { get; set; }
        public bool ProgramErase { get; set; }
        public bool ProgramBlankCheck { get; set; }
        public bool ProgramWrite { get; set; }
        public bool ProgramVerify { get; set; }

        public DeviceTypes TargetDevice
        {
            get { return targetDevice; }
            set
            {
                if (targetDevice == value)
                    return;
                targetDevice = value;
                OnPropertyChanged("TargetDevice");
            }
        }

        public uint DeviceId
        {
            get { return deviceId; }
        }

        /// <summary>
        /// Reads the file into a new source buffer; a file that cannot be read is reported and
        /// leaves the buffer as it was.
        /// </summary>
        public void LoadSource(string path)
        {
            sourcepath = path;
            MemoryBuffer buffer = new MemoryBuffer();
            try
            {
                buffer.ReadIntelHexFile(path);
            }
            catch (Exception ex)
            {
                Info("Cannot load {0}: {1}", path, ex.Message);
                return;
            }
            sourcebuffer = buffer;
            Info("Loaded {0}: {1} bytes in {2} segments", path, buffer.Size, buffer.Count);
            OnPropertyChanged("SourceBuffer");
        }

        /// <summary>
        /// Reads the processor type, the device id and the operating mode.
        /// </summary>
        public void FindTarget()
        {
            Run(Find);
        }

        /// <summary>
        /// Runs the chosen steps in order: reload the source, boot loader, erase, blank check,
        /// write, verify.
        /// </summary>
        public void ProgramTarget()
        {
            Run(delegate
            {
                if (AutoReloadSource && sourcepath != null)
                    LoadSource(sourcepath);
                Boot();
                if (ProgramErase) Erase();
                if (ProgramBlankCheck) BlankCheck();
                if (ProgramWrite) Write();
                if (ProgramVerify) Verify();
            });
        }

        public void EraseTarget()
        {
            Run(delegate { Boot(); Erase(); });
        }

        public void WriteTarget()
        {
            Run(delegate { Boot(); Write(); });
        }

        /// <summary>
        /// Reads the chosen memory areas into the target buffer.
        /// </summary>
        public void ReadTarget()
        {
            Run(delegate
            {
                MemoryBuffer buffer = Areas();
                foreach (MemorySegment area in buffer)
                    Transfer(false, area.Address, area.Size, area.AsBytes, 0);
                targetbuffer = buffer;
                OnPropertyChanged("TargetBuffer");
            });
        }

        public void RunTargetApplication()
        {
            Run(delegate
            {
                new OperatingMode(socket).RunMain();
                Info("Application started, mode {0}", new OperatingMode(socket).Mode);
            });
        }

        public void SetTargetId(uint id)
        {
            Run(delegate
            {
                new SerialNumber(socket).ID = id;
                Find();
            });
        }

        private void Run(Action operation)
        {
            if (IsBusy)
                return;
            RunWorkerAsync(operation);
            OnBusyChanged();
        }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            ((Action)e.Argument)();
        }

        protected override void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                Info("Failed: {0}", e.Error.Message);
            base.OnRunWorkerCompleted(e);
            OnBusyChanged();
        }

        private void OnBusyChanged()
        {
            OnPropertyChanged("IsBusy");
            if (BusyChanged != null)
                BusyChanged(this, EventArgs.Empty);
        }

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        private void Info(string format, params object[] args)
        {
            if (ProgressInfo != null)
                ProgressInfo(this, new ProgressInfoEventArgs { info = string.Format(format, args) + Environment.NewLine });
        }

        private void Find()
        {
            ProcessorType processor = new FirmwareVersion(socket).ProcessorType;
            if (Enum.IsDefined(typeof(DeviceTypes), (int)processor))
                TargetDevice = (DeviceTypes)processor;
            deviceId = new SerialNumber(socket).ID;
            OnPropertyChanged("DeviceId");
            Info("Target {0}, id {1}, mode {2}", processor, deviceId, new OperatingMode(socket).Mode);
        }

        private void Boot()
        {
            OperatingModeData mode = new OperatingMode(socket).Mode;
            if (mode != OperatingModeData.BootLoader && mode != OperatingModeData.BootLoaderNoMain)
                new OperatingMode(socket).RunBootLoader();
            Info("Boot loader running, mode {0}", new OperatingMode(socket).Mode);
        }

        /// <summary>
        /// The chosen memory areas (ProgramInfoMemory, ProgramCodeMemory) as empty segments.
        /// </summary>
        private MemoryBuffer Areas()
        {
            MemoryBuffer areas = new MemoryBuffer();
            int codeStart = targetDevice == DeviceTypes.MSP430F1611 ? 0x4000 : 0x8000;
            if (ProgramInfoMemory) areas.NewSegment(InfoStart, InfoSize);
            if (ProgramCodeMemory) areas.NewSegment(codeStart, 0x10000 - codeStart);
            return areas;
        }

        /// <summary>
        /// Calls back with each part of the source that lies in a chosen area: address, length,
        /// source segment and the part's index in it.
        /// </summary>
        private void SourceParts(Action<int, int, MemorySegment, int> part)
        {
            foreach (MemorySegment area in Areas())
                foreach (MemorySegment source in sourcebuffer)
                {
                    int from = Math.Max(area.Address, source.Address);
                    int to = Math.Min(area.Address + area.Size, source.Address + source.Size);
                    if (from < to)
                        part(from, to - from, source, from - source.Address);
                }
        }

        /// <summary>
        /// Erased flash reads 0xFF, so erasing writes 0xFF over the chosen areas.
        /// </summary>
        private void Erase()
        {
            foreach (MemorySegment area in Areas())
            {
                byte[] blank = new byte[area.Size];
                for (int i = 0; i < blank.Length; i++) blank[i] = 0xFF;
                Transfer(true, area.Address, area.Size, blank, 0);
            }
            Info("Erased");
        }

        private void BlankCheck()
        {
            foreach (MemorySegment area in Areas())
            {
                Transfer(false, area.Address, area.Size, area.AsBytes, 0);
                int i = Array.FindIndex(area.AsBytes, b => b != 0xFF);
                if (i >= 0)
                    throw new DeviceProtocolException(string.Format("Not blank at 0x{0:X4}", area.Address + i));
            }
            Info("Blank");
        }

        private void Write()
        {
            SourceParts((address, length, source, index) => Transfer(true, address, length, source.AsBytes, index));
            Info("Written");
        }

        private void Verify()
        {
            SourceParts((address, length, source, index) =>
            {
                byte[] data = new byte[length];
                Transfer(false, address, length, data, 0);
                for (int i = 0; i < length; i++)
                    if (data[i] != source[index + i])
                        throw new DeviceProtocolException(string.Format("Verify failed at 0x{0:X4}", address + i));
            });
            Info("Verified");
        }

        /// <summary>
        /// Writes or reads length bytes at address from or to data[index..] in blocks, so Stop
        /// takes effect between blocks. A failed transfer throws from the socket.
        /// </summary>
        private void Transfer(bool write, int address, int length, byte[] data, int index)
        {
            for (int done = 0; done < length; done += Block)
            {
                if (CancellationPending)
                    throw new OperationCanceledException("Stopped");
                int count = Math.Min(Block, length - done);
                if (write)
                    socket.WriteIntFlash(address + done, count, index + done, data);
                else
                    socket.ReadIntFlash(address + done, count, index + done, data);
            }
            Info("{0} 0x{1:X4}-0x{2:X4}", write ? "Wrote" : "Read", address, address + length - 1);
        }
    }
}
