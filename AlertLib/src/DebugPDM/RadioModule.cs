/*
 * Keeps a live list of the PDMs reachable through a radio module and reports arrivals and
 * departures to two optional callbacks. Setting SocketManager opens its data link, builds command
 * objects for the module itself on device socket 0, and subscribes to incoming frames and to the
 * connection's start and stop events. It then queues a refresh, so it must be set before IsOpen,
 * DeviceSocket or a refresh is used. PDMs are added from incoming frames, connection-start events
 * and refresh polls, and removed by connection-stop events and polls, always under myLockPdmList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;

using AlertLib.DebugPDM;
using AlertLib.RealPDM;
using AlertLib.DeviceProtocol;
using AlertLib.PAL;
using AlertLib.Commands;

using VelroRia;

namespace AlertLib.DebugPDM
{
	public class RadioModule
	{
		public delegate void PdmConnected(DebugPDM debugPdm);

		public delegate void PdmDisConnected(uint serialnumber);

		/// <summary>
		/// Single-slot callbacks set through SetPdmConnectedCallBack and
		/// SetPdmDisConnectedCallBack. A later call replaces the earlier delegate, and null turns
		/// the notification off.
		/// </summary>
		private PdmConnected myPdmConnected;
		private PdmDisConnected myPdmDisConnected;

        private readonly DebugPDMBindingList myConnectedPdms = new DebugPDMBindingList();

		DeviceSocketManager mySocketManager;
		bool myLoggingEnabled;
        /// <summary>
        /// Applied to each PDM's socket in CreatePdm; changing them later does not affect PDMs
        /// already created.
        /// </summary>
        int myRetries = 5;
        int myResponseTimeout = 5000;
        RadioParameters myRadioParameters;
        SerialNumber mySerialNumber;
        FirmwareVersion myFirmwareVersion;
        RadioModuleConnection myRadioModuleConnection;
        FirmwareDateTime myFirmwareDateTime;
        bool myAllowConnects = true;
        bool myAllowDisconnects = true;

		public int Retries
		{
			get
			{
				return myRetries;
			}
			set
			{
				myRetries = value;
			}
		}

		public int ResponseTimeout
		{
			get
			{
				return myResponseTimeout;
			}
			set
			{
				myResponseTimeout = value;
			}
		}

		public DeviceSocketManager SocketManager
		{
			get { return mySocketManager; }
			set
			{
				if (mySocketManager == value)
					return;

				// The old manager is unsubscribed and its link closed only when that link is still
				// open.
				if (mySocketManager != null && mySocketManager.DataLink.IsOpen)
				{
					mySocketManager.IncomingFrame -= SocketManagerIncomingFrame;
					mySocketManager.DataLink.Close();
				}

				mySocketManager = value;

                if (mySocketManager != null)
                {
                    if (!mySocketManager.DataLink.IsOpen)
                        mySocketManager.DataLink.Open();

                    mySocketManager.IncomingFrame += SocketManagerIncomingFrame;
                }

                // These use the DeviceSocket property, so the manager must be set first; with a
                // null manager they are skipped.
                if (mySocketManager == null)
                    return;

                myRadioParameters = new RadioParameters(DeviceSocket);
                myRadioModuleConnection = new RadioModuleConnection(SocketManager);
                myFirmwareVersion = new FirmwareVersion(DeviceSocket);
                mySerialNumber = new SerialNumber(DeviceSocket);
                myFirmwareDateTime = new FirmwareDateTime(DeviceSocket);

                RadioModuleConnection.ConnectionStart +=
                    new EventHandler<PDMConnectionEventArgs>(RadioModuleConnectionConnectionStart);

                RadioModuleConnection.ConnectionStop +=
                    new EventHandler<PDMDisconnectionEventArgs>(RadioModuleConnectionConnectionStop);

                RefreshPDMs();
            }
		}

		public bool IsOpen
		{
			get { return mySocketManager.DataLink.IsOpen; }
			set
			{
			    // Closing first turns logging off, which drops the logger of every listed PDM, and
			    // then runs the refresh synchronously on the calling thread. Opening instead
			    // queues the refresh on the thread pool. Using this property with no SocketManager
			    // set dereferences null.
			    if (mySocketManager.DataLink.IsOpen && !value)
			    {
			        LoggingEnabled = false;
			        mySocketManager.DataLink.Close();
			        RefreshPdmsCallback(null);
			    }
			    else if (!mySocketManager.DataLink.IsOpen & value)
			    {
			        mySocketManager.DataLink.Open();
			        RefreshPDMs();
			    }
			}
		}

		public DebugPDMBindingList ConnectedPDMs
		{
			get { return myConnectedPdms; }
		}

		public bool LoggingEnabled
		{
			get { return myLoggingEnabled; }
			set
			{
				if (myLoggingEnabled == value)
					return;

				myLoggingEnabled = value;

				foreach (DebugPDM pdm in ConnectedPDMs)
				{
					// Only the PDMs listed now are updated; PDMs added later get a logger from
					// CreatePdm when logging is on.
					if (myLoggingEnabled && pdm.Logger == null)
						pdm.Logger = new CSVLogger();
					else if (!myLoggingEnabled && pdm.Logger != null)
						pdm.Logger = null;
				}
			}
		}

		/// <summary>
        /// Gets the deviceSocket used for testing the PDM connected
        /// to the SocketManager
        /// </summary>
		public DeviceSocket DeviceSocket
		{
			get
			{
				// Each read fetches socket 0 and reapplies 3 retries and a 500 ms timeout. These
				// are separate from the Retries and ResponseTimeout used for PDM sockets.
				DeviceSocket deviceSocket = mySocketManager.GetDeviceSocket(0);
                deviceSocket.SetRetries(3);
                deviceSocket.ResponseTimeout = 500;
                return deviceSocket;

			}
		}

        public RadioParameters RadioParameters
        {
            get { return myRadioParameters; }
        }
        
        public RadioModuleConnection RadioModuleConnection
        {
            get { return myRadioModuleConnection; }
        }

        public FirmwareVersion FirmwareVersion
        {
            get { return myFirmwareVersion; }
        }

        public SerialNumber SerialNumber
        {
            get { return mySerialNumber; }
        }

        public FirmwareDateTime FirmwareDateTime
        {
            get { return myFirmwareDateTime; }
        }

        public bool AllowConnects
        {
            get { return myAllowConnects;  }
            set { myAllowConnects = value; }
        }

        public bool AllowDisconnects
        {
            get { return myAllowDisconnects; }
            set { myAllowDisconnects = value; }
        }

        public void SetPdmConnectedCallBack( PdmConnected pdmConnected )
        {
            myPdmConnected = pdmConnected;
        }

		public void SetPdmDisConnectedCallBack( PdmDisConnected pdmDisConnected )
        {
            myPdmDisConnected = pdmDisConnected;
        }

		private DebugPDM CreatePdm(DeviceSocket socket)
		{
			// The new PDM takes the module-wide retry and timeout settings, starts in OnRadio, and
			// takes its ID from the socket's Id.
			DebugPDM pdm = new DebugPDM(socket)
			{
				Logger = (LoggingEnabled) ? new CSVLogger() : null
			};

		    pdm.Socket.SetRetries(myRetries);
            pdm.Socket.ResponseTimeout = myResponseTimeout;
			pdm.State = PDMState.OnRadio;
			pdm.SetId(socket.Id);
		    // Subscribed so that NewPdmPropertyChanged sees state changes. Both removal paths in
		    // this class unsubscribe it when they drop the PDM.
		    pdm.PropertyChanged += NewPdmPropertyChanged;
		    return pdm;
		}

        readonly object myLockNewPdmPropertyChanged = new object();

	    /// <summary>
	    /// Keeps listed PDMs out of the Disconnected state: when a PDM still in ConnectedPDMs
	    /// reports State Disconnected, it is set back to OnRadio. If that assignment raises this
	    /// handler again, the second call returns at the Disconnected check.
	    /// </summary>
	    private void NewPdmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            lock( myLockNewPdmPropertyChanged )
            {
                DebugPDM changedPdm = sender as DebugPDM;
                if (changedPdm == null)
                    return;

                if (e.PropertyName != "State")
                    return;

                if (changedPdm.State != PDMState.Disconnected)
                    return;

                if (ConnectedPDMs.Find(changedPdm.ID) != null)
                    changedPdm.State = PDMState.OnRadio;
            }
	    }

        public void RefreshPDMs()
        {
            // Runs the reconciliation on a thread-pool thread, so the caller returns before
            // ConnectedPDMs is updated.
            ThreadPool.QueueUserWorkItem(RefreshPdmsCallback);
        }

        readonly object myLockRefrechPdms = new object();

        readonly object myLockPdmList = new object();

        public void RefreshPdmsCallback(object state)
        {
            if (myRadioModuleConnection == null || !myRadioModuleConnection.Socket.IsOpen)
                return;

            // myLockRefrechPdms keeps two refreshes from overlapping. The poll runs before
            // myLockPdmList is taken, so frame and event handlers are not blocked during the radio
            // round trip.
            lock (myLockRefrechPdms)
            {
                uint[] pdmIDs = null;

                try
                {
                    // Any exception is swallowed and leaves pdmIDs null, which the branch below
                    // treats as no PDMs being reachable.
                    pdmIDs = myRadioModuleConnection.GetConnectedPDMs();
                }
                catch
                {
                }

                lock (myLockPdmList)
                {
                if (pdmIDs == null)
                {
                    // Walks backwards so that RemoveAt does not shift entries not yet visited.
                    // Each removed PDM is reported through the disconnected callback.
                    for (int i = ConnectedPDMs.Count - 1; i >= 0; i--)
                    {
                        DebugPDM pdm = ConnectedPDMs[i];
                        pdm.PropertyChanged -= NewPdmPropertyChanged;
                        ConnectedPDMs.RemoveAt(i);
                        RaisePdmDisconnected(pdm.ID);
                    }
                    return;
                }

                foreach (uint id in pdmIDs)
                {
                    // IDs 0 and 1 are never turned into PDMs, and IDs already listed are skipped,
                    // so a repeated poll adds nothing twice. Unlike the event handlers, this path
                    // ignores AllowConnects.
                    if (id == 0 || id == 1)
                        continue;

                    if (ConnectedPDMs.Find(id) != null)
                        continue;

                    AddPdm(CreatePdm(mySocketManager.GetDeviceSocket(id)));
                }

                // Drops listed PDMs missing from the poll. For example, with 5 and 7 listed and 0,
                // 7, 9 reported, 9 is added above and 5 is removed here. This path ignores
                // AllowDisconnects and leaves the removed PDM's Logger and State unchanged.
                for (int i = ConnectedPDMs.Count - 1; i >= 0; i--)
                {
                    if (!pdmIDs.Contains(ConnectedPDMs[i].ID))
                    {
                        DebugPDM pdm = ConnectedPDMs[i];
                        pdm.PropertyChanged -= NewPdmPropertyChanged;
                        ConnectedPDMs.RemoveAt(i);
                        RaisePdmDisconnected(pdm.ID);
                    }
                }
                }
            }
        }

		private void SocketManagerIncomingFrame(
            object sender, FrameEventArgs e)
		{
            lock (myLockPdmList)
            {
            switch (e.Frame.Main)
            {
                case ApplicationCommandFrame.MainCommand.RemoteConnection:
                    // A Status frame on RemoteConnection, or any DbgCounts frame, from an address
                    // not yet listed creates a PDM for that address when AllowConnects is true.
                    if ((e.Frame.Sub == ApplicationCommandFrame.SubCommand.Status) &&
                        (!ConnectedPDMs.Contains(e.Frame.Address)) &&
                        myAllowConnects)
                        AddPdm(CreatePdm(mySocketManager.GetDeviceSocket(e.Frame.Address)));
                    break;

                case ApplicationCommandFrame.MainCommand.DbgCounts:
                    if (!ConnectedPDMs.Contains(e.Frame.Address) &&
                        myAllowConnects)
                        AddPdm(CreatePdm(mySocketManager.GetDeviceSocket(e.Frame.Address)));
                    break;
            }
            }
        }

        private void RadioModuleConnectionConnectionStop(
            object sender, PDMDisconnectionEventArgs e)
        {
            lock (myLockPdmList)
            {
            // When AllowDisconnects is false, the PDM stays listed. The handler is detached and
            // the PDM removed before State becomes Disconnected; otherwise NewPdmPropertyChanged
            // would switch it straight back to OnRadio.
            DebugPDM pdm = ConnectedPDMs.Find(e.Connection.ID);

            if (pdm == null)
                return;

            if (!myAllowDisconnects)
                return;

            pdm.Logger = null;
            pdm.PropertyChanged -= NewPdmPropertyChanged;
            ConnectedPDMs.Remove( pdm );
            pdm.State = PDMState.Disconnected;

            RaisePdmDisconnected( pdm.ID  );
            }
        }

        private void RaisePdmDisconnected( uint serialnumber )
        {
			if ( myPdmDisConnected == null )
				return;

			myPdmDisConnected( serialnumber );
        }

        private void RadioModuleConnectionConnectionStart(
            object sender, PDMConnectionEventArgs e)
        {
            lock (myLockPdmList)
            {
            if (!ConnectedPDMs.Contains(e.PDMID)
                && myAllowConnects)
            {
                AddPdm(CreatePdm(mySocketManager.GetDeviceSocket(e.PDMID)));
            }
            }
        }

        /// <summary>
        /// Every caller holds myLockPdmList, so the connected callback runs inside that lock, after
        /// the PDM is already in the list.
        /// </summary>
        private void AddPdm(DebugPDM debugPdm)
        {
            ConnectedPDMs.Add(debugPdm);

		    if (myPdmConnected == null)
				return;

			myPdmConnected(debugPdm);
		}
	}
}
