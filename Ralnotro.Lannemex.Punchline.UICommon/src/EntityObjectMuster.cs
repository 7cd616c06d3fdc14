/*
 * Base collection for entity wrappers that keeps items ordered by name and, through
 * AttachEntityObject, skips any wrapper whose Key is already present.
 */
using System.Linq;
using System.ComponentModel;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public abstract class EntityObjectMuster : CustomObservableCollection<BaseEntityObject>
    {
        protected void AttachEntityObject(BaseEntityObject entityObject)
        {
            if(0 == this.Count(p => p.Key == entityObject.Key))
            {
                AttachItems(entityObject);
            }
        }

        /// <summary>
        /// Inserts before the first item whose Name compares equal or greater in the current
        /// culture, so the order stays ascending; e.g. with Alpha and Delta present, adding Beta
        /// lands at index 1. This public method does no Key check.
        /// </summary>
        public void AttachItems(BaseEntityObject entityObject)
        {
            if (this.Count == 0)
            {
                this.Add(entityObject);
            }
            else
            {
                var isInserted = false;
                for (var i = 0; i < this.Count; i++)
                {
                    if (string.Compare(this[i].Name, entityObject.Name, System.StringComparison.CurrentCulture) >= 0)
                    {
                        this.InsertItem(i, entityObject);
                        isInserted = true;
                        break;
                    }
                }
                if (isInserted == false)
                {
                    this.Add(entityObject);
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
