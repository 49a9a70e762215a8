/*
 * Keeps a lock-guarded list of devices that is fed by frames from a socket manager. ConnectSocket
 * starts a background thread that subscribes to the manager's IncomingFrame event. The handler
 * queues event frames, and the thread pops them: it removes the device on a stop command, and
 * otherwise creates the device if it is new, looks up its name and pushes the frame into it. Names
 * are read from each device's external flash and cached by id, and an id stops being retried after
 * its second failed read. Adds, removals and counts frames raise DataChanged.
 */
using System;
using System.Collections.Generic;
using VelroRia;
using System.Windows.Forms;
using System.Threading;
using static AlertLib.DeviceExternalFlash;
using AlertLib.DeviceProtocol;

namespace AlertLib
{
    /// <summary>
    /// Defines an PDM device list
    /// </summary>
    public class PDMdevices : List<PDMdevice>
    {
        DeviceSocketManager dsm;
        Thread socrxthread;

        public enum DeviceEvent
        {
            Data,
            DeviceAdded,
            DeviceRemoved
        }

        public class DataChangedArgs : EventArgs
        {
            uint id_;
            DeviceEvent deviceEvent_;

            public DataChangedArgs(uint deviceid, DeviceEvent deviceEvent)
            {
                id_ = deviceid;
                deviceEvent_ = deviceEvent;
            }

            public uint Id
            {
                get { return id_; }
            }

            public DeviceEvent DeviceEvent
            {
                get { return deviceEvent_; }
            }
        }

        public delegate void DataChangedHandler(object sender, DataChangedArgs e);

        public event DataChangedHandler DataChanged;

        /// <summary>
        /// Handlers run synchronously on the raising thread, which for incoming frames is the
        /// receive thread, so a slow handler holds up queue processing.
        /// </summary>
        internal void OnDataChanged(DataChangedArgs e)
        {
            if (DataChanged != null)
                DataChanged(this, e);
        }

        /// <summary>
        /// Cache of names read from flash, keyed by id. A failed read removes the entry, so a
        /// missing key means the name is still unknown.
        /// </summary>
        Dictionary<uint, string> deviceNames = new Dictionary<uint, string>();
        /// <summary>
        /// Holds false after one failed flash read and true after a second one, at which point
        /// UpdateName no longer tries that id.
        /// </summary>
        Dictionary<uint, bool> ignoreNames = new Dictionary<uint, bool>();

        public Dictionary<uint, string> DeviceNames
        {
            get { return deviceNames; }
        }

        public FrameQueue socfrmq = new FrameQueue();

        public PDMdevices()
        {

        }

        /// <summary>
        /// Linear scan under the lock that returns null when the id is absent. Callers such as
        /// UpdateName and socrx must expect null.
        /// </summary>
        public PDMdevice Find(uint id)
        {
            lock (this)
                foreach (PDMdevice dev in this)
                    if (dev.Id == id)
                        return dev;
            return null;
        }

        /// <summary>
        /// Monitor locks are re-entrant, so the nested lock inside Find does not block. For an
        /// absent id, List.Remove(null) simply returns false, but DeviceRemoved is still raised.
        /// </summary>
        public void Remove(uint id)
        {
            lock (this)
                Remove(Find(id));
            OnDataChanged(new DataChangedArgs(id, DeviceEvent.DeviceRemoved));
        }

        /// <summary>
        /// Hides the base Add with new, so a call made through a List&lt;PDMdevice&gt; reference
        /// skips the name lookup and the event. The event is raised after the lock is released.
        /// </summary>
        new public void Add(PDMdevice item)
        {
            lock (this)
                base.Add(item);
            if (!deviceNames.ContainsKey(item.Id))
                UpdateName(item.Id);
            if (deviceNames.ContainsKey(item.Id))
                item.Name = deviceNames[item.Id];
            OnDataChanged(new DataChangedArgs(item.Id, DeviceEvent.DeviceAdded));
        }


        /// <summary>
        /// Determine whether the device exists in the collection.
        /// </summary>
        /// <param name="id">PDMdevice id</param>
        /// <returns>True if the device exists in the collection.</returns>
        public bool Contains(uint id)
        {
            return Find(id) != null;
        }

