/*
 * Concrete repository that adds nothing, passing the given DbContext to RepositoryBase.
 */
using System.Data.Entity;

namespace Obledex.ESIPaser.EntityController {
    public class ModelEsiRepository<T> : RepositoryBase<T> where T : class {
        public ModelEsiRepository(DbContext inContext)
            : base(inContext) { }
    }
}
