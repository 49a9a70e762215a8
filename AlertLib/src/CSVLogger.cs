/*
 * Collects count samples from one debug device and appends them, about every two seconds, to a
 * semicolon-separated file named after the device ID. Setting PDM detaches the old device,
 * attaches the new one and starts a background writer thread for it. Each CountsReceived event is
 * handed to the thread pool, which adds the sample to a shared buffer under lockObject; the writer
 * thread takes the same lock, writes the whole buffer and clears it. The header is built from the
 * DescriptionAttribute texts of DebugCountsData properties and is written only when the file does
 * not exist yet. Between writes the file is left read-only, and samples are kept for the next
 * round when a write fails.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Threading;
using AlertLib.Commands;
using System.ComponentModel;
using System.Reflection;

namespace AlertLib
{
    public class CSVLogger
    {
        private DebugPDM.DebugPDM pdm;
        /// <summary>
        /// Static, so every logger instance writes into the same folder.
        /// </summary>
        private static string outputPath;
        private Thread outputThread;

        /// <summary>
        /// Falls back to the root of drive C when no path, or an empty one, was set.
        /// </summary>
        public static string OutputPath
        {
            get 
            {
                if (string.IsNullOrEmpty(outputPath))
                {
                    return "c:\\";
                }
                else
                {
                    return outputPath;
                }
            }
            set { outputPath = value; }
        }

        public string LogFilePath
        {
            // For example, OutputPath "d:\logs" and device ID 7 give "d:\logs\7.csv"; reading it
            // with no PDM set throws.
            get { return string.Format("{0}\\{1}.csv", OutputPath, PDM.ID); }
        }

        public DebugPDM.DebugPDM PDM
        {
            get { return pdm; }
            set 
            {
                // Reassigning the same device returns early, so no second handler is attached and
                // the writer thread is not restarted.
                if (pdm == value) return;

                // The writer of the previous device is stopped before switching.
                if (outputThread != null)
                {
                    outputThread.Abort();
                }

                if (pdm != null)
                {
                    // Detach from the previous device so its counts stop reaching this buffer.
                    pdm.DebugCounts.CountsReceived -= DebugCounts_CountsReceived;
                }

                pdm = value;

                if (pdm != null)
                {
                    pdm.DebugCounts.CountsReceived += DebugCounts_CountsReceived;

                    // Background thread, so it does not keep the process alive on exit.
                    outputThread = new Thread(OutputThreadStart);
                    outputThread.IsBackground = true;
                    outputThread.Start();
                }
            }
        }

        /// <summary>
        /// Filled by thread-pool workers and drained by the writer thread; every access goes
        /// through lockObject.
        /// </summary>
        private Collection<DebugCountsData> outputSamples = new Collection<DebugCountsData>();
        private object lockObject = new object();

        /// <summary>
        /// Runs until the thread is aborted; each pass writes whatever was buffered since the last
        /// pass and then sleeps.
        /// </summary>
        public void OutputThreadStart()
        {
            try
            {
                while (true)
                {
                    try
                    {
                    lock (lockObject)
                    {
                        // With nothing buffered, the file is not touched at all.
                        if(outputSamples.Count > 0)
                        {
                            // Clear the ReadOnly flag of the file if not already gone
                            if(File.Exists(LogFilePath))
                                File.SetAttributes(LogFilePath, FileAttributes.Normal);

                            // Columns are the properties of DebugCountsData that carry a
                            // DescriptionAttribute, in GetProperties order; header and rows use
                            // the same filter so the columns line up.
                            Type type = typeof(DebugCountsData);

                            // An existing file keeps its header; rows are appended after it.
                            if (!File.Exists(LogFilePath))
                            {
                                // Create header
                                StringBuilder header = new StringBuilder();

                                foreach (PropertyInfo info in type.GetProperties())
                                {
                                    if (info.GetCustomAttributes(typeof(DescriptionAttribute), false).Length > 0)
                                    {
                                        header.Append((info.GetCustomAttributes(typeof(DescriptionAttribute), true)[0] as DescriptionAttribute).Description);
                                        header.Append(";");
                                    }
                                }

                                // Drops the trailing separator.
                                header.Remove(header.Length - 1, 1);
                                header.Append("\r\n");

                                File.AppendAllText(LogFilePath, header.ToString());
                            }

                            StringBuilder samples = new StringBuilder();

                            foreach (DebugCountsData data in outputSamples)
                            {
                                StringBuilder row = new StringBuilder();

                                foreach (PropertyInfo info in type.GetProperties())
                                {
                                    if (info.GetCustomAttributes(typeof(DescriptionAttribute), false).Length > 0)
                                    {
                                        // Floats get two decimals, formatted with the current
                                        // culture, e.g. 3.14159 becomes "3.14".
                                        if(info.PropertyType == typeof(float))
                                        {
                                            // Need decimals for battery voltage and temperature
                                            row.Append(((float)info.GetValue(data, null)).ToString("0.00"));
                                        }
                                        else
                                        {
                                            row.Append((info.GetValue(data, null)).ToString());
                                        }
                                        row.Append(";");
                                    }
                                }

                                // Drops the trailing separator of the row.
                                row.Remove(row.Length - 1, 1);

                                // A new line is added after every row
                                samples.AppendLine(row.ToString());
                            }

                            // On any failure the buffer is left intact, so the next pass writes
                            // these samples again.
                            try
                            {
                                File.AppendAllText(LogFilePath, samples.ToString());

                                // Cleared only after the append succeeded, so no sample is lost or
                                // written twice on a failed write.
                                outputSamples.Clear();

                                // Set File to ReadOnly
                                File.SetAttributes(LogFilePath, FileAttributes.ReadOnly);
                            }
                            catch
                            {
                                // Do not clear samples, will be tried again next round
                            }
                        }
                    }
                    }
                    catch (IOException)
                    {
                        // Samples are kept and written again next round
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Samples are kept and written again next round
                    }

                    // Sleeps outside the lock so workers can add samples meanwhile; this gives
                    // batches of about two seconds.
                    Thread.Sleep(2000);
                }
            }
            catch (ThreadAbortException)
            {
                // Disposing is fine here
            }
        }

        /// <summary>
        /// Only hands the sample to the thread pool, so the thread that raised the event never
        /// waits on the lock while a file write is running.
        /// </summary>
        void DebugCounts_CountsReceived(object sender, DebugCountsEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(CountsReceivedWorker, e.DebugCounts);
        }

        private void CountsReceivedWorker(object state)
        {
            // Collect data during 2 sec interval
            lock (lockObject)
            {
                // Added to the batch for the next write.
                outputSamples.Add(state as DebugCountsData);
            }
        }
    }
}
