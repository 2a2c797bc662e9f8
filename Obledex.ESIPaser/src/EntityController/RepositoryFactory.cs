/*
 * Builds Entity Framework repositories over a SQLite file. It composes an EF connection string
 * from a database path and a foreign-key flag, then wraps a new EsiEntities context in a
 * ModelEsiRepository. Create takes its connection string only from GetConnectionString, which
 * never reads a config file. The two config helpers instead read the EsiEntities entry from an
 * application config file and rewrite it. Each Create call opens its own context, so repositories
 * from separate calls do not share tracked changes.
 */
using Obledex.ESIPaser.EntityDataModel;
using System;
using System.Configuration;

namespace Obledex.ESIPaser.EntityController {
    public class RepositoryFactory {
        private const string ENTITY_NAME = "EsiEntities";
        private static string connectionString = string.Empty;

        public enum DbName {
            ESI= 0,
            sqlite,
            Base,
            Backup
        }

        /// <summary>
        /// Every DbName value yields a repository over a fresh EsiEntities context built from the
        /// same path-derived connection string.
        /// </summary>
        public static RepositoryBase<T> Create<T>(string dbPath, DbName dbName = DbName.ESI, string configPath = null, bool foreignKey = true) where T : class {
            string connectionString = GetConnectionString(dbPath, foreignKey);
            switch (dbName) {
                case DbName.ESI: {
                    EsiEntities dbContext = new EsiEntities(connectionString);
                    return new ModelEsiRepository<T>(dbContext);
                }
                default: {
                    EsiEntities dbContext = new EsiEntities(connectionString);
                    return new ModelEsiRepository<T>(dbContext);
                }
            }
        }

        #region connection string
        /// <summary>
        /// Opens the running executable's config when configPath is null, otherwise the named file.
        /// It returns the EsiEntities string through the ref parameter and the Configuration for
        /// later saving. A missing entry makes the indexer return null and the property access
        /// throw.
        /// </summary>
        private static Configuration GetConnectionStringFromConfig(ref string connectionString, string configPath = null) {
            Configuration config = null;
            if (configPath == null) {
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            } else {
                config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap() { ExeConfigFilename = configPath }, ConfigurationUserLevel.None);
            }
            connectionString = config.ConnectionStrings.ConnectionStrings[ENTITY_NAME].ConnectionString;
            return config;
        }

        /// <summary>
        /// Keeps the metadata and provider parts of the configured entry and replaces only its
        /// provider connection string. It then saves the file, with forceSaveAll true so it is
        /// written even if unchanged, and refreshes the section so later reads see the new path.
        /// </summary>
        private static void SwitchDbPathAndSaveToConfig(string dbPath, string configPath = null, bool foreignKey = true) {
            string ProviderConnectionString = @"Data Source={@dbPath};foreign keys={@foreignKey};";
            ProviderConnectionString = ProviderConnectionString.Replace("{@dbPath}", dbPath);
            ProviderConnectionString = ProviderConnectionString.Replace("{@foreignKey}", foreignKey.ToString());
            string connectionString = string.Empty;
            var config = GetConnectionStringFromConfig(ref connectionString, configPath);
            var efBuilder = new System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder(connectionString);
            efBuilder.ProviderConnectionString = ProviderConnectionString;
            config.ConnectionStrings.ConnectionStrings[ENTITY_NAME].ConnectionString = efBuilder.ConnectionString;
            config.Save(ConfigurationSaveMode.Modified, true);
            ConfigurationManager.RefreshSection("connectionStrings");
        }

        private static string GetConnectionString(String dbPath, Boolean foreignKey = true) {
            string ProviderConnectionString = @"Data Source={@dbPath};foreign keys={@foreignKey};";
            ProviderConnectionString = ProviderConnectionString.Replace("{@dbPath}", dbPath);
            // bool.ToString gives "True" or "False", so "esi.db" with true becomes "Data
            // Source=esi.db;foreign keys=True;".
            ProviderConnectionString = ProviderConnectionString.Replace("{@foreignKey}", foreignKey.ToString());

            string connectionString = @"metadata=res://*/EntityDataModel.ModelEsi.csdl|res://*/EntityDataModel.ModelEsi.ssdl|res://*/EntityDataModel.ModelEsi.msl;provider=System.Data.SQLite.EF6;provider connection string=""{@providerConnectionString}""";
            connectionString = connectionString.Replace("{@providerConnectionString}", ProviderConnectionString);
            return connectionString;
        }
        #endregion
    }
}
