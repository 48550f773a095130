using System;

namespace torronex
{
    /// <summary>
    /// An error of the program's own, carrying its Error code; the message is the code's text in
    /// the current language unless a message is given.
    /// </summary>
    public class SSException : Exception
    {
        public readonly Error Code;

        public SSException(Error code)
            : this(code, null, GetErrorText(code))
        {
        }

        public SSException(Error code, Exception inner)
            : this(code, inner, GetErrorText(code))
        {
        }

        public SSException(Error code, Exception inner, string message)
            : base(message, inner)
        {
            Code = code;
        }

        public static string GetErrorText(Error code)
        {
            return LangSelection.Errors[code];
        }
    }
}
