/*
 * An exception that carries a maximum, an actual value and a parent key, all fixed when it is
 * constructed, plus an entity type and error code that callers may set afterwards.
 */
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    public class EntityExcessException : ExceptionBase
    {
        private int max;
        private int actual;
        private int parentKey;
        private EntityType entityType;
        private ErrorCode errorCode;

        /// <summary>
        /// Only this property and ErrorCode have setters, so these are the values a thrower fills
        /// in after construction.
        /// </summary>
        public EntityType EntityType {
            get { return this.entityType; }
            set { this.entityType = value; } 
        }
        public ErrorCode ErrorCode 
        {
            get { return this.errorCode; }
            set { this.errorCode = value; }
        }


        public int Max
        {
            get
            {
                return this.max;
            }
        }

        public int Actual
        {
            get
            {
                return this.actual;
            }
        }

        public int ParentKey
        {
            get
            {
                return this.parentKey;
            }
        }

        /// <summary>
        /// EntityType and ErrorCode are not set here and keep their types' default values until
        /// assigned.
        /// </summary>
        public EntityExcessException(int max, int actual, int parentKey)
        {
            this.max = max;
            this.actual = actual;
            this.parentKey = parentKey;
        }
        
    }
}
