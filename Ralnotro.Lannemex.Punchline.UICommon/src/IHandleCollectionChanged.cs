/*
 * Lets an object receive collection-change notifications from a source collection through the
 * standard handler signature.
 */
using System.Collections.Specialized;
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IHandleCollectionChanged
    {

        void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e);

    }
}
