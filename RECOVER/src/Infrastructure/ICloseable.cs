using System;

namespace RECOVER.Infrastructure
{
    /// <summary> A view model whose window closes when it asks </summary>
    public interface ICloseable
    {
        event EventHandler<EventArgs> RequestClose;
    }

    /// <summary> A view model whose dialog closes with a result </summary>
    public interface ICloseableT
    {
        event EventHandler<RequestCloseEventArgs> RequestClose;
    }

    /// <summary> The result a dialog closes with </summary>
    public class RequestCloseEventArgs : EventArgs
    {
        public RequestCloseEventArgs(bool dialogResult)
        {
            DialogResult = dialogResult;
        }

        public bool? DialogResult { get; set; }
    }
}
