/*
 * Runs ScriptNET rule scripts against business entities and returns what the scripts produce. The
 * checking methods share one sequence: initialize the ScriptNET runtime and ignore any exception,
 * register short aliases for host types, compile the script, bind input objects into the script
 * context by name, execute, and return the result as a string. CheckTMainsData also works out
 * duplicate and mismatch counts from the detail lists and replaces missing lists with empty ones,
 * so that scripts can rely on every name being bound. CalData binds entities under their table
 * names and returns a number, and RunCode chooses its path by argument count.
 */
using JALDERO.DAL;
using JALDERO.DBModule;
using ScriptNET;
using ScriptNET.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using JALDERO.Entity.DB;
namespace JALDERO.RuleEngine.Core
{
    /// <summary>
    /// Adds nothing to Script; both constructors only forward to the base ones.
    /// </summary>
    public class RoleScript : Script
    {
        public RoleScript()
            : base()
        {
        }
        public RoleScript(IScriptContext context)
            : base(context)
        {
        }
    }
    /// <summary>
    /// All members are static and keep no fields; type registrations go to ScriptNET's static
    /// RuntimeHost rather than to an instance.
    /// </summary>
    public class RoleRuntimeHost
    {
        /// <summary>
        /// 初始化数据
        /// </summary>
        public static void Initialize()
        {
            RuntimeHost.Initialize();
        }
        /// <summary>
        /// 规则引擎对数据进行检查，并返回检查结果
        /// </summary>
        /// <param name="entity">要验证的自定义对象</param>
        /// <param name="script">验证的表达式</param>
        /// <returns></returns>
        public static string CheckData(BaseEntity entity, string script)
        {
            // Exceptions from Initialize are swallowed, so compiling and executing go ahead with
            // whatever runtime state already exists.
            try
            {                
                Initialize();
            }
            catch (Exception)
            {
            }           
            // Each alias lets script text name the type by a short word, so a script can call
            // DataCheck members through "dc".
            RuntimeHost.AddType("baseEntity", typeof(BaseEntity));
            RuntimeHost.AddType("dtBaseEntity", typeof(DataTableBaseEntity));
            RuntimeHost.AddType("dc", typeof(JALDERO.Common.Extend.DataCheck));
            // A business instance is created by reflection from type and assembly name strings,
            // and only its runtime type is registered under "bll".
            RuntimeHost.AddType("bll", JALDERO.Common.Reflection.CreateInstance("JALDERO.Bussiness.BaseBussnies", "JALDERO.Bussiness").GetType());
            RuntimeHost.AddType("dal", typeof(JALDERO.DAL.DbSql));
            // Items are set on the compiled script's own context, so binding has to happen after
            // Compile and before Execute.
            Script s = Script.Compile(script);
            //设置输入参数
            s.Context.SetItem("entity", (object)entity);
            //执行
            object obj = s.Execute();
            // If the script returns null, ToString throws a NullReferenceException instead of
            // returning a value.
            return obj.ToString();
        }

