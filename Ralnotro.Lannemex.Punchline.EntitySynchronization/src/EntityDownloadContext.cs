using System.Collections.Generic;
using System.Linq;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// Holds server entity IDs to be added, updated or deleted locally during a download.
    /// </summary>
    public class EntityDownloadContext
    {
        private List<long> entityToBeAdded = new List<long>();
        public List<long> EntityToBeAdded
        {
            get { return entityToBeAdded; }
            set { entityToBeAdded = value; }
        }

        private List<long> entityToBeUpdated = new List<long>();
        public List<long> EntityToBeUpdated
        {
            get { return entityToBeUpdated; }
            set { entityToBeUpdated = value; }
        }

        private List<long> entityToBeDeleted = new List<long>();
        public List<long> EntityToBeDeleted
        {
            get { return entityToBeDeleted; }
            set { entityToBeDeleted = value; }
        }

        /// <summary>
        /// The added and updated IDs with duplicates removed; they are the parents of the next
        /// level. Deleted IDs are left out.
        /// </summary>
        public List<long> TotalEntities
        {
            get
            {
                return this.EntityToBeAdded.Union(this.EntityToBeUpdated).ToList();
            }
        }

        public void Merge(EntityDownloadContext other)
        {
            this.EntityToBeAdded.AddRange(other.EntityToBeAdded);
            this.EntityToBeUpdated.AddRange(other.EntityToBeUpdated);
            this.EntityToBeDeleted.AddRange(other.EntityToBeDeleted);
        }
    }
}
