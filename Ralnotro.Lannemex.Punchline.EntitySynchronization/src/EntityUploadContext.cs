/*
 * Collects integer entity keys to be added, updated and deleted during an upload, and lets several
 * such collections be folded into one.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    public class EntityUploadContext
    {
        private List<int> entityToBeAdded = new List<int>();
        public List<int> EntityToBeAdded
        {
            get { return entityToBeAdded; }
            set { entityToBeAdded = value; }
        }

        private List<int> entityToBeUpdated = new List<int>();
        public List<int> EntityToBeUpdated
        {
            get { return entityToBeUpdated; }
            set { entityToBeUpdated = value; }
        }

        private List<int> entityToBeDeleted = new List<int>();
        public List<int> EntityToBeDeleted
        {
            get { return entityToBeDeleted; }
            set { entityToBeDeleted = value; }
        }

        /// <summary>
        /// Builds a new list on each read, so edits to the result don't reach the context. Union
        /// drops duplicates and leaves out deletions: added {1,2} and updated {2,3} give {1,2,3}.
        /// </summary>
        public List<int> TotalEntities
        {
            get
            {
                return this.EntityToBeAdded.Union(this.EntityToBeUpdated).ToList();
            }
        }

        /// <summary>
        /// Appends other's keys after this one's without removing duplicates, and leaves other
        /// unchanged.
        /// </summary>
        public void Merge(EntityUploadContext other)
        {
            this.EntityToBeAdded.AddRange(other.EntityToBeAdded);
            this.EntityToBeUpdated.AddRange(other.EntityToBeUpdated);
            this.EntityToBeDeleted.AddRange(other.EntityToBeDeleted);
        }
    }
}
