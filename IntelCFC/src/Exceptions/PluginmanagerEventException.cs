/*
 * Adds nothing to Exception; each of its three constructors forwards any message and inner
 * exception unchanged, so the class only serves as a distinct type to throw and catch.
 */
using System;

namespace Intel.CFC.Exceptions
{
    public class PluginmanagerEventException : Exception
    {
        #region Constructors

        /// <inheritdoc />
        public PluginmanagerEventException()
        {
        }

        /// <inheritdoc />
        public PluginmanagerEventException(string message) : base(message)
        {
        }

        /// <inheritdoc />
        public PluginmanagerEventException(string message, Exception innerException) : base(message, innerException)
        {
        }
        #endregion
    }
}
