/*
 * Contract for types that expose a parameterless Initialize setup step.
 */
namespace Ralnotro.Lannemex.Punchline.Common
{
	public interface IInitializer
	{
		void Initialize();
	}
}
