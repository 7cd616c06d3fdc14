/*
 * Keyword variant of the sync accessors: it stages into primaryField.ParentName plus "_Temp" and
 * sets fieldID to KEYWORDID, so Merge matches rows on that column. The factory returns it for
 * EntityType.Keyword.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
	class KeywordSyncDataAccess : EntitySyncDataAccess, IEntitySyncDataAccess
	{
		public KeywordSyncDataAccess()
		{
			Init();
			this.originPerspective = primaryField.ParentName;
			this.perspective = this.originPerspective + "_Temp";
			this.fieldID = FieldMetadata.KEYWORDID;
		}

		public override EntityType EntityType
		{
			get { return EntityType.Keyword; }
		}

		public override int Replace(IEnumerable<IEntity> entities, CancellationToken token)
		{
			return base.Replace(entities, token);
		}
	}
}
