using FileManager.Ecat;
using FileManager.Eip;

namespace FileManager
{
    /// <summary>
    /// Makes the file operator for the description-file key given on the command line.
    /// </summary>
    public class Factory
    {
        private readonly string key;

        public Factory(string key)
        {
            this.key = key;
        }

        public Base CreateFileOperator()
        {
            switch (key)
            {
                case "EIP":
                    return new EipMain();
                case "ECAT":
                    return new EcatMain();
                default:
                    return null;
            }
        }
    }
}
