/*
 * A single static dictionary, shared across the process, maps integer keys to strings.
 */
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.Entities
{
    public class AccountPassword
    {
        public static Dictionary<int,string> Passwords=new Dictionary<int, string>();
    }
}
