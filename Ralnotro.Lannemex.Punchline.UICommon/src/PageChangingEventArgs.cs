using System.ComponentModel;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
	/// <summary>
	/// 表示一次页面改变事件的参数
	/// </summary>
	public sealed class PageChangingEventArgs : CancelEventArgs
	{
		/// <summary>
		/// The cancel flag is inherited from CancelEventArgs, starts false, and a handler sets it
		/// to stop the page change.
		/// </summary>
		private int _newPageIndex;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="newPageIndex"></param>
		public PageChangingEventArgs(int newPageIndex)
		{
			this.NewPageIndex = newPageIndex;
		}

		/// <summary>
		/// 新的页码
		/// </summary>
		public int NewPageIndex
		{
			get { return this._newPageIndex; }
			// The index is fixed at construction, so handlers can veto the change but not redirect
			// it.
			private set { this._newPageIndex = value; }
		}
	}
}
