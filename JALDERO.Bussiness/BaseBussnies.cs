/*
 * Holds BaseBussnies, an empty class that scripts check for by type.
 */
namespace JALDERO.Bussiness
{
    public class BaseBussnies
    {
    }
}
