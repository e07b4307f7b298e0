/*
 * Contract for checking a variable list of objects, returning a boolean result.
 */
namespace CalbeNia.Extra.Utils
{
    public interface ITypeListChecker
    {
        bool Check(params object[] parms);
    }

    
}
