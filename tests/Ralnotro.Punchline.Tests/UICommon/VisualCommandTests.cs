/*
 * Checks that a VisualCommand created with false follows the last value given to RaiseCanExecute.
 */
using Ralnotro.Lannemex.Punchline.UICommon;
using Xunit;

namespace Ralnotro.Punchline.Tests.UICommon
{
    public class VisualCommandTests
    {
        [Fact]
        public void CommandThatIsNotAlwaysExecutableFollowsRaiseCanExecute()
        {
            var command = new VisualCommand<string>(p => { }, false);

            command.RaiseCanExecute(false);
            Assert.False(command.CanExecute("row"));
            command.RaiseCanExecute(true);
            Assert.True(command.CanExecute("row"));
            // An int is not the command's string parameter type, so it is refused even while
            // enabled.
            Assert.False(command.CanExecute(3));
        }
    }
}
