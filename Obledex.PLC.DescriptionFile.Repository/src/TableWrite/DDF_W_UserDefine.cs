/*
 * Links a user-defined entry to a DDF version; EDS links and machine codes hang off its Id.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_UserDefine
    {
        public int Id { get; set; }
        public int VersionId { get; set; }
    }
}
