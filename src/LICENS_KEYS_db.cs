using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace CyvoLio
{
    /// <summary>
    /// Entity Framework context for the error log table; the parameterless constructor reads the
    /// connection string named LICENS_KEYS_db from configuration.
    /// </summary>
    public class LICENS_KEYS_db : DbContext
    {
        // Your context has been configured to use a 'LICENS_KEYS_db' connection string from your application's 
        // configuration file (App.config or Web.config). By default, this connection string targets the 
        // 'CyvoLio.LICENS_KEYS_db' database on your LocalDb instance. 
        // 
        // If you wish to target a different database and/or database provider, modify the 'LICENS_KEYS_db' 
        // connection string in the application configuration file.
        public LICENS_KEYS_db()
            : base("name=LICENS_KEYS_db")
        {
        }

        // Add a DbSet for each entity type that you want to include in your model. For more information 
        // on configuring and using a Code First model, see http://go.microsoft.com/fwlink/?LinkId=390109.
        public LICENS_KEYS_db(string connectionString)
            : base(connectionString)
        {

        }

        /// <summary>
        /// Throwing here means this context never builds its model from the classes; the mapping
        /// has to come from the model named in the connection string.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<error_log> error_log { get; set; }
    }


    /// <summary>
    /// One stored error report. The id is never set by the service code, so the database must
    /// supply it on insert.
    /// </summary>
    public class error_log
    {
        public int id { get; set; }
        public string version { get; set; }
        public string licens_name { get; set; }
        public string licens_key { get; set; }
        public string computer { get; set; }
        public string user_name { get; set; }
        /// <summary>
        /// Nullable here, but AddError always stores a number, 0 when the posted text is not an
        /// integer.
        /// </summary>
        public int? user_id { get; set; }
        public string accounting_name { get; set; }
        public int? accounting_id { get; set; }
        public string database_name { get; set; }
        public string text { get; set; }
        public string error_location { get; set; }
        public string error_message { get; set; }
        /// <summary>
        /// AddError always fills this, falling back to the server's local time.
        /// </summary>
        public System.DateTime? error_datetime { get; set; }
    }
}
