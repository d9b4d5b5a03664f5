using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Sytemex.EbookConverter.ConversionCore
{
    /// <summary>
    /// Converts a list of books one after another with calibre's ebook-convert, on a thread of its
    /// own. The events are raised on that thread.
    /// </summary>
    public class EBookConverter
    {
        private const string ConverterName = "ebook-convert";
        private static readonly Regex ProgressLine = new Regex(@"^\s*(\d+)%");
        private static EBookConverter _instance;

        private readonly object _lock = new object();
        private readonly Queue<ConversionItem> _tasks = new Queue<ConversionItem>();
        private Thread _worker;
        private Process _process;
        private bool _paused;
        private bool _stopped;
        private bool _interrupted;

        public static EBookConverter Instance
        {
            get { return _instance ?? (_instance = new EBookConverter()); }
        }

        private EBookConverter()
        {
        }

        public event EventHandler<ConversionEventArgs> ItemProgress;
        public event EventHandler<ConversionEventArgs> ItemDone;
        public event EventHandler<ConversionEventArgs> ItemFailed;

        /// <summary>
        /// Raised when the list has run out; not after ClearTasks.
        /// </summary>
        public event EventHandler ListFinished;

        public void AddItem(ConversionItem item)
        {
            lock (_lock)
            {
                _tasks.Enqueue(item);
            }
        }

        public void Start()
        {
            lock (_lock)
            {
                _paused = false;
                _stopped = false;
                if (_worker != null)
                    return;

                _worker = new Thread(Run) { IsBackground = true };
                _worker.Start();
            }
        }

        /// <summary>
        /// No conversion runs until Continue; the one that was running is ended and runs again then.
        /// </summary>
        public void Pause()
        {
            lock (_lock)
            {
                _paused = true;
                EndProcess();
            }
        }

        public void Continue()
        {
            lock (_lock)
            {
                _paused = false;
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>
        /// Stops the list: the running conversion is ended and the rest is dropped. What was
        /// converted stays.
        /// </summary>
        public void ClearTasks()
        {
            lock (_lock)
            {
                _tasks.Clear();
                _stopped = true;
                _paused = false;
                EndProcess();
                Monitor.PulseAll(_lock);
            }
        }

        private void EndProcess()
        {
            if (_process == null)
                return;

            _interrupted = true;
            try
            {
                _process.Kill();
            }
            catch (InvalidOperationException)
            {
                // It has already exited.
            }
        }

        private void Run()
        {
            while (true)
            {
                ConversionItem item;
                lock (_lock)
                {
                    while (_paused)
                        Monitor.Wait(_lock);

                    if (_tasks.Count == 0)
                    {
                        _worker = null;
                        if (_stopped)
                            return;
                        break;
                    }

                    item = _tasks.Peek();
                }

                Convert(item);
            }

            var finished = ListFinished;
            if (finished != null)
                finished(this, EventArgs.Empty);
        }

        private void Convert(ConversionItem item)
        {
            string lastLine = null;
            var info = new ProcessStartInfo(ConverterName, "\"" + item.FullName + "\" \"" + item.OutputName + "\"")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8
            };

            using (var process = new Process { StartInfo = info })
            {
                DataReceivedEventHandler onLine = (sender, e) =>
                {
                    if (string.IsNullOrWhiteSpace(e.Data))
                        return;

                    lastLine = e.Data.Trim();
                    var match = ProgressLine.Match(e.Data);
                    if (match.Success)
                        Raise(ItemProgress, new ConversionEventArgs(item.ID, int.Parse(match.Groups[1].Value), null, null));
                };
                process.OutputDataReceived += onLine;
                process.ErrorDataReceived += onLine;

                try
                {
                    lock (_lock)
                    {
                        // Paused or stopped while this item waited: it is taken up again later.
                        if (_paused || _tasks.Count == 0 || _tasks.Peek() != item)
                            return;

                        _interrupted = false;
                        process.Start();
                        _process = process;
                    }
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    process.WaitForExit();
                }
                catch (Exception ex)
                {
                    lock (_lock)
                    {
                        _process = null;
                        if (_tasks.Count > 0 && _tasks.Peek() == item)
                            _tasks.Dequeue();
                    }
                    Raise(ItemFailed, new ConversionEventArgs(item.ID, 0, null, ex.Message));
                    return;
                }

                lock (_lock)
                {
                    _process = null;
                    if (_interrupted)
                        return;

                    _tasks.Dequeue();
                }

                if (process.ExitCode == 0)
                    Raise(ItemDone, new ConversionEventArgs(item.ID, 100, item.OutputName, null));
                else
                    Raise(ItemFailed, new ConversionEventArgs(item.ID, 0, null, lastLine ?? ConverterName + " exited with code " + process.ExitCode));
            }
        }

        private void Raise(EventHandler<ConversionEventArgs> handler, ConversionEventArgs args)
        {
            if (handler != null)
                handler(this, args);
        }
    }
}
