/*
 * Logs an unhandled AppDomain exception together with its sender, then logs whether the runtime is
 * terminating; the method fits the UnhandledExceptionEventHandler signature.
 */
using System;

namespace Intel.CFC.Utils
{
    class AppDomainExceptionHandler
    {
        public static void AppDomainExceptionEventHandler(object sender, UnhandledExceptionEventArgs args)
        {
            var exception = (Exception)args.ExceptionObject;
            var message = "AppDomain exception hanlder got, Object: " + sender.ToString() + ", Exception message: ";

            LogManager.Instance.LogException(message, exception);
            LogManager.Instance.LogString("AppDomain exception hanlder, the app will terminate: " + args.IsTerminating.ToString());
        }
    }
}
