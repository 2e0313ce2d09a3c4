using System;

namespace ValleRia.StlAbstraction.Exceptions
{
    /// <summary>
    /// An exception thrown on a I/O error occurrence.
    /// </summary>
    public class IOException : Exception
    {
        /// <summary>
        /// Throws an IOException with no message nor inner exception.
        /// </summary>
        public IOException() { }

        /// <summary>
        /// Throws an IOException with only a message.
        /// </summary>
        /// <param name="_message"></param>
        public IOException(String _message) : base(_message) { }

        /// <summary>
        /// Throws an IOException with only a formatted message.
        /// </summary>
        /// <param name="_format"></param>
        /// <param name="_args"></param>
        public IOException(String _format, params object[] _args) : base(String.Format(_format, _args)) { }

        /// <summary>
        /// Throws an IOException with both a message and an inner exception.
        /// </summary>
        /// <param name="_message"></param>
        /// <param name="_inner"></param>
        public IOException(String _message, Exception _inner) : base(_message, _inner) { }

        /// <summary>
        /// Throws an IOException with both a formatted message and an inner exception.
        /// </summary>
        /// <param name="_format"></param>
        /// <param name="_inner"></param>
        /// <param name="_args"></param>
        public IOException(String _format, Exception _inner, params object[] _args) : base(String.Format(_format, _args), _inner) { }
    }
}
