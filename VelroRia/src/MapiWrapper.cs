/*
 * Sends mail through the system's Simple MAPI client by showing its compose dialog, prefilled with
 * the subject, body, recipients and attachment files collected on a MapiWrapper. Recipients and
 * attachment paths build up in managed lists through the Add methods. Each send copies them into a
 * MapiMessage, whose unmanaged arrays are allocated with AllocHGlobal and freed when the message
 * is disposed, right after MAPISendMail returns. The synchronous send throws MapiWrapperException
 * on a nonzero MAPI result. The asynchronous send runs on its own STA thread, returns to the
 * caller once the message is built, and ignores the outcome. A lock serialises sends, and a
 * ManualResetEvent hands control from the send thread back to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

namespace VelroRia
{
    /// <summary>
    /// Holds one message's state; recipients and attachments are never removed, so each send reuses
    /// every entry added so far together with the latest subject and body.
    /// </summary>
    public class MapiWrapper : IDisposable
    {
        #region memebers?  
        /// <summary>
        /// Read by SendMail when it builds the message; both public send methods set these just
        /// before sending, so they hold the last subject and body passed in.
        /// </summary>
        string subject_;
        string body_;
        /// <summary>
        /// Capped at MaxRecipients across To, Cc and Bcc together, because all three classes share
        /// this one list; copied into unmanaged memory on each send.
        /// </summary>
        List<UnsafeNativeMethods.MapiRecipDesc> recipients_ = new List<UnsafeNativeMethods.MapiRecipDesc>();
        List<string> attachmentPaths_ = new List<string>();
        /// <summary>
        /// Starts unsignalled; the send thread sets it once the message is built, and
        /// SendMailDialogAsync resets it after waiting, so the next async call waits again.
        /// </summary>
        ManualResetEvent manualResetEvent_ = new ManualResetEvent(false);
        /// <summary>
        /// Held for a whole send, dialog included, so each wrapper builds and shows only one
        /// MapiMessage at a time.
        /// </summary>
        object lockSendMail_ = new object();
        #endregion

        #region Construtors
        public MapiWrapper() { }
        #endregion

         /// <summary>
         /// Only the event needs releasing here; no unmanaged memory is held between sends, because
         /// each MapiMessage frees its own inside SendMail.
         /// </summary>
         protected virtual void Dispose(bool disposing)
         {
             if (disposing)
             {
                 // Free other state (managed objects).
                 manualResetEvent_.Close();
             }
         }

         // This code added to correctly implement the disposable pattern.
         public void Dispose()
         {
             // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
             Dispose(true);
             GC.SuppressFinalize(this);
         }

        #region properties
        /// <summary>
        /// Lets callers check the limits before AddAttachment or the Add recipient methods throw
        /// InvalidOperationException.
        /// </summary>
        public static int MaxAttachments { get { return UnsafeNativeMethods.MaxAttachments; } }
        public static int MaxRecipients { get { return UnsafeNativeMethods.MaxRecipients; } }
        #endregion

        #region Public Methods
       
        /// <summary>
        /// The three Add methods differ only in the recipient class stored; the address goes into
        /// the descriptor's name field, and its address field is left unset.
        /// </summary>
        public void AddRecipientTo(string email)
        {
            AddRecipient(email, UnsafeNativeMethods.RecipClass.To);
        }

        public void AddRecipientCC(string email)
        {
            AddRecipient(email, UnsafeNativeMethods.RecipClass.Cc);
        }

        public void AddRecipientBcc(string email)
        {
            AddRecipient(email, UnsafeNativeMethods.RecipClass.Bcc);
        }

        public void AddAttachment(string attachmentPath)
        {
            // File.Exists also returns false for null, empty, or a path the caller can't check,
            // such as one without read permission, so all of these end here.
            if (!File.Exists(attachmentPath))
            {
                throw new ArgumentException("The specified attachement path can't be accessed. " +
                    "Either the file path dosen't exist or sufficient permission to read the file is missing.");
            }

            // Checked before adding, so the list holds at most MaxAttachments paths: with 20
            // already added, the 21st call throws and the list is unchanged. The same path may be
            // added twice, and each copy counts toward the limit.
            if (attachmentPaths_.Count >= UnsafeNativeMethods.MaxAttachments)
            {
                throw new InvalidOperationException("The max attachemts count has been exceeded." +
                    "A maximum of " + UnsafeNativeMethods.MaxAttachments.ToString(CultureInfo.InvariantCulture) + " can be attached.");
            }

            attachmentPaths_.Add(attachmentPath);
        }

        public void SendMailDialog(string subject, string body)
        {
            subject_ = subject;
            body_ = body;
            // Runs on the calling thread and blocks until the user closes the MAPI dialog; LogonUI
            // (1) combined with Dialog (8) gives flags 9, and failures surface as
            // MapiWrapperException.
            SendMail(UnsafeNativeMethods.MapiFlags.LogonUI | UnsafeNativeMethods.MapiFlags.Dialog, false);
        }

        /// <summary>
        /// Parameterless so it fits ThreadStart; it passes only the Dialog flag and async=true, so
        /// errors and the result code are discarded on this thread.
        /// </summary>
        void SendMailDialog()
        {
            SendMail(UnsafeNativeMethods.MapiFlags.Dialog, true);
        }
       
        public void SendMailDialogAsync(string subject, string body)
        {
            this.subject_ = subject;
            this.body_ = body;
            // The thread reads subject_ and body_ through this instance, so they must be set
            // before Start.
            Thread thread = new Thread(new ThreadStart(SendMailDialog));
            // Apartment state can only be set before the thread starts.
            thread.SetApartmentState(ApartmentState.STA);
            // As a background thread, it doesn't keep the process alive, so the process can exit
            // while the dialog thread is still running.
            thread.IsBackground = true;
            thread.Start();
            // Wait for MAPI STA thread to start and get the values by accessing the private members
            manualResetEvent_.WaitOne();
            // WaitOne returns once the send thread has built the message from the fields, so the
            // caller may then change the subject, body or lists without affecting the open dialog.
            // Reset makes the next call wait instead of passing an event that is still set. If an
            // earlier dialog is still open, the new thread waits on the lock, so this call blocks
            // until that dialog closes.
            manualResetEvent_.Reset();
        }
        #endregion
 
        #region Private Methods

        void AddRecipient(string email, UnsafeNativeMethods.RecipClass recipClass)
        {
            // One shared limit for all recipient classes: with 50 entries present, adding a Bcc
            // throws even if no Bcc was added yet.
            if (recipients_.Count >= UnsafeNativeMethods.MaxRecipients)
            {
                throw new InvalidOperationException("The max recipients count has been exceeded." +
                    "A maximum of " + UnsafeNativeMethods.MaxRecipients.ToString(CultureInfo.InvariantCulture) + " can be added.");
            }

            UnsafeNativeMethods.MapiRecipDesc mapiRecipDesc = new UnsafeNativeMethods.MapiRecipDesc();
            // The cast keeps the native numeric value, for example Cc becomes 2.
            mapiRecipDesc.ulRecipClass = (uint)recipClass;
            mapiRecipDesc.lpszName = email;
            recipients_.Add(mapiRecipDesc);
        }
 
        /// <summary>
        /// Both send paths end here. The message lives only inside the using block, so its
        /// unmanaged recipient and file arrays are freed once MAPISendMail returns or throws.
        /// </summary>
        void SendMail(UnsafeNativeMethods.MapiFlags flags, bool async)
        {
            lock (lockSendMail_)
            {
                // Stays 0 when the call throws, so the result check below never runs on a value
                // from a failed call.
                uint result = 0;
                // The async handshake event is set after the arrays are filled but before the
                // blocking call; this is what lets SendMailDialogAsync return while the dialog is
                // still open.
                using (UnsafeNativeMethods.MapiMessage message = new UnsafeNativeMethods.MapiMessage())
                {
                    // We have to As least set the subject and the  size of UnsafeNativeMethods.MapiRecipDesc array.

                    // Setting the subject
                    message.lpszSubject = subject_;
                    // Setting the Text part
                    message.lpszNoteText = body_;
                    // Getting recipiends in place Converting the list of managed recpiends to unmanaged type
                    message.GetRecipients(recipients_);
                    // Getting attachment in place
                    message.GetAttachments(attachmentPaths_);
                    // Pulsing event to indicate MAPI window creation, and the MapiMessage resource allocation.
                    if (async) manualResetEvent_.Set();
                    // Sending the email dialog.
                    // If the send is asynchronous catch the exception called when the dialog is aborted.
                    try
                    {
                        // Passes zero session and window handles and the flags widened to UIntPtr;
                        // the message object is marshalled as a pointer to its sequential layout,
                        // and the call blocks while the dialog is open.
                        result = UnsafeNativeMethods.MAPISendMail(UIntPtr.Zero, UIntPtr.Zero, message,
                            new UIntPtr((uint)flags), UIntPtr.Zero);
                        
                      
                    }
                    catch (ArgumentException e)
                    {
                        // Only if the send is not asynchronous forward the MAPI exception
                        if (!async) throw new MapiWrapperException(e.Message);
                    }
                }

                // Checking the result only if the send was not asynchrnous
                if (!async && result != 0)
                    throw new MapiWrapperException(UnsafeNativeMethods.ErrorCode(result));
            }
        }

       

        #endregion
        
        #region UnsafeNativeMethods
        /// <summary>
        /// Holds the MAPI32.dll entry point and the native constants and layouts it takes;
        /// everything here is private to MapiWrapper.
        /// </summary>
        static class UnsafeNativeMethods
        {
            // http://support.microsoft.com/kb/177372
            // Maximun number of attachments.
            public const int MaxAttachments = 20;
            // Maximun number of recipents
            public const int MaxRecipients = 50;

            // Mapi flags
            public enum MapiFlags : uint
            {
                /// <summary>
                /// Bit flags combined with |, as in LogonUI | Dialog = 9; NewSession isn't passed
                /// by either send path.
                /// </summary>
                LogonUI = 0x00000001,
                NewSession = 0x00000002,
                Dialog = 0x00000008
            }

            // Reciepend types
            public enum RecipClass : uint
            {
                /// <summary>
                /// Values are stored in MapiRecipDesc.ulRecipClass; the public Add methods never
                /// produce Orig.
                /// </summary>
                Orig = 0x00000000,
                To = 0x00000001,
                Cc = 0x00000002,
                Bcc = 0x00000003

            }

            /// <summary>
            /// Values MAPISendMail may return; 7 has no member, so ErrorCode maps it to the default
            /// text.
            /// </summary>
            public enum MapiErrorCode : uint
            {
                Success = 0,
                UserAbort = 1,
                Failure = 2,
                LoginFailure = 3,
                DiskFull = 4,
                InsufficientMemory = 5,
                AccessDenied = 6,
                TooManySessions = 8,
                TooManyFiles = 9,
                TooManyRecipients = 10,
                AttachmentNotFound = 11,
                AttachmentOpenFailure = 12,
                AttachmentWriteFailure = 13,
                UnknownRecipient = 14,
                BadRecipType = 15,
                NoMessages = 16,
                InvalidMessage = 17,
                TextTooLarge = 18,
                InvalidSession = 19,
                TypeNotSupported = 20,
                AmbiguousRecipient = 21,
                MessageInUse = 22,
                NetworkFailure = 23,
                InvalidEditFields = 24,
                InvalidRecips = 25,
                NotSupported = 26
            }


            /// <summary>
            /// Turns a MAPISendMail result into text for MapiWrapperException: 14 gives "Unknown
            /// recipient", and any value outside the enum, such as 7 or 27, falls to the default.
            /// </summary>
            public static string ErrorCode(uint code)
            {
                switch (code)
                {
                    case (uint)MapiErrorCode.Success:
                        return "Success";
                    case (uint)MapiErrorCode.UserAbort:
                        return "User Abort";
                    case (uint)MapiErrorCode.Failure:
                        return "General MAPI failure";
                    case (uint)MapiErrorCode.LoginFailure:
                        return "MAPI login failure";
                    case (uint)MapiErrorCode.DiskFull:
                        return "Disk full";
                    case (uint)MapiErrorCode.InsufficientMemory:
                        return "Insufficient memory";
                    case (uint)MapiErrorCode.AccessDenied:
                        return "Access denied";
                    case (uint)MapiErrorCode.TooManySessions:
                        return "Too many sessions";
                    case (uint)MapiErrorCode.TooManyFiles:
                        return "Too many files were specified";
                    case (uint)MapiErrorCode.TooManyRecipients:
                        return "Too many recipients were specified";
                    case (uint)MapiErrorCode.AttachmentNotFound:
                        return "A specified attachment was not found";
                    case (uint)MapiErrorCode.AttachmentOpenFailure:
                        return "Attachment open failure";
                    case (uint)MapiErrorCode.AttachmentWriteFailure:
                        return "Attachment write failure";
                    case (uint)MapiErrorCode.UnknownRecipient:
                        return "Unknown recipient";
                    case (uint)MapiErrorCode.BadRecipType:
                        return "Bad recipient type";
                    case (uint)MapiErrorCode.NoMessages:
                        return "No messages";
                    case (uint)MapiErrorCode.InvalidMessage:
                        return "Invalid message";
                    case (uint)MapiErrorCode.TextTooLarge:
                        return "Text (body) too large";
                    case (uint)MapiErrorCode.InvalidSession:
                        return "Invalid session";
                    case (uint)MapiErrorCode.TypeNotSupported:
                        return "Type not supported";
                    case (uint)MapiErrorCode.AmbiguousRecipient:
                        return "A recipient was specified ambiguously";
                    case (uint)MapiErrorCode.MessageInUse:
                        return "Message in use";
                    case (uint)MapiErrorCode.NetworkFailure:
                        return "Network failure";
                    case (uint)MapiErrorCode.InvalidEditFields:
                        return "Invalid edit fields";
                    case (uint)MapiErrorCode.InvalidRecips:
                        return "Invalid recipients";
                    case (uint)MapiErrorCode.NotSupported:
                        return "Not supported";
                    default:
                        return "Recived unknow error code";
                }
            }

            #region Struct
            // Entry points in MAPI32.dll we will use the method MAPISendMail.
            [DllImport("MAPI32.dll")]
            public static extern uint MAPISendMail(UIntPtr lhSession, UIntPtr ulUIParam,
                MapiMessage lpMessage, UIntPtr flFlags, UIntPtr ulReserved);

            /// <summary>
            /// Sequential layout marshals the fields in declared order, so their order must match
            /// the native message structure.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            [BestFitMapping(false, ThrowOnUnmappableChar = true)]
            public class MapiMessage : IDisposable
            {
                public uint ulReserved;

                public string lpszSubject;

                public string lpszNoteText;

                public string lpszMessageType;

                public string lpszDateReceived;

                public string lpszConversationID;

                public uint flFlags;

                /// <summary>
                /// Left zero, so no originator is passed.
                /// </summary>
                public IntPtr lpOriginator;

                /// <summary>
                /// Each count and pointer pair is set together by GetRecipients or GetAttachments
                /// and cleared together by cleanup; the count tells cleanup how many elements to
                /// destroy.
                /// </summary>
                public uint nRecipCount;

                public IntPtr lpRecips;

                public uint nFileCount;

                public IntPtr lpFiles;

                #region IDisposable
                /// <summary>
                /// Dispose and the finalizer both run Cleanup; suppressing finalization after
                /// Dispose avoids a second pass, and the zeroed pointers would make one a no-op
                /// anyway.
                /// </summary>
                public void Dispose()
                {
                    Dispose(true);
                    GC.SuppressFinalize(this);
                }

                ~MapiMessage()
                {
                    Dispose(false);
                }

                /// <summary>
                /// The disposing flag is ignored, because only unmanaged memory is released, which
                /// is valid from both Dispose and the finalizer.
                /// </summary>
                protected virtual void Dispose(bool disposing)
                {
                    Cleanup();
                }
                #endregion

                #region Public Methods

                void Cleanup()
                {
                    CleanUpRecipients();
                    CleanUpFiles();
                }

                void CleanUpRecipients()
                {
                    if (this.lpRecips != IntPtr.Zero)
                    {
                        // DestroyStructure frees the strings the marshaler allocated in each
                        // element through StructureToPtr; the block itself is freed only after
                        // every element is destroyed.
                        Type mapiRecipDescType = typeof(MapiRecipDesc);
                        // Elements lie back to back: with element size S, element i starts at
                        // lpRecips + i*S, so the third is at lpRecips + 2S.
                        long ptrAddress = this.lpRecips.ToInt64();
                        int mapiRecipDescSize = Marshal.SizeOf(mapiRecipDescType);
                        for (int i = 0; i < this.nRecipCount; i++)
                        {
                            // Destroing structure content, class instances, and arrays
                            Marshal.DestroyStructure((IntPtr)ptrAddress, mapiRecipDescType);
                            // Incrementing ptrAddress by mapiRecipDescSize
                            ptrAddress += mapiRecipDescSize;
                        }

                        // Release memory address
                        Marshal.FreeHGlobal(this.lpRecips);
                        // Zeroing the pointer and count makes a later cleanup, from GetRecipients,
                        // Dispose or the finalizer, skip this block instead of freeing it twice.
                        this.lpRecips = IntPtr.Zero;
                        this.nRecipCount = 0;
                    }
                }

                /// <summary>
                /// Same pattern as CleanUpRecipients, applied to the MapiFileDesc array.
                /// </summary>
                void CleanUpFiles()
                {
                    if (this.lpFiles != IntPtr.Zero)
                    {
                        Type mapiFileDescType = typeof(MapiFileDesc);
                        long ptrAddress = this.lpFiles.ToInt64();
                        int mapiFileDescSize = Marshal.SizeOf(mapiFileDescType);
                        for (int i = 0; i < this.nFileCount; i++)
                        {
                            // Destroing structure content, class instances, and arrays
                            Marshal.DestroyStructure((IntPtr)ptrAddress, mapiFileDescType);
                            // Incrementing ptrAddress by mapiFileDescSize
                            ptrAddress += mapiFileDescSize;
                        }

                        // Release memory address
                        Marshal.FreeHGlobal(this.lpFiles);
                        this.lpFiles = IntPtr.Zero;
                        this.nFileCount = 0;
                    }
                }

                /// <summary>
                /// Frees any earlier array first, then copies each managed descriptor into one
                /// AllocHGlobal block. The marshaler allocates the strings inside, and
                /// CleanUpRecipients later frees them. The count and pointer are set last,
                /// together.
                /// </summary>
                public void GetRecipients(ICollection<MapiRecipDesc> recipients)
                {
                    this.CleanUpRecipients();

                    // Reset count if zero or too many
                    if (recipients.Count == 0 || recipients.Count > MaxRecipients)
                    {
                        this.nRecipCount = 0;
                        this.lpRecips = IntPtr.Zero;
                    }

                    // Get the ptrAddress and the increment values
                    Type mapiRecipDescType = typeof(MapiRecipDesc);
                    int mapiRecipDescSize = Marshal.SizeOf(mapiRecipDescType);
 
                    // Size is count times element size, so 3 recipients take 3S bytes.
                    IntPtr ptr = Marshal.AllocHGlobal(recipients.Count * mapiRecipDescSize);

                    // Get the ptrAddress of first node
                    long ptrAddress = ptr.ToInt64();
                    foreach (MapiRecipDesc rd in recipients)
                    {
                        // fDeleteOld is false because the block is fresh from AllocHGlobal and
                        // holds no structures to free.
                        Marshal.StructureToPtr(rd, (IntPtr)ptrAddress, false);
                        ptrAddress += mapiRecipDescSize;
                    }

                    this.nRecipCount = (uint)recipients.Count;
                    this.lpRecips = ptr;
                }

                /// <summary>
                /// Builds the MapiFileDesc array the same way, one element per path in enumeration
                /// order.
                /// </summary>
                public void GetAttachments(ICollection<string> attachemntPaths)
                {
                    this.CleanUpFiles();

                    // Checking if no attachment has been added.
                    if (attachemntPaths.Count == 0 || attachemntPaths.Count > MaxAttachments)
                    {
                        this.nFileCount = 0;
                        this.lpFiles = IntPtr.Zero;
                    }

                    // Get the ptrAddress and the increment values
                    Type mapiFileDescType = typeof(MapiFileDesc);
                    int mapiFileDescSize = Marshal.SizeOf(mapiFileDescType);

                    IntPtr ptr = Marshal.AllocHGlobal(attachemntPaths.Count * mapiFileDescSize);

                    // One managed descriptor is reused for every path; StructureToPtr copies its
                    // current field values, with fresh string copies, into each slot, so later
                    // changes to it don't touch earlier slots.
                    MapiFileDesc fileDescriptor = new MapiFileDesc();
                    fileDescriptor.nPosition = 0xFFFFFFFF;
                    // Get the ptrAddress of first node
                    long ptrAddress = ptr.ToInt64();
                    foreach (string path in attachemntPaths)
                    {
                        // The file name, such as a.txt for C:\docs\a.txt, and the full path are
                        // stored separately.
                        fileDescriptor.lpszFileName = Path.GetFileName(path);
                        fileDescriptor.lpszPathName = path;
                        Marshal.StructureToPtr(fileDescriptor, (IntPtr)ptrAddress, false);
                        ptrAddress += mapiFileDescSize;
                    }


                    this.nFileCount = (uint)attachemntPaths.Count;
                    this.lpFiles = ptr;
                }
                #endregion
            }

            /// <summary>
            /// Field order must match the native recipient structure; the private lpEntryID is
            /// still marshalled and, never being set, stays zero.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public class MapiRecipDesc
            {
                public uint ulReserved;

                public uint ulRecipClass;

                public string lpszName;

                public string lpszAddress;

                public uint ulEIDSize;

                UIntPtr lpEntryID;
            }

            /// <summary>
            /// Same layout rule as MapiRecipDesc; flFlags and lpFileType are never set and stay
            /// zero.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public class MapiFileDesc
            {
                public uint ulReserved;

                public uint flFlags;

                public uint nPosition;

                public string lpszPathName;

                public string lpszFileName;

                UIntPtr lpFileType;
            }
            #endregion
        }
        #endregion
    }
}
