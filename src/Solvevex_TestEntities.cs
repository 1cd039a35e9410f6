/*
 * Entity Framework Core model over a local Sqlite file: one DbSet per table class, each keyed by
 * its id property. The example and the tests both open this context, rebuild the schema and seed
 * t_mains before scripts query it.
 */
using Microsoft.EntityFrameworkCore;
namespace JALDERO.Entity.DB
{
    public class t_mains
    {
        public int id { get; set; }
    }
    public class t_goods_details
    {
        public int id { get; set; }
        public string goods_name { get; set; }
        public string goods_no { get; set; }
        public string country_no { get; set; }
    }
    public class t_details
    {
        public int id { get; set; }
    }
    public class t_accompany_details
    {
        public int id { get; set; }
        public string control_no { get; set; }
    }
    public class Solvevex_TestEntities : DbContext
    {
        public DbSet<t_mains> t_mains { get; set; }
        public DbSet<t_goods_details> t_goods_details { get; set; }
        public DbSet<t_details> t_details { get; set; }
        public DbSet<t_accompany_details> t_accompany_details { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The relative path resolves against the working directory, so each run folder gets
            // its own file.
            optionsBuilder.UseSqlite("Data Source=Solvevex_Test.db");
        }
    }
}
