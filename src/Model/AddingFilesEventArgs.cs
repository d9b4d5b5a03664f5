using System;

namespace Sytemex.Converter.UI.Model
{
    /// <summary>
    /// What FilesInput reports while it adds files: started, one file, finished.
    /// </summary>
    public class AddingFilesEventArgs : EventArgs
    {
    }

    public class StartedAddingFilesEventArgs : AddingFilesEventArgs
    {
        public StartedAddingFilesEventArgs(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }

    public class AddingCurrentFileEventArgs : AddingFilesEventArgs
    {
        public AddingCurrentFileEventArgs(FileForConvert file)
        {
            File = file;
        }

        public FileForConvert File { get; private set; }
    }

    public class FinishedAddingFilesEventArgs : AddingFilesEventArgs
    {
        public FinishedAddingFilesEventArgs(FileForConvert[] files, bool stopped)
        {
            Files = files;
            Stopped = stopped;
        }

        public FileForConvert[] Files { get; private set; }

        public bool Stopped { get; private set; }
    }
}
