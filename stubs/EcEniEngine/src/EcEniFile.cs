// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): one ENI file being built, with its ESI
// manager and its master device. The engine reports to the IErrorHandler given here.
namespace EcEniEngine
{
    public class EcEniFile
    {
        public interface IErrorHandler
        {
            void HandleEniEngineNotification(EcEniEngineCode code, params object[] args);
        }

        /// <summary>
        /// The file settings of the last EcEniFile made.
        /// </summary>
        public static EcDefaultFileIo GlobalIoManager { get; private set; }

        public EcEsiManager EsiManager { get; private set; }
        public EcEniDevice Device { get; private set; }

        private readonly IErrorHandler _errorHandler;

        public EcEniFile(IErrorHandler errorHandler, EcDefaultFileIo fileIo)
        {
            _errorHandler = errorHandler;
            GlobalIoManager = fileIo;
            EsiManager = new EcEsiManager(this, fileIo);
            Device = new EcEniDevice(this);
        }

        internal IErrorHandler ErrorHandler
        {
            get { return _errorHandler; }
        }

        internal void Notify(EcEniEngineCode code, params object[] args)
        {
            if (_errorHandler != null)
                _errorHandler.HandleEniEngineNotification(code, args);
        }
    }
}
