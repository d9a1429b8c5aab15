/*
 * Creates the SQLite database only when it does not yet exist and, at that creation, seeds one
 * ConfigData row named NeedTipMouseWheel with the text True.
 */
using SQLite.CodeFirst;
using System.Data.Entity;

namespace Scanner_OCR_Model
{
    public class MyDbContextInitializer : SqliteCreateDatabaseIfNotExists<SqliteDbContext>
    {
        public MyDbContextInitializer(DbModelBuilder modelBuilder)
               : base(modelBuilder)
        {
        }

        protected override void Seed(SqliteDbContext context)
        {
            context.ConfigDatas.Add(new ConfigData() { Name = "NeedTipMouseWheel", Value = "True" });
        }
    }
}
