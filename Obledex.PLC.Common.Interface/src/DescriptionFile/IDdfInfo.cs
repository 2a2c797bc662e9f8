/*
 * Gathers the basic, product, parameter and user-defined sections of a description file, each
 * replaceable through its setter.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IDdfInfo
    {
        IBasic Basic { get; set; }
        IProduct Product { get; set; }
        IParameter Parameter { get; set; }
        IUserDefine UserDefine { get; set; }
    }
}
