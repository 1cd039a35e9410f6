/*
 * Demo that rebuilds a local Sqlite database with three t_mains rows, then calls each
 * RoleRuntimeHost entry point with sample entities, lists and scripts and prints what each
 * returns.
 */
using JALDERO.DBModule;
using JALDERO.Entity.DB;
using JALDERO.RuleEngine.Core;
using System;
using System.Collections.Generic;
namespace Example
{
    /// <summary>
    /// Plain entity that CheckData scripts read as entity.
    /// </summary>
    public class Order : BaseEntity
    {
        public string Customer { get; set; }
        public int Quantity { get; set; }
    }
    /// <summary>
    /// TableName gives the name a CalData formula uses for this row.
    /// </summary>
    public class Fee : DataTableBaseEntity
    {
        public double Amount { get; set; }
    }
    public class Program
    {
        public static void Main()
        {
            using (Solvevex_TestEntities db = new Solvevex_TestEntities())
            {
                // Deleting first leaves exactly the three rows added below, whatever earlier runs
                // stored.
                db.Database.EnsureDeleted();
                db.Database.EnsureCreated();
                db.t_mains.AddRange(new t_mains(), new t_mains(), new t_mains());
                db.SaveChanges();
            }
            Order order = new Order { Customer = "ACME", Quantity = 12 };
            // Quantity 12 is above 10, so the script takes the branch that builds "ACME needs
            // approval".
            Console.WriteLine("CheckData: " + RoleRuntimeHost.CheckData(order, "entity.Quantity > 10 ? entity.Customer + \" needs approval\" : \"ok\""));

            // Both goods share name and number but differ in country, and only the CN one matches
            // a control number.
            List<t_goods_details> goods = new List<t_goods_details>
            {
                new t_goods_details { goods_name = "Tea", goods_no = "0902", country_no = "CN" },
                new t_goods_details { goods_name = "Tea", goods_no = "0902", country_no = "JP" }
            };
            List<t_accompany_details> accompany = new List<t_accompany_details> { new t_accompany_details { control_no = "CN" } };
            // The script is an interpolated string whose last hole reads the rows saved above.
            string script = "$\"repeated names {goodsnamecount}, repeated numbers {goodsnocount}, unmatched goods {country_nocount1}, unmatched documents {country_nocount2}, declarations in database {flentity.t_mains.Count()}\"";
            Console.WriteLine("CheckTMainsData: " + RoleRuntimeHost.CheckTMainsData(new t_mains(), script, goods, null, accompany));

            Dictionary<string, string> page = new Dictionary<string, string> { { "user", "admin" } };
            Console.WriteLine("CheckData with page: " + RoleRuntimeHost.CheckData(order, "page[\"user\"] + \" checks \" + entity.Customer", page));

            List<DataTableBaseEntity> tables = new List<DataTableBaseEntity>
            {
                new Fee { TableName = "fee", Amount = 120 },
                new Fee { TableName = "tax", Amount = 0.13 }
            };
            // With these amounts the formula is 120 * (1 + 0.13).
            Console.WriteLine("CalData: " + RoleRuntimeHost.CalData(tables, "fee.Amount * (1 + tax.Amount)", "Amount"));

            Console.WriteLine("RunCode: " + RoleRuntimeHost.RunCode("DateTime.Now.Year > 2000"));
        }
    }
}
