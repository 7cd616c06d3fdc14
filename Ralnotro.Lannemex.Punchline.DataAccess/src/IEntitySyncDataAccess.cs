/*
 * Replace and Merge each load a batch of entities in their own transaction and return a row count.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using System.Collections.Generic;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
	public interface IEntitySyncDataAccess
	{
		int Replace(IEnumerable<IEntity> entities, CancellationToken token);
		int Merge(IEnumerable<IEntity> entities, CancellationToken token);
	}
}