        /// <summary>
        /// Failure trace for id 7: the first failed read stores false, the next call tries again,
        /// the second failure stores true, and a third call returns at once. Any exception counts
        /// as a failure, including a null socket manager or an id that is not in the list, because
        /// in that case Find returns null after the name was cached.
        /// </summary>
        public void UpdateName(uint id)
        {
            if (id == 0)
                return;
            if (ignoreNames.ContainsKey(id))
                if (ignoreNames[id])
                    return; //already determined no external flash. given up.
            try
            {
                //for device names, read external flash info (1st page)
                DeviceExternalFlash.UserSettings einfo = new UserSettings();
                einfo.Address -= 0x18000; //adjust for memory pageexternal flash
                DeviceSocket dsoc = dsm.GetDeviceSocket(id);

                dsm.GetDeviceSocket(id).ReadExtFlash(einfo);
                dsoc.LastException = null;

                lock (this)
                    deviceNames[id] = einfo.Get().LongName;
                Find(id).Name = deviceNames[id];
            }
            catch
            {
                lock (this)
                {
                    deviceNames.Remove(id);
                    if (!ignoreNames.ContainsKey(id))
                        ignoreNames[id] = false;
                    else
                        ignoreNames[id] = true;
                }
            }
            // Clears the manager's LastException after every attempt, whether it succeeded or
            // failed.
            if (dsm != null)
                dsm.LastException = null;
        }

        /// <summary>
        /// Raises DeviceRemoved for every current device while holding the lock, then rebuilds the
        /// list from devids. Zero ids are skipped by continue and get no event. A repeated id is
        /// not added twice, but it still gets a Data event.
        /// </summary>
        public void RefreshConnectedDevices(uint[] devids)
        {
			lock (this)
			{
				foreach (PDMdevice dev in this)
					OnDataChanged(new DataChangedArgs(dev.Id, DeviceEvent.DeviceRemoved));
				this.Clear();
			}
            if (devids != null)
                for (int i = 0; i < devids.Length; i++)
                {
                    if (!Contains(devids[i]))
                    {
                        if (devids[i] == 0)
                            continue;
                        PDMdevice newdev = new PDMdevice(this, devids[i]);
                        if (!deviceNames.ContainsKey(devids[i]))
                            UpdateName(devids[i]);
                        else if(deviceNames.ContainsKey(devids[i]))
                            newdev.Name = deviceNames[devids[i]];
                        Add(newdev);
                    }
					OnDataChanged(new DataChangedArgs(devids[i], DeviceEvent.Data));
                }
        }

		public DeviceSocketManager Socket
		{
			get { return dsm; }
		}

        /// <summary>
        ///  Set communication and attach to the incoming frame event.
        ///  Currently only information frames are processed and parsed.
        /// </summary>
        /// <param name="socket"></param>
        public void ConnectSocket(DeviceSocketManager socket)
        {
            // Only the first non-null socket is attached, and later calls are ignored. Without a
            // socket no receive thread runs and no frames arrive.
            if (dsm == null)
            {
                if (socket != null)
                {
                    dsm = socket;
                    //setup RX thread on data frames.
                    socrxthread = new Thread(socrx);
                    socrxthread.IsBackground = true;
                    socrxthread.IsBackground = true;
                    socrxthread.Start();
                }
            }
        }

        /// <summary>
        /// Subscribes on the receive thread itself, so the queue only starts filling once this
        /// thread is running.
        /// </summary>
        void socrx()
        {
            ApplicationCommandFrame frame = null;
            dsm.IncomingFrame += new FrameEventHandler(dsm_IncomingFrame);
                        
            do
            {
                // Pop is given a 10000 timeout. A null result only skips to the IsActive check, so
                // the loop ends when the queue is deactivated.
                frame = socfrmq.Pop(10000);
                if (frame != null)
                {
                    if (frame.Main == ApplicationCommandFrame.MainCommand.RemoteConnection && frame.Sub == ApplicationCommandFrame.SubCommand.Stop)
                    {
                        //the case of a diconnect command. remove the device from the list on the Display.
                        Remove(frame.Address);
                    }
                    else
                    {
                        if (frame.Address != 0)
                        {
                            PDMdevice dev = Find(frame.Address);
                            if (dev == null)
                            {
                                dev = new PDMdevice(this, frame.Address);
                                Add(dev);
                            }
                            // Retries the flash name on each frame until it is cached or the id is
                            // given up. An existing name, such as one set by a start frame, is
                            // never overwritten.
                            if (!deviceNames.ContainsKey(dev.Id))
                                UpdateName(dev.Id);
                            if (deviceNames.ContainsKey(dev.Id))
                                if (dev.Name == string.Empty)
                                    dev.Name = deviceNames[dev.Id];
                            dev.PushFrame(frame);
                            // Only counts frames raise a Data event. Other frames update the
                            // device silently.
                            if (frame.Main == ApplicationCommandFrame.MainCommand.DbgCounts)
                                OnDataChanged(new DataChangedArgs(dev.Id, DeviceEvent.Data));
                        }
                    }
                }
            }
            while (socfrmq.IsActive);
            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            dsm.IncomingFrame -= new FrameEventHandler(dsm_IncomingFrame);
        }

        /// <summary>
        /// Incoming frame received.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dsm_IncomingFrame(object sender, FrameEventArgs e)
        {
            // Runs on the manager's raising thread and only enqueues frames. All parsing happens
            // on the receive thread.
            if(e.Frame.IsEventFrame)
                socfrmq.Push(e.Frame);
        }
    }
}
