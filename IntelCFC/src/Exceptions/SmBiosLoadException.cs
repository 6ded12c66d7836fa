using System;

namespace Intel.CFC.Exceptions
{
    /// <summary>
    ///  An exception for when there was a problem querying the existence of the smbios
    /// </summary>
    public class SmBiosLoadException : Exception
    {
        #region Constructors

        /// <inheritdoc />
        public SmBiosLoadException()
        {
        }

        /// <inheritdoc />
        public SmBiosLoadException(string message) : base(message)
        {
        }

        /// <inheritdoc />
        public SmBiosLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }
        #endregion
    }
}
