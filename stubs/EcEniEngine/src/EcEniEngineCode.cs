// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): the codes it reports through
// EcEniFile.IErrorHandler. 200-299 are information, 300-399 warnings, 400 and up errors.
namespace EcEniEngine
{
    public enum EcEniEngineCode
    {
        eENIENGINE_NO_ERROR = 0,
        eENIENGINE_ESI_CACHE_BUILT = 200,
        eENIENGINE_PROCESS_IMAGE = 201,
        eENIENGINE_ESI_FILE_INVALID = 300,
        eENIENGINE_WRONG_VALUE_FORMAT = 301,
        eENIENGINE_SLAVE_NOT_FOUND = 400,
        eENIENGINE_ENI_WRITE_FAILED = 401
    }

    public static class EcEniEngineCodeHelper
    {
        /// <summary>
        /// The message of a code, as a format string for the arguments that come with it.
        /// </summary>
        public static string GetName(EcEniEngineCode code)
        {
            switch (code)
            {
                case EcEniEngineCode.eENIENGINE_NO_ERROR: return "ENI file {0} written";
                case EcEniEngineCode.eENIENGINE_ESI_CACHE_BUILT: return "ESI cache built with {0} devices from {1}";
                case EcEniEngineCode.eENIENGINE_PROCESS_IMAGE: return "Process image: {0} input bytes, {1} output bytes";
                case EcEniEngineCode.eENIENGINE_ESI_FILE_INVALID: return "ESI file {0} skipped: {1}";
                case EcEniEngineCode.eENIENGINE_WRONG_VALUE_FORMAT: return "Wrong format for {0}: '{1}'";
                case EcEniEngineCode.eENIENGINE_SLAVE_NOT_FOUND: return "No device with VendorId {0}, ProductCode {1}, RevisionNo {2} in the ESI files";
                case EcEniEngineCode.eENIENGINE_ENI_WRITE_FAILED: return "ENI file {0} could not be written: {1}";
                default: return code.ToString();
            }
        }
    }
}
