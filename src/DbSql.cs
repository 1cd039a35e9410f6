/*
 * Holds DbSql, an empty class that scripts can construct.
 */
namespace JALDERO.DAL
{
    public class DbSql
    {
    }
}
