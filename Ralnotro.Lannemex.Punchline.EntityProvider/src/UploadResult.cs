/*
 * Holds an upload's outcome, one overall error code plus a list of per-entity results, behind
 * plain get/set properties.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    public class UploadResult
    {
        private ErrorCode _ErrorCode;

        public ErrorCode ErrorCode
        {
            get { return _ErrorCode; }
            set { _ErrorCode = value; ; }
        }

        /// <summary>
        /// Null until a caller assigns a list; the setter stores that list's reference, so later
        /// changes to it show here.
        /// </summary>
        private List<EntityResult> _Results;

        public List<EntityResult> Results
        {
            get { return _Results; }
            set { _Results = value; }
        }
    }
}
