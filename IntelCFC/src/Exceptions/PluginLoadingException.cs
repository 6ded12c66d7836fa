/*
 * An Exception subclass with no added state; its three constructors pass any message and inner
 * exception straight to the base class, so callers can catch it by type.
 */
using System;

namespace Intel.CFC.Exceptions
{
    public class PluginLoadingException : Exception
    {
        #region Constructors


        /// <inheritdoc />
        public PluginLoadingException()
        {
        }

        /// <inheritdoc />
        public PluginLoadingException(string message) : base(message)
        {
        }

        /// <inheritdoc />
        public PluginLoadingException(string message, Exception innerException) : base(message, innerException)
        {
        }
        #endregion
    }
}
