// Stand-in: a small Entity Framework 6 provider for PostgreSQL, since no EF6 provider for it is
// served. It knows only what saving an error_log needs: the store types int4, text and timestamp,
// and the INSERT command, whose SQL it hands to Npgsql with the values as parameters.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;
using Npgsql;

namespace Stubs
{
    public class NpgsqlServices : DbProviderServices
    {
        public static readonly NpgsqlServices Instance = new NpgsqlServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // This token is fixed, whereas the Npgsql EF6 provider derives it from the connected
            // server's version.
            return "15";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new Manifest();
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            // This stub only tries to connect and then reports true, whereas the Npgsql provider
            // looks the database up by name in the system catalog.
            connection.Open();
            connection.Close();
            return true;
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            // Only insert trees are handled, so any other tree fails on this cast, whereas the
            // Npgsql provider also builds SQL for queries, updates and deletes.
            var insert = (DbInsertCommandTree)commandTree;
            var command = new NpgsqlCommand();
            foreach (DbSetClause clause in insert.SetClauses)
            {
                command.Parameters.AddWithValue("p" + command.Parameters.Count, (clause.Value as DbConstantExpression)?.Value ?? DBNull.Value);
            }
            var returning = insert.Returning as DbNewInstanceExpression;
            command.CommandText = "INSERT INTO " + Quote(((DbScanExpression)insert.Target.Expression).Target.Name)
                + " (" + string.Join(", ", insert.SetClauses.Select(clause => Quote(((DbSetClause)clause).Property))) + ")"
                + " VALUES (" + string.Join(", ", command.Parameters.Select(parameter => "@" + parameter.ParameterName)) + ")"
                + (returning == null ? "" : " RETURNING " + string.Join(", ", returning.Arguments.Select(Quote)));
            return CreateCommandDefinition(command);
        }

        static string Quote(DbExpression property)
        {
            return Quote(((DbPropertyExpression)property).Property.Name);
        }

        static string Quote(string name)
        {
            return "\"" + name + "\"";
        }

        class Manifest : DbXmlEnabledProviderManifest
        {
            const string Types = @"<ProviderManifest Namespace=""Npgsql"" xmlns=""http://schemas.microsoft.com/ado/2006/04/edm/providermanifest""><Types>
  <Type Name=""int4"" PrimitiveTypeKind=""Int32"" />
  <Type Name=""text"" PrimitiveTypeKind=""String""><FacetDescriptions>
    <MaxLength DefaultValue=""1073741823"" Constant=""true"" /><Unicode DefaultValue=""true"" Constant=""true"" /><FixedLength DefaultValue=""false"" Constant=""true"" />
  </FacetDescriptions></Type>
  <Type Name=""timestamp"" PrimitiveTypeKind=""DateTime""><FacetDescriptions>
    <Precision Minimum=""0"" Maximum=""6"" DefaultValue=""6"" Constant=""false"" />
  </FacetDescriptions></Type>
</Types><Functions /></ProviderManifest>";

            public Manifest() : base(XmlReader.Create(new StringReader(Types)))
            {
            }

            public override TypeUsage GetEdmType(TypeUsage storeType)
            {
                return TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));
            }

            public override TypeUsage GetStoreType(TypeUsage edmType)
            {
                throw new NotSupportedException();
            }

            protected override XmlReader GetDbInformation(string informationType)
            {
                throw new NotSupportedException();
            }
        }
    }
}