        /// <summary>
        /// 规则引擎对数据进行检查，并返回检查结果
        /// </summary>
        /// <param name="entity">要验证的自定义对象</param>
        /// <param name="script">验证的表达式</param>
        /// <returns></returns>
        public static string CheckTMainsData(t_mains entity, string script, List<t_goods_details> goodslist = null, List<t_details> detailslist = null, List<t_accompany_details> accompanylist = null, Dictionary<string,string> tmainextsinfo=null)
        {
            try
            {
                Initialize();
            }
            catch (Exception)
            {
            }
            // Besides the aliases CheckData registers, scripts here also get the entity types,
            // generic lists, data tables, LINQ helpers, Regex, DateTime and a string dictionary.
            RuntimeHost.AddType("baseEntity", typeof(BaseEntity));
            RuntimeHost.AddType("t_mains", typeof(JALDERO.Entity.DB.t_mains));
            RuntimeHost.AddType("t_goods_details", typeof(t_goods_details));
            RuntimeHost.AddType("t_details", typeof(t_details));
            RuntimeHost.AddType("dtBaseEntity", typeof(DataTableBaseEntity));
            RuntimeHost.AddType("dc", typeof(JALDERO.Common.Extend.DataCheck));
            RuntimeHost.AddType("bll", JALDERO.Common.Reflection.CreateInstance("JALDERO.Bussiness.BaseBussnies", "JALDERO.Bussiness").GetType());
            RuntimeHost.AddType("dal", typeof(JALDERO.DAL.DbSql));
            RuntimeHost.AddType("string", typeof(string));
            RuntimeHost.AddType("ListString", typeof(List<string>));
            RuntimeHost.AddType("ListInt", typeof(List<int>));
            RuntimeHost.AddType("DataSet", typeof(System.Data.DataSet));
            RuntimeHost.AddType("DataTable", typeof(System.Data.DataTable));
            RuntimeHost.AddType("DataRow", typeof(System.Data.DataRow));
            RuntimeHost.AddType("Queryable", typeof(System.Linq.Queryable));
            RuntimeHost.AddType("JALDERO.Entity.DB.Solvevex_TestEntities", typeof(JALDERO.Entity.DB.Solvevex_TestEntities));
            RuntimeHost.AddType("Enumerable", typeof(System.Linq.Enumerable));
            RuntimeHost.AddType("Regex", typeof(System.Text.RegularExpressions.Regex));
            RuntimeHost.AddType("DateTime", typeof(System.DateTime));
            RuntimeHost.AddType("Dictionary", typeof(System.Collections.Generic.Dictionary<string, string>));
            // These fixed values 2, 4 and 7 reach the script as "intlist".
            List<int> numList = new List<int>();
            numList.Add(2);
            numList.Add(4);
            numList.Add(7);
            Script s = Script.Compile(script);
            
           

            //设置输入参数
            s.Context.SetItem("entity", (object)entity);
            // A new data context is created per call and passed to the script as "flentity". It is
            // disposed when the call returns.
            using JALDERO.Entity.DB.Solvevex_TestEntities context = new JALDERO.Entity.DB.Solvevex_TestEntities();
            // The same t_mains object is bound twice, as "entity" and as "tmains".
            s.Context.SetItem("tmains", (object)entity);
            // If no extension info is passed, "tmainextsinfo" is never bound at all.
            if(tmainextsinfo!=null)
            s.Context.SetItem("tmainextsinfo", (object)tmainextsinfo);
            int goodsnamecount = 0;
            int goodsnocount = 0;
            int country_nocount1 = 0;
            int country_nocount2 = 0;
            // A null goods list leaves all four counts at zero.
            if (goodslist == null)
            {
                goodslist = new List<t_goods_details>();
            }
            else
            {
                  // Counts distinct names that repeat, not repeated rows: names A, A, A, B, B, C
                  // group as A(3), B(2), C(1), which gives 2.
                  goodsnamecount = goodslist.GroupBy(g => g.goods_name).Select(g => new { key = g.Key, count = g.Count() }).Where(g => g.count > 1).Count();
                 // Same rule for goods_no: a goods number that appears any number of times above
                 // one adds exactly 1.
                 goodsnocount = goodslist.GroupBy(g => g.goods_no).Select(g => new { key = g.Key, count = g.Count() }).Where(g => g.count > 1).Count();

                // Mismatch counts are worked out only when both goods and accompany lists are
                // passed.
                if (accompanylist != null)
                {
                    List<string> country_nolist = goodslist.Select(g => g.country_no).ToList<string>();
                    List<string> controllist = accompanylist.Select(a => a.control_no).ToList<string>();
                    // Counts every goods row, repeats included, whose country_no matches no
                    // control_no. With countries X, X, Y and controls Y, Z, count1 is 2 because
                    // both X rows count.
                    country_nocount1= country_nolist.Where(c=>!controllist.Contains(c)).Count();
                    // The reverse count: in the same example only Z has no matching country, so
                    // count2 is 1.
                    country_nocount2= controllist.Where(c =>!country_nolist.Contains(c)).Count();
                }

                
            }
            // The counts are boxed ints, so scripts receive integers and not doubles.
            s.Context.SetItem("goodsnamecount", (object)goodsnamecount);
            s.Context.SetItem("goodsnocount", (object)goodsnocount);
            s.Context.SetItem("country_nocount1", (object)country_nocount1);
            s.Context.SetItem("country_nocount2", (object)country_nocount2);
            s.Context.SetItem("goodslist", (object)goodslist);
            // A missing details list is replaced with an empty one, so scripts can always iterate
            // "detailslist".
            if (detailslist == null)
                detailslist = new List<t_details>();
            s.Context.SetItem("detailslist", (object)detailslist);
            // This replacement must stay after the mismatch counting. Done earlier, it would make
            // a missing accompany list count every goods row as unmatched.
            if (accompanylist == null)
                accompanylist = new List<t_accompany_details>();
            s.Context.SetItem("accompanylist", (object)accompanylist);

            //获取上下文，并加入数据库操作对象
            s.Context.SetItem("flentity", (object)context);
            s.Context.SetItem("intlist", (object)numList);

            //执行
            object obj = s.Execute();
            // A null script result throws here too.
            return obj.ToString();
        }

