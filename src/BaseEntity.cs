/*
 * Base types for entities handed to the rule scripts.
 */
namespace JALDERO.DBModule
{
    public class BaseEntity
    {
    }
    public class DataTableBaseEntity : BaseEntity
    {
        public string TableName { get; set; }
    }
}
