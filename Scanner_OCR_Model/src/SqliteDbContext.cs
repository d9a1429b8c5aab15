/*
 * Entity Framework context over a SQLite connection built from the current AppDomain's
 * DataDirectory value, exposing ConfigDatas, PhotoInfos and AlbumInfos. Model setup maps each
 * entity to its table and registers MyDbContextInitializer, which creates and seeds the database
 * if it does not exist.
 */
using System;
using System.Data.Entity;

namespace Scanner_OCR_Model
{
    /// <summary>
    /// 数据库上下文类
    /// </summary>
    public class SqliteDbContext : DbContext
    {
        /// <summary>
        /// Cached on first read, and the whole DataDirectory value serves as the connection string.
        /// DataDirectory must be set on the AppDomain before any context is created, or calling
        /// ToString on the null value throws.
        /// </summary>
        private static string _connectString;
        private static string ConnectString
        {
            get
            {
                if (string.IsNullOrEmpty(_connectString))
                {
                    _connectString = AppDomain.CurrentDomain.GetData("DataDirectory").ToString();
                }
                return _connectString;
            }
        }

        /// <summary>
        /// With contextOwnsConnection set to true, disposing the context also disposes its
        /// SQLiteConnection.
        /// </summary>
        public SqliteDbContext()
            : base(new System.Data.SQLite.SQLiteConnection(ConnectString), true)
        {
        }
        /// <summary>
        /// EF的表格映射方法
        /// </summary>
        /// <param name="modelBuilder"></param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {

            modelBuilder.Entity<ConfigData>()
               .ToTable("ConfigData");

            modelBuilder.Entity<PhotoInfo>()
               .ToTable("PhotoInfo")
                .HasKey(p => p.ID);

            modelBuilder.Entity<AlbumInfo>()
                .ToTable("AlbumInfo")
                .HasKey(p => p.ID);

            modelBuilder.Entity<ConfigData>()
                .ToTable("ConfigData")
                .HasKey(p => p.ID);

            // Registered here because the initializer needs this DbModelBuilder. EF builds the
            // model once per context type, so this runs on first use rather than for every new
            // context.
            Database.SetInitializer(new MyDbContextInitializer(modelBuilder));
        }

        public virtual DbSet<ConfigData> ConfigDatas { get; set; }
        public virtual DbSet<PhotoInfo> PhotoInfos { get; set; }
        public virtual DbSet<AlbumInfo> AlbumInfos { get; set; }
    }

}
