using System;
using Intel.CFC.Utils;

namespace Intel.CFC
{
    /// <summary>
    /// The library's one object per process. Creating it hooks the unhandled-exception logger to
    /// the application domain.
    /// </summary>
    public class CFCInstance
    {
        private static readonly CFCInstance _instance = new CFCInstance();

        private CFCInstance()
        {
            AppDomain.CurrentDomain.UnhandledException += AppDomainExceptionHandler.AppDomainExceptionEventHandler;
            CFCRx = new CFCRx();
        }

        public static CFCInstance Instance
        {
            get
            {
                return _instance;
            }
        }

        public CFCRx CFCRx { get; }
    }
}
