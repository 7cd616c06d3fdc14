/*
 * Holds an error's code plus reason, message and description text; any caller can read them, but
 * only code in the same assembly can set them, through the two-argument constructor or the
 * internal setters.
 */
namespace Ralnotro.Lannemex.Punchline.Enviroment
{
	public class ErrorDetail
	{
		private ErrorCode code;
		private string reason;
		private string message;
		private string description;
		public ErrorDetail()
		{
		}
		/// <summary>
		/// Reason and Message stay null here; only Code and Description are assigned.
		/// </summary>
		public ErrorDetail(ErrorCode code, string description)
		{
			this.Code = code;
			this.Description = description;
		}
		public ErrorCode Code
		{
			get
			{
				return this.code;
			}
			internal set
			{
				this.code = value;
			}
		}
		public string Reason
		{
			get
			{
				return this.reason;
			}
			internal set
			{
				this.reason = value;
			}
		}
		public string Message
		{
			get
			{
				return this.message;
			}
			internal set
			{
				this.message = value;
			}
		}
		public string Description
		{
			get
			{
				return this.description;
			}
			internal set
			{
				this.description = value;
			}
		}
	}
}