        /// <summary>
        /// 规则引擎对数据进行检查，并返回检查结果
        /// </summary>
        /// <param name="entity">要验证的自定义对象</param>
        /// <param name="script">验证的表达式</param>
        /// <param name="page">实例化后的运行时页面类，页面中定义的程序集相关的类型都可以调用</param>
        /// <returns></returns>
        public static string CheckData(BaseEntity entity, string script, object page)
        {
            // Without a page the call falls back to the two-argument overload, which also
            // registers "dtBaseEntity". This overload does not.
            if (page == null)
            {
                return CheckData(entity, script);
            }
            try
            {               
                Initialize();
            }
            catch (Exception)
            {
            }           
            RuntimeHost.AddType("baseEntity", typeof(BaseEntity));
            RuntimeHost.AddType("dc", typeof(JALDERO.Common.Extend.DataCheck));
            RuntimeHost.AddType("bll", JALDERO.Common.Reflection.CreateInstance("JALDERO.Bussiness.BaseBussnies", "JALDERO.Bussiness").GetType());
            RuntimeHost.AddType("dal", typeof(JALDERO.DAL.DbSql));
            Script s = Script.Compile(script);
            // Binding the page lets scripts reach the members of the page object.
            s.Context.SetItem("page", (object)page);
            //设置输入参数
            s.Context.SetItem("entity", (object)entity);

            //执行
            object obj = s.Execute();
            return obj.ToString();
        }

        /// <summary>
        /// 规则引擎对数据进行检查，并返回检查结果
        /// </summary>
        /// <param name="list">要验证的自定义对象列表</param>
        /// <param name="script">验证的表达式</param>
        /// <returns></returns>
        public static double? CalData(IList<DataTableBaseEntity> list, string script, string Field)
        {
            //当程序计算有if判断语句存在时，语句初始不加任何语句，程序会抛出未将对象引用到对象实例错误
            if (!System.Text.RegularExpressions.Regex.IsMatch(script, @"\bif\b"))
            {
                // Expressions without the word "if" are turned into a return statement. A name that
                // only contains it, such as "diff", does not count.
                script = "return " + script;
            }

            // Unlike the checks, CalData neither initializes the runtime nor registers type
            // aliases.
            Script s = Script.Compile(script);

            //设置输入参数
            foreach (DataTableBaseEntity entity in list)
            {
                // Each entity is reachable in the script under its TableName. An empty list leaves
                // the script with no bound items.
                s.Context.SetItem(entity.TableName, entity);
            }
            //执行
            object obj = s.Execute();

            // A numeric result of any type, such as int or decimal, comes back as a double. Other
            // results give null.
            return obj is sbyte or byte or short or ushort or int or uint or long or ulong or float or double or decimal ? Convert.ToDouble(obj) : null;
        }

        /// <summary>
        /// 执行脚本命令，可以直接执行脚本代码，或用脚本对实体进行检查
        /// </summary>
        /// <param name="paras">参数列表，只有一个参数时为脚本代码，直接执行并返回结果；
        /// 有两个参数时，第一个参数为检查的实体，第二个参数为检查脚本代码，实体不是BaseEntity时返回空字符串
        /// </param>
        /// <returns></returns>
        public static object RunCode(params Object[] paras)
        {
            // An empty argument array is rejected with an exception.
            if (paras.Length == 0)
            {
                throw new Exception("没有参数，无法进行相关操作");
            }
            else if (paras.Length == 1)
            {
                // A single argument is treated as script text and run directly. The raw result
                // comes back without ToString, initialization or type aliases.
                Script s = Script.Compile(paras[0].ToString());
                return s.Execute();
            }
            else if (paras.Length == 2)
            {
                // With two arguments, the first must be a BaseEntity. Anything else returns an
                // empty string without running the script.
                if (paras[0] is BaseEntity)
                {
                    return CheckData(paras[0] as BaseEntity, paras[1].ToString());
                }
                else
                {
                    return "";
                }

            }
            else
            {
                // Three or more arguments throw.
                throw new Exception("未知异常");
            }
        }
    }
}
