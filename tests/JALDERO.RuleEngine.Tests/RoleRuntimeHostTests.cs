/*
 * Tests RoleRuntimeHost's entry points with small entities, lists, dictionaries and scripts,
 * asserting the exact string, number or exception message each gives back. One test rebuilds the
 * Sqlite database and seeds it so a script can count t_mains through flentity.
 */
using JALDERO.DBModule;
using JALDERO.Entity.DB;
using JALDERO.RuleEngine.Core;
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
namespace JALDERO.RuleEngine.Tests
{
    /// <summary>
    /// Plain entity that CheckData and RunCode scripts read as entity.
    /// </summary>
    public class Declaration : BaseEntity
    {
        public string Name { get; set; }
        public int Amount { get; set; }
    }
    /// <summary>
    /// TableName gives the name a CalData formula uses for each row.
    /// </summary>
    public class Fee : DataTableBaseEntity
    {
        public double Amount { get; set; }
    }
    public class RoleRuntimeHostTests
    {
        [Fact]
        public void CheckDataRunsScriptOverEntityWithRegisteredTypes()
        {
            Declaration entity = new Declaration { Name = "A", Amount = 5 };
            // Passes only if the script can construct bll, dc and dal by name and bll is a
            // BaseBussnies; Amount 5 exceeds 3, so the result is Name plus " ok".
            string script = "entity.Amount > 3 && new bll() is JALDERO.Bussiness.BaseBussnies && new dc() != null && new dal() != null ? entity.Name + \" ok\" : \"bad\"";

            Assert.Equal("A ok", RoleRuntimeHost.CheckData(entity, script));
        }

        [Fact]
        public void CheckTMainsDataCountsGoodsAndReadsDatabase()
        {
            using (Solvevex_TestEntities db = new Solvevex_TestEntities())
            {
                // Deleting first makes the count exactly the two rows added below.
                db.Database.EnsureDeleted();
                db.Database.EnsureCreated();
                db.t_mains.AddRange(new t_mains(), new t_mains());
                db.SaveChanges();
            }
            List<t_goods_details> goods = new List<t_goods_details>
            {
                new t_goods_details { goods_name = "A", goods_no = "1", country_no = "X" },
                new t_goods_details { goods_name = "A", goods_no = "1", country_no = "X" },
                new t_goods_details { goods_name = "B", goods_no = "2", country_no = "Y" }
            };
            List<t_accompany_details> accompany = new List<t_accompany_details>
            {
                new t_accompany_details { control_no = "Y" },
                new t_accompany_details { control_no = "Z" }
            };
            // tmains == entity checks that the record passed in is visible under both names.
            string script = "$\"{goodsnamecount} {goodsnocount} {country_nocount1} {country_nocount2} {flentity.t_mains.Count()} {tmains == entity}\"";

            // Names A, A, B give one repeated name and numbers 1, 1, 2 one repeated number;
            // countries X, X, Y against controls Y, Z leave two unmatched goods and one unmatched
            // document; two seeded rows give 2.
            Assert.Equal("1 1 2 1 2 True", RoleRuntimeHost.CheckTMainsData(new t_mains(), script, goods, null, accompany));
        }

        [Fact]
        public void CheckDataWithPageLetsScriptUsePage()
        {
            Dictionary<string, string> page = new Dictionary<string, string> { { "title", "Main" } };

            Assert.Equal("Main", RoleRuntimeHost.CheckData(new Declaration(), "page[\"title\"]", page));
        }

        [Fact]
        public void CalDataEvaluatesFormulaOverTablesByName()
        {
            List<DataTableBaseEntity> list = new List<DataTableBaseEntity>
            {
                new Fee { TableName = "fee", Amount = 2.5 },
                new Fee { TableName = "tax", Amount = 1 }
            };

            Assert.Equal(6.0, RoleRuntimeHost.CalData(list, "fee.Amount * 2 + tax.Amount", "Amount"));
        }

