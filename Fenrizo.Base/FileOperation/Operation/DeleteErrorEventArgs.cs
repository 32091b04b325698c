/*
 * Carries one failed deletion to DeleteError handlers: the item's path, the caught exception and a
 * fixed message, all set once in the constructor and read-only afterwards.
 */
using System;

namespace Fenrizo.Base.FileOperation.Operation
{
    public class DeleteErrorEventArgs : EventArgs
    {
        private string _Source = null;
        private string _Destination = null;
        private string _Message = null;
        private Exception _Exception = null;

        /// <summary>
        /// FileDelete passes the item's full path as both Source and Destination, so in its events
        /// the two properties hold the same path.
        /// </summary>
        public DeleteErrorEventArgs(string Source,
                                 string Destination,
                                 Exception Exception,
                                 string Message)
        {
            _Source = Source;
            _Destination = Destination;
            _Exception = Exception;
            _Message = Message;
        }

        public string Source
        {
            get { return _Source; }
        }

        public string Destination
        {
            get { return _Destination; }
        }

        public string Message
        {
            get { return _Message; }
        }

        public Exception Exception
        {
            get { return _Exception; }
        }
    }
}
