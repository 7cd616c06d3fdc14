// The namespace EntityKeyDataAccess imports (using Ralnotro.Lannemex.Punchline.Common.Log); nothing in it is used.
namespace Ralnotro.Lannemex.Punchline.Common.Log
{
}
