/*
 * Drives the shared EBookConverter singleton end to end on small text files in a per-test
 * temporary folder. The constructor subscribes to its four events, and Dispose unsubscribes and
 * deletes the folder. The handlers record progress, done and failed events as text lines in a
 * queue and set a flag when the list finishes. Each test waits on that flag with a timeout, then
 * checks the queue and the files on disk.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Sytemex.EbookConverter.ConversionCore;
using Xunit;

namespace Sytemex.Converter.Tests
{
    /// <summary>
    /// The conversion core as FilesController drives it: items added, started, paused, continued
    /// and stopped on the one EBookConverter, with calibre's ebook-convert doing the work.
    /// </summary>
    public class ConverterTests : IDisposable
    {
        /// <summary>
        /// A generous bound for one external conversion; on timeout, Wait returns false and the
        /// assert fails instead of hanging.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(90);
        private readonly string _folder = Directory.CreateTempSubdirectory("converter").FullName;
        private readonly EBookConverter _converter = EBookConverter.Instance;
        /// <summary>
        /// A concurrent queue, since handlers may add to it while the test thread searches it.
        /// </summary>
        private readonly ConcurrentQueue<string> _events = new ConcurrentQueue<string>();
        private readonly ManualResetEventSlim _finished = new ManualResetEventSlim();

        public ConverterTests()
        {
            _converter.ItemProgress += OnProgress;
            _converter.ItemDone += OnDone;
            _converter.ItemFailed += OnFailed;
            _converter.ListFinished += OnFinished;
        }

        public void Dispose()
        {
            // xUnit builds a new instance for each test, so without unsubscribing, earlier
            // instances would keep receiving events from the shared converter.
            _converter.ItemProgress -= OnProgress;
            _converter.ItemDone -= OnDone;
            _converter.ItemFailed -= OnFailed;
            _converter.ListFinished -= OnFinished;
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Each line is kind, ID and value, so asserts can match one item by prefix.
        /// </summary>
        private void OnProgress(object sender, ConversionEventArgs e) { _events.Enqueue("progress " + e.ID + " " + e.Percent); }
        private void OnDone(object sender, ConversionEventArgs e) { _events.Enqueue("done " + e.ID + " " + e.Result); }
        private void OnFailed(object sender, ConversionEventArgs e) { _events.Enqueue("failed " + e.ID + " " + e.Message); }
        private void OnFinished(object sender, EventArgs e) { _finished.Set(); }

        private ConversionItem AddBook(string name)
        {
            string path = Path.Combine(_folder, name);
            File.WriteAllText(path, "A small book\n\nIt has one chapter with a few words in it.\n");
            // The tests expect the output beside the input, with the same base name and the .epub
            // extension.
            var item = new ConversionItem(Guid.NewGuid(), path, ".epub");
            _converter.AddItem(item);
            return item;
        }

        [Fact]
        public void ATextBookConvertsToEpub()
        {
            var item = AddBook("book.txt");
            _converter.Start();

            Assert.True(_finished.Wait(Wait));
            string output = Path.Combine(_folder, "book.epub");
            Assert.True(File.Exists(output));
            Assert.Contains(_events, x => x.StartsWith("progress " + item.ID));
            Assert.Contains("done " + item.ID + " " + output, _events);
        }

        [Fact]
        public void ABrokenBookFailsWithAMessageAndTheListGoesOn()
        {
            string broken = Path.Combine(_folder, "broken.pdf");
            File.WriteAllText(broken, "not a pdf");
            var brokenItem = new ConversionItem(Guid.NewGuid(), broken, ".epub");
            _converter.AddItem(brokenItem);
            var item = AddBook("next.txt");
            _converter.Start();

            Assert.True(_finished.Wait(Wait));
            // The length check requires some message text after the ID.
            Assert.Contains(_events, x => x.StartsWith("failed " + brokenItem.ID + " ") && x.Length > ("failed " + brokenItem.ID + " ").Length);
            Assert.Contains(_events, x => x.StartsWith("done " + item.ID));
        }

        [Fact]
        public void PauseHoldsTheListUntilContinue()
        {
            var item = AddBook("paused.txt");
            _converter.Start();
            _converter.Pause();

            // Paused straight after Start, the list must neither finish nor write its output
            // within five seconds.
            Assert.False(_finished.Wait(TimeSpan.FromSeconds(5)));
            Assert.False(File.Exists(Path.Combine(_folder, "paused.epub")));

            _converter.Continue();
            Assert.True(_finished.Wait(Wait));
            Assert.Contains(_events, x => x.StartsWith("done " + item.ID));
        }

        [Fact]
        public void StopDropsWhatIsLeftAndKeepsWhatWasConverted()
        {
            var first = AddBook("first.txt");
            AddBook("second.txt");
            AddBook("third.txt");
            _converter.Start();

            var deadline = DateTime.Now + Wait;
            while (!_events.Contains("done " + first.ID + " " + Path.Combine(_folder, "first.epub")) && DateTime.Now < deadline)
                Thread.Sleep(20);
            // Once the first book is done, ClearTasks drops the rest; the list is then expected
            // never to report finished, and the third book never gets written.
            _converter.ClearTasks();

            Assert.False(_finished.Wait(TimeSpan.FromSeconds(5)));
            Assert.True(File.Exists(Path.Combine(_folder, "first.epub")));
            Assert.False(File.Exists(Path.Combine(_folder, "third.epub")));
        }
    }
}
