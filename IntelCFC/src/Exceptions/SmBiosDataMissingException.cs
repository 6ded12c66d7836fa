using System;

namespace Intel.CFC.Exceptions
{
    /// <summary>
    ///  An exception for when the smbios data required for the application is missing.
    /// </summary>
    public class SmBiosDataMissingException : Exception
    {
        #region Constructors

        /// <inheritdoc />
        public SmBiosDataMissingException()
        {
        }

        /// <inheritdoc />
        public SmBiosDataMissingException(string message) : base(message)
        {
        }

        /// <inheritdoc />
        public SmBiosDataMissingException(string message, Exception innerException) : base(message, innerException)
        {
        }
        #endregion
    }
}