        [Fact]
        public void RunCodeWithOneArgumentRunsScript()
        {
            Assert.Equal(7, RoleRuntimeHost.RunCode("3 + 4"));
        }

        [Fact]
        public void CheckTMainsDataWithoutListsGivesZeroCountsAndEmptyLists()
        {
            // Counts the same four figures plus the length of each list the script receives.
            string lists = "$\"{goodsnamecount} {goodsnocount} {country_nocount1} {country_nocount2} {goodslist.Count} {detailslist.Count} {accompanylist.Count}\"";
            // With no lists passed, all counts are expected to be zero and each list empty rather
            // than null.
            Assert.Equal("0 0 0 0 0 0 0", RoleRuntimeHost.CheckTMainsData(new t_mains(), lists));

            List<t_goods_details> goods = new List<t_goods_details>();
            foreach (string name in new string[] { "A", "A", "A", "B", "B", "C" })
            {
                // Numbers come out as A0, A1, A2, B3, B4, C5, so no number repeats.
                goods.Add(new t_goods_details { goods_name = name, goods_no = name + goods.Count, country_no = "X" });
            }
            // A and B each occur more than once, so the name count is 2, while C alone is not
            // counted.
            Assert.Equal("2 0 0 0 6 0 0", RoleRuntimeHost.CheckTMainsData(new t_mains(), lists, goods));

            Dictionary<string, string> info = new Dictionary<string, string> { { "port", "SH" } };
            // The dictionary passed after the three list arguments is expected under the name
            // tmainextsinfo.
            Assert.Equal("SH", RoleRuntimeHost.CheckTMainsData(new t_mains(), "tmainextsinfo[\"port\"]", null, null, null, info));
        }

        [Fact]
        public void CheckDataWithNullPageTakesPlainPath()
        {
            // A null page is expected to behave like the call without a page, and the boolean
            // result comes back as the text "True".
            Assert.Equal("True", RoleRuntimeHost.CheckData(new Declaration(), "new dtBaseEntity() is JALDERO.DBModule.DataTableBaseEntity", null));
        }

        [Fact]
        public void CalDataCompilesIfScriptsAsTheyAreAndReturnsOnlyNumbers()
        {
            List<DataTableBaseEntity> list = new List<DataTableBaseEntity>
            {
                new Fee { TableName = "fee", Amount = 1 },
                new Fee { TableName = "fee", Amount = 4 }
            };

            // Both rows are named fee; the expected 1.5 shows the later row, with Amount 4, is the
            // one the name refers to.
            Assert.Equal(1.5, RoleRuntimeHost.CalData(list, "if (fee.Amount > 3) { return 1.5; } else { return 0.5; }", "Amount"));
            Assert.Equal(5.0, RoleRuntimeHost.CalData(list, "2 + 3", "Amount"));
            // A script yielding a string gives null, because only numeric results are returned.
            Assert.Null(RoleRuntimeHost.CalData(list, "\"2\"", "Amount"));
            // Again the later fee row wins, giving 4.0.
            Assert.Equal(4.0, RoleRuntimeHost.CalData(list, "fee.Amount", "Amount"));
        }

        [Fact]
        public void RunCodeDispatchesOnArgumentCount()
        {
            // Calling with no arguments is expected to throw with the message checked here.
            Assert.Equal("没有参数，无法进行相关操作", Assert.Throws<System.Exception>(() => RoleRuntimeHost.RunCode()).Message);
            // Two strings are expected to give an empty string, not the value of 1 + 1.
            Assert.Equal("", RoleRuntimeHost.RunCode("text", "1 + 1"));
            // An entity followed by a script runs the script with that entity as entity.
            Assert.Equal("B", RoleRuntimeHost.RunCode(new Declaration { Name = "B" }, "entity.Name"));
            // Three arguments fall outside the handled counts and throw with the message checked
            // here.
            Assert.Equal("未知异常", Assert.Throws<System.Exception>(() => RoleRuntimeHost.RunCode(1, 2, 3)).Message);
        }
    }
}
