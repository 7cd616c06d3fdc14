/*
 * Event data carrying a list of entity objects. The list starts empty rather than null, but the
 * setter accepts any value, including null.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
	/// <summary>
	/// 当查询结束时响应，传递此对象作为参数
	/// </summary>
	public class EntityQueryCompletedEventArgs : EventArgs
	{
		private List<BaseEntityObject> _entities = new List<BaseEntityObject>();

		public List<BaseEntityObject> Entities
		{
			get { return _entities; }
			set { _entities = value; }
		}
	}
}
